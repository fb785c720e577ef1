/*
 * Declares the interop shapes used for native Windows and GDI+ calls: a status enumeration, a
 * window-procedure style callback signature, plain rectangle and point records, single-pointer
 * handle wrappers, and a COM import of the stream interface. None of these types carry behaviour.
 * The marshaller relies on their field order, field widths and enum values, so reordering fields
 * or renumbering members changes what native code reads.
 */
using System;
using System.Runtime.InteropServices;

internal enum GdiplusStatus
{
    /// <summary>
    /// Each member has an explicit value, so it stays equal to the numeric code the native library
    /// returns whatever the declaration order.
    /// </summary>
    Ok = 0,
    GenericError = 1,
    InvalidParameter = 2,
    OutOfMemory = 3,
    ObjectBusy = 4,
    InsufficientBuffer = 5,
    NotImplemented = 6,
    Win32Error = 7,
    WrongState = 8,
    Aborted = 9,
    FileNotFound = 10,
    ValueOverflow = 11,
    AccessDenied = 12,
    UnknownImageFormat = 13,
    FontFamilyNotFound = 14,
    FontStyleNotFound = 15,
    NotTrueTypeFont = 16,
    UnsupportedGdiplusVersion = 17,
    GdiplusNotInitialized = 18,
    PropertyNotFound = 19,
    PropertyNotSupported = 20,
}

/// <summary>
/// Parameters follow the native window procedure: a window handle, a message id, and two
/// pointer-sized arguments, with a pointer-sized result.
/// </summary>
internal delegate IntPtr NativeCallback(IntPtr hWnd, uint message, IntPtr wParam, IntPtr lParam);

/// <summary>
/// The fields hold edges in the order Left, Top, Right, Bottom, not a width and a height.
/// </summary>
internal struct NativeRect
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
}

internal struct NativePoint
{
    public int X;
    public int Y;
}

/// <summary>
/// The native GdiplusStartupOutput record, filled in by GdiplusStartup and not read here.
/// </summary>
internal struct GdiplusStartupOutput
{
    private IntPtr notificationHook;
    private IntPtr notificationUnhook;
}

/// <summary>
/// Wrapping one pointer keeps the native size of a bare handle while giving distinct types that the
/// compiler will not let callers interchange.
/// </summary>
internal struct OpaqueHandleOne
{
    private IntPtr handle;
}

internal struct OpaqueHandleTwo
{
    private IntPtr handle;
}

internal struct OpaqueHandleThree
{
    private IntPtr handle;
}

namespace EvreRex.SearchBox
{
    /// <summary>
    /// This is the COM identifier of IStream. With an IUnknown-based import, calls bind by vtable
    /// slot, so the method order below must not change.
    /// </summary>
    [Guid("0000000c-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    internal interface IStream
    {
        void Read([Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] pv, int cb, IntPtr pcbRead);
        void Write([MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] pv, int cb, IntPtr pcbWritten);
        void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition);
        void SetSize(long libNewSize);
        void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten);
        void Commit(int grfCommitFlags);
        void Revert();
        void LockRegion(long libOffset, long cb, int dwLockType);
        void UnlockRegion(long libOffset, long cb, int dwLockType);
        void Stat([Out] out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag);
        void Clone([Out] out IStream ppstm);
    }
}
