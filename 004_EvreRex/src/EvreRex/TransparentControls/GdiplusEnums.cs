/*
 * Pixel-format identifiers and buffer-disposal codes passed as integers to native imaging calls.
 */
namespace EvreRex.TransparentControls
{
	internal enum PixelFormatID
	{
		PixelFormatIndexed = 0x00010000, // Indexes into a palette
		PixelFormatGDI = 0x00020000, // Is a GDI-supported format
		PixelFormatAlpha = 0x00040000, // Has an alpha component
		PixelFormatPAlpha = 0x00080000, // Pre-multiplied alpha
		PixelFormatExtended = 0x00100000, // Extended color 16 bits/channel
		PixelFormatCanonical = 0x00200000,

		PixelFormatUndefined = 0,
		PixelFormatDontCare = 0,

		/// <summary>
		/// Each format packs an index into the low byte, bits per pixel into bits 8 to 15, and
		/// flags above that. For example, 32bppARGB is 10 | 0x2000 | 0x40000 | 0x20000 | 0x200000 =
		/// 0x26200A.
		/// </summary>
		PixelFormat1bppIndexed = (1 | ( 1 << 8) | PixelFormatIndexed | PixelFormatGDI),
		PixelFormat4bppIndexed = (2 | ( 4 << 8) | PixelFormatIndexed | PixelFormatGDI),
		PixelFormat8bppIndexed = (3 | ( 8 << 8) | PixelFormatIndexed | PixelFormatGDI),
		PixelFormat16bppRGB555 = (5 | (16 << 8) | PixelFormatGDI),
		PixelFormat16bppRGB565 = (6 | (16 << 8) | PixelFormatGDI),
		PixelFormat16bppARGB1555 = (7 | (16 << 8) | PixelFormatAlpha | PixelFormatGDI),
		PixelFormat24bppRGB = (8 | (24 << 8) | PixelFormatGDI),
		PixelFormat32bppRGB = (9 | (32 << 8) | PixelFormatGDI),
		PixelFormat32bppARGB = (10 | (32 << 8) | PixelFormatAlpha | PixelFormatGDI | PixelFormatCanonical),
		PixelFormat32bppPARGB = (11 | (32 << 8) | PixelFormatAlpha | PixelFormatPAlpha | PixelFormatGDI),
		PixelFormat48bppRGB = (12 | (48 << 8) | PixelFormatExtended),
		PixelFormat64bppARGB = (13 | (64 << 8) | PixelFormatAlpha  | PixelFormatCanonical | PixelFormatExtended),
		PixelFormat64bppPARGB = (14 | (64 << 8) | PixelFormatAlpha  | PixelFormatPAlpha | PixelFormatExtended),
		/// <summary>
		/// This compares against the low-byte index alone, one past the largest index, 14.
		/// </summary>
		PixelFormatMax = 15


	}
	/// <summary>
	/// Values run from 0 to 3 in declaration order.
	/// </summary>
	internal enum BufferDisposalFlag 
	{
	    BufferDisposalFlagNone,          //0
	    BufferDisposalFlagGlobalFree,    //1
	    BufferDisposalFlagCoTaskMemFree, //2
	    BufferDisposalFlagUnmapView      //3
	}
}
