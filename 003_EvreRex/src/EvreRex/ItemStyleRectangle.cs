using System;
using System.Drawing;

namespace EvreRex {
	/// <summary>
	/// Rectangle style for one row item, such as a band behind a row's other items: a rounded
	/// rectangle filled with FillColor, or with the GradientBackground while FillColor is
	/// transparent, and outlined in BorderColor.
	/// </summary>
	public class ItemStyleRectangle : ItemStyle {

		private Color borderColor = Color.Transparent;

		private Color fillColor = Color.Transparent;

		private InkColor gradientBackground = new InkColor();

		private float radius;

		public ItemStyleRectangle() {
			DataType = RowItemType.RowItemRectangle;
		}

		public Color BorderColor {
			get {
				return borderColor;
			}
			set {
				borderColor = value;
				Invalidate();
			}
		}

		public Color FillColor {
			get {
				return fillColor;
			}
			set {
				fillColor = value;
				Invalidate();
			}
		}

		public InkColor GradientBackground {
			get {
				return gradientBackground;
			}
			set {
				gradientBackground = value;
				Invalidate();
			}
		}

		public float Radius {
			get {
				return radius;
			}
			set {
				radius = value;
				Invalidate();
			}
		}

		public virtual void DrawInDesginer(Graphics gr, int anOffsetY) {
			DrawRectangle(gr, anOffsetY);
		}

		/// <summary>
		/// A rectangle item carries no data; every row draws the style.
		/// </summary>
		public virtual void Draw(Graphics gr, RowItemRectangle aData, int anOffsetY) {
			DrawRectangle(gr, anOffsetY);
		}

		private void DrawRectangle(Graphics gr, int anOffsetY) {
			Rectangle bounds = GetContentRect();
			FillItemBackground(gr, bounds, anOffsetY);
			// One pixel narrower and lower, so the outline stays inside the item's bounds.
			Rectangle rect = new Rectangle(bounds.X, bounds.Y + anOffsetY, bounds.Width - 1, bounds.Height - 1);
			if (fillColor.A != 0) {
				RoundRectPainter.FillGradient(gr, rect, radius, fillColor, Color.Empty, Color.Empty, fillColor, borderColor);
			} else {
				RoundRectPainter.FillGradient(gr, rect, radius, gradientBackground.Color1, gradientBackground.Color2, gradientBackground.Color3, gradientBackground.Color4, borderColor);
			}
		}
	}
}
