/// <summary>
/// A rectangle in float coordinates.
/// </summary>
internal struct ControlBounds
{
    internal float X;
    internal float Y;
    internal float Width;
    internal float Height;

    internal ControlBounds(float x, float y, float width, float height)
    {
        this.X = x;
        this.Y = y;
        this.Width = width;
        this.Height = height;
    }

    /// <summary>
    /// Right edge
    /// </summary>
    internal float Right()
    {
        return this.X + this.Width;
    }

    /// <summary>
    /// Bottom edge
    /// </summary>
    internal float Bottom()
    {
        return this.Y + this.Height;
    }
}

/// <summary>
/// A point in float coordinates.
/// </summary>
internal struct FloatPoint
{
    internal float X;
    internal float Y;

    internal FloatPoint(float x, float y)
    {
        this.X = x;
        this.Y = y;
    }
}

/// <summary>
/// Which cached images of the SearchBox are rebuilt; None only repaints.
/// </summary>
[System.Flags]
internal enum RefreshFlags
{
    None = 0,
    MainArea = 1,
    Buttons = 2,
}
