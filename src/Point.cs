/*
 * Stores whole x and y, rounding float inputs, and compares by both fields.
 */
using UnityEngine;

/// <summary>
/// A whole pixel size or position.
/// </summary>
public struct Point
{
    public int x;
    public int y;

    public Point(float x, float y)
    {
        // Mathf.RoundToInt takes halves to the even number, so 2.5 becomes 2 and 3.5 becomes 4.
        this.x = Mathf.RoundToInt(x);
        this.y = Mathf.RoundToInt(y);
    }

    public static Point operator +(Point a, Point b) { return new Point(a.x + b.x, a.y + b.y); }
    public static bool operator ==(Point a, Point b) { return a.x == b.x && a.y == b.y; }
    public static bool operator !=(Point a, Point b) { return !(a == b); }
    public override bool Equals(object o) { return o is Point && this == (Point)o; }
    /// <summary>
    /// For example, (2, 3) hashes to 2 * 65536 + 3 = 131075.
    /// </summary>
    public override int GetHashCode() { return x * 65536 + y; }
    public override string ToString() { return "(" + x + ", " + y + ")"; }
}
