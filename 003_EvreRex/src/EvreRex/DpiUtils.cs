using System.Drawing;

namespace EvreRex {
	internal static class DpiUtils {
		/// <summary>
		/// The scale from design units to pixels: the list's RowListControl.unitSize.
		/// </summary>
		internal static SizeF ScaleFactor {
			get { return RowListControl.unitSize; }
		}
	}
}
