/*
 * Value types that each hold one or two native pointers as private fields. GdiplusStatus numbers
 * follow the GDI+ Status codes, so a returned int can be cast to it: 0 (Ok) means success and
 * every other value is an error.
 */
using System;
using System.Runtime.InteropServices;

internal struct HandlePair
{
    private IntPtr first;
    private IntPtr second;
}

internal struct HandleRef
{
    private IntPtr handle;
}

internal struct HandleBox
{
    private IntPtr handle;
}

internal enum GdiplusStatus : int
{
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
