/*
 * Declares the shared types of the touch list: the change notices that styles pass up, scroll
 * kinds and the row container contract, interop layouts and COM interfaces for imaging, and the
 * public enums, delegates and interfaces that controls such as TouchListLite use. The types above
 * the namespace are internal and sit in the global namespace. The interop structs and interfaces
 * depend on declaration order, which must match the native layout.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal delegate void ItemChangedHandler(object sender, ItemChangedEventArgs e);

internal enum ItemChangeType
{
    ContentChanged = 0,
    AllRowItemsRemoved = 1,
    RowItemInserted = 2,
    OneRowItemRemoved = 3,
}

/// <summary>
/// The change notice that item styles, row styles and their collections pass up to the list.
/// </summary>
internal sealed class ItemChangedEventArgs : EventArgs
{
    /// <summary>
    /// Readonly and set once by the constructor, so a handler cannot change the kind of change it
    /// receives.
    /// </summary>
    public readonly ItemChangeType ChangeType;

    public ItemChangedEventArgs(ItemChangeType changeType)
    {
        this.ChangeType = changeType;
    }
}

/// <summary>
/// Struct fields are laid out sequentially in declaration order by default, and IImage.GetImageInfo
/// fills this struct, so fields must not be reordered, added or retyped.
/// </summary>
internal struct ImageInfo
{
    public uint ImageFlags;
    public uint Width;
    public uint Height;
    public uint TileWidth;
    public PixelFormat PixelFormat;
    public uint Stride;
    public uint ColorCount;
    public uint Channels;
    public uint Reserved;
    public double DpiX;
    public double DpiY;
    public uint ColorSpace;
}

/// <summary>
/// Passed to IRowContainer.NotifyFlick to say which stage of a finger scroll is being reported.
/// </summary>
internal enum ScrollEventKind
{
    FingerLift = 0,
    FingerFlick = 1,
    FlickFinished = 2,
}

internal interface IRowContainer
{
    void ScrollBy(int offset);
    void SetRowHeight(int height);
    void NotifyFlick(ScrollEventKind kind);
    void Refresh();
    SizeF GetUnitSize();
}

/// <summary>
/// Filled by IBitmapImage.LockBits and handed back by ref to UnlockBits; the same sequential layout
/// rule as ImageInfo applies, and Stride is signed.
/// </summary>
internal struct LockedBitmapData
{
    public uint Width;
    public uint Height;
    public int Stride;
    public PixelFormat PixelFormat;
    public IntPtr Scan0;
    public IntPtr Reserved;
}

/// <summary>
/// Each name has an explicit number, so reordering the members would not change their values.
/// </summary>
internal enum GdiplusStatus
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

namespace EvreRex
{
    /// <summary>
    /// A 3 by 3 grid numbered row by row: value = row * 3 + column, so MiddleRight is 1 * 3 + 2 = 5
    /// and BottomLeft is 2 * 3 + 0 = 6.
    /// </summary>
    public enum Alignment
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
    }

    public enum AnimationDirection
    {
        None = 0,
        LeftToRight = 1,
        RightToLeft = 2,
    }

    public enum BackgroundType
    {
        Image = 0,
        StaticBackgroundImage = 1,
        Solid = 2,
        Gradient = 3,
        Transparent = 4,
    }

    public delegate void GatheringItemEventHandler(object sender, GatheringItemEventArgs args);

    /// <summary>
    /// In a ComImport interface derived from IUnknown, method order sets the vtable slots, so
    /// methods here and in IImage must not be reordered, removed or inserted.
    /// </summary>
    [ComImport]
    [Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    internal interface IBitmapImage
    {
        uint GetSize(out Size size);
        uint GetPixelFormatID(out PixelFormat pixelFormat);
        uint LockBits(ref Rectangle rect, uint flags, PixelFormat pixelFormat, out LockedBitmapData lockedBitmapData);
        uint UnlockBits(ref LockedBitmapData lockedBitmapData);
        uint GetPalette();
        uint SetPalette();
    }

    public interface IGatheringItem
    {
        /// <summary>
        /// Same parameters as TouchListLite.CreateRowItem: a row index, the item style being filled
        /// and whether the row is selected, with the item returned through out.
        /// </summary>
        void GatheringItem(out RowItem anItem, int aRowIndex, ItemStyle aRowItemStyle, bool anIsSelectedRow);
    }

    [ComImport]
    [ComVisible(true)]
    [Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IImage
    {
        uint GetPhysicalDimension(out Size size);
        uint GetImageInfo(out ImageInfo info);
        uint SetImageFlags(uint flags);
        uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr NULL);
        uint PushIntoSink();
        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }

    /// <summary>
    /// A scroll bar the list draws itself: the list sets its place, size and range, moves Value
    /// with the first visible row and calls Draw at the end of each paint.
    /// </summary>
    public interface IVScrollBar
    {
        Point Location { get; set; }
        Size Size { get; set; }
        bool Visible { get; set; }
        int LargeChange { get; set; }
        int Maximum { get; set; }
        int Minimum { get; set; }
        int SmallChange { get; set; }
        int Value { get; set; }
        event EventHandler ValueChanged;
        void Draw(Graphics gr);
    }

    public delegate void RowItemClickedEventHandler(object sender, RowItemClickedEventArgs e);

    /// <summary>
    /// TouchListLite's styles use only RowItemText and RowItemImage, and its CreateRowItem gives
    /// text only to RowItemText.
    /// </summary>
    public enum RowItemType
    {
        RowItemText = 0,
        RowItemImage = 1,
        RowItemCheckBox = 2,
        RowItemRectangle = 3,
        RowItemLabel = 4,
        RowItemImageButton = 5,
    }

    public delegate void SelectedIndexChangedEventHandler(object sender, SelectedIndexChangedEventArgs e);

    /// <summary>
    /// What moved the selection.
    /// </summary>
    public enum SelectionType
    {
        /// <summary>
        /// TouchListLite.SelectedItemIndex passes Unknown when it applies a selection set in code.
        /// </summary>
        Unknown = 0,
        ByDeveloper = 1,
        ByKeyboard = 2,
        ByMouse = 3,
        ByDataBindingPositionChanged = 4,
    }
}
