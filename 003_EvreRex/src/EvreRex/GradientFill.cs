using System.Drawing;
using System.Drawing.Drawing2D;

namespace EvreRex {
	/// <summary>
	/// The list's two-colour background gradient.
	/// </summary>
	public sealed class GradientFill {
		public enum FillDirection {
			LeftToRight = 0,
			TopToBottom = 1,
		}

		/// <summary>
		/// Fills the rectangle from start to end colour across or down it. The brush reaches one
		/// pixel past each edge, so the last row or column does not wrap round to the start colour.
		/// </summary>
		internal static void Fill(Graphics gr, Rectangle rect, Color start, Color end, FillDirection direction) {
			if ((rect.Width <= 0) || (rect.Height <= 0)) {
				return;
			}
			Rectangle brushRect = new Rectangle(rect.X - 1, rect.Y - 1, rect.Width + 2, rect.Height + 2);
			LinearGradientMode mode = (direction == FillDirection.LeftToRight) ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical;
			using (LinearGradientBrush brush = new LinearGradientBrush(brushRect, start, end, mode)) {
				gr.FillRectangle(brush, rect);
			}
		}
	}
}
