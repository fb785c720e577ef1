/*
 * Structs that native imaging calls fill in. ImageInfo describes an image: its raw format as four
 * uints, pixel format, size, tile size, resolution and flags. LockedBitmapData describes locked
 * pixels: Scan0 points at the first row and Stride is the signed byte step between rows.
 */
using System;
using System.Drawing.Imaging;

    internal struct ImageInfo
    {
        public uint RawFormatData1;
        public uint RawFormatData2;
        public uint RawFormatData3;
        public uint RawFormatData4;
        public PixelFormat PixelFormat;
        public uint Width;
        public uint Height;
        public uint TileWidth;
        public uint TileHeight;
        public double HorizontalResolution;
        public double VerticalResolution;
        public uint Flags;
    }

    internal struct LockedBitmapData
    {
        public uint Width;
        public uint Height;
        public int Stride;
        public PixelFormat PixelFormat;
        public IntPtr Scan0;
        public IntPtr Reserved;
    }
