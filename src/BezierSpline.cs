using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points along a cubic Bezier curve.
/// </summary>
public static class BezierSpline
{
    /// <summary>
    /// The curve from start to end bent by the two control points (the same order as
    /// Actions.BezierTo: first control point near the start, second near the end), sampled at
    /// pointsCount evenly spaced parameter values, both ends included.
    /// </summary>
    public static List<Vector3> MakeSimpleSpline(Vector3 start, Vector3 control1, Vector3 end, Vector3 control2, int pointsCount)
    {
        List<Vector3> points = new List<Vector3>(pointsCount);
        for (int i = 0; i < pointsCount; i++)
        {
            float t = pointsCount > 1 ? (float)i / (pointsCount - 1) : 1f;
            float u = 1f - t;
            points.Add(u * u * u * start + 3f * u * u * t * control1 + 3f * u * t * t * control2 + t * t * t * end);
        }
        return points;
    }
}
