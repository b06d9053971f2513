/*
 * An axis-aligned integer rectangle defined by its bottom-left and top-right Points. It can be
 * moved by adding a Point and supports containment and overlap tests. Both tests count the edges
 * as inside.
 */
using UnityEngine;

public class Rectangle {

    public Point BottomLeft;
    public Point TopRight;

    public Rectangle () : this(new Point (0, 0), new Point (0, 0)) {

    }

    public Rectangle (Point _BottomLeft, Point _TopRight) {
        BottomLeft = _BottomLeft;
        TopRight = _TopRight;
    }

    public float centerX{
        get{ return (BottomLeft.x + TopRight.x) / 2f; }
    }

    public float centerY{
        get{ return (BottomLeft.y + TopRight.y) / 2f; }
    }

    /// <summary>
    /// Half extents as floats, e.g. a width of 5 gives 2.5.
    /// </summary>
    public float halfX{
        get{ return Size.x / 2f; }
    }

    public float halfY{
        get{ return Size.y / 2f; }
    }

    /// <summary>
    /// Either operand order works; a new Rectangle is built from both shifted corners.
    /// </summary>
    public static Rectangle operator + (Point translation, Rectangle rectangle){
        Point newBottomLeft = rectangle.BottomLeft + translation;
        Point newTopRight = rectangle.TopRight + translation;
        Rectangle translatedRect = new Rectangle (newBottomLeft, newTopRight);
        return translatedRect;
    }

    public static Rectangle operator + (Rectangle rectangle, Point translation){
        Point newBottomLeft = rectangle.BottomLeft + translation;
        Point newTopRight = rectangle.TopRight + translation;
        Rectangle translatedRect = new Rectangle (newBottomLeft, newTopRight);
        return translatedRect;
    }

    public bool isSameRect(Rectangle r2)
    {
        // Compares both corners using Point's == operator.
        return BottomLeft == r2.BottomLeft && TopRight == r2.TopRight;
    }

    /// <summary>
    /// Edges are inclusive: (0,0)-(4,3) contains (4,3) and (0,0) but not (5,0).
    /// </summary>
    public bool ContainsPoint (Point point) {
        if (point.x > Right) {
            return false;
        }
        if (point.y > Top) {
            return false;
        }
        if (point.x < Left) {
            return false;
        }
        if (point.y < Bottom) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Rectangles that only touch count as intersecting, e.g. (0,0)-(2,2) and (2,0)-(4,2) share x =
    /// 2.
    /// </summary>
    public bool Intersects (Rectangle other) {
        return Right >= other.Left && Left <= other.Right && Top >= other.Bottom && Bottom <= other.Top;
    }

    public int Left {
        get {
            return BottomLeft.x;
        }
    }

    public int Right {
        get {
            return TopRight.x;
        }
    }

    public int Top {
        get {
            return TopRight.y;
        }
    }

    public int Bottom {
        get {
            return BottomLeft.y;
        }
    }

    /// <summary>
    /// The corner difference, e.g. (0,0)-(4,3) gives (4,3), though ContainsPoint accepts five x
    /// values there.
    /// </summary>
    public Point Size {
        get {
            return new Point (TopRight.x - BottomLeft.x, TopRight.y - BottomLeft.y);
        }
    }

}
