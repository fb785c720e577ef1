namespace EvreRex.TransparentControls
{
    /// <summary>
    /// Each of these enums is byte-sized so its values fit the BlendFunction byte fields.
    /// </summary>
    internal enum BlendOperation : byte
    {
        AC_SRC_OVER = 0x00
    }

    internal enum BlendFlags : byte
    {
        Zero = 0x00,
    }

    internal enum SourceConstantAlpha : byte
    {
        /// <summary>
        /// Values in between scale opacity linearly, e.g. 0x80 gives about 50%.
        /// </summary>
        Transparent = 0x00,    // Fully transparent
        Opaque = 0xFF    // Fully opaque
    }

    internal enum AlphaFormat : byte
    {
        /// <summary>
        /// Use per pixel 32bit color bitmap (8bit/channel BGRA --only .NET CE supports this)
        /// Right off color is a value of a ColorKey
        /// </summary>
        AC_SRC_ALPHA = 0x01
    }

    /// <summary>
    /// Values run from 0 to 4 in declaration order.
    /// </summary>
    internal enum InterpolationHint 
    {
        InterpolationHintDefault,
        InterpolationHintNearestNeighbor,
        InterpolationHintBilinear,
        InterpolationHintAveraging,
        InterpolationHintBicubic
    }

}
