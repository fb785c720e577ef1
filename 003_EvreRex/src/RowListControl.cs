/*
 * An owner-drawn, touch-scrolled list draws rows into an off-screen buffer; the parent TouchList
 * builds those rows only when they are first needed. The scroll state is firstVisibleIndex plus
 * firstRowOffset, the pixels of that row hidden above the top edge. topOverscroll and
 * bottomOverscroll add a bounce displacement beyond the content's ends. The gesture handler feeds
 * ScrollWithBounce and OnScrollOffset, and OnScrollEvent eases any overscroll back to zero through
 * BounceTop and BounceBottom. Row heights come from the row style picked by selection, so changing
 * the selection, the size or starting a touch resets the cached last-first index to -1. OnPaint
 * and RedrawNow both run UpdateLayoutIfNeeded, then DrawContent into backBuffer, then copy that
 * buffer to the target.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using EvreRex;

internal sealed partial class RowListControl : UserControl, IRowContainer
{
    /// <summary>
    /// Static scale factor shared by every instance; widths, the corner radius, the tap tolerance
    /// and the bounce stop threshold are multiplied by it, and at (1,1) those values stay as
    /// stored.
    /// </summary>
    internal static SizeF unitSize = new SizeF(1f, 1f);
    private static string DefaultEmptyText = Strings.dy(-1156663740);
    /// <summary>
    /// Backing delegates for the explicit add_/remove_ methods and the SelectedIndexChanged event
    /// below; each one stays null until a handler subscribes.
    /// </summary>
    private EventHandler listItemClick;
    private EventHandler listItemEdit;
    private EventHandler listItemFocus;
    private SelectedIndexChangedEventHandler selectedIndexChanged;
    private RowItemClickedEventHandler rowItemClick;
    private BackgroundType backgroundType = EvreRex.BackgroundType.Gradient;
    private bool drawSeparators;
    private Color separatorColor = Color.LightGray;
    private Bitmap backgroundImage = null;
    /// <summary>
    /// Background stretched to the control's size, built on first draw and dropped on resize or
    /// when a new background image is set, so the scaling is not repeated every frame.
    /// </summary>
    private Bitmap scaledBackground = null;
    private ImageList imageList = null;
    /// <summary>
    /// Row count at the last layout pass; UpdateLayoutIfNeeded compares it with the current count
    /// to decide whether to lay out again.
    /// </summary>
    private int paintedRowCount;
    private Color borderColor = Color.Gray;
    private Font emptyListFont = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Bold);
    /// <summary>
    /// Stored unscaled; GetCursorCornerRadius multiplies it by unitSize.Height.
    /// </summary>
    private float cursorCornerRadius;
    private string emptyListText = DefaultEmptyText;
    internal RowStyles rowStyleList;
    /// <summary>
    /// Logical width in unscaled units; GetScrollBarWidth applies unitSize.Width.
    /// </summary>
    private int scrollBarWidth = 5;
    private int selectedIndex;
    /// <summary>
    /// Off-screen target for every paint; it is created lazily at client size and disposed on
    /// resize, so the next paint rebuilds it at the new size.
    /// </summary>
    protected Bitmap backBuffer;
    protected Graphics backGraphics;
    private IVScrollBar scrollBar;
    private bool bounceEnabled = true;
    /// <summary>
    /// Pixels the content is pulled past its top edge; DrawRows adds it to the first row's top, so
    /// the rows shift down by that amount.
    /// </summary>
    protected int topOverscroll;
    protected int bottomOverscroll;
    private int firstVisibleIndex;
    /// <summary>
    /// Pixels of the first visible row hidden above the top edge, from 0 up to the row's height.
    /// </summary>
    protected int firstRowOffset;
    private Rows rows;
    /// <summary>
    /// Logical number of rows, which may exceed how many Row objects are cached in rows; GetRow
    /// builds the missing ones on demand.
    /// </summary>
    internal int rowCount;
    private System.Windows.Forms.Timer keyRepeatTimer;
    private bool keyRepeating;
    private KeyRepeatDirection keyRepeatDirection = KeyRepeatDirection.None;
    private ContextMenu contextMenu;
    private GestureHandler gestureHandler;
    /// <summary>
    /// True when no flick is running; a touch that lands during a flick is not taken as a tap,
    /// because OnMouseDown only records tapStart while this is true.
    /// </summary>
    private bool scrollIdle = true;
    private bool isDisposing;
    private bool useGradientBackground = true;
    private EvreRex.GradientFill.FillDirection backgroundGradientDirection;
    private Color backgroundGradientStart = Color.White;
    private Color backgroundGradientEnd = Color.LightBlue;
    private bool useGradientCursor = true;
    private EvreRex.GradientFill.FillDirection cursorGradientDirection = EvreRex.GradientFill.FillDirection.TopToBottom;
    private Color cursorGradientStart = Color.Black;
    private Color cursorGradientEnd = Color.Gray;
    private InkRenderer inkRenderer;
    private InkColor cursorInkColor;
    private int scrollPosition;
    /// <summary>
    /// Scroll range used by ScrollWithBounce to detect overscroll at either end.
    /// </summary>
    private int minScrollPosition;
    private int maxScrollPosition = 1600;
    /// <summary>
    /// Cached result of ComputeLastFirstIndex; -1 means stale and forces a recomputation on the
    /// next GetLastFirstIndex call.
    /// </summary>
    private int lastFirstIndex = -1;
    /// <summary>
    /// Offset of the first row when the list is scrolled fully down, so the last row's bottom sits
    /// on the control's bottom edge.
    /// </summary>
    private int lastFirstOffset;
    private OffsetCallback offsetCallback;
    private ScrollEventCallback scrollEventCallback;
    /// <summary>
    /// Selection seen by the previous EnsureVisible call; comparing it with the current selection
    /// decides between raising SelectedIndexChanged and ListItemFocus.
    /// </summary>
    private int lastSelectedIndex = -1;
    /// <summary>
    /// Cached cursor image, plus the color key that makes its untouched pixels (filled with
    /// transparentKey) transparent when drawn.
    /// </summary>
    private Bitmap cursorBitmap;
    private Color transparentKey = Color.Magenta;
    private ImageAttributes cursorAttributes;
    private bool fingerDown;
    /// <summary>
    /// Starting value only; OnMouseDown overwrites it with a third of the touched row's height.
    /// </summary>
    private int tapTolerance = (int)(30f * unitSize.Height);
    /// <summary>
    /// Where a possible tap began; (-1,-1) means no tap is pending, either because a flick was
    /// running or because the finger moved too far.
    /// </summary>
    private Point tapStart;
    private IContainer components = null;

    public RowListControl(TouchList owner)
    {
        this.InitializeComponent();
        this.inkRenderer = new InkRenderer();
        this.cursorInkColor = new InkColor();
        // Default four-color ink for the gradient cursor.
        this.cursorInkColor.Color1 = Color.FromArgb(0xb1, 0xd8, 0xe9);
        this.cursorInkColor.Color2 = Color.FromArgb(0x39, 0x63, 0xaf);
        this.cursorInkColor.Color3 = Color.FromArgb(0, 0x40, 0x80);
        this.cursorInkColor.Color4 = Color.FromArgb(0x39, 0x63, 0xaf);
        // Any change to the ink object drops the cached cursor bitmap and repaints through
        // OnCursorInkChanged.
        this.cursorInkColor.PropertyChanged += new PropertyChangedEventHandler(this.OnCursorInkChanged);
        this.rows = new Rows(owner);
        // The scroll bar is drawn by this control rather than hosted as a child; it starts hidden
        // until UpdateLayout finds the rows taller than the control.
        this.scrollBar = new SimpleVScrollBar();
        this.scrollBar.Minimum = 0;
        this.scrollBar.Visible = false;
        this.scrollBar.SmallChange = 1;
        this.scrollBar.LargeChange = 5;
        this.scrollBar.ValueChanged += new EventHandler(this.OnScrollBarValueChanged);
        this.keyRepeatTimer = new System.Windows.Forms.Timer();
        // The first repeat step waits 100 ms; each tick then drops the interval to 10 ms, so a
        // held arrow key moves slowly at first and then fast.
        this.keyRepeatTimer.Interval = 100;
        this.keyRepeatTimer.Tick += delegate (object sender, EventArgs args) {
            this.keyRepeatTimer.Interval = 10;
            // The timer only runs after OnKeyDown sets a direction, so any direction other than
            // Down is handled as Up here.
            if (this.keyRepeatDirection == KeyRepeatDirection.Down)
            {
                if ((this.GetSelectedIndex() + 1) < this.GetRowCount())
                {
                    int next = this.GetSelectedIndex() + 1;
                    // Unselectable rows are skipped, as the key handler does.
                    while (((next + 1) < this.GetRowCount()) && !this.GetRow(next).IsSelectable)
                    {
                        next++;
                    }
                    this.SetSelectedIndex(next);
                    this.EnsureVisible(next, true, SelectionType.ByKeyboard);
                }
            }
            else if ((this.GetSelectedIndex() - 1) >= 0)
            {
                int previous = this.GetSelectedIndex() - 1;
                // The backward search stops at row 0 without testing it; SetSelectedIndex leaves
                // the selection unchanged when the target is not selectable, while EnsureVisible
                // still scrolls to it.
                while ((previous > 0) && !this.GetRow(previous).IsSelectable)
                {
                    previous--;
                }
                this.SetSelectedIndex(previous);
                this.EnsureVisible(previous, true, SelectionType.ByKeyboard);
            }
        };
        // Runs last because GestureHandler receives this control and calls back into its scroll
        // methods.
        this.InitializeGestures();
    }

    /// <summary>
    /// Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls cannot
    /// interleave the read-modify-write of the delegate field.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void add_ListItemClick(EventHandler handler)
    {
        this.listItemClick += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void remove_ListItemClick(EventHandler handler)
    {
        this.listItemClick -= handler;
    }

    /// <summary>
    /// Raised only when a handler is attached; the Return key raises it after ListItemEdit.
    /// </summary>
    private void OnListItemClick()
    {
        if (null != this.listItemClick)
        {
            this.listItemClick(this, EventArgs.Empty);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void add_ListItemEdit(EventHandler handler)
    {
        this.listItemEdit += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void remove_ListItemEdit(EventHandler handler)
    {
        this.listItemEdit -= handler;
    }

    protected void OnListItemEdit()
    {
        if (null != this.listItemEdit)
        {
            this.listItemEdit(this, EventArgs.Empty);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void add_ListItemFocus(EventHandler handler)
    {
        this.listItemFocus += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void remove_ListItemFocus(EventHandler handler)
    {
        this.listItemFocus -= handler;
    }

    protected void OnListItemFocus()
    {
        if (null != this.listItemFocus)
        {
            this.listItemFocus(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Handlers receive a SelectionType telling whether the keyboard or the mouse caused the
    /// change.
    /// </summary>
    public event SelectedIndexChangedEventHandler SelectedIndexChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            this.selectedIndexChanged += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            this.selectedIndexChanged -= value;
        }
    }

    protected void OnSelectedIndexChanged(SelectionType selectionType)
    {
        if (this.selectedIndexChanged != null)
        {
            SelectedIndexChangedEventArgs args = new SelectedIndexChangedEventArgs(selectionType);
            this.selectedIndexChanged(this, args);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void add_RowItemClick(RowItemClickedEventHandler handler)
    {
        this.rowItemClick += handler;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void remove_RowItemClick(RowItemClickedEventHandler handler)
    {
        this.rowItemClick -= handler;
    }

    protected void OnRowItemClick(string itemName, int rowIndex)
    {
        if (this.rowItemClick != null)
        {
            RowItemClickedEventArgs args = new RowItemClickedEventArgs(itemName, rowIndex);
            this.rowItemClick(this, args);
        }
    }

    internal int GetScrollBarWidth()
    {
        // For example, a width of 5 with unitSize.Width 1.5 gives 7 after the cast truncates.
        return (int)(this.scrollBarWidth * RowListControl.unitSize.Width);
    }

    internal void SetScrollBarWidth(int value)
    {
        this.scrollBarWidth = value;
    }

    internal bool GetBounceEnabled()
    {
        return this.bounceEnabled;
    }

    internal void SetBounceEnabled(bool value)
    {
        this.bounceEnabled = value;
    }

    internal int GetFirstVisibleIndex()
    {
        return this.firstVisibleIndex;
    }

    /// <summary>
    /// Clamps into the valid range and mirrors the result into the scroll bar's Value. With 10
    /// rows, -3 becomes 0 and 12 becomes 9; with no rows the index is 0.
    /// </summary>
    internal void SetFirstVisibleIndex(int value)
    {
        if (value < 0)
        {
            this.firstVisibleIndex = 0;
        }
        else if (value >= this.rowCount)
        {
            this.firstVisibleIndex = (this.rowCount == 0) ? 0 : (this.rowCount - 1);
        }
        else
        {
            this.firstVisibleIndex = value;
        }
        this.scrollBar.Value = this.firstVisibleIndex;
    }

    public int GetRowCount()
    {
        return this.rowCount;
    }

    /// <summary>
    /// A changed count replaces the whole row cache with a new Rows object, so every row is built
    /// again through GetRow on its next use.
    /// </summary>
    public void SetRowCount(int value)
    {
        if (this.rowCount != value)
        {
            this.rowCount = value;
            this.rows = new Rows(base.Parent as TouchList);
        }
    }

    /// <summary>
    /// Speed and deceleration live in the gesture handler, which the constructor creates, so these
    /// calls work from construction onward.
    /// </summary>
    public int GetScrollSpeed()
    {
        return this.gestureHandler.GetScrollSpeed();
    }

    public void SetScrollSpeed(int value)
    {
        this.gestureHandler.SetScrollSpeed(value);
    }

    public int GetScrollDeceleration()
    {
        return this.gestureHandler.GetDeceleration();
    }

    public void SetScrollDeceleration(int value)
    {
        this.gestureHandler.SetDeceleration(value);
    }

    public bool GetUseGradientBackground()
    {
        return this.useGradientBackground;
    }

    public void SetUseGradientBackground(bool value)
    {
        this.useGradientBackground = value;
        base.Invalidate();
    }

    /// <summary>
    /// Follows the designer's ShouldSerialize convention: the value is written only while it is
    /// true.
    /// </summary>
    protected bool ShouldSerializeUseGradientBackground()
    {
        return this.useGradientBackground;
    }

    public EvreRex.GradientFill.FillDirection GetBackgroundGradientDirection()
    {
        return this.backgroundGradientDirection;
    }

    public void SetBackgroundGradientDirection(EvreRex.GradientFill.FillDirection value)
    {
        this.backgroundGradientDirection = value;
        base.Invalidate();
    }

    public Color GetBackgroundGradientStart()
    {
        return this.backgroundGradientStart;
    }

    public void SetBackgroundGradientStart(Color value)
    {
        this.backgroundGradientStart = value;
        base.Invalidate();
    }

    public Color GetBackgroundGradientEnd()
    {
        return this.backgroundGradientEnd;
    }

    public void SetBackgroundGradientEnd(Color value)
    {
        this.backgroundGradientEnd = value;
        base.Invalidate();
    }

    public bool GetUseGradientCursor()
    {
        return this.useGradientCursor;
    }

    public void SetUseGradientCursor(bool value)
    {
        this.useGradientCursor = value;
        base.Invalidate();
    }

    protected bool ShouldSerializeUseGradientCursor()
    {
        return this.useGradientCursor;
    }

    public EvreRex.GradientFill.FillDirection GetCursorGradientDirection()
    {
        return this.cursorGradientDirection;
    }

    public void SetCursorGradientDirection(EvreRex.GradientFill.FillDirection value)
    {
        this.cursorGradientDirection = value;
        base.Invalidate();
    }

    public Color GetCursorGradientStart()
    {
        return this.cursorGradientStart;
    }

    public void SetCursorGradientStart(Color value)
    {
        this.cursorGradientStart = value;
        base.Invalidate();
    }

    public Color GetCursorGradientEnd()
    {
        return this.cursorGradientEnd;
    }

    public void SetCursorGradientEnd(Color value)
    {
        this.cursorGradientEnd = value;
        base.Invalidate();
    }

    public InkColor GetCursorInkColor()
    {
        return this.cursorInkColor;
    }

    /// <summary>
    /// Matching colors keep the current ink instance, so the passed object is then not subscribed
    /// to. Different colors move the PropertyChanged subscription to the new object and drop the
    /// cached cursor bitmap so it is rebuilt with the new ink on the next draw.
    /// </summary>
    public void SetCursorInkColor(InkColor value)
    {
        bool unchanged = this.cursorInkColor.Color1.Equals(value.Color1)
            && this.cursorInkColor.Color2.Equals(value.Color2)
            && this.cursorInkColor.Color3.Equals(value.Color3)
            && this.cursorInkColor.Color4.Equals(value.Color4);
        if (!unchanged)
        {
            this.cursorInkColor.PropertyChanged -= new PropertyChangedEventHandler(this.OnCursorInkChanged);
            this.cursorInkColor = value;
            this.cursorInkColor.PropertyChanged += new PropertyChangedEventHandler(this.OnCursorInkChanged);
            if (null != this.cursorBitmap)
            {
                this.cursorBitmap.Dispose();
                this.cursorBitmap = null;
            }
        }
    }

    public Bitmap GetBackgroundImage()
    {
        return this.backgroundImage;
    }

    /// <summary>
    /// Clears the scaled copy so the next DrawBackground stretches the new image; ReleaseResources
    /// disposes the image held here when the control is disposed.
    /// </summary>
    public void SetBackgroundImage(Bitmap value)
    {
        this.backgroundImage = value;
        if (null != this.scaledBackground)
        {
            this.scaledBackground.Dispose();
            this.scaledBackground = null;
        }
    }

    public bool GetDrawSeparators()
    {
        return this.drawSeparators;
    }

    public void SetDrawSeparators(bool value)
    {
        this.drawSeparators = value;
    }

    public Color GetSeparatorColor()
    {
        return this.separatorColor;
    }

    public void SetSeparatorColor(Color value)
    {
        this.separatorColor = value;
    }

    public Color GetBorderColor()
    {
        return this.borderColor;
    }

    public void SetBorderColor(Color value)
    {
        this.borderColor = value;
        base.Invalidate();
    }

    public ImageList GetImageList()
    {
        return this.imageList;
    }

    public void SetImageList(ImageList value)
    {
        this.imageList = value;
    }

    public float GetCursorCornerRadius()
    {
        return (this.cursorCornerRadius * RowListControl.unitSize.Height);
    }

    /// <summary>
    /// Only an actual change drops the cursor cache, because the radius is baked into that bitmap.
    /// </summary>
    public void SetCursorCornerRadius(float value)
    {
        if (this.cursorCornerRadius != value)
        {
            this.cursorCornerRadius = value;
            if (null != this.cursorBitmap)
            {
                this.cursorBitmap.Dispose();
                this.cursorBitmap = null;
            }
        }
    }

    public string GetEmptyListText()
    {
        return this.emptyListText;
    }

    public void SetEmptyListText(string value)
    {
        this.emptyListText = value;
    }

    /// <summary>
    /// Rebuilds nothing itself; it drops the cursor bitmap so DrawInkCursor renders it again, and
    /// then requests a repaint.
    /// </summary>
    private void OnCursorInkChanged(object sender, PropertyChangedEventArgs args)
    {
        if (null != this.cursorBitmap)
        {
            this.cursorBitmap.Dispose();
            this.cursorBitmap = null;
        }
        base.Invalidate();
    }

    private void InitializeGestures()
    {
        this.gestureHandler = new GestureHandler(this);
        this.gestureHandler.SetFlickEnabled(true);
    }

    /// <summary>
    /// Uses the event-handler signature so it can be attached to an event; it eases back whichever
    /// overscroll is non-zero.
    /// </summary>
    internal void BounceBack(object sender, EventArgs args)
    {
        if (this.topOverscroll > 0)
        {
            this.BounceTop();
        }
        if (this.bottomOverscroll > 0)
        {
            this.BounceBottom();
        }
    }

    /// <summary>
    /// Clearing lastFirstIndex forces the scroll limit to be recomputed; the first row becomes 0
    /// with no offset or top bounce.
    /// </summary>
    public void ResetScroll()
    {
        this.lastFirstIndex = -1;
        this.topOverscroll = 0;
        this.firstRowOffset = 0;
        this.SetFirstVisibleIndex(0);
    }

    /// <summary>
    /// Colors are read and written only on a SimpleVScrollBar; any other IVScrollBar reports
    /// Color.Empty and ignores the setter.
    /// </summary>
    public Color GetScrollBarColor()
    {
        SimpleVScrollBar bar = this.scrollBar as SimpleVScrollBar;
        if (bar != null)
        {
            return bar.ScrollBarColor;
        }
        return Color.Empty;
    }

    public void SetScrollBarColor(Color value)
    {
        SimpleVScrollBar bar = this.scrollBar as SimpleVScrollBar;
        if (bar != null)
        {
            bar.BorderColor = value;
            bar.ScrollBarColor = value;
        }
    }

    public int GetScrollPosition()
    {
        // Overscroll is folded into the position: 100 with a top overscroll of 20 reports 80, and
        // with a bottom overscroll of 20 it reports 120.
        return ((this.scrollPosition - this.topOverscroll) + this.bottomOverscroll);
    }

    /// <summary>
    /// Past either end of the range, a released finger with an overscroll under half the height
    /// stops the flick and settles right away. That settle runs before the overscroll field is
    /// updated, so it acts on the previous value. The new overscroll is stored only while it is
    /// less than a full height. For example, with Height 320 and offset -100 after release, the
    /// settle runs and then topOverscroll becomes 100.
    /// </summary>
    public void ScrollWithBounce(int offset)
    {
        if (offset < this.minScrollPosition)
        {
            if (!this.fingerDown && (-offset < (base.Height / 2)))
            {
                this.gestureHandler.StopFlick();
                this.OnScrollEvent(ScrollEventKind.FingerLift);
            }
            if (-offset < base.Height)
            {
                this.topOverscroll = -offset;
            }
        }
        else if (offset > this.maxScrollPosition)
        {
            if (!this.fingerDown && ((offset - this.maxScrollPosition) < (base.Height / 2)))
            {
                this.gestureHandler.StopFlick();
                this.OnScrollEvent(ScrollEventKind.FingerLift);
            }
            if ((offset - this.maxScrollPosition) < base.Height)
            {
                this.bottomOverscroll = offset - this.maxScrollPosition;
            }
        }
        this.ScrollByOffset(offset);
    }

    /// <summary>
    /// The sign picks the direction: negative offsets reveal earlier rows and positive ones later
    /// rows.
    /// </summary>
    public void ScrollByOffset(int offset)
    {
        if (offset < 0)
        {
            this.ScrollUp(-offset);
        }
        else
        {
            this.ScrollDown(offset);
        }
    }

    /// <summary>
    /// Walks back from the first row, adding row heights until the visible part of the first row
    /// plus the distance fits inside the total; that row becomes the new first row. With 40-pixel
    /// rows, first row 5 and offset 10 (30 visible), a distance of 5 stops at row 5 with offset
    /// 40-5-30 = 5.
    /// </summary>
    private void ScrollUp(int distance)
    {
        int index = this.GetFirstVisibleIndex();
        int total = 0;
        int firstVisiblePart = this.GetRowHeight(this.GetFirstVisibleIndex()) - this.firstRowOffset;
        while ((index >= 0) && (index < this.GetRowCount()))
        {
            int height = this.GetRowHeight(index);
            total += height;
            if ((firstVisiblePart + distance) < total)
            {
                this.firstRowOffset = (total - distance) - firstVisiblePart;
                this.SetFirstVisibleIndex(index);
                return;
            }
            index--;
        }
        // Reached only when the walk passes row 0. The remaining distance, taken as distance minus
        // the current offset, becomes bounce: from row 0 at offset 10, a distance of 25 adds 15 to
        // topOverscroll.
        if (this.bounceEnabled)
        {
            this.topOverscroll += distance - this.firstRowOffset;
        }
        this.SetFirstVisibleIndex(0);
        this.firstRowOffset = 0;
    }

    internal int GetLastFirstIndex()
    {
        if (this.lastFirstIndex == -1)
        {
            this.ComputeLastFirstIndex();
        }
        return this.lastFirstIndex;
    }

    internal void SetLastFirstIndex(int value)
    {
        this.lastFirstIndex = value;
    }

    /// <summary>
    /// A pending top bounce absorbs the distance first: with topOverscroll 30, a distance of 10
    /// only reduces it to 20. Otherwise the walk goes forward and the new offset is the distance's
    /// position inside the row where it lands. With 40-pixel rows, row 5 at offset 10 and a
    /// distance of 45 end at row 6 with offset 55-80+40 = 15.
    /// </summary>
    private void ScrollDown(int distance)
    {
        if (this.topOverscroll > 0)
        {
            if (this.topOverscroll > distance)
            {
                this.topOverscroll -= distance;
                return;
            }
            distance -= this.topOverscroll;
            this.topOverscroll = 0;
        }
        int i = this.GetFirstVisibleIndex();
        int total = 0;
        while (i <= this.GetLastFirstIndex())
        {
            int height = this.GetRowHeight(i);
            total += height;
            if ((this.firstRowOffset + distance) < total)
            {
                this.firstRowOffset = (((distance + this.firstRowOffset) - total) + height);
                // The last row that can be first may not scroll past lastFirstOffset, or blank
                // space would show below the final row.
                if ((i == this.GetLastFirstIndex()) && (this.firstRowOffset > this.lastFirstOffset))
                {
                    this.firstRowOffset = this.lastFirstOffset;
                }
                this.SetFirstVisibleIndex(i);
                return;
            }
            i++;
        }
        // The distance runs past the scroll limit, so the view pins to the fully scrolled-down
        // position.
        this.SetFirstVisibleIndex(this.GetLastFirstIndex());
        this.firstRowOffset = this.lastFirstOffset;
    }

    public void ScrollStarted(int offset)
    {
    }

    /// <summary>
    /// A call from another thread is re-posted to the UI thread with BeginInvoke, because drawing
    /// and control state must be touched there. A flick coasting with the finger up stops once the
    /// top overscroll passes a quarter of the height. Otherwise each step scrolls and paints
    /// synchronously.
    /// </summary>
    public void OnScrollOffset(int offset)
    {
        if (this.InvokeRequired)
        {
            this.offsetCallback = new OffsetCallback(this.OnScrollOffset);
            base.BeginInvoke(this.offsetCallback, new object[] { offset });
        }
        else if (!this.fingerDown && (this.topOverscroll > (base.Height / 4)))
        {
            this.gestureHandler.StopFlick();
            this.OnScrollEvent(ScrollEventKind.FlickFinished);
        }
        else
        {
            this.scrollIdle = false;
            this.ScrollByOffset(offset);
            this.RedrawNow();
        }
    }

    /// <summary>
    /// Posted to the UI thread like OnScrollOffset. The kind argument is not examined; every event
    /// marks scrolling idle and eases back any overscroll.
    /// </summary>
    public void OnScrollEvent(ScrollEventKind kind)
    {
        if (this.InvokeRequired)
        {
            this.scrollEventCallback = new ScrollEventCallback(this.OnScrollEvent);
            base.BeginInvoke(this.scrollEventCallback, new object[] { kind });
        }
        else
        {
            this.scrollIdle = true;
            if (this.topOverscroll > 0)
            {
                this.BounceTop();
            }
            if (this.bottomOverscroll > 0)
            {
                this.BounceBottom();
            }
        }
    }

    public void EndScroll()
    {
        this.OnScrollEvent(ScrollEventKind.FlickFinished);
    }

    public SizeF GetUnitSize()
    {
        return RowListControl.unitSize;
    }

    /// <summary>
    /// Walks back from the last row until the summed heights exceed the control height; that row is
    /// the last one that may be first. With ten 40-pixel rows and Height 150, rows 9 to 6 sum to
    /// 160, giving index 6 and offset 10. When all rows fit, both are 0. With no rows nothing
    /// changes, so the value stays -1 and is recomputed on each call.
    /// </summary>
    internal void ComputeLastFirstIndex()
    {
        if (this.GetRowCount() != 0)
        {
            int index = this.GetRowCount() - 1;
            int total = 0;
            do
            {
                int height = this.GetRowHeight(index);
                total += height;
                if (total > base.Height)
                {
                    this.lastFirstOffset = total - base.Height;
                    this.SetLastFirstIndex(index);
                    return;
                }
                index--;
            }
            while (index > -1);
            this.SetLastFirstIndex(0);
            this.lastFirstOffset = 0;
        }
    }

    /// <summary>
    /// Coordinates are relative to the row's top, since OnMouseUp subtracts rowTop. Item styles are
    /// tested from last to first, so where content rectangles overlap the later item wins. It
    /// returns an empty string when there is no style or no hit.
    /// </summary>
    protected string HitTestItem(int rowIndex, int x, int y)
    {
        EvreRex.RowStyle style;
        bool isSelected = rowIndex == this.GetSelectedIndex();
        if (isSelected)
        {
            style = this.rowStyleList[this.GetSelectedStyleIndex(rowIndex)];
        }
        else
        {
            style = this.rowStyleList[this.GetNormalStyleIndex(rowIndex)];
        }
        if (style == null)
        {
            return string.Empty;
        }
        for (int i = style.ItemStyles.Count - 1; i >= 0; i--)
        {
            ItemStyle itemStyle = style.ItemStyles[i];
            if (itemStyle.GetContentRect().Contains(x, y))
            {
                return itemStyle.Name;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Height follows the style that would be used for the row's current selection state; a missing
    /// style counts as height 0, so such rows add nothing to scroll sums.
    /// </summary>
    protected int GetRowHeight(int rowIndex)
    {
        EvreRex.RowStyle style;
        bool isSelected = rowIndex == this.GetSelectedIndex();
        if (isSelected)
        {
            style = this.rowStyleList[this.GetSelectedStyleIndex(rowIndex)];
        }
        else
        {
            style = this.rowStyleList[this.GetNormalStyleIndex(rowIndex)];
        }
        if (style == null)
        {
            return 0;
        }
        return style.RowHeight;
    }

    /// <summary>
    /// Stored only in this field; OnMouseDown shows it on tap-and-hold instead of starting a
    /// gesture.
    /// </summary>
    public override ContextMenu ContextMenu
    {
        get
        {
            return this.contextMenu;
        }
        set
        {
            this.contextMenu = value;
        }
    }

    public Rows GetRows()
    {
        return this.rows;
    }

    internal void SetRows(Rows value)
    {
        this.rows = value;
    }

    public int GetScrollMaximum()
    {
        return this.scrollBar.Maximum;
    }

    public void SetScrollMaximum(int value)
    {
        this.scrollBar.Maximum = value;
    }

    protected Bitmap GetBackBuffer()
    {
        return this.backBuffer;
    }

    internal IVScrollBar GetScrollBar()
    {
        return this.scrollBar;
    }

    internal void SetScrollBar(IVScrollBar value)
    {
        this.scrollBar = value;
    }

    protected void OnScrollBarValueChanged(object sender, EventArgs args)
    {
    }

    /// <summary>
    /// Three cases. A row above the view, or the first row while partly hidden, is brought to the
    /// top with offset 0, limited by the scroll limit. A row below the view that is not fully shown
    /// is aligned to the bottom edge. A fully visible row only repaints. An empty list only
    /// repaints and raises no events.
    /// </summary>
    public void EnsureVisible(int index, bool refresh, SelectionType selectionType)
    {
        if (this.GetRowCount() == 0)
        {
            if (refresh)
            {
                base.Refresh();
            }
            return;
        }
        if ((index < this.GetFirstVisibleIndex()) || ((index == this.GetFirstVisibleIndex()) && (this.firstRowOffset != 0)))
        {
            if (index > this.GetLastFirstIndex())
            {
                this.SetFirstVisibleIndex(this.GetLastFirstIndex());
                this.firstRowOffset = this.lastFirstOffset;
            }
            else
            {
                this.SetFirstVisibleIndex(index);
                this.firstRowOffset = 0;
            }
            if (refresh)
            {
                base.Refresh();
            }
        }
        else if (!this.IsFullyVisible(index))
        {
            this.ScrollToBottomRow(index);
            if (refresh)
            {
                base.Refresh();
            }
        }
        else if (refresh)
        {
            base.Refresh();
        }
        // A new selection raises SelectedIndexChanged; re-confirming the same valid selection
        // raises ListItemFocus instead.
        if (this.lastSelectedIndex != this.GetSelectedIndex())
        {
            this.lastSelectedIndex = this.GetSelectedIndex();
            this.OnSelectedIndexChanged(selectionType);
        }
        else if (this.lastSelectedIndex >= 0)
        {
            this.OnListItemFocus();
        }
        this.lastSelectedIndex = this.GetSelectedIndex();
    }

    /// <summary>
    /// Sums heights from the target row backwards until they exceed the height; that row becomes
    /// first, with the excess as its offset. With Height 150, 40-pixel rows and target 8, rows 8 to
    /// 5 sum to 160, so row 5 is first with offset 10. From EnsureVisible, rows first through
    /// target already exceed the height, so the loop breaks before passing the current first row.
    /// </summary>
    private void ScrollToBottomRow(int index)
    {
        int first = index;
        int total = 0;
        do
        {
            total += this.GetRowHeight(first);
            if (total > base.Height)
            {
                break;
            }
            first--;
        }
        while (first >= 0);
        if (first > this.GetLastFirstIndex())
        {
            this.SetFirstVisibleIndex(this.GetLastFirstIndex());
            this.firstRowOffset = this.lastFirstOffset;
        }
        else
        {
            this.SetFirstVisibleIndex(first);
            this.firstRowOffset = (total - base.Height);
        }
    }

    /// <summary>
    /// Adds row bottoms from the first visible row, starting at the negative offset, and fails as
    /// soon as one passes the bottom edge. With Height 150, offset 10, 40-pixel rows and first row
    /// 5, row 8 ends at exactly 150 and counts as visible, while row 9 ends at 190 and does not.
    /// </summary>
    private bool IsFullyVisible(int index)
    {
        int current = this.GetFirstVisibleIndex();
        int bottom = -this.firstRowOffset;
        do
        {
            bottom += this.GetRowHeight(current);
            current++;
            if (bottom > base.Height)
            {
                return false;
            }
        }
        while (current <= index);
        return true;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        Keys keyCode = e.KeyCode;
        // While the repeat timer drives movement, auto-repeated key-downs are swallowed and not
        // passed to the base class, so each held key moves one row per tick.
        if (this.keyRepeating)
        {
            e.Handled = true;
        }
        else
        {
            switch (keyCode)
            {
                case Keys.Down:
                {
                    // Searches forward past unselectable rows; only a selectable target starts the
                    // repeat timer.
                    int index = this.GetSelectedIndex() + 1;
                    if (index < this.GetRowCount())
                    {
                        while (index < this.GetRowCount())
                        {
                            Row row = this.GetRow(index);
                            if (row.IsSelectable)
                            {
                                break;
                            }
                            index++;
                        }
                        if (index < this.GetRowCount())
                        {
                            this.SetSelectedIndex(index);
                            this.EnsureVisible(this.GetSelectedIndex(), true, SelectionType.ByKeyboard);
                            this.keyRepeating = true;
                            this.keyRepeatDirection = KeyRepeatDirection.Down;
                            this.keyRepeatTimer.Interval = 100;
                            this.keyRepeatTimer.Enabled = true;
                        }
                        else
                        {
                            this.EnsureVisible(this.GetRowCount(), true, SelectionType.ByKeyboard);
                        }
                    }
                    break;
                }
                case Keys.Up:
                {
                    // Same search backwards; no selectable row above leaves the selection in place
                    // and only scrolls to the top.
                    int index = this.GetSelectedIndex() - 1;
                    if (index >= 0)
                    {
                        while (index >= 0)
                        {
                            Row row = this.GetRow(index);
                            if (row.IsSelectable)
                            {
                                break;
                            }
                            index--;
                        }
                        if (index >= 0)
                        {
                            this.SetSelectedIndex(index);
                            this.EnsureVisible(this.GetSelectedIndex(), true, SelectionType.ByKeyboard);
                            this.keyRepeating = true;
                            this.keyRepeatDirection = KeyRepeatDirection.Up;
                            this.keyRepeatTimer.Interval = 100;
                            this.keyRepeatTimer.Enabled = true;
                        }
                        else
                        {
                            this.EnsureVisible(0, true, SelectionType.ByKeyboard);
                        }
                    }
                    break;
                }
                case Keys.Return:
                    // Return raises the edit event before the click event.
                    this.OnListItemEdit();
                    this.OnListItemClick();
                    break;
            }
            base.OnKeyDown(e);
        }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        // Releasing any key ends auto-repeat; the flag reset lets the next key-down be handled
        // again.
        if (this.keyRepeatTimer.Enabled)
        {
            this.keyRepeatTimer.Enabled = false;
            this.keyRepeating = false;
            this.keyRepeatDirection = KeyRepeatDirection.None;
        }
        base.OnKeyUp(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
        // Without this, the timer would keep moving the selection after focus leaves, since no
        // KeyUp arrives.
        if (this.keyRepeatTimer.Enabled)
        {
            this.keyRepeatTimer.Enabled = false;
            this.keyRepeating = false;
            this.keyRepeatDirection = KeyRepeatDirection.None;
        }
        base.OnLostFocus(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        this.UpdateLayoutIfNeeded();
        // Every frame is drawn into the buffer first and then copied in one call, which together
        // with the empty OnPaintBackground avoids flicker.
        if (this.backBuffer == null)
        {
            this.backBuffer = new Bitmap(base.ClientSize.Width, base.ClientSize.Height);
            this.backGraphics = Graphics.FromImage(this.backBuffer);
        }
        this.DrawContent(this.backGraphics);
        e.Graphics.DrawImage(this.GetBackBuffer(), 0, 0);
    }

    /// <summary>
    /// Renders the current state into a temporary bitmap at full size, then slides that image in
    /// over the control and disposes it.
    /// </summary>
    internal void Animate(AnimationDirection direction)
    {
        Bitmap image = new Bitmap(base.Width, base.Height);
        Graphics g = Graphics.FromImage(image);
        this.Render(g);
        this.SlideIn(image, direction);
        if (g != null)
        {
            g.Dispose();
            g = null;
        }
        if (image != null)
        {
            image.Dispose();
            image = null;
        }
    }

    private void SlideIn(Bitmap image, AnimationDirection direction)
    {
        using (Graphics graphics = this.CreateGraphics())
        {
            // Starts three quarters of the width away and moves width/15 every 15 ms, blocking the
            // UI thread meanwhile. With Width 240 the step is 16 and the image is drawn at 180,
            // 164 and so on down to 4, and the loop ends at -12. It is then drawn once more at 0.
            int step = base.Width / 15;
            if (direction == AnimationDirection.RightToLeft)
            {
                int left = (int)(base.Width * 0.75);
                while (left >= 0)
                {
                    graphics.DrawImage(image, left, 0);
                    Thread.Sleep(15);
                    left -= step;
                }
                if (left != 0)
                {
                    graphics.DrawImage(image, 0, 0);
                }
            }
            else
            {
                int left = -((int)(base.Width * 0.75));
                while (left <= 0)
                {
                    graphics.DrawImage(image, left, 0);
                    Thread.Sleep(15);
                    left += step;
                }
                if (left != 0)
                {
                    graphics.DrawImage(image, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Paints directly through CreateGraphics instead of invalidating, so each scroll and bounce
    /// step appears before the method returns.
    /// </summary>
    internal void RedrawNow()
    {
        using (Graphics graphics = this.CreateGraphics())
        {
            this.Render(graphics);
        }
    }

    /// <summary>
    /// Same pipeline as OnPaint, aimed at any Graphics; Animate uses it to capture an off-screen
    /// frame.
    /// </summary>
    internal void Render(Graphics graphics)
    {
        this.UpdateLayoutIfNeeded();
        if (this.backBuffer == null)
        {
            this.backBuffer = new Bitmap(base.ClientSize.Width, base.ClientSize.Height);
            this.backGraphics = Graphics.FromImage(this.backBuffer);
        }
        this.DrawContent(this.backGraphics);
        graphics.DrawImage(this.GetBackBuffer(), 0, 0);
    }

    private void UpdateLayoutIfNeeded()
    {
        // Lays out again when the row count changed since the last layout, and on every frame
        // while no rows are cached.
        if ((this.paintedRowCount != this.GetRowCount()) || (this.GetRows().Count == 0))
        {
            this.UpdateLayout();
            this.paintedRowCount = this.GetRowCount();
        }
    }

    private void DrawContent(Graphics graphics)
    {
        if (this.GetRows().Count == 0)
        {
            // With nothing cached, the remembered selection is forgotten so the next EnsureVisible
            // raises SelectedIndexChanged again.
            this.lastSelectedIndex = -1;
        }
        this.DrawBackground(graphics);
        int top = 0;
        // On the Windows desktop (the designer), only the row styles are drawn as a preview.
        // Elsewhere, an empty list shows the empty text.
        if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            this.DrawDesignerPreview(graphics);
            this.GetScrollBar().Draw(graphics);
        }
        else if ((this.GetRowCount() == 0) && (System.Environment.OSVersion.Platform != PlatformID.Win32NT))
        {
            this.DrawEmptyText(graphics, top);
        }
        else
        {
            this.DrawRows(graphics);
            this.GetScrollBar().Draw(graphics);
        }
    }

    /// <summary>
    /// Stacks each row style once, top to bottom, using the items' designer drawing instead of real
    /// row data.
    /// </summary>
    private void DrawDesignerPreview(Graphics graphics)
    {
        int top = 0;
        for (int i = 0; i < this.rowStyleList.Count; i++)
        {
            EvreRex.RowStyle style = this.rowStyleList[i];
            if (style.ShowCursorInDesigner)
            {
                this.DrawSeparator(graphics, top, style.RowHeight);
                this.DrawCursor(graphics, top, style.RowHeight);
            }
            else
            {
                this.DrawSeparator(graphics, top, style.RowHeight);
            }
            ItemStyles itemStyles = style.ItemStyles;
            for (int j = 0; j < itemStyles.Count; j++)
            {
                ItemStyle itemStyle = itemStyles[j];
                this.DrawDesignerItem(graphics, i, itemStyle, top);
            }
            top += style.RowHeight;
        }
    }

    private void DrawRows(Graphics graphics)
    {
        // Drawing needs at least one row style; without any, painting throws.
        if ((this.rowStyleList == null) || (this.rowStyleList.Count == 0))
        {
            throw new NullReferenceException(Strings.dy(-1156663590));
        }
        int index = this.GetFirstVisibleIndex();
        // The top overscroll shifts all rows down, which shows the bounce gap above the first row.
        int top = -this.firstRowOffset + this.topOverscroll;
        do
        {
            if (index >= this.GetRowCount())
            {
                break;
            }
            Row row = this.GetRow(index);
            // A missing row, or one whose needsBuild field is set, ends drawing. Later rows are
            // not drawn in this pass.
            if ((row == null) || row.needsBuild)
            {
                break;
            }
            bool isSelected = index == this.GetSelectedIndex();
            // The selected style and the cursor apply only when the selected row is selectable;
            // otherwise the normal style is used.
            EvreRex.RowStyle style = (isSelected && this.rows[index].IsSelectable) ? this.rowStyleList[row.SelectedRowStyle] : this.rowStyleList[row.NormalRowStyle];
            this.DrawSeparator(graphics, top, style.RowHeight);
            if (isSelected && this.rows[index].IsSelectable)
            {
                this.DrawCursor(graphics, top, style.RowHeight);
            }
            ItemStyles itemStyles = style.ItemStyles;
            for (int j = 0; j < itemStyles.Count; j++)
            {
                ItemStyle itemStyle = itemStyles[j];
                if (itemStyle != null)
                {
                    string name = itemStyle.Name;
                    RowItem item;
                    // Items are created through the parent TouchList the first time their style
                    // name is drawn, then kept in the row under that name for later frames.
                    if (row.Items.ContainsKey(name))
                    {
                        item = row.Items[name];
                    }
                    else
                    {
                        this.RequestRowItem(out item, index, itemStyles[j], isSelected);
                        row.Items.Add(name, item);
                    }
                    this.DrawItem(graphics, item, index, itemStyles[j], top);
                }
            }
            top += style.RowHeight;
            index++;
        }
        while (top < base.Height);
        // The page size becomes the number of rows actually drawn in this frame.
        this.GetScrollBar().LargeChange = index - this.GetFirstVisibleIndex();
    }

    public int GetSelectedIndex()
    {
        return this.selectedIndex;
    }

    /// <summary>
    /// Accepts the value when the row is selectable or when GetRow returns null, which covers
    /// out-of-range values such as -1. Heights can depend on the selected style, so the scroll
    /// limit is marked stale.
    /// </summary>
    public void SetSelectedIndex(int value)
    {
        Row row = this.GetRow(value);
        if ((row == null) || row.IsSelectable)
        {
            this.selectedIndex = value;
            this.lastFirstIndex = -1;
        }
    }

    private void DrawDesignerItem(Graphics graphics, int rowIndex, ItemStyle style, int top)
    {
        // Dispatches on the style's runtime type to that type's designer drawing; unknown style
        // types draw nothing.
        if (style is ItemStyleText)
        {
            ItemStyleText text = style as ItemStyleText;
            if (text != null)
            {
                text.DrawInDesginer(graphics, top);
            }
        }
        else if (style is ItemStyleImage)
        {
            ItemStyleImage image = style as ItemStyleImage;
            if (image != null)
            {
                image.DrawInDesginer(graphics, top);
            }
        }
        else if (style is ItemStyleCheckBox)
        {
            ItemStyleCheckBox box = style as ItemStyleCheckBox;
            if (box != null)
            {
                box.DrawInDesginer(graphics, top);
            }
        }
        else if (style is ItemStyleRectangle)
        {
            ItemStyleRectangle rectangle = style as ItemStyleRectangle;
            if (rectangle != null)
            {
                rectangle.DrawInDesginer(graphics, top);
            }
        }
    }

    private void DrawItem(Graphics graphics, RowItem item, int rowIndex, ItemStyle style, int top)
    {
        // The item's DataType picks the branch, but drawing happens only when both the style and
        // the item are of the matching class.
        if (item.DataType == RowItemType.RowItemText)
        {
            ItemStyleText text = style as ItemStyleText;
            RowItemText textItem = item as RowItemText;
            if ((text != null) && (textItem != null))
            {
                text.Draw(graphics, textItem, top);
            }
        }
        else if (item.DataType == RowItemType.RowItemImage)
        {
            ItemStyleImage image = style as ItemStyleImage;
            RowItemImage imageItem = item as RowItemImage;
            if ((image != null) && (imageItem != null))
            {
                image.Draw(graphics, imageItem, top);
            }
        }
        else if (item.DataType == RowItemType.RowItemCheckBox)
        {
            ItemStyleCheckBox box = style as ItemStyleCheckBox;
            RowItemCheckBox boxItem = item as RowItemCheckBox;
            if ((box != null) && (boxItem != null))
            {
                box.Draw(graphics, boxItem, top);
            }
        }
        else if (item.DataType == RowItemType.RowItemRectangle)
        {
            ItemStyleRectangle rectangle = style as ItemStyleRectangle;
            RowItemRectangle rectangleItem = item as RowItemRectangle;
            if ((rectangle != null) && (rectangleItem != null))
            {
                rectangle.Draw(graphics, rectangleItem, top);
            }
        }
    }

    private void DrawCursor(Graphics graphics, int top, int height)
    {
        if (this.useGradientCursor)
        {
            // The cursor spans the row minus the scroll bar's width when the bar is showing.
            Rectangle rect = new Rectangle(0, top, base.ClientSize.Width - (this.GetScrollBar().Visible ? this.GetScrollBar().Size.Width : 0), height);
            this.DrawInkCursor(graphics, rect, this.cursorInkColor, this.cursorInkColor.Color4);
        }
        else
        {
            graphics.FillRectangle(BrushCache.GetBrush(SystemColors.Highlight), 0, top, base.ClientSize.Width - (this.GetScrollBar().Visible ? this.GetScrollBar().Size.Width : 0), height);
        }
    }

    private void DrawInkCursor(Graphics graphics, Rectangle bounds, InkColor ink, Color borderInk)
    {
        // The cursor image is built once, at the size of the first bounds it gets, over a
        // transparentKey fill; later rows of other heights stretch it to their bounds. The static
        // RenderingCursorImage flag is on only while the fill runs. The fill rectangle is one
        // pixel smaller so the border fits inside the bitmap.
        if (this.cursorBitmap == null)
        {
            this.cursorBitmap = new Bitmap(bounds.Width, bounds.Height);
            if (null != this.cursorAttributes)
            {
                this.cursorAttributes.Dispose();
            }
            this.cursorAttributes = new ImageAttributes();
            this.cursorAttributes.SetColorKey(this.transparentKey, this.transparentKey);
            using (Graphics cursorGraphics = Graphics.FromImage(this.cursorBitmap))
            {
                Rectangle rectangle = new Rectangle(0, 0, bounds.Width - 1, bounds.Height - 1);
                cursorGraphics.Clear(this.transparentKey);
                InkRenderer.RenderingCursorImage = true;
                this.inkRenderer.SetQuality(RenderQuality.Best);
                this.inkRenderer.FillGradient(cursorGraphics, rectangle, this.GetCursorCornerRadius(), ink, borderInk);
                InkRenderer.RenderingCursorImage = false;
            }
        }
        // The color-key attributes drop the transparentKey pixels, so rounded corners show the
        // background beneath.
        graphics.DrawImage(this.cursorBitmap, bounds, 0, 0, this.cursorBitmap.Width, this.cursorBitmap.Height, GraphicsUnit.Pixel, this.cursorAttributes);
    }

    private void DrawSeparator(Graphics graphics, int top, int height)
    {
        if (this.drawSeparators)
        {
            // The line sits on the row's bottom edge and stops short of a visible scroll bar.
            graphics.DrawLine(BrushCache.GetPen(this.separatorColor), 0, top + height, base.ClientSize.Width - (this.GetScrollBar().Visible ? this.GetScrollBar().Size.Width : 0), top + height);
        }
    }

    private void DrawEmptyText(Graphics graphics, int top)
    {
        SizeF size = graphics.MeasureString(this.emptyListText, this.emptyListFont);
        // The text is centered horizontally at the given top.
        graphics.DrawString(this.emptyListText, this.emptyListFont, BrushCache.GetBrush(this.ForeColor), (((float) base.Width) - size.Width) / 2f, (float) top);
    }

    private void DrawBackground(Graphics graphics)
    {
        // Background precedence: this control's own image, then the gradient, then the static
        // TouchList image, then the host's bitmap via reflection, then a plain parent or own color
        // fill. Both image branches share the scaledBackground cache.
        if (graphics != null)
        {
            if (this.backgroundImage != null)
            {
                if (this.scaledBackground == null)
                {
                    this.scaledBackground = new Bitmap(base.Width, base.Height);
                    using (Graphics scaledGraphics = Graphics.FromImage(this.scaledBackground))
                    {
                        Rectangle srcRect = new Rectangle(0, 0, this.backgroundImage.Width, this.backgroundImage.Height);
                        Rectangle destRect = new Rectangle(0, 0, base.Width, base.Height);
                        scaledGraphics.DrawImage(this.backgroundImage, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                }
                graphics.DrawImage(this.scaledBackground, 0, 0);
            }
            else if (this.useGradientBackground)
            {
                this.DrawGradientBackground(graphics);
            }
            else if (TouchList.StaticBackgroundImage != null)
            {
                if (this.scaledBackground == null)
                {
                    this.scaledBackground = new Bitmap(base.Width, base.Height);
                    using (Graphics scaledGraphics = Graphics.FromImage(this.scaledBackground))
                    {
                        Rectangle srcRect = new Rectangle(0, 0, TouchList.StaticBackgroundImage.Width, TouchList.StaticBackgroundImage.Height);
                        Rectangle destRect = new Rectangle(0, 0, base.Width, base.Height);
                        scaledGraphics.DrawImage(TouchList.StaticBackgroundImage, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                }
                graphics.DrawImage(this.scaledBackground, 0, 0);
            }
            else
            {
                // The host type is resolved by name at run time; when it cannot be loaded, or the
                // grandparent is not of that type, a plain color fill is used.
                Type type = Type.GetType(Strings.dy(-1156663488));
                if ((type != null) && (base.Parent != null) && type.IsInstanceOfType(base.Parent.Parent))
                {
                    this.DrawParentBackground(graphics, type);
                }
                else if (base.Parent == null)
                {
                    graphics.Clear(this.BackColor);
                }
                else
                {
                    graphics.Clear(base.Parent.BackColor);
                }
            }
        }
    }

    /// <summary>
    /// Reads a Bitmap property from the host by reflection and copies the part lying under the
    /// parent TouchList, using the parent's location as the source origin. A parent at (10,40)
    /// copies the host bitmap from (10,40) at this control's size. A null bitmap falls back to a
    /// color fill, and a missing property throws.
    /// </summary>
    private void DrawParentBackground(Graphics graphics, Type hostType)
    {
        Control host = base.Parent.Parent;
        Control parent = base.Parent;
        PropertyInfo property = hostType.GetProperty(Strings.dy(-1156663511));
        if (property != null)
        {
            Bitmap bitmap = (Bitmap) property.GetValue(host, null);
            if (bitmap == null)
            {
                if (base.Parent == null)
                {
                    graphics.Clear(this.BackColor);
                }
                else
                {
                    graphics.Clear(base.Parent.BackColor);
                }
            }
            else
            {
                Rectangle destRect = new Rectangle(0, 0, base.Width, base.Height);
                Rectangle srcRect = destRect;
                srcRect.X = parent.Location.X;
                srcRect.Y = parent.Location.Y;
                graphics.DrawImage(bitmap, destRect, srcRect, GraphicsUnit.Pixel);
            }
        }
        else
        {
            throw new MissingMethodException(Strings.dy(-1156663490));
        }
    }

    private void DrawGradientBackground(Graphics graphics)
    {
        if (this.useGradientBackground)
        {
            EvreRex.GradientFill.Fill(graphics, base.ClientRectangle, this.backgroundGradientStart, this.backgroundGradientEnd, this.backgroundGradientDirection);
        }
    }

    /// <summary>
    /// Left empty because DrawBackground fills the buffer on every frame; erasing here would only
    /// add flicker.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
        {
            base.OnMouseDown(e);
        }
        else
        {
            // A new touch may follow a selection or size change, so the scroll limit is
            // recomputed.
            this.lastFirstIndex = -1;
            this.fingerDown = true;
            // Only a touch that lands while scrolling is idle can become a tap, so touching to
            // stop a flick does not also select a row.
            this.tapStart = this.scrollIdle ? new Point(e.X, e.Y) : new Point(-1, -1);
            int rowTop;
            int rowIndex = this.GetRowAt(e.X, e.Y, out rowTop);
            // For example, a 48-pixel row gives a tolerance of 16 pixels in each direction.
            this.tapTolerance = this.GetRowHeight(rowIndex) / 3;
            // A tap-and-hold opens the context menu instead of starting a gesture; otherwise the
            // control takes focus so arrow keys reach OnKeyDown.
            if ((null != this.ContextMenu) && ContextMenuHelper.IsTapAndHold(e, base.Handle))
            {
                this.ContextMenu.Show(this, new Point(e.X, e.Y));
            }
            else
            {
                this.gestureHandler.FingerDown(e.X, e.Y);
                base.OnMouseDown(e);
                base.Focus();
            }
        }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (e.Button == MouseButtons.Left)
        {
            // Moving beyond the tolerance on either axis cancels the tap, and the gesture then
            // counts only as a drag.
            if ((this.tapStart.Y != -1) && ((Math.Abs(this.tapStart.Y - e.Y) > this.tapTolerance) || (Math.Abs(this.tapStart.X - e.X) > this.tapTolerance)))
            {
                this.tapStart = new Point(-1, -1);
            }
            this.gestureHandler.FingerMove(e.X, e.Y);
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
        {
            base.OnMouseUp(e);
        }
        else if (!base.IsDisposed)
        {
            this.fingerDown = false;
            // A tap needs the release to lie strictly within the tolerance of the start on both
            // axes.
            if ((this.tapStart.Y != -1) && ((Math.Abs(this.tapStart.Y - e.Y) < this.tapTolerance) && (Math.Abs(this.tapStart.X - e.X) < this.tapTolerance)))
            {
                int rowTop;
                int rowIndex = this.GetRowAt(e, out rowTop);
                // Taps outside the cached rows, or on rows that cannot be selected, are passed to
                // the base class and the gesture handler is not told about the release.
                if ((this.GetRows().Count <= rowIndex) || ((rowIndex < 0) || !this.GetRows()[rowIndex].IsSelectable))
                {
                    base.OnMouseUp(e);
                    return;
                }
                // Item hit testing needs a row whose top is on screen; a row partly hidden above
                // (negative rowTop) selects but reports no item.
                if ((rowTop >= 0) && (this.rowItemClick != null))
                {
                    string itemName = this.HitTestItem(rowIndex, e.X, e.Y - rowTop);
                    if (((itemName != null) && (itemName.Length > 0)) && ((this.GetRows().Count > rowIndex) && ((rowIndex >= 0) && this.GetRows()[rowIndex].Items.ContainsKey(itemName))))
                    {
                        RowItem item = this.GetRows()[rowIndex].Items[itemName];
                        // A toggleable item such as a check box changes state and is repainted at
                        // once, before RowItemClick handlers run.
                        if (item.TryToggle())
                        {
                            this.RedrawNow();
                        }
                        this.OnRowItemClick(itemName, rowIndex);
                    }
                    // A RowItemClick handler may dispose the control, so the method stops before
                    // touching it further.
                    if (base.IsDisposed)
                    {
                        return;
                    }
                }
                if (rowIndex < this.GetRowCount())
                {
                    this.SetSelectedIndex(rowIndex);
                    this.EnsureVisible(this.GetSelectedIndex(), true, SelectionType.ByMouse);
                    if (base.IsDisposed)
                    {
                        return;
                    }
                }
            }
            // With no overscroll the gesture handler decides on a flick; otherwise the flick is
            // stopped and the list eases back.
            if ((this.topOverscroll == 0) && (this.bottomOverscroll == 0))
            {
                this.gestureHandler.FingerUp(e.X, e.Y);
            }
            else
            {
                this.gestureHandler.StopFlick();
                this.OnScrollEvent(ScrollEventKind.FlickFinished);
            }
            base.OnMouseUp(e);
            // Clears the pending tap so a later move cannot reuse this start point.
            this.tapStart = new Point(-1, -1);
        }
    }

    private int GetRowAt(MouseEventArgs e, out int rowTop)
    {
        return this.GetRowAt(e.X, e.Y, out rowTop);
    }

    private int GetRowAt(int x, int y, out int rowTop)
    {
        // rowTop receives the top of the returned row, negative when the row is partly hidden.
        // With offset 10, 40-pixel rows and y 65, the bottoms are 30 and 70, so the second visible
        // row is returned with rowTop 30.
        int index = this.GetFirstVisibleIndex();
        int bottom = -this.firstRowOffset;
        rowTop = -1;
        // The loop stops at the first row whose bottom edge lies below y. It returns that row's
        // index, which is one less than the counter after the last increment.
        do
        {
            if ((index < 0) || (index >= this.GetRowCount()))
            {
                return -1;
            }
            Row row = this.GetRow(index);
            // A row is treated as the end of the list for hit testing when it is missing or its
            // needsBuild field is set. DrawRows uses the same test, so clicks only land on rows
            // that were actually drawn.
            if ((row == null) || row.needsBuild)
            {
                return -1;
            }
            EvreRex.RowStyle style = (index == this.GetSelectedIndex()) ? this.rowStyleList[row.SelectedRowStyle] : this.rowStyleList[row.NormalRowStyle];
            rowTop = bottom;
            bottom += style.RowHeight;
            index++;
        }
        while (bottom <= y);
        return index - 1;
    }

    /// <summary>
    /// Each synchronous redraw halves the overscroll until it is no more than 10 scaled pixels,
    /// then snaps to 0. From 100 the frames show 100, 50, 25 and 13, and the loop ends at 7 before
    /// the final frame at 0.
    /// </summary>
    private void BounceBottom()
    {
        int divisor = 2;
        do
        {
            this.RedrawNow();
            this.bottomOverscroll -= this.bottomOverscroll / divisor;
        }
        while (this.bottomOverscroll > ((10f * unitSize.Height)));
        this.bottomOverscroll = 0;
        this.RedrawNow();
    }

    /// <summary>
    /// Same easing as BounceBottom, applied to the gap above the first row.
    /// </summary>
    private void BounceTop()
    {
        int divisor = 2;
        do
        {
            this.RedrawNow();
            this.topOverscroll -= this.topOverscroll / divisor;
        }
        while (this.topOverscroll > ((10f * unitSize.Height)));
        this.topOverscroll = 0;
        this.RedrawNow();
    }

    private void ReleaseResources()
    {
        // The gesture handler is stopped and detached first, so no scroll callbacks arrive while
        // the drawing objects below are being disposed.
        this.gestureHandler.StopFlick();
        this.gestureHandler.SetContainer(null);
        if (null != this.inkRenderer)
        {
            this.inkRenderer.Dispose();
        }
        if (null != this.emptyListFont)
        {
            this.emptyListFont.Dispose();
            this.emptyListFont = null;
        }
        if (null != this.backgroundImage)
        {
            this.backgroundImage.Dispose();
            this.backgroundImage = null;
        }
        if (null != this.scaledBackground)
        {
            this.scaledBackground.Dispose();
            this.scaledBackground = null;
        }
        if (null != this.cursorBitmap)
        {
            this.cursorBitmap.Dispose();
            this.cursorBitmap = null;
        }
        if (null != this.cursorAttributes)
        {
            this.cursorAttributes.Dispose();
            this.cursorAttributes = null;
        }
        if (null != this.backGraphics)
        {
            this.backGraphics.Dispose();
            this.backGraphics = null;
        }
        if (null != this.backBuffer)
        {
            this.backBuffer.Dispose();
            this.backBuffer = null;
        }
    }

    protected override void OnResize(EventArgs e)
    {
        // Every cached value that depends on size is dropped, including the scroll limit, and the
        // layout is redone for the new width and height.
        this.lastFirstIndex = -1;
        if (null != this.scaledBackground)
        {
            this.scaledBackground.Dispose();
            this.scaledBackground = null;
        }
        if (null != this.cursorBitmap)
        {
            this.cursorBitmap.Dispose();
            this.cursorBitmap = null;
        }
        if (null != this.backGraphics)
        {
            this.backGraphics.Dispose();
            this.backGraphics = null;
        }
        if (null != this.backBuffer)
        {
            this.backBuffer.Dispose();
            this.backBuffer = null;
        }
        this.UpdateLayout();
        base.OnResize(e);
    }

    /// <summary>
    /// The scroll bar runs along the right edge at full height and shows only when the rows are
    /// taller than the control. Every row style gets the usable width, minus the bar while it is
    /// visible. The bar's maximum is the row count.
    /// </summary>
    public void UpdateLayout()
    {
        int rowWidth;
        int i;
        if (this.scrollBar != null)
        {
            this.scrollBar.Size = new Size(this.GetScrollBarWidth(), base.Height);
            this.scrollBar.Location = new Point(base.Width - this.scrollBar.Size.Width, 0);
            if (this.NeedsScrollBar())
            {
                this.scrollBar.Visible = true;
            }
            else
            {
                this.scrollBar.Visible = false;
            }
            if ((this.scrollBar != null) && this.scrollBar.Visible)
            {
                rowWidth = base.Width - this.GetScrollBarWidth();
            }
            else
            {
                rowWidth = base.Width;
            }
            if (null != this.rowStyleList)
            {
                for (i = 0; i < this.rowStyleList.Count; i++)
                {
                    this.rowStyleList[i].SetRowWidth(rowWidth);
                }
            }
            this.scrollBar.Maximum = this.GetRowCount();
        }
    }

    private bool NeedsScrollBar()
    {
        // No default styles and no row styles means there is nothing to measure, so no bar is
        // needed.
        if (((Row.DefaultNormalRowStyle == -1) && (Row.DefaultSelectedRowStyle == -1)) && (this.rowStyleList.Count == 0))
        {
            return false;
        }
        int index = 0;
        int total = 0;
        // Sums heights from row 0 and stops at the first total above the height; for example,
        // eight 40-pixel rows in 300 pixels need the bar once the eighth row brings the total to
        // 320.
        do
        {
            total += this.GetRowHeight(index);
            index++;
            if (total > base.Height)
            {
                return true;
            }
        }
        while (index < this.GetRowCount());
        return false;
    }

    protected int GetNormalStyleIndex(int rowIndex)
    {
        // Out-of-range indexes give -1.
        if ((rowIndex >= 0) && (rowIndex < this.GetRowCount()))
        {
            // Rows that are not cached yet, or whose needsBuild field is set, fall back to the
            // default normal style. This lets heights be measured without building the row.
            return (((rowIndex >= this.GetRows().Count) || this.GetRows()[rowIndex].needsBuild) ? Row.DefaultNormalRowStyle : this.GetRows()[rowIndex].NormalRowStyle);
        }
        return -1;
    }

    protected int GetSelectedStyleIndex(int rowIndex)
    {
        // Same fallback as GetNormalStyleIndex, using the default selected style.
        if ((rowIndex >= 0) && (rowIndex < this.GetRowCount()))
        {
            return (((rowIndex >= this.GetRows().Count) || this.GetRows()[rowIndex].needsBuild) ? Row.DefaultSelectedRowStyle : this.GetRows()[rowIndex].SelectedRowStyle);
        }
        return -1;
    }

    /// <summary>
    /// Returns the row for an index and builds it on demand through the parent TouchList. It does
    /// this when the row is not cached yet or when its needsBuild field is set. A freshly built row
    /// is stored and that field is cleared, so the next call returns the cached row. Out-of-range
    /// indexes and a failed build return null.
    /// </summary>
    protected Row GetRow(int rowIndex)
    {
        if ((rowIndex >= 0) && (rowIndex < this.GetRowCount()))
        {
            if ((rowIndex >= this.GetRows().Count) || this.GetRows()[rowIndex].needsBuild)
            {
                Row built = this.RequestRow(rowIndex);
                if (built != null)
                {
                    this.GetRows()[rowIndex] = built;
                    this.GetRows()[rowIndex].needsBuild = false;
                }
                return built;
            }
            return this.GetRows()[rowIndex];
        }
        return null;
    }

    protected Row RequestRow(int rowIndex)
    {
        // Rows can only be built while the parent is a TouchList; otherwise null is returned and
        // GetRow keeps nothing.
        if (null == base.Parent)
        {
            return null;
        }
        TouchList list = base.Parent as TouchList;
        if (null == list)
        {
            return null;
        }
        return list.BuildRow(rowIndex);
    }

    protected void RequestRowItem(out RowItem item, int rowIndex, ItemStyle style, bool isSelected)
    {
        // The item is null whenever the parent is missing or is not a TouchList.
        if (null == base.Parent)
        {
            item = null;
        }
        else
        {
            TouchList list = base.Parent as TouchList;
            if (null == list)
            {
                item = null;
            }
            else
            {
                list.CreateRowItem(out item, rowIndex, style, isSelected);
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        // ReleaseResources runs whatever disposing is; only the component container waits for
        // disposing to be true.
        this.isDisposing = true;
        this.ReleaseResources();
        if (disposing && (null != this.components))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Scaling follows the screen DPI.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        base.AutoScaleMode = AutoScaleMode.Dpi;
    }

    private enum KeyRepeatDirection
    {
        /// <summary>
        /// None marks that no key repeat is active.
        /// </summary>
        None = -1,
        Up = 0,
        Down = 1
    }

    /// <summary>
    /// Delegate types used with BeginInvoke to move scroll callbacks onto the UI thread.
    /// </summary>
    private delegate void ScrollEventCallback(ScrollEventKind kind);

    private delegate void OffsetCallback(int offset);
}
