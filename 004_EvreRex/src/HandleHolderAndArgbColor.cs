/*
 * Sequential interop structs: HandleHolder holds one native pointer, and ArgbColor lists Blue,
 * Green, Red, Alpha, the memory byte order of a little-endian 32-bit ARGB pixel.
 */
using System;
using System.Runtime.InteropServices;

	// HandleHolder
	//
    [StructLayout(LayoutKind.Sequential)]
    internal struct HandleHolder
    {
        private IntPtr _this;

    }

	// ArgbColor
	//
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
	internal struct ArgbColor
	{
		public byte Blue;
		public byte Green;
		public byte Red;
		public byte Alpha;

	}
