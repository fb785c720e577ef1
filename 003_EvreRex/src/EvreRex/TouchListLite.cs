/*
 * Wraps a TouchList in a UserControl that shows a flat array of strings, one row per entry, with
 * two row styles built in code: index 0 for normal rows and index 1 for the selected row, each
 * holding a left image, a main text, a subtext and a right image. Items hands the strings to a
 * TextRowSource, which is set as the list's GatheringManager. Most other properties either pass
 * straight through to the inner list or write the same setting into both row styles and then call
 * UpdateControl. The constructor must set the unit size and an empty items array before
 * InitializeControl builds the list, because the list and its row styles exist only from then on
 * and the layout properties read them by fixed index. Selection set through SelectedItemIndex
 * raises a cancelable changing notice first, and mouse and key input on the inner list is
 * re-raised as this control's own events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EvreRex
{
	public class TouchListLite : System.Windows.Forms.UserControl
	{
	    public TouchListLite()
	    {
	        // This call is required by the designer.
	        InitializeComponent();
	
	        // Add any initialization after the InitializeComponent() call
	
	        // Get the scaleFactor
	        RowListControl.unitSize = GetScaleSize();
	
	        // _items must be non-null before InitializeControl, which passes it to SetLines, and
	        // before the Items setter or CreateRowItem read its Length.
	        _items = new String[0];
	        _tags = new Object[0];
	        InitializeControl();
	    }
	
	    /// <summary>
	    /// Shared by every instance; DefaultNormalRowStyle is a freshly constructed RowStyle that
	    /// ShouldSerializeNormalRowStructure uses as its baseline.
	    /// </summary>
	    internal static RowStyle DefaultNormalRowStyle = new RowStyle();
	    internal static RowStyle DefaultSelectedRowStyle = new RowStyle();

	    private TouchList myTouchList;
	    /// <summary>
	    /// The initial instance is not given to _gatheringManager or subscribed to; that happens
	    /// only through the ImageList setter.
	    /// </summary>
	    private TImageList _imageList = new TImageList();
	    /// <summary>
	    /// Holds the lines that rows are built from; Items and InitializeControl both pass the
	    /// current array to SetLines.
	    /// </summary>
	    private TextRowSource _gatheringManager = new TextRowSource();
	
	    /// <summary>
	    /// Replaced in AssignDefaultValuesToRowGathered by the style added at RowStyles[0], so
	    /// RowHeight and ShouldSerializeRowHeight read the normal style the list uses, unless
	    /// SetNormalRowStyle swaps the field.
	    /// </summary>
	    private RowStyle _normalRowStructure = new RowStyle();
	    private RowStyle _selectedRowStructure = new RowStyle();


        /// <summary>
        /// Sets an array of strings that will be the entries in the Selection List
        /// </summary>
	    public string[] Items
	    {
	        // The selection is settled before the rows are rebuilt: a non-empty array with nothing
	        // selected selects row 0, an empty array selects -1, and any other selection is left
	        // as it is. Then cached rows are cleared, the new lines handed to the gathering
	        // manager and the row count updated before the forced refresh. A null value throws on
	        // the first Length read.
	        set
	        {
	            _items = value;
	            if (_items.Length > 0 && myTouchList.SelectedIndex == -1)
	                myTouchList.SetInnerSelectedIndex(0);
	            if (_items.Length == 0)
	                myTouchList.SetInnerSelectedIndex(-1);
	            myTouchList.Rows.Clear();
	            _gatheringManager.SetLines(_items);
	            myTouchList.AllRowsCount = _items.Length;
	            myTouchList.ForceRefresh();
	        }
	
	        get { return _items; }
	    }
	
	    public Object[] Tags
	    {
	        set { _tags = value; }
	
	        get { return _tags; }
	    }

	    /// <summary>
	    /// Gets or sets the image list used by the rows.
	    /// </summary>
	    public TImageList ImageList
	    {
	        get { return _imageList; }
	        // Moves the PropertyChanged subscription from the old list to the new one so that only
	        // the current list's changes force a refresh; null is accepted on either side and
	        // leaves no subscription.
	        set
	        {
	            if (_imageList != null)
	                _imageList.PropertyChanged -= ImageList_PropertyChanged;
	            _imageList = value;
	            _gatheringManager.imageList = _imageList;
	            if (_imageList != null)
	                _imageList.PropertyChanged += ImageList_PropertyChanged;
	            Invalidate();
	        }
	    }

	    private void ImageList_PropertyChanged(object sender, PropertyChangedEventArgs e)
	    {
	        myTouchList.ForceRefresh();
	    }
	
	    private string[] _items;
	    private Object[] _tags;
	
	    #region Events
	    public event System.EventHandler ItemEnteredEvent;
	    /// <summary>
	    /// Backing delegate for the changing notice; it has no public event, and handlers are added
	    /// and removed through the Add_ and Remove_ methods below.
	    /// </summary>
	    private ItemChangingHandler Event_SelectedItemChanging;
	    public event System.EventHandler SelectedItemChanged;
	    public event System.EventHandler SelectedItemPressed;

	    private delegate void ItemChangingHandler(object sender, IndexEventArgs e);
	
	    /// <summary>
	    /// Called by the SelectedItemIndex setter before the index changes; a handler that sets
	    /// Cancel on e stops the change.
	    /// </summary>
	    protected virtual void OnSelectedItemChanging(IndexEventArgs e)
	    {
	        if (Event_SelectedItemChanging != null)
	            Event_SelectedItemChanging(this, e);
	    }
	
	    private void Fire_ItemEnteredEvent()
	    {
	        if (ItemEnteredEvent != null)
	            ItemEnteredEvent(this, EventArgs.Empty);
	    }
	
	    /// <summary>
	    /// Synchronized takes a lock on this instance for the call, so concurrent adds and removes
	    /// on the delegate field do not overwrite each other.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.Synchronized)]
	    private void Add_SelectedItemChanging(ItemChangingHandler d)
	    {
	        Event_SelectedItemChanging += d;
	    }
	
	
	    [MethodImpl(MethodImplOptions.Synchronized)]
	    private void Remove_SelectedItemChanging(ItemChangingHandler d)
	    {
	        Event_SelectedItemChanging -= d;
	    }
	
	    protected virtual void OnSelectedItemChanged()
	    {
	        if (SelectedItemChanged != null)
	            SelectedItemChanged(this, EventArgs.Empty);
	    }
	
	    protected virtual void OnSelectedItemPressed()
	    {
	        if (SelectedItemPressed != null)
	            SelectedItemPressed(this, EventArgs.Empty);
	    }

	    #endregion
	
	    #region Initialization Methods
	
	    private void InitializeControl()
	    {
	        // Indexes into RowStyles for normal and selected rows; they match the order in which
	        // AssignDefaultValuesToRowGathered adds the two styles, normal first, selected second.
	        Row.DefaultNormalRowStyle = 0;
	        Row.DefaultSelectedRowStyle = 1;
	
	
	        myTouchList = new TouchList();
	        myTouchList.Dock = DockStyle.Fill;
	
	
	        // Assign the data gathering and styling manager
	
	        _gatheringManager.SetLines(_items);
	        myTouchList.GatheringManager = _gatheringManager;
	
	        // Default cursor: a gradient from Color1 (74,77,74) to Color4 (33,33,33) with the
	        // middle two colors Empty, and a CursorRadius of 0, the value
	        // ShouldSerializeCursorRadius treats as default.
	        myTouchList.UseGradientCursor = true;
	        myTouchList.CursorGradientBackground = new InkColor();
	        myTouchList.CursorGradientBackground.Color1 = Color.FromArgb(74, 77, 74);
	        myTouchList.CursorGradientBackground.Color2 = Color.Empty;
	        myTouchList.CursorGradientBackground.Color3 = Color.Empty;
	        myTouchList.CursorGradientBackground.Color4 = Color.FromArgb(33, 33, 33);
	        myTouchList.CursorRadius = 0;
	
	        myTouchList.UseGradientBackground = true;
	
	        // Selection and press notices from the inner list surface as this control's
	        // SelectedItemChanged and SelectedItemPressed, with this control as sender.
	        myTouchList.SelectedIndexChanged += delegate(object s, SelectedIndexChangedEventArgs e) { OnSelectedItemChanged(); };
	        myTouchList.SelectedItemPressed += delegate(object s, EventArgs e) { OnSelectedItemPressed(); };
	        myTouchList.EnterKeyPressed += myTouchList_EnterKeyPressed;
	
	        // The inner list fills the whole control, so handlers attached to this control's mouse
	        // and key events get that input only through these forwards; base.OnX raises them with
	        // the inner list's event arguments, so mouse coordinates are those the inner list
	        // reports.
	        myTouchList.MouseDown += delegate(object s, MouseEventArgs e) { base.OnMouseDown(e); };
	        myTouchList.MouseMove += delegate(object s, MouseEventArgs e) { base.OnMouseMove(e); };
	        myTouchList.MouseUp += delegate(object s, MouseEventArgs e) { base.OnMouseUp(e); };
	        myTouchList.KeyDown += delegate(object s, KeyEventArgs e) { base.OnKeyDown(e); };
	        myTouchList.KeyPress += delegate(object s, KeyPressEventArgs e) { base.OnKeyPress(e); };
	        myTouchList.KeyUp += delegate(object s, KeyEventArgs e) { base.OnKeyUp(e); };
	
	
	        // Starts with no rows; the Items setter sets the real count.
	        myTouchList.AllRowsCount = 0;
	        AssignDefaultValuesToRowGathered();
	
	        Controls.Add(myTouchList);
	    }

	    /// <summary>
	    /// Builds the normal and the selected row styles and hands them to the list.
	    /// </summary>
	    private void AssignDefaultValuesToRowGathered()
	    {
	        // The normal style is kept in _normalRowStructure so RowHeight can read it; the
	        // selected style is held only by the list's RowStyles, and only it shows the cursor in
	        // the designer.
	        _normalRowStructure = CreateDefaultRowStyle(Color.DimGray, Strings.dy(-1156663770));

	        RowStyle selectedRowStyle = CreateDefaultRowStyle(Color.White, Strings.dy(-1156663745));
	        selectedRowStyle.ShowCursorInDesigner = true;

	        myTouchList.RowStyles.Add(_normalRowStructure);
	        myTouchList.RowStyles.Add(selectedRowStyle);
	    }

	    /// <summary>
	    /// Adds exactly four item styles in a fixed order, left image, main text, subtext, right
	    /// image, which the Left, MainText, SubText and Right helpers read at indexes 0 to 3;
	    /// inserting or reordering styles here breaks every layout property. The one text color
	    /// goes to both text styles.
	    /// </summary>
	    private RowStyle CreateDefaultRowStyle(Color textColor, string name)
	    {
	        RowStyle rowStyle = new RowStyle();

	        // Left image: 4 units from the left edge and 200 from the right; the right image below
	        // mirrors these numbers.
	        rowStyle.ItemStyles.Add(CreateImageStyle(Alignment.MiddleLeft, 4, 200, Strings.dy(-1156663726)));

	        ItemStyleText mainText = CreateTextStyle(textColor, Strings.dy(-1156663683));
	        // Main text gets a bottom margin of 16 and subtext a top margin of 16; otherwise both
	        // share MiddleLeft and the same side margins, so these margins are the only difference
	        // in their placement.
	        mainText.MarginBottom = 16;
	        rowStyle.ItemStyles.Add(mainText);

	        ItemStyleText subText = CreateTextStyle(textColor, Strings.dy(-1156663799));
	        subText.MarginTop = 16;
	        rowStyle.ItemStyles.Add(subText);

	        rowStyle.ItemStyles.Add(CreateImageStyle(Alignment.MiddleRight, 200, 4, Strings.dy(-1156663787)));

	        rowStyle.Name = name;
	        // 36 design units; the RowHeight getter scales them, so a unitSize.Height of 2 gives 72,
	        // and 1.5 gives 54.
	        rowStyle.RowHeight = 36;
	        return rowStyle;
	    }

	    private static ItemStyleImage CreateImageStyle(Alignment alignment, int marginLeft, int marginRight, string name)
	    {
	        ItemStyleImage imageStyle = new ItemStyleImage();
	        imageStyle.Alignment = alignment;
	        imageStyle.MarginBottom = 0;
	        imageStyle.MarginTop = 0;
	        imageStyle.MarginLeft = marginLeft;
	        imageStyle.MarginRight = marginRight;
	        imageStyle.DataType = RowItemType.RowItemImage;
	        imageStyle.Name = name;
	        return imageStyle;
	    }

	    /// <summary>
	    /// Both text styles start MiddleLeft with 40-unit side margins and an 8-point regular font
	    /// whose family name comes from Strings.dy; only color and name differ between calls.
	    /// </summary>
	    private static ItemStyleText CreateTextStyle(Color foreColor, string name)
	    {
	        ItemStyleText textStyle = new ItemStyleText();
	        textStyle.Alignment = Alignment.MiddleLeft;
	        textStyle.MarginLeft = 40;
	        textStyle.MarginRight = 40;
	        textStyle.DataType = RowItemType.RowItemText;
	        textStyle.Font = new Font(Strings.dy(-1156663710), 8f, FontStyle.Regular);
	        textStyle.ForeColor = foreColor;
	        textStyle.Name = name;
	        return textStyle;
	    }

	    /// <summary>
	    /// Runs when the inner list reports the Enter key and then raises ItemEnteredEvent.
	    /// </summary>
	    private void myTouchList_EnterKeyPressed(object sender, EventArgs e)
	    {
	        SelectedItemIndex = myTouchList.SelectedIndex;
	        Fire_ItemEnteredEvent();
	    }

	    #endregion
	
	    #region Convenience methods

        /// <summary>
        /// Names ending in 1 read RowStyles[0], the normal style, and names ending in 2 read
        /// RowStyles[1], the selected style, at the item index CreateDefaultRowStyle gave them; the
        /// as cast yields null if a different style type sits there.
        /// </summary>
        private ItemStyleImage Left1 { get { return myTouchList.RowStyles[0].ItemStyles[0] as ItemStyleImage; } }
        private ItemStyleImage Left2 { get { return myTouchList.RowStyles[1].ItemStyles[0] as ItemStyleImage; } }

        private ItemStyleText MainText1 { get { return myTouchList.RowStyles[0].ItemStyles[1] as ItemStyleText; } }
        private ItemStyleText MainText2 { get { return myTouchList.RowStyles[1].ItemStyles[1] as ItemStyleText; } }

        private ItemStyleText SubText1 { get { return myTouchList.RowStyles[0].ItemStyles[2] as ItemStyleText; } }
        private ItemStyleText SubText2 { get { return myTouchList.RowStyles[1].ItemStyles[2] as ItemStyleText; } }


        private ItemStyleImage Right1 { get { return myTouchList.RowStyles[0].ItemStyles[3] as ItemStyleImage; } }
        private ItemStyleImage Right2 { get { return myTouchList.RowStyles[1].ItemStyles[3] as ItemStyleImage; } }

	    #endregion

        public Font Text1Font
        {
	        get { return MainText1.Font; }
            // Fonts, margins, alignment and stretching are written to both row styles so a row
            // keeps its layout when it becomes selected; only the fore colors are set per style.
            set { MainText1.Font = value; MainText2.Font = value; UpdateTouchListControl(); }
        }

	    public Color Text1ForeColor
        {
	        get { return MainText1.ForeColor; }
            // Changes only the normal row's main text color; Text1ForeColorSelected covers the
            // selected row.
            set { MainText1.ForeColor = value; UpdateTouchListControl(); }
        }

        public Color Text1ForeColorSelected
        {
            get { return MainText2.ForeColor; }
            set { MainText2.ForeColor = value; UpdateTouchListControl(); }
        }

        public Font Text2Font
        {
	        get { return SubText1.Font; }
            set { SubText1.Font = value; SubText2.Font = value; UpdateTouchListControl(); }
        }

        public Color Text2ForeColor
        {
            get { return SubText1.ForeColor; }
            set { SubText1.ForeColor = value; UpdateTouchListControl(); }
        }

        public Color Text2ForeColorSelected
        {
            get { return SubText2.ForeColor; }
            set { SubText2.ForeColor = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// If true, the left image will be stretched to the dimensions specified in the row style.
        /// </summary>
        public bool LeftImageStretchImage
        {
            get { return Left1.StretchImage; }
            set { Left1.StretchImage = value; Left2.StretchImage = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// If true, the right image will be stretched to the dimensions specified in the row style.
        /// </summary>
        public bool RightImageStretchImage
        {
            get { return Right1.StretchImage; }
            set { Right1.StretchImage = value; Right2.StretchImage = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The left margin for the left image.
        /// </summary>
        public int LeftImageMarginLeft
        {
            get { return Left1.MarginLeft; }
            set { Left1.MarginLeft = value; Left2.MarginLeft = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The right margin for the left image.
        /// </summary>
        public int LeftImageMarginRight
        {
            get { return Left1.MarginRight; }
            set { Left1.MarginRight = value; Left2.MarginRight = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The top margin for the left image.
        /// </summary>
        public int LeftImageMarginTop
        {
            get { return Left1.MarginTop; }
            set { Left1.MarginTop = value; Left2.MarginTop = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The bottom margin for the left image.
        /// </summary>
        public int LeftImageMarginBottom
        {
            get { return Left1.MarginBottom; }
            set { Left1.MarginBottom = value; Left2.MarginBottom = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The left margin for the right image.
        /// </summary>
        public int RightImageMarginLeft
        {
            get { return Right1.MarginLeft; }
            set { Right1.MarginLeft = value; Right2.MarginLeft = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The right margin for the right image.
        /// </summary>
        public int RightImageMarginRight
        {
            get { return Right1.MarginRight; }
            set { Right1.MarginRight = value; Right2.MarginRight = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The top margin for the right image.
        /// </summary>
        public int RightImageMarginTop
        {
            get { return Right1.MarginTop; }
            set { Right1.MarginTop = value; Right2.MarginTop = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The bottom margin for the right image.
        /// </summary>
        public int RightImageMarginBottom
        {
            get { return Right1.MarginBottom; }
            set { Right1.MarginBottom = value; Right2.MarginBottom = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The left margin for the mid text 1.
        /// </summary>
        public int Text1MarginLeft
        {
            get { return MainText1.MarginLeft; }
            set { MainText1.MarginLeft = value; MainText2.MarginLeft = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The right margin for the mid text 1.
        /// </summary>
        public int Text1MarginRight
        {
            get { return MainText1.MarginRight; }
            set { MainText1.MarginRight = value; MainText2.MarginRight = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The top margin for the mid text 1.
        /// </summary>
        public int Text1MarginTop
        {
            get { return MainText1.MarginTop; }
            set { MainText1.MarginTop = value; MainText2.MarginTop = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The bottom margin for the mid text 1.
        /// </summary>
        public int Text1MarginBottom
        {
            get { return MainText1.MarginBottom; }
            set { MainText1.MarginBottom = value; MainText2.MarginBottom = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The left margin for the mid text 2.
        /// </summary>
        public int Text2MarginLeft
        {
            get { return SubText1.MarginLeft; }
            set { SubText1.MarginLeft = value; SubText2.MarginLeft = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The right margin for the mid text 2.
        /// </summary>
        public int Text2MarginRight
        {
            get { return SubText1.MarginRight; }
            set { SubText1.MarginRight = value; SubText2.MarginRight = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The top margin for the mid text 2.
        /// </summary>
        public int Text2MarginTop
        {
            get { return SubText1.MarginTop; }
            set { SubText1.MarginTop = value; SubText2.MarginTop = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The bottom margin for the mid text 2.
        /// </summary>
        public int Text2MarginBottom
        {
            get { return SubText1.MarginBottom; }
            set { SubText1.MarginBottom = value; SubText2.MarginBottom = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The alignment of the left image
        /// </summary>
        public Alignment LeftImageAlignment
        {
            get { return Left1.Alignment; }
            set { Left1.Alignment = value; Left2.Alignment = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The alignment of the main text.
        /// </summary>
        public Alignment Text1Alignment
        {
            get { return MainText1.Alignment; }
            set { MainText1.Alignment = value; MainText2.Alignment = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The alignment of the subtext.
        /// </summary>
        public Alignment Text2Alignment
        {
            get { return SubText1.Alignment; }
            set { SubText1.Alignment = value; SubText2.Alignment = value; UpdateTouchListControl(); }
        }

        /// <summary>
        /// The alignment of the right image
        /// </summary>
        public Alignment RightImageAlignment
        {
            get { return Right1.Alignment; }
            set { Right1.Alignment = value; Right2.Alignment = value; UpdateTouchListControl(); }
        }

	    /// <summary>
	    /// Called after every style edit so the list picks up changes to the item styles inside its
	    /// RowStyles.
	    /// </summary>
	    private void UpdateTouchListControl()
	    {
	        myTouchList.UpdateControl();
	    }

        public int RowHeight
        {
            // The getter reads _normalRowStructure while the setter writes RowStyles[0] and [1];
            // these are the same object after AssignDefaultValuesToRowGathered unless
            // SetNormalRowStyle replaced the field.
            get { return _normalRowStructure.RowHeight; }
            set { 
                myTouchList.RowStyles[0].RowHeight = value;
                myTouchList.RowStyles[1].RowHeight = value;
                UpdateTouchListControl(); 
            }
        }

        protected bool ShouldSerializeRowHeight()
        {
            // The designer persists RowHeight only when it differs from the 36 that
            // CreateDefaultRowStyle assigns.
            return (_normalRowStructure.RowHeight != 36);
        }

		internal RowStyle GetNormalRowStyle()
		{
			return _normalRowStructure;
		}

		internal void SetNormalRowStyle(RowStyle value)
		{
			_normalRowStructure = value;
		}

		protected virtual bool ShouldSerializeNormalRowStructure()
		{
			// Not persisted when null; persisted when the row height or the count of item styles
			// differs from the shared DefaultNormalRowStyle, otherwise false.
			if (_normalRowStructure == null)
				return false;

			bool x = false;

			if( _normalRowStructure.RowHeight != DefaultNormalRowStyle.RowHeight || _normalRowStructure.ItemStyles.Count != DefaultNormalRowStyle.ItemStyles.Count)
				return true;
			return x;
		}

		internal RowStyle GetSelectedRowStyle()
		{
			return _selectedRowStructure;
		}

		internal void SetSelectedRowStyle(RowStyle value)
		{
			_selectedRowStructure = value;
		}

		protected virtual bool ShouldSerializeSelectedRowStructure()
		{
			// Always asks the designer to persist the selected row structure.
			return true;
		}

		#region Properties
		public override ContextMenu ContextMenu
		{
			// Stored on the inner list rather than on this control; the getter reads it back from
			// there.
			set { myTouchList.ContextMenu = value; }
			get { return  myTouchList.ContextMenu; }
		}

		public string NoDataText
		{
			set { myTouchList.NoDataText = value; }
			get { return  myTouchList.NoDataText; }
		}

		public Color ScrollBarColor
		{
			set { myTouchList.ScrollBarColor = value; }
			get { return  myTouchList.ScrollBarColor; }
		}

        protected virtual bool ShouldSerializeScrollBarColor()
	    {  return !Color.DarkGray.Equals(this.ScrollBarColor); }

	    /// <summary>
	    /// The designer writes NoDataText only when it is not "---".
	    /// </summary>
	    protected bool ShouldSerializeNoDataText() { return (!NoDataText.Equals("---")); }

		/// <summary>
		/// Enable or Disable Vertical Gradient Background.
		/// Default is True.
		/// </summary>
		public bool UseGradientBackground
		{
			get { return myTouchList.UseGradientBackground; }
			set { myTouchList.UseGradientBackground = value; }
		}



	    protected bool ShouldSerializeUseGradientBackground()
	    {  return !myTouchList.UseGradientBackground; }



		/// <summary>
		/// Control Gradient Background FillDirection
		/// </summary>
		public GradientFill.FillDirection BackgroundFillDirection
		{
			get { return myTouchList.BackgroundFillDirection; }
			set { myTouchList.BackgroundFillDirection = value; }
		}



	    protected bool ShouldSerializeBackgroundFillDirection()
	    {  return BackgroundFillDirection != GradientFill.FillDirection.LeftToRight; }


	    public override Color BackColor
	    {
	        // The color goes to both this control and the inner list; the getter reads this
	        // control's own value.
	        set { base.BackColor = value; myTouchList.BackColor = value; }
	        get { return  base.BackColor; }
	    }

		/// <summary>
		/// Control Background Start Color
		/// </summary>
		public Color BackgroundStartColor
		{
			get { return myTouchList.BackgroundStartColor; }
			set { myTouchList.BackgroundStartColor = value; }
		}


        /// <summary>
        /// Control Background End Color
        /// </summary>
        public Color BackgroundEndColor
        {
            get { return myTouchList.BackgroundEndColor; }
            set { myTouchList.BackgroundEndColor = value; }
        }

		public InkColor CursorGradientBackground
		{
			get { return myTouchList.CursorGradientBackground; }
			// Invalidate repaints with the new cursor gradient; CursorRadius and SeparatorColor
			// use ForceRefresh instead.
			set { myTouchList.CursorGradientBackground = value; myTouchList.Invalidate(); }
		}

		protected virtual bool ShouldSerializeCursorGradientBackground()
		{
			// Persisted whenever a gradient object is set, since no default value is compared.
			return myTouchList.CursorGradientBackground != null;
		}

		/// <summary>
		/// Enable/Disable Gradient Cursor
		/// </summary>
		public bool UseGradientCursor
		{
			get { return myTouchList.UseGradientCursor; }
			set { myTouchList.UseGradientCursor = value; }
		}

	    protected bool ShouldSerializeUseGradientCursor()
	    {  return !myTouchList.UseGradientCursor; }

		public int CursorRadius
		{
			get { return   myTouchList.CursorRadius; }
			set { myTouchList.CursorRadius = value; myTouchList.ForceRefresh(); }
		}

	    protected bool ShouldSerializeCursorRadius()
	    {  return CursorRadius != 0; }

		/// <summary>
		/// Enable/Disable row seperator.
		/// </summary>
		public bool SeparatorEnabled
		{
			get { return myTouchList.SeparatorEnabled; }
			set { myTouchList.SeparatorEnabled = value;myTouchList.Invalidate(); }
		}



	    protected bool ShouldSerializeSeparatorEnabled()
	    {  return  !SeparatorEnabled; }



		/// <summary>
		/// Control RowSeperator Line Color
		/// </summary>
		public Color SeparatorColor
		{
			get { return myTouchList.SeparatorColor; }
			set { myTouchList.SeparatorColor = value; myTouchList.ForceRefresh(); }
		}



	    protected bool ShouldSerializeSeparatorColor()
	    {  return !myTouchList.SeparatorColor.Equals(Color.LightGray); }

		public Bitmap BackgroundImage
		{
			get { return myTouchList.BackgroundImage; }
			set { myTouchList.BackgroundImage = value; }
		}



		/// <summary>
		/// Enable or Disable Over Scrolling. By default, it is disabled
		/// </summary>
		public bool OverScrollingEnabled
		{
			get { return myTouchList.OverScrollingEnabled; }
			set { myTouchList.OverScrollingEnabled = value; }
		}



	    protected virtual bool ShouldSerializeOverScrollingEnabled()
	    {  return !OverScrollingEnabled; }

		#endregion

		#region Screen resolution helpers
		private System.Drawing.SizeF GetScaleSize()
		{
			// Divides both CurrentAutoScaleDimensions values by 96, so 192 by 192 gives a unit
			// size of 2 by 2 and 144 gives 1.5; the constructor runs InitializeComponent first,
			// which sets AutoScaleMode.
			System.Drawing.SizeF originalSize = base.CurrentAutoScaleDimensions;
			return new System.Drawing.SizeF(originalSize.Width / 96, base.CurrentAutoScaleDimensions.Height / 96);
		}
		#endregion

		#region Main Overridden Methods
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
		}

		protected  override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus (e);
		}

		/// <summary>
		/// Erases nothing: the docked inner list covers the whole client area and paints itself.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
            // Draw Nothing here...
		}

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
		#endregion

		#region Public functions

		/// <summary>
		/// Returns The IVScrollBar interface object
		/// </summary>
		public IVScrollBar VScrollBar
		{
			get { return myTouchList.VScrollBar; }
			set { myTouchList.VScrollBar = value;}
		}

		#endregion

        /// <summary>
        /// Gets or sets SelectedIndex. Setting a new value would reindex the new-to-be-selected item 
        /// </summary>
	    public int SelectedItemIndex
	    {
	        get { return myTouchList.SelectedIndex; }
	        set
	        {
	            // Setting the current index does nothing and raises no events. Otherwise the
	            // changing notice gets the old and requested indexes; if no handler cancels, the
	            // list's index is set, the selection applied with whatever index the list then
	            // reports and SelectionType.Unknown, SelectedItemChanged raised, and the list
	            // redrawn.
	            if (myTouchList.SelectedIndex != value)
	            {
	                IndexEventArgs x = new IndexEventArgs(myTouchList.SelectedIndex, value);
	                OnSelectedItemChanging(x);
	                if (!x.Cancel)
	                {
	                    myTouchList.SetInnerSelectedIndex(value);
                        myTouchList.ApplySelection(myTouchList.SelectedIndex, false, SelectionType.Unknown);
                        OnSelectedItemChanged();
                        this.myTouchList.ForceRefresh();
	                }
	            }
	        }
	    }

		private void hideControl()
		{
			myTouchList.Visible = false;
            this.Focus();
		}

		/// <summary>
		/// Every text style receives the same Items entry, so the main text and the subtext show
		/// the same string. Image styles and indexes at or beyond Length get an empty RowItem.
		/// </summary>
		internal void CreateRowItem(out RowItem anItem, int aRowIndex, ItemStyle aRowItemStyle, bool anIsSelectedRow)
		{
			// A negative index is not caught here and fails on the array read below.
			if (aRowIndex >= _items.Length)
			{
				anItem = new RowItem();
				return;
			}

			if (aRowItemStyle.DataType == RowItemType.RowItemText)
			{
				RowItemText emptyItem = new RowItemText();
				emptyItem.Text = _items[aRowIndex];	
				anItem = emptyItem;
			}
			else
				anItem = new RowItem();
		}

		#region Cleanup objects

		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the inner list sits in Controls and is
			// disposed with the child controls by base.Dispose.
			if( disposing )
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Auto-generated code from .net framework.

		private System.ComponentModel.Container components = null;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
		#endregion

        /// <summary>
        /// Static: reads and writes TouchList.UseManagedGradient, so a change affects every
        /// instance, not just this one.
        /// </summary>
        public static bool UseManagedGradient
        {
            get { return TouchList.UseManagedGradient; }
            set { TouchList.UseManagedGradient = value; }
        }
	}
}
