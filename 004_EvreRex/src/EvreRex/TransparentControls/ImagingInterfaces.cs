/*
 * Declares two Windows imaging COM interfaces for interop. IImage draws an image into a device
 * context and reports its size, ImageInfo and thumbnail, and IBitmapImage gives pixel access
 * through LockBits and UnlockBits with a LockedBitmapData. Each method returns the native status
 * code as a uint, and the declaration order must match the native vtable.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace EvreRex.TransparentControls
{
    [Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(true)]
    internal interface IImage
    {
        uint GetPhysicalDimension(out Size size);
        uint GetImageInfo(out ImageInfo info);
        uint SetImageFlags(uint flags);
        uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr NULL);
        uint PushIntoSink();
        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }

    [Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport, ComVisible(true)]
    internal interface IBitmapImage
    {
        uint GetSize(out Size size);
        uint GetPixelFormatID(out PixelFormat pixelFormat);
        uint LockBits(ref Rectangle rect, uint flags, PixelFormat pixelFormat, out LockedBitmapData lockedBitmapData);
        uint UnlockBits(ref LockedBitmapData lockedBitmapData);
        uint GetPalette();
        uint SetPalette();
    }
}
