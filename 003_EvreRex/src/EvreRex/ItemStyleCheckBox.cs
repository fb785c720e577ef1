using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvreRex {
	/// <summary>
	/// Check box style for one row item: fills the item background, then draws a square check box,
	/// as tall as the item's bounds allow, aligned inside them.
	/// </summary>
	public class ItemStyleCheckBox : ItemStyle {

		public ItemStyleCheckBox() {
			DataType = RowItemType.RowItemCheckBox;
		}

		public string DisplayMember {
			get {
				return displayMember;
			}
			set {
				displayMember = value;
			}
		}

		public virtual void DrawInDesginer(Graphics gr, int anOffsetY) {
			DrawCheckBox(gr, false, anOffsetY);
		}

		public virtual void Draw(Graphics gr, RowItemCheckBox aData, int anOffsetY) {
			DrawCheckBox(gr, aData.Checked, anOffsetY);
		}

		private void DrawCheckBox(Graphics gr, bool isChecked, int anOffsetY) {
			Rectangle bounds = GetContentRect();
			FillItemBackground(gr, bounds, anOffsetY);
			int side = Math.Min(bounds.Width, bounds.Height);
			Rectangle box = AlignRectangle(bounds, new Size(side, side));
			box.Y = (box.Y + anOffsetY);
			ControlPaint.DrawCheckBox(gr, box, isChecked ? ButtonState.Checked : ButtonState.Normal);
		}
	}
}
