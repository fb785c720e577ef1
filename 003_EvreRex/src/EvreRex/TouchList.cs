/*
 * A touch-style list control that wraps an inner RowListControl, which fills its whole area, and
 * exposes that container's look, scrolling and selection as its own properties and events. Rows
 * are built on demand. BuildRow takes a row's normal or selected RowStyle and asks for one RowItem
 * per ItemStyle. Items come from the bound data when a DataSource and display member are set,
 * otherwise from the GatheringItemEvent handler or a GatheringManager. Binding goes through a
 * CurrencyManager taken from the BindingContext: its list changes clear, insert, rebuild or remove
 * cached rows, its position and SelectedIndex follow each other, and check box edits are written
 * back to the bound item.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace EvreRex
{
	/// <summary>
	/// Most visual and count state lives in rowContainer and is only forwarded here. This class
	/// keeps the RowStyles, the data binding state and the logic that turns a row index into a
	/// filled Row.
	/// </summary>
	public class TouchList : UserControl
	{
		//-------------
		// "Public" vars and methods
		//-------------
		public static bool UseManagedGradient = false;

		public static Bitmap StaticBackgroundImage;

		public event SelectedIndexChangedEventHandler SelectedIndexChanged;
		/// <summary>
		/// Wraps the SelectionType reported by the inner container in event args and raises
		/// SelectedIndexChanged for this control's subscribers.
		/// </summary>
		private void OnSelectedIndexChanged(SelectionType e)
		{
			if (SelectedIndexChanged != null)
			{
				SelectedIndexChangedEventArgs args = new SelectedIndexChangedEventArgs(e);
				SelectedIndexChanged(this, args);
			}
		}
		/// <summary>
		/// When a handler is attached it takes priority over GatheringManager in CreateRowItemCore.
		/// The handler must leave a non-null Item in the args, or BuildRow shows a message box and
		/// throws.
		/// </summary>
		public event GatheringItemEventHandler GatheringItemEvent;
		private void OnGatheringItemEvent(GatheringItemEventArgs e)
		{
			if (GatheringItemEvent != null)
			{
				GatheringItemEvent(this, e);
			}
		}
		public event EventHandler EnterKeyPressed;
		internal virtual void OnEnterKeyPressed()
		{
			if (EnterKeyPressed != null)
			{
				EnterKeyPressed(this, EventArgs.Empty);
			}
		}
		public event EventHandler SelectedItemPressed;
		protected virtual void OnSelectedItemPressed()
		{
			if (SelectedItemPressed != null)
			{
				SelectedItemPressed(this, EventArgs.Empty);
			}
		}
		public event RowItemClickedEventHandler RowItemClicked;
		protected virtual void OnRowItemClicked(RowItemClickedEventArgs args)
		{
			if (RowItemClicked != null)
			{
				RowItemClicked(this, args);
			}
		}

		//-----

		public int MouseMoveTimeThresholdQVGA
		{
			get
			{
				// Both thresholds are stored only in rowContainer, so reading them before
				// construction finishes is not possible; the container is created in the
				// constructor.
				return rowContainer.MouseMoveTimeThresholdQVGA;
			}
			set
			{
				rowContainer.MouseMoveTimeThresholdQVGA = value;
			}
		}

		public int MouseMoveTimeThresholdVGA
		{
			get
			{
				return rowContainer.MouseMoveTimeThresholdVGA;
			}
			set
			{
				rowContainer.MouseMoveTimeThresholdVGA = value;
			}
		}

		public bool UseGradientBackground
		{
			get
			{
				return rowContainer.UseGradientBackground;
			}
			set
			{
				rowContainer.UseGradientBackground = value;
			}
		}
		/// <summary>
		/// Windows Forms designer hook: the property is written to designer code only when this
		/// returns true. Here that happens only when gradient backgrounds are turned off.
		/// </summary>
		protected bool ShouldSerializeUseGradientBackground()
		{
			if (rowContainer.UseGradientBackground == false)
				return true;
			else
				return false;
		}

		public GradientFill.FillDirection BackgroundFillDirection
		{
			get
			{
				return rowContainer.BackgroundFillDirection;
			}
			set
			{
				rowContainer.BackgroundFillDirection = value;
			}
		}
		protected bool ShouldSerializeBackgroundFillDirection()
		{
			// LeftToRight is treated as the default direction, so only other directions are
			// serialized.
			if (BackgroundFillDirection == GradientFill.FillDirection.LeftToRight)
				return false;
			else
				return true;
		}

		public Color BackgroundStartColor
		{
			get
			{
				return rowContainer.BackgroundStartColor;
			}
			set
			{
				rowContainer.BackgroundStartColor = value;
			}
		}

		public Color BackgroundEndColor
		{
			get
			{
				return rowContainer.BackgroundEndColor;
			}
			set
			{
				rowContainer.BackgroundEndColor = value;
			}
		}

		public InkColor CursorGradientBackground
		{
			get
			{
				return rowContainer.CursorGradientBackground;
			}
			set
			{
				rowContainer.CursorGradientBackground = value;
				// Changing the cursor gradient invalidates the container so the selected row
				// repaints with the new fill.
				this.rowContainer.Invalidate();
			}
		}
		protected virtual bool ShouldSerializeCursorGradientBackground()
		{
			if (rowContainer.CursorGradientBackground == null)
				return false;
			else
				return true;
		}

		public bool UseGradientCursor
		{
			get
			{
				return rowContainer.UseGradientCursor;
			}
			set
			{
				rowContainer.UseGradientCursor = value;
				this.rowContainer.Invalidate();
			}
		}
		protected bool ShouldSerializeUseGradientCursor()
		{
			if (rowContainer.UseGradientCursor == false)
				return true;
			else
				return false;
		}

		public int CursorRadius
		{
			get
			{
				// The container's value is cast to int on the way out.
				return (int)rowContainer.CursorRadius;
			}
			set
			{
				rowContainer.CursorRadius = value;
				this.rowContainer.Invalidate();
			}
		}
		protected bool ShouldSerializeCursorRadius()
		{
			if (CursorRadius == 0)
				return false;
			else
				return true;
		}

		public string NoDataText
		{
			get
			{
				return rowContainer.NoDataText;
			}
			set
			{
				rowContainer.NoDataText = value;
			}
		}
		protected bool ShouldSerializeNoDataText()
		{
			// The text is serialized only when it differs from the exact string "No Data In This
			// Data Source"; the comparison is case-sensitive.
			if (NoDataText.Equals("No Data In This Data Source") == true)
				return false;
			else
				return true;
		}

		public override ContextMenu ContextMenu
		{
			get
			{
				// The menu is attached to the inner container, because that control covers the
				// whole TouchList and receives the clicks.
				return rowContainer.ContextMenu;
			}
			set
			{
				rowContainer.ContextMenu = value;
			}
		}

		public IVScrollBar VScrollBar
		{
			get
			{
				return rowContainer.VScrollBar;
			}
			set
			{
				rowContainer.VScrollBar = value;
			}
		}
		protected bool ShouldSerializeVScrollBar()
		{
			// The scroll bar object is never written by the designer, whatever its state.
			return false;
		}

		public bool SeparatorEnabled
		{
			get
			{
				return rowContainer.SeparatorEnabled;
			}
			set
			{
				rowContainer.SeparatorEnabled = value;
				this.rowContainer.Invalidate();
			}
		}
		protected bool ShouldSerializeSeparatorEnabled()
		{
			// The constructor turns separators on, so only a disabled separator needs to be
			// serialized.
			if (SeparatorEnabled == true)
				return false;
			else
				return true;
		}

		public Color SeparatorColor
		{
			get
			{
				return rowContainer.SeparatorColor;
			}
			set
			{
				rowContainer.SeparatorColor = value;
				this.rowContainer.Invalidate();
			}
		}

		public Bitmap BackgroundImage
		{
			get
			{
				return rowContainer.BackgroundImage;
			}
			set
			{
				rowContainer.BackgroundImage = value;
				this.rowContainer.Invalidate();
			}
		}

		public Rows Rows
		{
			get
			{
				// Read-only: the Rows object can be swapped only through ReloadData with a Rows
				// argument, which assigns it on the container.
				return rowContainer.Rows;
			}
		}

		public int AllRowsCount
		{
			get
			{
				return rowContainer.AllRowsCount;
			}
			set
			{
				rowContainer.AllRowsCount = value;
			}
		}
		protected virtual bool ShouldSerializeAllRowsCount()
		{
			// Only a positive count is serialized; zero and negative values are left out.
			if (rowContainer.AllRowsCount > 0)
				return true;
			else
				return false;
		}

		public bool OverScrollingEnabled
		{
			get
			{
				return rowContainer.OverScrollingEnabled;
			}
			set
			{
				rowContainer.OverScrollingEnabled = value;
			}
		}
		protected virtual bool ShouldSerializeOverScrollingEnabled()
		{
			if (OverScrollingEnabled == false)
				return true;
			else
				return false;
		}

		/// <summary>
		/// defRs1_ is replaced by CreateDefaultRowStyle when a default style is generated. defRs2_
		/// is only initialized here.
		/// </summary>
		private RowStyle defRs1_ = new RowStyle();
		private RowStyle defRs2_ = new RowStyle();

		private RowStyles rRowStyles_;

		internal RowListControl rowContainer;

		/// <summary>
		/// The same RowStyles instance is handed to rowContainer in InitializeTouchList, so edits
		/// made through this property are seen by the container directly.
		/// </summary>
		public RowStyles RowStyles
		{
			get
			{
				return rRowStyles_;
			}
		}
		protected virtual bool ShouldSerializeRowStyles()
		{
			if (rRowStyles_ == null)
				return false;
			else
				return true;
		}

		public Color ScrollBarColor
		{
			get
			{
				return rowContainer.ScrollBarColor;
			}
			set
			{
				rowContainer.ScrollBarColor = value;
			}
		}
		protected virtual bool ShouldSerializeScrollBarColor()
		{
			// DarkGray is treated as the default bar color; any other color is serialized.
			if (Color.DarkGray.Equals(ScrollBarColor) == false)
				return true;
			else
				return false;
		}

		public int ScrollBarValue
		{
			get
			{
				return rowContainer.ScrollBarValue;
			}
			set
			{
				rowContainer.ScrollBarValue = value;
			}
		}

		public int SelectedIndex
		{
			get
			{
				return rowContainer.SelectedIndex;
			}
			set
			{
				// The index is read back from the container after setting it, so ApplySelection
				// uses whatever value the container actually kept, and it repaints at once.
				rowContainer.SelectedIndex = value;
				ApplySelection(rowContainer.SelectedIndex, true, SelectionType.ByDeveloper);
			}
		}
		/// <summary>
		/// Same as the SelectedIndex setter, but ApplySelection is told not to refresh, so the
		/// change shows at the next paint.
		/// </summary>
		public void SetSelectedIndexWithoutRefresh(int value)
		{
			rowContainer.SelectedIndex = value;
			ApplySelection(rowContainer.SelectedIndex, false, SelectionType.ByDeveloper);
		}
		internal int GetInnerSelectedIndex()
		{
			return rowContainer.SelectedIndex;
		}
		/// <summary>
		/// Sets the container's index without ApplySelection. _dataManager_PositionChanged uses
		/// this to store the position and then applies the selection itself with its own
		/// SelectionType.
		/// </summary>
		internal void SetInnerSelectedIndex(int value)
		{
			rowContainer.SelectedIndex = value;
		}

		public void ReloadData()
		{
			// rowCount is read before Clear and written back after it, so the cached Rows are
			// emptied while the count the container scrolls over is kept. The rows are then
			// rebuilt lazily from the top.
			int temp = rowContainer.rowCount;
			this.Rows.Clear();
			rowContainer.rowCount = temp;
			this.JumpToTheTop();
			rowContainer.ForceRefresh();
		}
		public void ReloadData(AnimationDirection aDirection)
		{
			// With None there is no animation, and the plain reload runs instead.
			if (aDirection == AnimationDirection.None)
			{
				ReloadData();
				return;
			}

			int temp = rowContainer.rowCount;
			this.Rows.Clear();
			rowContainer.rowCount = temp;
			this.JumpToTheTop();

			rowContainer.PlayAnimation(aDirection);
		}
		public void ReloadData(AnimationDirection aDirection, Rows aRows)
		{
			if (aDirection == AnimationDirection.None)
			{
				ReloadData();
				return;
			}

			// When a different Rows object is passed, the old cached rows are cleared before the
			// container switches to the new collection. Passing the current collection keeps its
			// rows and only resets the count and scroll position.
			if (Object.ReferenceEquals(this.Rows, aRows) == false)
			{
				this.Rows.Clear();
				rowContainer.Rows = aRows;
			}
			rowContainer.rowCount = aRows.Count;
			this.JumpToTheTop();

			rowContainer.PlayAnimation(aDirection);
		}
		public void ReloadData(AnimationDirection aDirection, object aDataSource)
		{
			// InitializeContext(false) stores the source, rebinds and recounts without repainting.
			// The rows are then cleared again, and the animation does the visible update.
			this.InitializeContext(aDataSource);
			this.Rows.Clear();
			this.AllRowsCount = this.DataManager.Count;
			this.JumpToTheTop();

			rowContainer.PlayAnimation(aDirection);
		}
		public void ReloadData(AnimationDirection aDirection, object aDataSource, string aDataMember)
		{
			this.InitializeContext(aDataSource, aDataMember);
			this.Rows.Clear();
			this.AllRowsCount = this.DataManager.Count;
			this.JumpToTheTop();

			rowContainer.PlayAnimation(aDirection);

		}


		public void UpdateControl()
		{
			// Same sequence as the parameterless ReloadData: keep the count, drop the cached rows,
			// scroll to the top and redraw.
			int temp = rowContainer.rowCount;
			this.Rows.Clear();
			rowContainer.rowCount = temp;
			this.JumpToTheTop();
			rowContainer.ForceRefresh();
		}

		public void JumpToTheTop()
		{
			rowContainer.JumpToTheTop();
		}
		internal void ApplySelection(int aCurrentIndex, bool aRefresh, SelectionType aSelectionType)
		{
			// Selection is routed through the container's OnFingerUp with the index, a repaint
			// flag and the SelectionType that is reported to listeners.
			rowContainer.OnFingerUp(aCurrentIndex, aRefresh, aSelectionType);
		}

		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Within this class Dispose() resolves to the protected new Dispose below, which
				// detaches the container and data manager handlers before components and the base
				// control are released.
				Dispose();
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private SizeF ObtainDpiCorrectionRatio()
		{
			// Scale relative to 96 DPI. For example, CurrentAutoScaleDimensions of 192×192 gives
			// 2.0×2.0, and at 96 DPI the ratio is 1×1.
			SizeF result = CurrentAutoScaleDimensions;

			return new SizeF(result.Width / 96, CurrentAutoScaleDimensions.Height / 96);
		}

		public TouchList()
		{
			// InitializeComponent must run first, because it sets AutoScaleMode to Dpi, which the
			// ratio below is read from. RowListControl.unitSize is static, so the last constructed
			// TouchList sets it for all lists.
			this.InitializeComponent();

			// Workaround for DPI problems when the control is localized 
			// from 120 to other values, final size of control is calculated bad.
			RowListControl.unitSize = ObtainDpiCorrectionRatio();

			// RowStyles must exist before InitializeTouchList, which hands this same collection to
			// the container.
			this.rRowStyles_ = new RowStyles(this);
			this.rRowStyles_.AddChangedHandler(new ItemChangedHandler(rTouchList__RowCollectionChanged));

			InitializeTouchList();

			// The list and position handlers are created last. InitializeContext needs them when a
			// DataSource is bound later.
			InitializeDataBindingHandlers();
		}

		private void InitializeTouchList()
		{
			// The container gets a reference back to this control and is docked to fill it, so all
			// painting and input happen on the container.
			this.rowContainer = new RowListControl(this);
			this.rowContainer.Dock = DockStyle.Fill;
			this.rowContainer.rowStyleList = this.rRowStyles_;
			this.rowContainer.SelectedIndexChanged += new SelectedIndexChangedEventHandler(rTouchList__SelectedIndexChange);
			this.rowContainer.EnterKeyPressed += new EventHandler(rTouchList__EnterKeyPressed);
			this.rowContainer.SelectedItemPressed += new EventHandler(rTouchList__SelectedItemPressed);
			this.rowContainer.RowItemClicked += delegate(object sender, RowItemClickedEventArgs e)
			{
				OnRowItemClicked(e);
			};
			this.rowContainer.MouseDown += new MouseEventHandler(rTouchList__MouseDown);
			// Calling the base On... methods raises this control's own MouseMove, MouseUp,
			// MouseDown, KeyDown, KeyPress and KeyUp events. Subscribers to the TouchList
			// therefore see input that actually lands on the inner container.
			this.rowContainer.MouseMove += delegate(object sender, MouseEventArgs e)
			{
				base.OnMouseMove(e);
			};
			this.rowContainer.MouseUp += delegate(object sender, MouseEventArgs e)
			{
				base.OnMouseUp(e);
			};
			this.rowContainer.KeyDown += new KeyEventHandler(rTouchList__KeyDown);
			this.rowContainer.KeyPress += new KeyPressEventHandler(rTouchList_KeyPress);
			this.rowContainer.KeyUp += delegate(object sender, KeyEventArgs e)
			{
				base.OnKeyUp(e);
			};
			// Separators start enabled, which matches ShouldSerializeSeparatorEnabled treating
			// true as the default.
			this.rowContainer.SeparatorEnabled = true;
			this.Controls.Add(this.rowContainer);
		}

		/// <summary>
		/// Style changes repaint at once only on the Windows desktop (the designer). Elsewhere the
		/// next refresh picks them up.
		/// </summary>
		void rTouchList__RowCollectionChanged(object sender, ItemChangedEventArgs e)
		{
			if (System.Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				this.rowContainer.Invalidate();
			}
		}

		internal Row BuildRow(int rowIndex)
		{
			// Rows are not built on the Windows desktop (the designer). There, and for an index at or
			// beyond AllRowsCount, this returns null and the caller shows nothing for that index.
			if (rowIndex >= AllRowsCount || System.Environment.OSVersion.Platform == PlatformID.Win32NT)
				return null;

			Row crtRow = new Row();

			// Rows are appended up to the requested index, each with its own index. For example,
			// with 3 cached rows and rowIndex 5, rows 3, 4 and 5 are appended and crtRow ends as
			// row 5.
			if (rowIndex >= this.Rows.Count)
			{
				for (int cnt = this.Rows.Count; cnt <= rowIndex; ++cnt)
				{
					crtRow = new Row();
					crtRow.SetRowIndex(cnt);
					this.Rows.AppendRow(crtRow);
				}
			}
			else
				crtRow = this.Rows[rowIndex];

			// The selected index uses the row's SelectedRowStyle and every other row its
			// NormalRowStyle. A style number outside RowStyles returns null even after rows were
			// appended above.
			if (rowIndex == rowContainer.SelectedIndex)
			{
				int rs = crtRow.SelectedRowStyle;
				if (rs >= rRowStyles_.Count)
					return null;

				RowStyle rowStyle = rRowStyles_[rs];
				int cnt = rowStyle.ItemStyles.Count;
				for (int i = 0; i < cnt; ++i)
				{
					RowItem rowItem;
					ItemStyle itemStyle = rowStyle.ItemStyles[i];
					this.CreateRowItem(out rowItem, rowIndex, itemStyle, true);
					if (rowItem == null)
					{
						if ((itemStyle != null) && (itemStyle.Name != null) && (itemStyle.Name.Length > 0))
						{
							// The message names the item style when it has a name, otherwise its
							// data type, and the same text goes into the ArgumentNullException.
							MessageBox.Show("Return RowItem is null in the partner of : " + itemStyle.Name, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
							throw new ArgumentNullException("Return RowItem is null in the partner of : " + itemStyle.Name);
						}
						else
						{
							MessageBox.Show("Return RowItem is null in the partner of : " + itemStyle.DataType.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
							throw new ArgumentNullException("Return RowItem is null in the partner of : " + itemStyle.DataType.ToString());
						}
					}

					// Rectangle items are added only if their name is not yet present, so repeated
					// names are skipped. Any other item with a name already in the row throws. A
					// row with items must therefore have Items cleared before it is built again,
					// as UpdateRowsByChangeItemNotify does.
					if (itemStyle is ItemStyleRectangle)
					{
						if (crtRow.Items.ContainsKey(itemStyle.Name) == false)
						{
							crtRow.Items.Add(itemStyle.Name, rowItem);
						}
					}
					else
					{
						if (crtRow.Items.ContainsKey(itemStyle.Name) == true)
						{
							throw new ArgumentException("A row item with the name : " + itemStyle.Name + " is already existed. Please check if there is equal names in corresponding row style.");
						}
						crtRow.Items.Add(itemStyle.Name, rowItem);
					}
				}
			}
			else
			{
				// Same item loop as the selected branch, but with the normal style and
				// aSelectedRow false passed to CreateRowItem.
				int ns = crtRow.NormalRowStyle;
				if (ns >= rRowStyles_.Count)
					return null;

				RowStyle rowStyle = rRowStyles_[ns];
				int cnt = rowStyle.ItemStyles.Count;
				for (int i = 0; i < cnt; ++i)
				{
					RowItem rowItem;
					ItemStyle itemStyle = rowStyle.ItemStyles[i];
					this.CreateRowItem(out rowItem, rowIndex, itemStyle, false);
					if (rowItem == null)
					{
						if ((itemStyle != null) && (itemStyle.Name != null) && (itemStyle.Name.Length > 0))
						{
							MessageBox.Show("Return RowItem is null in the partner of : " + itemStyle.Name, "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
							throw new ArgumentNullException("Return RowItem is null in the partner of : " + itemStyle.Name);
						}
						else
						{
							MessageBox.Show("Return RowItem is null in the partner of : " + itemStyle.DataType.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
							throw new ArgumentNullException("Return RowItem is null in the partner of : " + itemStyle.DataType.ToString());
						}
					}

					if (itemStyle is ItemStyleRectangle)
					{
						if (crtRow.Items.ContainsKey(itemStyle.Name) == false)
						{
							crtRow.Items.Add(itemStyle.Name, rowItem);
						}
					}
					else
					{
						if (crtRow.Items.ContainsKey(itemStyle.Name) == true)
						{
							throw new ArgumentException("A row item with the name : " + itemStyle.Name + " is already existed. Please check if there is equal names in corresponding row style.");
						}
						crtRow.Items.Add(itemStyle.Name, rowItem);
					}
				}
			}

			// The index is set again for a row that already existed, so a row moved by Insert or
			// RemoveAt gets its current position.
			crtRow.SetRowIndex(rowIndex);

			return crtRow;
		}

		internal void DetachRowItemHandlers(Row aRow)
		{
			// Counterpart of CreateRowItem: the handler is removed according to the item's runtime
			// type, check box or image, and other items are left alone.
			Dictionary<string, RowItem>.ValueCollection valueCol = aRow.Items.Values;
			foreach (RowItem itemTmp in valueCol)
			{
				if (itemTmp is RowItemCheckBox)
				{
					RowItemCheckBox item = itemTmp as RowItemCheckBox;
					if (item != null)
						item.PropertyChanged -= this.TouchList_PropertyChanged;
				}
				else if (itemTmp is RowItemImage)
				{
					RowItemImage item = itemTmp as RowItemImage;
					if (item != null)
						item.PropertyChanged -= this.TouchList_PropertyChanged_BackgroundImage;
				}
			}
		}

		internal void CreateRowItem(out RowItem aItem, int aRowIndex, ItemStyle aItemStyle, bool aSelectedRow)
		{
			this.CreateRowItemCore(out aItem, aRowIndex, aItemStyle, aSelectedRow);

			if (aItem == null)
				return;

			// For data binding purpose.
			aItem.SetStyle(aItemStyle);

			// Check boxes get the write-back handler and images get the repaint handler. The
			// choice follows the style's DataType, and the cast guards against an item of another
			// type.
			if (aItemStyle.DataType == RowItemType.RowItemCheckBox)
			{
				RowItemCheckBox item = aItem as RowItemCheckBox;
				if(item != null)
					item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.TouchList_PropertyChanged);
			}
			else if (aItemStyle.DataType == RowItemType.RowItemImage)
			{
				RowItemImage item = aItem as RowItemImage;
				if (item != null)
					item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.TouchList_PropertyChanged_BackgroundImage);
			}
		}
		private void TouchList_PropertyChanged_BackgroundImage(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			ForceRefresh();
		}

		private void TouchList_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only Checked changes are written back, and only while a DataSource is set. The row
			// is found by reference, so an item whose row is no longer cached (index -1) is
			// ignored. For example, toggling the box in cached row 4 writes its value to bound
			// list item 4.
			if (e.PropertyName == "Checked")
			{
				if (this.DataSource != null)
				{
					RowItemCheckBox item = sender as RowItemCheckBox;
					if (item != null)
					{
						ItemStyleCheckBox itemStyle = item.GetStyle() as ItemStyleCheckBox;
						if (itemStyle != null)
						{
							int rowIndex = FindIndexFromRow(item, itemStyle);
							if (rowIndex > -1)
							{
								UpdateRowItemByCheckState(aRowItem: item, aRowIndex: rowIndex, aBindingMemberName: itemStyle.DisplayMember);
							}
						}
					}
				}
			}
		}

		private int FindIndexFromRow(RowItem rowItem, ItemStyle itemStyle)
		{
			// Linear scan of the cached rows, comparing by reference under the style's item name.
			// It returns the first match, or -1 when no cached row holds this exact item.
			int cnt = this.Rows.Count;
			for (int i = 0; i < cnt; ++i)
			{
				if (this.Rows[i].Items.ContainsKey(itemStyle.Name) == true)
				{
					if(Object.ReferenceEquals(rowItem, this.Rows[i].Items[itemStyle.Name]) == true)
						return i;
				}
			}

			return -1;
		}
		
		/// <summary>
		/// Ask what RowItem we should show when a specific row index is passed.
		/// </summary>
		internal void CreateRowItemCore(out RowItem aItem, int aRowIndex, ItemStyle aItemStyle, bool aSelectedRow)
		{
			// Rectangles never need data and are always created here. Text and check box styles
			// are bound only when a DataSource is set and their DisplayMember is non-empty.
			// Otherwise the request falls through to GatheringItemEvent, then GatheringManager,
			// and null when neither exists.
			if (aItemStyle.DataType == RowItemType.RowItemRectangle)
			{
				aItem = new RowItemRectangle();
				return;
			}

			if (this.DataSource != null)
			{
				if (aItemStyle.DataType == RowItemType.RowItemText)
				{
					ItemStyleText itemStyle = aItemStyle as ItemStyleText;
					if (itemStyle.DisplayMember != null && itemStyle.DisplayMember.Length > 0)
					{
						RowItemText newRowItem;
						this.UpdateRowItemByDataBind(out newRowItem, itemStyle, aRowIndex, itemStyle.DisplayMember);
						aItem = newRowItem;
						return;
					}
				}
				else if (aItemStyle.DataType == RowItemType.RowItemCheckBox)
				{
					ItemStyleCheckBox itemStyle = aItemStyle as ItemStyleCheckBox;
					if (itemStyle.DisplayMember != null && itemStyle.DisplayMember.Length > 0)
					{
						RowItemCheckBox newRowItem;
						this.UpdateRowItemByCheckState(out newRowItem, itemStyle, aRowIndex, itemStyle.DisplayMember);
						aItem = newRowItem;
						return;
					}
				}
				else if (aItemStyle.DataType == RowItemType.RowItemRectangle)
				{
					aItem = new RowItemRectangle();
					return;
				}
			}

			if (GatheringItemEvent != null)
			{
				GatheringItemEventArgs args = new GatheringItemEventArgs(aRowIndex, aItemStyle, aSelectedRow);
				OnGatheringItemEvent(args);
				aItem = args.Item;
			}
			else if ( GatheringManager != null)
			{
				GatheringManager.GatheringItem(out aItem, aRowIndex, aItemStyle, aSelectedRow);
			}
			else
			{
				aItem = null;
				return;
			}
		}

		// While no GatheringItemEvent handler is attached, 
		// you can give a IGatheringItem to this control
		// to supply the row items.
		public IGatheringItem GatheringManager;

		[DefaultValue(null)]
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				// Assigning the same object again does nothing. A new source rebinds and repaints
				// through InitializeContext(true), which returns early while BindingContext is
				// null.
				if (_dataSource != value)
				{
					_dataSource = value;
					InitializeContext(true);
				}
			}
		}
		protected virtual bool ShouldSerializeDataSource()
		{
			if (_dataSource != null)
				return true;
			else
				return false;
		}

		[DefaultValue(null)]
		public string DataMember
		{
			get { return _dataMember; }
			set
			{
				// Changing the member rebinds against the current source and repaints, just as the
				// DataSource setter does.
				if (_dataMember != value)
				{
					_dataMember = value;
					this.InitializeContext(true);
				}
			}
		}
		protected virtual bool ShouldSerializeDataMember()
		{
			if (_dataMember != null && _dataMember.Length > 0)
				return true;
			else
				return false;
		}

		public string DisplayMember
		{
			get { return _displayMember; }
			set
			{
				// The value is only stored. CorrectDisplayMember reads it when a default row style
				// is generated, so changing it later does not alter existing styles.
				if (_displayMember != value)
				{
					_displayMember = value;
				}
			}
		}
		protected virtual bool ShouldSerializeDisplayMember()
		{
			if (_displayMember != null && _displayMember.Length > 0)
				return true;
			else
				return false;
		}


		protected CurrencyManager DataManager
		{
			get
			{
				return _dataManager;
			}
		}

		protected override void OnBindingContextChanged(EventArgs e)
		{
			base.OnBindingContextChanged(e);
		}


		//----- Implement

		internal void InitializeDataBindingHandlers()
		{
			// Reset, ItemMoved and any type not handled here rebuild the whole list. ItemAdded,
			// ItemChanged and ItemDeleted touch only the row at NewIndex.
			_contextChangedEvent = delegate(object sender, ListChangedEventArgs e)
			{
				if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.ItemMoved)
				{
					UpdateRows(true);
				}
				else if (e.ListChangedType == ListChangedType.ItemAdded)
				{
					UpdateRowsByAddItemNotify(e.NewIndex);
				}
				else if (e.ListChangedType == ListChangedType.ItemChanged)
				{
					UpdateRowsByChangeItemNotify(e.NewIndex);
				}
				else if (e.ListChangedType == ListChangedType.ItemDeleted)
				{
					UpdateRowsByRemoveItemNotify(e.NewIndex);
				}
				else
				{
					UpdateRows(true);
				}
			};

			// The handlers are kept in fields so the same delegate instances can be removed from
			// an old CurrencyManager and in Dispose.
			_positionChangedEvent = new EventHandler(_dataManager_PositionChanged);
		}

		internal void InitializeContext(object aDataSource)
		{
			InitializeContext(aDataSource, string.Empty);
		}
		internal void InitializeContext(object aDataSource, string aDataMember)
		{
			// The fields are set directly, bypassing the DataSource and DataMember setters, so the
			// rebind below runs without an immediate repaint.
			if (_dataMember != aDataMember)
				_dataMember = aDataMember;

			if (_dataSource != aDataSource)
				_dataSource = aDataSource;

			this.InitializeContext(false);
		}

		private void InitializeContext(bool aUpdateControl)
		{
			// No binding happens without a source and a BindingContext. The previous manager, if
			// any, stays subscribed.
			if (_dataSource == null || this.BindingContext == null)
				return;

			// Binds this DataSource to the DataManager
			CurrencyManager dataManager;

			try
			{
				// The DataMember is used only when it is non-empty and BindingContext yields a
				// CurrencyManager for it. Otherwise the source alone is bound.
				if (_dataMember != null && _dataMember.Length > 0 && this.BindingContext[_dataSource, _dataMember] is CurrencyManager)
				{
					dataManager = this.BindingContext[_dataSource, _dataMember] as CurrencyManager;
				}
				else
				{
					dataManager = this.BindingContext[_dataSource] as CurrencyManager;
				}
			}
			catch (ArgumentException)
			{
				// An ArgumentException from the BindingContext lookup leaves the current binding
				// and rows unchanged.
				return;
			}

			// Handlers move from the old manager to the new one, so only one manager at a time
			// drives this control.
			if (this._dataManager != dataManager)
			{
				if (this._dataManager != null)
				{
					this._dataManager.ListChanged -= this._contextChangedEvent;
					this._dataManager.PositionChanged -= this._positionChangedEvent;
				}

				_dataManager = dataManager;

				if (_dataManager != null)
				{
					_dataManager.ListChanged += this._contextChangedEvent;
					_dataManager.PositionChanged += _positionChangedEvent;
				}

				// If row style has not been set, create default RowStyle.
				if (this.RowStyles.Count == 0)
				{
					CreateDefaultRowStyle(CorrectDisplayMember());
				}
			}
			// If row style has not been set, create default RowStyle.
			else if (this.RowStyles.Count == 0)
			{
				CreateDefaultRowStyle(CorrectDisplayMember());
			}

			UpdateRows(aUpdateControl);
		}

		private void UpdateRows(bool aUpdateControl)
		{
			// Cached rows are dropped and the count follows the bound list, so every row is
			// rebuilt from data as it is shown. A repaint happens only when requested.
			this.Rows.Clear();
			this.AllRowsCount = this.DataManager.Count;

			if (aUpdateControl == true)
				ForceRefresh();
		}

		/// <summary>
		/// Synchronizes one of the display Rows with the bound data 
		/// when a item is added in the bound data source.
		/// </summary>
		/// <param name="aIndex">
		/// Index of the added item in the bound list.
		/// </param>
		private void UpdateRowsByAddItemNotify(int aIndex)
		{
			// The upper bound is inclusive, so an item added just past the last row, for example
			// index 10 of 10, is accepted.
			if (aIndex >= 0 && aIndex <= this.AllRowsCount)
			{
				// The new row is inserted first, so that BuildRow fills it instead of appending a
				// row of its own or refilling the row already at that index.
				this.rowContainer.Rows.Insert(aIndex, new Row());
				// The count is updated before BuildRow so the new index passes its AllRowsCount
				// check.
				this.rowContainer.rowCount = this.DataManager.Count;

				Row newRow = BuildRow(aIndex);

				// When BuildRow returns null, for example on the Windows desktop, the placeholder
				// row stays and no repaint is forced.
				if (newRow != null)
				{
					// The inserted row is marked built. A later ItemChanged notification
					// for the same index clears its items and marks it to be built again.
					newRow.needsBuild = false;

					this.rowContainer.rowCount = this.DataManager.Count;
					ForceRefresh();
				}
			}
		}

		/// <summary>
		/// Synchronizes one of the display Rows with the bound data, 
		/// when a item has changed in the bound data source.
		/// </summary>
		/// <param name="aIndex">
		/// Index of the changed item in the bound list.
		/// </param>
		private void UpdateRowsByChangeItemNotify(int aIndex)
		{
			// Rows that have not been built yet are ignored, because they will be read fresh from
			// the data when first shown.
			if (aIndex >= 0 && aIndex < this.rowContainer.Rows.Count)
			{
				this.rowContainer.Rows[aIndex].Items.Clear();
				this.rowContainer.Rows[aIndex].needsBuild = true;

				ForceRefresh();
			}
		}

		/// <summary>
		/// This method updates one of the display rows when an item has been removed in the bound data.
		/// </summary>
		/// <param name="aIndex">The index of the item to be deleted from the data display.</param>
		private void UpdateRowsByRemoveItemNotify(int aIndex)
		{
			// The index is checked against AllRowsCount, the count before the deletion.
			if (aIndex >= 0 && aIndex < AllRowsCount)
			{
				// The item's row is removed only if it has been built, and the count then follows
				// the bound list. For example, deleting index 3 out of 10 rows leaves a count of 9.
				if (aIndex < this.rowContainer.Rows.Count)
					this.rowContainer.Rows.RemoveAt(aIndex);
				this.rowContainer.rowCount = this.DataManager.Count;
				ForceRefresh();
			}
		}

		private void UpdateRowItemByDataBind(out RowItemText aItem, ItemStyle aItemStyle, int aRowIndex, string aBindingMemberName)
		{
			aItem = new RowItemText();
			// A row past the end of the bound list gets an empty text item instead of failing.
			if (aRowIndex >= this._dataManager.List.Count)
			{
				aItem.Text = string.Empty;
				return;
			}
			object currItem = this._dataManager.List[aRowIndex];

			// "*" shows the whole bound item's ToString instead of one of its properties.
			if (aBindingMemberName != null && aBindingMemberName.Equals("*"))
			{
				aItem.Text = currItem.ToString();
				return;
			}

			PropertyDescriptorCollection properties = this.DataManager.GetItemProperties();

			PropertyDescriptor pd = null;
			// For example, with member "Name" the item's Name property is read, and null shows as
			// empty text. An empty member shows the item's ToString, and a named member that is
			// not found shows empty text.
			pd = properties.Find(aBindingMemberName, false);
			if (pd != null)
			{
				object value = pd.GetValue(currItem);
				aItem.Text = (value != null) ? value.ToString() : string.Empty;
			}
			else
			{
				if (aBindingMemberName == null || aBindingMemberName.Length == 0)
					aItem.Text = currItem.ToString();
				else
					aItem.Text = string.Empty;
			}
		}

		private void UpdateRowItemByCheckState(out RowItemCheckBox aRowItem, ItemStyle aItemStyle, int aRowIndex, string aBindingMemberName)
		{
			aRowItem = new RowItemCheckBox();

			// A row past the end of the list gets an unchecked box.
			if (aRowIndex >= this._dataManager.List.Count)
			{
				return;
			}
			object currItem = this._dataManager.List[aRowIndex];

			if (aBindingMemberName != null && aBindingMemberName.Equals("*"))
			{
				// The value goes through its string form, so it must read "True" or "False" in any
				// case. Other text makes Convert.ToBoolean throw a FormatException.
				aRowItem.Checked = System.Convert.ToBoolean((currItem.ToString()));
				return;
			}

			PropertyDescriptorCollection properties = this.DataManager.GetItemProperties();

			PropertyDescriptor pd = null;
			pd = properties.Find(aBindingMemberName, false);
			if (pd != null)
			{
				// A null or database null value leaves the box unchecked.
				object value = pd.GetValue(currItem);
				aRowItem.Checked = (value != null && !System.Convert.IsDBNull(value)) && System.Convert.ToBoolean(value.ToString());
			}
			else
			{
				// A named member that is not found leaves the box unchecked.
				if (aBindingMemberName == null || aBindingMemberName.Length == 0)
					aRowItem.Checked = System.Convert.ToBoolean((currItem.ToString()));
			}
		}

		private void UpdateRowItemByCheckState(RowItemCheckBox aRowItem, int aRowIndex, string aBindingMemberName)
		{
			// Write-back counterpart of the overload above: the same member rules pick what is
			// written, with the check state going in instead of coming out.
			if (aRowIndex >= this._dataManager.List.Count)
			{
				return;
			}
			object currItem = this._dataManager.List[aRowIndex];

			if (aBindingMemberName != null && aBindingMemberName.Equals("*"))
			{
				this._dataManager.List[aRowIndex] = aRowItem.Checked;
				return;
			}

			PropertyDescriptorCollection properties = this.DataManager.GetItemProperties();

			PropertyDescriptor pd = null;
			pd = properties.Find(aBindingMemberName, false);
			if (pd != null)
			{
				// A named property that is found is written through its descriptor. For "*" or an
				// empty member, the bound item itself is replaced by the value.
				pd.SetValue(currItem, aRowItem.Checked);
			}
			else
			{
				// A named member that is not found writes nothing.
				if (aBindingMemberName == null || aBindingMemberName.Length == 0)
					this._dataManager.List[aRowIndex] = aRowItem.Checked;
			}
		}

		private string CorrectDisplayMember()
		{
			// An explicit DisplayMember wins. Otherwise the first property reported by the manager
			// is used, for example "Id" when the items' properties are listed as Id then Name.
			// With no properties the result is empty, and the default text items then get no bound
			// text and fall through to the gathering path.
			if (_displayMember != null && _displayMember.Length > 0)
			{
				return _displayMember;
			}

			string defDisplayMember = string.Empty;
			PropertyDescriptorCollection itemProperties = this._dataManager.GetItemProperties();
			if (itemProperties.Count > 0)
			{
				defDisplayMember = itemProperties[0].Name;
				return defDisplayMember; // This is the first property.
			}

			return defDisplayMember;
		}

		/// <summary>
		/// Creates a simple style when projected by the user DataBond control
		/// does not specify an appearance. Generally, when DataSource assigns a value,
		/// on the RowStyles if there is no item, to create a RowStyle appearance according to the assigned DataSource.
		/// </summary>
		private void CreateDefaultRowStyle(string aDisplayMemberName)
		{
			// This is for only Text style
			if (this.RowStyles.Count > 0)
				return;

			// These static defaults point every Row at index 0 for normal and index 1 for
			// selected, the order in which the two styles are added below.
			Row.DefaultNormalRowStyle = 0;
			Row.DefaultSelectedRowStyle = 1;

			defRs1_ = new RowStyle();
			ItemStyleText normalRSItemStyleText = new ItemStyleText();
			normalRSItemStyleText.Alignment = Alignment.MiddleLeft;
			normalRSItemStyleText.MarginBottom = 2;
			normalRSItemStyleText.MarginLeft = 10;
			normalRSItemStyleText.MarginRight = 2;
			normalRSItemStyleText.DataType = RowItemType.RowItemText;
			normalRSItemStyleText.Font = new Font("Arial", 10, FontStyle.Regular);
			normalRSItemStyleText.ForeColor = Color.DimGray;
			normalRSItemStyleText.Name = "itText";
			normalRSItemStyleText.DisplayMember = aDisplayMemberName;
			defRs1_.ItemStyles.Add(normalRSItemStyleText);
			defRs1_.Name = "RowStyle 1";
			defRs1_.RowHeight = 30;

			// The selected style matches the normal one except for white text and
			// ShowCursorInDesigner.
			RowStyle selectedRowStyle = new RowStyle();
			ItemStyleText selectedRSItemStyleText = new ItemStyleText();
			selectedRSItemStyleText.Alignment = Alignment.MiddleLeft;
			selectedRSItemStyleText.MarginBottom = 2;
			selectedRSItemStyleText.MarginLeft = 10;
			selectedRSItemStyleText.MarginRight = 2;
			selectedRSItemStyleText.DataType = RowItemType.RowItemText;
			selectedRSItemStyleText.Font = new Font("Arial", 10, FontStyle.Regular);
			selectedRSItemStyleText.ForeColor = Color.White;
			selectedRSItemStyleText.Name = "itText";
			selectedRSItemStyleText.DisplayMember = aDisplayMemberName;
			selectedRowStyle.ItemStyles.Add(selectedRSItemStyleText);
			selectedRowStyle.Name = "RowStyle 2";
			selectedRowStyle.ShowCursorInDesigner = true;
			selectedRowStyle.RowHeight = 30;

			this.RowStyles.Add(defRs1_);
			this.RowStyles.Add(selectedRowStyle);
		}
		private void rTouchList__SelectedItemPressed(object sender, EventArgs e)
		{
			OnSelectedItemPressed();
		}

		private void rTouchList__EnterKeyPressed(object sender, EventArgs e)
		{
			OnEnterKeyPressed();
		}

		private void _dataManager_PositionChanged(object sender, EventArgs e)
		{
			// The manager's position is stored without ApplySelection, then applied once with
			// repaint and the ByDataBindingPositionChanged type, so listeners can tell it apart
			// from a touch or developer change.
			this.SetInnerSelectedIndex(this.DataManager.Position);
			this.ApplySelection(this.SelectedIndex, true, SelectionType.ByDataBindingPositionChanged);
		}

		private void SetDataManagerPosition()
		{
			// Pushes the list's selection into the bound CurrencyManager, the reverse of
			// _dataManager_PositionChanged. Without a binding it does nothing.
			if (_dataManager != null)
				_dataManager.Position = this.SelectedIndex;
		}

		#region Data

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Do not allow the background to be painted to avoid flickering.
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		/// <summary>
		/// The list is redrawn at once. On the Windows desktop (the designer) it is only invalidated.
		/// </summary>
		public void ForceRefresh()
		{
			if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				this.rowContainer.ForceRefresh();
			}
			else
			{
				this.rowContainer.Invalidate();
			}
		}

		/// <summary>
		/// It has binding list to update the data base dynamically.
		/// </summary>
		private ListChangedEventHandler _contextChangedEvent;

		/// <summary>
		/// Informs that the current item position has changed. 
		/// </summary>
		private EventHandler _positionChangedEvent;

		/// <summary>
		/// The data source can be a DataSet, DataTable, DataView or any list of objects.
		/// </summary>
		private object _dataSource = null;

		/// <summary>
		/// Used in combination with the DataSource, the DataMember 
		/// indicates a list within the DataSource to bind to.
		/// For example:
		/// If the DataSource is a DataSet, the DataMember is a DataTable. 
		/// If the DataSource is a DataTable, the DataMember is a DataRelation.
		/// If the DataSource is an array of objects, the DataMember is a property of the object.
		/// </summary>
		private string _dataMember = string.Empty;

		private string _displayMember = string.Empty;

		private CurrencyManager _dataManager = null;

		#endregion

		#region Element

		protected new void Dispose()
		{
			// Removing a newly created delegate works because delegate equality compares target
			// and method. The anonymous handlers attached in InitializeTouchList stay in place.
			if (rowContainer != null)
			{
				rowContainer.SelectedIndexChanged -= new SelectedIndexChangedEventHandler(rTouchList__SelectedIndexChange);
			}
			if (_dataManager != null)
			{
				_dataManager.ListChanged -= _contextChangedEvent;
				_dataManager.PositionChanged -= _positionChangedEvent;
			}
		}

		#endregion

		private void rTouchList__SelectedIndexChange(object sender, SelectedIndexChangedEventArgs e)
		{
			// Listeners are told first, then the bound data's position is moved to the new index.
			this.OnSelectedIndexChanged(e.Selection);

			this.SetDataManagerPosition();
		}

		private void rTouchList__MouseDown(object sender, MouseEventArgs e)
		{
			base.OnMouseDown(e);
		}

		private void rTouchList_KeyPress(object sender, KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
		}

		private void rTouchList__KeyDown(object sender, KeyEventArgs e)
		{
			base.OnKeyDown(e);
		}
	}
}
