using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Natural cubic spline through a list of points, open or closed: Initialize computes one cubic
/// per segment for each axis, Eval(i, t) gives the point on segment i at t in [0, 1].
/// </summary>
public static class NaturalCubicSpline
{
    static float[][] s_x, s_y, s_z;

    public static int CubicCount { get; private set; }

    /// <summary>
    /// The granularity only matters to the caller's sampling; closing needs at least three points.
    /// </summary>
    public static void Initialize(List<Vector3> points, float granularity, bool closed)
    {
        int n = points.Count - 1;
        if (n < 1)
        {
            CubicCount = 0;
            return;
        }
        closed = closed && n >= 2;
        float[] xs = new float[n + 1], ys = new float[n + 1], zs = new float[n + 1];
        for (int i = 0; i <= n; i++)
        {
            xs[i] = points[i].x;
            ys[i] = points[i].y;
            zs[i] = points[i].z;
        }
        s_x = closed ? Closed(n, xs) : Open(n, xs);
        s_y = closed ? Closed(n, ys) : Open(n, ys);
        s_z = closed ? Closed(n, zs) : Open(n, zs);
        CubicCount = s_x.Length;
    }

    public static Vector3 Eval(int i, float t)
    {
        return new Vector3(Eval(s_x[i], t), Eval(s_y[i], t), Eval(s_z[i], t));
    }

    static float Eval(float[] c, float t)
    {
        return ((c[3] * t + c[2]) * t + c[1]) * t + c[0];
    }

    // One cubic a + b t + c t^2 + d t^3 from the ends and the end derivatives of a segment.
    static float[] Cubic(float x0, float x1, float d0, float d1)
    {
        return new float[] { x0, d0, 3 * (x1 - x0) - 2 * d0 - d1, 2 * (x0 - x1) + d0 + d1 };
    }

    // Solves the tridiagonal system for the derivatives with zero second derivative at both ends.
    static float[][] Open(int n, float[] x)
    {
        float[] gamma = new float[n + 1], delta = new float[n + 1], d = new float[n + 1];
        gamma[0] = 0.5f;
        for (int i = 1; i < n; i++)
            gamma[i] = 1 / (4 - gamma[i - 1]);
        gamma[n] = 1 / (2 - gamma[n - 1]);
        delta[0] = 3 * (x[1] - x[0]) * gamma[0];
        for (int i = 1; i < n; i++)
            delta[i] = (3 * (x[i + 1] - x[i - 1]) - delta[i - 1]) * gamma[i];
        delta[n] = (3 * (x[n] - x[n - 1]) - delta[n - 1]) * gamma[n];
        d[n] = delta[n];
        for (int i = n - 1; i >= 0; i--)
            d[i] = delta[i] - gamma[i] * d[i + 1];
        float[][] cubics = new float[n][];
        for (int i = 0; i < n; i++)
            cubics[i] = Cubic(x[i], x[i + 1], d[i], d[i + 1]);
        return cubics;
    }

    // The cyclic system: the last point joins the first with a continuous second derivative.
    static float[][] Closed(int n, float[] x)
    {
        float[] w = new float[n + 1], v = new float[n + 1], y = new float[n + 1], d = new float[n + 1];
        float z = 0.25f, h = 4, f = 3 * (x[0] - x[n - 1]), g = 1;
        w[1] = v[1] = z;
        y[0] = z * 3 * (x[1] - x[n]);
        for (int k = 1; k < n; k++)
        {
            v[k + 1] = z = 1 / (4 - v[k]);
            w[k + 1] = -z * w[k];
            y[k] = z * (3 * (x[k + 1] - x[k - 1]) - y[k - 1]);
            h -= g * w[k];
            f -= g * y[k - 1];
            g = -v[k] * g;
        }
        h -= (g + 1) * (v[n] + w[n]);
        y[n] = f - (g + 1) * y[n - 1];
        d[n] = y[n] / h;
        d[n - 1] = y[n - 1] - (v[n] + w[n]) * d[n];
        for (int k = n - 2; k >= 0; k--)
            d[k] = y[k] - v[k + 1] * d[k + 1] - w[k + 1] * d[n];
        float[][] cubics = new float[n + 1][];
        for (int k = 0; k < n; k++)
            cubics[k] = Cubic(x[k], x[k + 1], d[k], d[k + 1]);
        cubics[n] = Cubic(x[n], x[0], d[n], d[0]);
        return cubics;
    }
}
