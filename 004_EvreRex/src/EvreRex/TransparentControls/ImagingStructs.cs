/*
 * Plain structs laid out to match native bitmap-lock, image-info and alpha-blend records, with
 * fields in native order.
 */
using System;

namespace EvreRex.TransparentControls
{
	internal struct BitmapData
	{
	    public uint Width;
	    public uint Height;

	    public int Stride; // Strid can be negative. So it's better to be int

	    public PixelFormatID  PixelFormat;
	    public IntPtr Scan0;
	    public IntPtr Reserved;
	}
    internal struct ImageInfo 
    {
        /// <summary>
        /// The four 32-bit parts together hold the 16 bytes of a GUID.
        /// </summary>
        public UInt32 GuidPart1;
        public UInt32 GuidPart2;
        public UInt32 GuidPart3;
        public UInt32 GuidPart4;
        public PixelFormatID pixelFormat;
        public UInt32  Width;
        public UInt32  Height;
        public UInt32  TileWidth;
        public UInt32  TileHeight;
        public Double  Xdpi;
        public Double  Ydpi;
        public UInt32 Flags;
    }
	/// <summary>
	/// Four single bytes, filled from the byte-sized BlendOperation, BlendFlags,
	/// SourceConstantAlpha and AlphaFormat values.
	/// </summary>
	internal struct BlendFunction 
	{
    public byte BlendOp;
    public byte BlendFlags;
    public byte SourceConstantAlpha;
    public byte AlphaFormat;
}
}
