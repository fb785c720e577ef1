using System.Collections.Generic;
using System.Drawing;

namespace EvreRex {
	/// <summary>
	/// One solid brush and one pen per colour, made on first use and kept for the process, so
	/// painting does not create them on every row.
	/// </summary>
	internal static class BrushCache {
		private static Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

		private static Dictionary<Color, Pen> pens = new Dictionary<Color, Pen>();

		internal static SolidBrush GetBrush(Color color) {
			SolidBrush brush;
			if (!brushes.TryGetValue(color, out brush)) {
				brush = new SolidBrush(color);
				brushes[color] = brush;
			}
			return brush;
		}

		internal static Pen GetPen(Color color) {
			Pen pen;
			if (!pens.TryGetValue(color, out pen)) {
				pen = new Pen(color);
				pens[color] = pen;
			}
			return pen;
		}
	}
}
