/*
 * Path component holding base points and, in curve mode, points sampled from a natural cubic
 * spline through them; gizmos draw both. The IsCurve, IsClosed and Granularity setters rebuild the
 * curve through Curvize while curve mode is on, and IsCurve or IsClosed clear it otherwise.
 */
using System.Collections.Generic;
using UnityEngine;


public class ChangePath: MonoBehaviourEx {

  public bool mIsCurve;
  public bool mIsClosed;

  public List<Vector3> mBasePoints = new List<Vector3>();
  public List<Vector3> mCurvePoints = new List<Vector3>();
  /// <summary>
  /// Index of the base point drawn in cyan; -1 highlights none.
  /// </summary>
  public int pos = -1;

  public float mGranularity = 16;
  
  public bool IsCurve {
      get {
          return mIsCurve;
      }
      set {

          mIsCurve = value;
          if (value)
          {
              Curvize(mGranularity, mIsClosed);
          }
          else
          {
              mCurvePoints.Clear();
          }
      }
  }

  public bool IsClosed
  {
    get {
      return mIsClosed;
    }
    set {
      mIsClosed = value;
      if (value)
      {
        if (IsCurve)
        {
          Curvize(mGranularity, mIsClosed);
        }
      }
      else if (IsCurve)
      {
          Curvize(mGranularity, mIsClosed);
      }
      else
      {
          mCurvePoints.Clear();
      }
    }
  }

  public float Granularity
  {
    get{
        return mGranularity;
    }
    set{
        // Values below 1 are ignored.
        if(value < 1.0f) return;
        mGranularity = value;
        if (IsCurve) {
            Curvize(mGranularity, mIsClosed);
        }
    }
  }

  public void Curvize(float granularity, bool closed)
  {
      // With fewer than two base points the existing curve points are left as they are.
      if (mBasePoints.Count > 1)
      {
          mCurvePoints.Clear();
          // Initialize runs before CubicCount and Eval are read.
          NaturalCubicSpline.Initialize(mBasePoints, granularity, closed);
          float cTimeStep = 1.0f/granularity;
          for (int i=0; i < NaturalCubicSpline.CubicCount; ++i)
          {
              // Granularity 16 gives a step of 0.0625, exact in float, so t reaches 1 and each
              // segment adds 17 points; neighbouring segments repeat their shared end point.
              for (float t = 0; t <= 1.0f; t += cTimeStep) {
                  mCurvePoints.Add(NaturalCubicSpline.Eval(i, t));
              }
          }
      }
  }

  void OnDrawGizmos()
  {
    for (int i = 0; i < mBasePoints.Count; ++i)
    {
      if (pos == i && pos != -1) {
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(transform.localToWorldMatrix * mBasePoints[pos], 5f);
      } else {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.localToWorldMatrix * mBasePoints [i], 5f);
      }
      if (i < mBasePoints.Count - 1) {
        Gizmos.color = Color.green;
        Vector3 p1 = transform.localToWorldMatrix * mBasePoints [i];
        Vector3 p2 = transform.localToWorldMatrix * mBasePoints [i + 1];
        Gizmos.DrawLine (p1, p2);
      }
    }
    for (int i = 0; i < mCurvePoints.Count; ++i) {
      if (i < mCurvePoints.Count - 1) {
        Gizmos.color = Color.blue;
        Vector3 p1 = transform.localToWorldMatrix * mCurvePoints[i];
        Vector3 p2 = transform.localToWorldMatrix * mCurvePoints[i+1];
        Gizmos.DrawLine (p1, p2);
      }
    }
  }
}
