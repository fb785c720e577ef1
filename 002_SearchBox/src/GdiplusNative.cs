using System;
using System.Runtime.InteropServices;

internal static class GdiplusNative
{
    /// <summary>
    /// Starts GDI+. There is no GdiplusShutdown here: it would shut GDI+ down for the whole process.
    /// </summary>
    [DllImport("gdiplus")]
    internal static extern GdiplusStatus GdiplusStartup(out IntPtr token, GdiplusStartupInput input, out GdiplusStartupOutput output);
}

/// <summary>
/// The native GdiplusStartupInput record; GDI+ accepts only version 1.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal sealed class GdiplusStartupInput
{
    internal int GdiplusVersion = 1;
    internal IntPtr DebugEventCallback;
    internal int SuppressBackgroundThread;
    internal int SuppressExternalCodecs;
}
