using System;
using System.Drawing;
using System.Windows.Forms;
using EvreRex;

/// <summary>
/// The properties, events and methods TouchList calls on the list, each passing to the list's own
/// Get/Set, add/remove or other method, and the IRowContainer members the gesture handler calls.
/// </summary>
internal sealed partial class RowListControl
{
    private int mouseMoveTimeThresholdQVGA;
    private int mouseMoveTimeThresholdVGA;

    public int AllRowsCount
    {
        get { return this.GetRowCount(); }
        set { this.SetRowCount(value); }
    }

    public Rows Rows
    {
        get { return this.GetRows(); }
        set { this.SetRows(value); }
    }

    public int SelectedIndex
    {
        get { return this.GetSelectedIndex(); }
        set { this.SetSelectedIndex(value); }
    }

    public int ScrollBarValue
    {
        get { return this.GetFirstVisibleIndex(); }
        set { this.SetFirstVisibleIndex(value); }
    }

    public IVScrollBar VScrollBar
    {
        get { return this.GetScrollBar(); }
        set { this.SetScrollBar(value); }
    }

    public Color ScrollBarColor
    {
        get { return this.GetScrollBarColor(); }
        set { this.SetScrollBarColor(value); }
    }

    public bool SeparatorEnabled
    {
        get { return this.GetDrawSeparators(); }
        set { this.SetDrawSeparators(value); }
    }

    public Color SeparatorColor
    {
        get { return this.GetSeparatorColor(); }
        set { this.SetSeparatorColor(value); }
    }

    public bool UseGradientBackground
    {
        get { return this.GetUseGradientBackground(); }
        set { this.SetUseGradientBackground(value); }
    }

    public EvreRex.GradientFill.FillDirection BackgroundFillDirection
    {
        get { return this.GetBackgroundGradientDirection(); }
        set { this.SetBackgroundGradientDirection(value); }
    }

    public Color BackgroundStartColor
    {
        get { return this.GetBackgroundGradientStart(); }
        set { this.SetBackgroundGradientStart(value); }
    }

    public Color BackgroundEndColor
    {
        get { return this.GetBackgroundGradientEnd(); }
        set { this.SetBackgroundGradientEnd(value); }
    }

    public Bitmap BackgroundImage
    {
        get { return this.GetBackgroundImage(); }
        set { this.SetBackgroundImage(value); }
    }

    public bool UseGradientCursor
    {
        get { return this.GetUseGradientCursor(); }
        set { this.SetUseGradientCursor(value); }
    }

    public InkColor CursorGradientBackground
    {
        get { return this.GetCursorInkColor(); }
        set { this.SetCursorInkColor(value); }
    }

    public float CursorRadius
    {
        get { return this.GetCursorCornerRadius(); }
        set { this.SetCursorCornerRadius(value); }
    }

    public string NoDataText
    {
        get { return this.GetEmptyListText(); }
        set { this.SetEmptyListText(value); }
    }

    public bool OverScrollingEnabled
    {
        get { return this.GetBounceEnabled(); }
        set { this.SetBounceEnabled(value); }
    }

    /// <summary>
    /// Kept for TouchList's properties of the same names; nothing in the list reads them.
    /// </summary>
    public int MouseMoveTimeThresholdQVGA
    {
        get { return this.mouseMoveTimeThresholdQVGA; }
        set { this.mouseMoveTimeThresholdQVGA = value; }
    }

    public int MouseMoveTimeThresholdVGA
    {
        get { return this.mouseMoveTimeThresholdVGA; }
        set { this.mouseMoveTimeThresholdVGA = value; }
    }

    public event EventHandler EnterKeyPressed
    {
        add { this.add_ListItemClick(value); }
        remove { this.remove_ListItemClick(value); }
    }

    public event EventHandler SelectedItemPressed
    {
        add { this.add_ListItemFocus(value); }
        remove { this.remove_ListItemFocus(value); }
    }

    public event RowItemClickedEventHandler RowItemClicked
    {
        add { this.add_RowItemClick(value); }
        remove { this.remove_RowItemClick(value); }
    }

    /// <summary>
    /// Windows Forms on the desktop takes Up and Down as focus moves between controls before
    /// OnKeyDown sees them (the device's framework hands them on); they move the selection here.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    {
        return (keyData == Keys.Up) || (keyData == Keys.Down) || base.IsInputKey(keyData);
    }

    public void JumpToTheTop()
    {
        this.ResetScroll();
    }

    public void OnFingerUp(int index, bool refresh, SelectionType selectionType)
    {
        this.EnsureVisible(index, refresh, selectionType);
    }

    internal void PlayAnimation(AnimationDirection direction)
    {
        this.Animate(direction);
    }

    /// <summary>
    /// Redraws the list now; the rows stay as they are and are gathered again only where their
    /// items are missing.
    /// </summary>
    public void ForceRefresh()
    {
        base.Refresh();
    }

    /// <summary>
    /// The gesture handler scrolls the list by a distance in pixels (down when positive). A move
    /// longer than the list is drawn in steps of at most its height, so no row is passed over
    /// undrawn and rows are gathered in order (a data source may read its rows forward only).
    /// </summary>
    public void ScrollBy(int offset)
    {
        int step = Math.Sign(offset) * Math.Max(base.Height, 1);
        while (Math.Abs(offset) > Math.Abs(step))
        {
            this.OnScrollOffset(step);
            offset -= step;
        }
        this.OnScrollOffset(offset);
    }

    /// <summary>
    /// The gesture handler reports the end of a drag or flick.
    /// </summary>
    public void NotifyFlick(ScrollEventKind kind)
    {
        this.OnScrollEvent(kind);
    }

    /// <summary>
    /// Declared by IRowContainer; the gesture handler has no row height to report, since the
    /// list's row heights come from its row styles.
    /// </summary>
    public void SetRowHeight(int height)
    {
    }
}
