/*
 * A grid coordinate with component-wise addition and value equality, so it can serve as a
 * dictionary key.
 */
using System;

/// <summary>
/// A point on the dungeon's grid.
/// </summary>
[Serializable]
public struct Point
{
    public int x;
    public int y;

    public Point(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static Point operator +(Point a, Point b)
    {
        return new Point(a.x + b.x, a.y + b.y);
    }

    public static bool operator ==(Point a, Point b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Point a, Point b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        return obj is Point && (Point)obj == this;
    }

    public override int GetHashCode()
    {
        // x is scaled by 397 before the XOR, so (1,0) hashes to 397 and (0,1) to 1.
        return x * 397 ^ y;
    }
}
