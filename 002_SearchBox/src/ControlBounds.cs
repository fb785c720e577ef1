/// <summary>
/// A rectangle in float coordinates: ge is X, gf is Y, gg is Width and gh is Height.
/// </summary>
internal struct ControlBounds
{
    internal float ge;
    internal float gf;
    internal float gg;
    internal float gh;

    internal ControlBounds(float x, float y, float width, float height)
    {
        this.ge = x;
        this.gf = y;
        this.gg = width;
        this.gh = height;
    }

    /// <summary>
    /// Right edge
    /// </summary>
    internal float gk()
    {
        return this.ge + this.gg;
    }

    /// <summary>
    /// Bottom edge
    /// </summary>
    internal float gl()
    {
        return this.gf + this.gh;
    }
}

/// <summary>
/// A point in float coordinates: gb is X, gc is Y.
/// </summary>
internal struct FloatPoint
{
    internal float gb;
    internal float gc;

    internal FloatPoint(float x, float y)
    {
        this.gb = x;
        this.gc = y;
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
