using System;
using System.Drawing;

namespace EvreRex {
	/// <summary>
	/// Base of the item styles: where an item sits in its row (the margins inside the row's width
	/// and height), how it is aligned there, its background, and the change notice that reaches
	/// the row style and the list.
	/// </summary>
	public class ItemStyle : IDisposable {

		private string name = string.Empty;

		private RowItemType dataType;

		private Alignment alignment;

		private Color backColor = Color.Transparent;

		private int marginLeft;

		private int marginTop;

		private int marginRight;

		private int marginBottom;

		private ItemStyles parent;

		/// <summary>
		/// The DisplayMember of the styles that show a bound data source.
		/// </summary>
		internal string displayMember;

		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		public RowItemType DataType {
			get {
				return dataType;
			}
			set {
				dataType = value;
			}
		}

		public Alignment Alignment {
			get {
				return alignment;
			}
			set {
				alignment = value;
				Invalidate();
			}
		}

		public Color BackColor {
			get {
				return backColor;
			}
			set {
				backColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Margins are in design units, like RowStyle.RowHeight; GetContentRect scales them.
		/// </summary>
		public int MarginLeft {
			get {
				return marginLeft;
			}
			set {
				marginLeft = value;
				Invalidate();
			}
		}

		public int MarginTop {
			get {
				return marginTop;
			}
			set {
				marginTop = value;
				Invalidate();
			}
		}

		public int MarginRight {
			get {
				return marginRight;
			}
			set {
				marginRight = value;
				Invalidate();
			}
		}

		public int MarginBottom {
			get {
				return marginBottom;
			}
			set {
				marginBottom = value;
				Invalidate();
			}
		}

		internal void SetParent(ItemStyles aParent) {
			parent = aParent;
		}

		/// <summary>
		/// Tells the row style, and through it the list, that this style changed. A style not yet
		/// added to a row style has no one to tell.
		/// </summary>
		protected void Invalidate() {
			if (parent != null) {
				parent.RaiseChanged(new ItemChangedEventArgs(ItemChangeType.ContentChanged));
			}
		}

		/// <summary>
		/// The item's rectangle relative to its row: the row width that RowStyle.SetRowWidth stored
		/// and the row style's height, less the scaled margins. Example: width 235, height 35, left
		/// margin 222, top 9, bottom 10 at unit scale give (222, 9, 13, 16).
		/// </summary>
		internal Rectangle GetContentRect() {
			RowStyle rowStyle = parent.GetParent();
			SizeF unit = RowListControl.unitSize;
			int left = (int)(marginLeft * unit.Width);
			int top = (int)(marginTop * unit.Height);
			int right = (int)(marginRight * unit.Width);
			int bottom = (int)(marginBottom * unit.Height);
			return new Rectangle(left, top, rowStyle.GetRowWidth() - left - right, rowStyle.RowHeight - top - bottom);
		}

		/// <summary>
		/// Places something of the given size in the bounds by Alignment: the nine values run left
		/// to right and top to bottom, so value % 3 is the column and value / 3 the row.
		/// </summary>
		internal Rectangle AlignRectangle(Rectangle bounds, Size size) {
			int column = ((int)alignment) % 3;
			int row = ((int)alignment) / 3;
			return new Rectangle(bounds.X + (bounds.Width - size.Width) * column / 2, bounds.Y + (bounds.Height - size.Height) * row / 2, size.Width, size.Height);
		}

		/// <summary>
		/// Fills the item's rectangle, moved down to its row, with BackColor; a transparent colour
		/// draws nothing.
		/// </summary>
		protected void FillItemBackground(Graphics gr, Rectangle rect, int offsetY) {
			if (backColor.A != 0) {
				gr.FillRectangle(BrushCache.GetBrush(backColor), rect.X, rect.Y + offsetY, rect.Width, rect.Height);
			}
		}

		public virtual void Dispose() {
		}
	}
}
