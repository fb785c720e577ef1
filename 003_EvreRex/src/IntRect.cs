/*
 * Integer rectangle kept as top-left corner plus width and height, with half-open edges: Left and
 * Top lie inside, Right and Bottom lie just outside. It converts to and from IntVector locations
 * and IntPoint sizes and offers hit tests, containment, intersection, union, inflation and offset.
 * Intersect and Union write through an out parameter and report whether the result is non-empty.
 * Inflate, Offset and IntersectWith change the struct in place, so calling them on a copy leaves
 * the original unchanged.
 */
using System;

struct IntRect
{
    public int X;
    public int Y;
    public int Width;
    public int Height;

    /// <summary>
    /// IntRectインスタンスを生成する
    /// </summary>
    public IntRect(int xValue, int yValue, int wValue, int hValue)
    {
        X = xValue;
        Y = yValue;
        Width = wValue;
        Height = hValue;
    }

    /// <summary>
    /// The location comes from an IntVector and the size comes from an IntPoint.
    /// </summary>
    public IntRect(IntVector pos, IntPoint size)
    {
        this.X = pos.X;
        this.Y = pos.Y;
        this.Width = size.X;
        this.Height = size.Y;
    }

    public IntRect Clone()
    {
        return new IntRect(X, Y, Width, Height);
    }

    /// <summary>
    /// An out parameter lets callers fill an IntVector without first initializing it.
    /// </summary>
    public void CopyLocationTo(out IntVector pos)
    {
        pos.X = X;
        pos.Y = Y;
    }

    public void CopySizeTo(out IntPoint size)
    {
        size.X = Width;
        size.Y = Height;
    }

    public void CopyTo(out IntRect position)
    {
        position.X = X;
        position.Y = Y;
        position.Width = Width;
        position.Height = Height;
    }

    public int Left() { return X; }
    public int Top() { return Y; }
    /// <summary>
    /// Exclusive edge, e.g. X 10 and Width 5 give 15, one past the last column 14.
    /// </summary>
    public int Right() { return X + Width; }
    public int Bottom() { return Y + Height; }

    public bool IsEmpty()
    {
        // Zero or negative extent counts as empty, which is how Intersect signals no overlap.
        return Width <= 0 || Height <= 0;
    }

    /// <summary>
    /// オブジェクトが等しいかどうか判定する
    /// </summary>
    /// <param name="obj">比較対象</param>
    /// <returns>等しい場合はtrue(<paramref  name="obj"/>がnullの場合は、false)</returns>
    public override bool Equals(object obj)
    {
        if (obj == null || !(obj is IntRect)) { return false; }
        return IsEqualTo((IntRect)obj);
    }

    /// <summary>
    /// オブジェクトが等しいかどうか判定する
    /// </summary>
    /// <param name="target">比較対象</param>
    /// <returns>等しい場合はtrue</returns>
    public bool IsEqualTo(IntRect target)
    {
        return this.X == target.X && this.Y == target.Y && this.Width == target.Width && this.Height == target.Height;
    }

    public bool Contains(int px, int py)
    {
        // Half-open test: with X 10 and Width 5, px 14 is inside and px 15 is not.
        return (px >= X) && (px < X + Width) && (py >= Y) && (py < Y + Height);
    }

    public bool Contains(IntVector point)
    {
        return Contains(point.X, point.Y);
    }

    public bool ContainsRect(IntRect position)
    {
        // A rectangle sharing an edge with this one still counts as contained, since Right and
        // Bottom are compared with <=.
        return X <= position.X && position.Right() <= Right() &&
            Y <= position.Y && position.Bottom() <= Bottom();
    }


    public void Inflate(int dx, int dy)
    {
        // Grows on both sides, e.g. (10,10,5,5) inflated by (2,1) becomes (8,9,9,7); negative
        // values shrink and can make it empty.
        X -= dx;
        Y -= dy;
        Width += 2 * dx;
        Height += 2 * dy;
    }

    public void Inflate(IntVector incVal)
    {
        Inflate(incVal.X, incVal.Y);
    }

    public bool IntersectWith(IntRect rectNext)
    {
        // Overwrites this with the overlap even when they do not overlap, leaving an empty
        // rectangle with possibly negative size.
        return Intersect(out this, this, rectNext);
    }

    /// <summary>
    /// 両オブジェクトの重なり合う矩形を求める
    /// </summary>
    /// <param name="ansRect">結果代入オブジェクト</param>
    /// <param name="rectA"></param>
    /// <param name="rectB"></param>
    /// <returns>重なるならtrue</returns>
    public static bool Intersect(out IntRect ansRect, IntRect rectA, IntRect rectB)
    {
        // Overlap is the smaller right/bottom and larger left/top, e.g. (0,0,10,10) and
        // (5,5,10,10) give (5,5,5,5).
        int xRight = Math.Min(rectA.Right(), rectB.Right());
        int yBottom = Math.Min(rectA.Bottom(), rectB.Bottom());
        int xLeft = Math.Max(rectA.Left(), rectB.Left());
        int yTop = Math.Max(rectA.Top(), rectB.Top());

        ansRect.X = xLeft;
        ansRect.Y = yTop;
        ansRect.Width = xRight - xLeft;
        ansRect.Height = yBottom - yTop;

        return !ansRect.IsEmpty();
    }

    public bool IntersectsWith(IntRect rect2)
    {
        // Strict comparisons, so rectangles that only touch, such as (0,0,5,5) and (5,0,5,5), do
        // not intersect.
        return (this.Left() < rect2.Right() && this.Top() < rect2.Bottom() &&
            this.Right() > rect2.Left() && this.Bottom() > rect2.Top());
    }

    public static bool Union(out IntRect ansRect, IntRect rectA, IntRect rectB)
    {
        // Result is the bounding box of both, so gaps between them are included, e.g. (0,0,2,2)
        // and (5,5,2,2) give (0,0,7,7).
        int xRight = Math.Max(rectA.Right(), rectB.Right());
        int yBottom = Math.Max(rectA.Bottom(), rectB.Bottom());
        int xLeft = Math.Min(rectA.Left(), rectB.Left());
        int yTop = Math.Min(rectA.Top(), rectB.Top());

        ansRect.X = xLeft;
        ansRect.Y = yTop;
        ansRect.Width = xRight - xLeft;
        ansRect.Height = yBottom - yTop;

        return !ansRect.IsEmpty();
    }

    public void Offset(IntVector pos)
    {
        Offset(pos.X, pos.Y);
    }

    public void Offset(int dx, int dy)
    {
        X += dx;
        Y += dy;
    }
}
