using System.Drawing;

namespace EvreRex {
	/// <summary>
	/// The list's cursor painter: the shared rounded gradient (RoundRectPainter) at the quality the
	/// list asks for.
	/// </summary>
	internal sealed class InkRenderer {
		/// <summary>
		/// Set by the list only while it renders its cached cursor image; the shared painter draws
		/// the same way either way.
		/// </summary>
		internal static bool RenderingCursorImage;

		private RenderQuality quality = RenderQuality.AntiAlias;

		internal void SetQuality(RenderQuality aQuality) {
			quality = aQuality;
		}

		/// <summary>
		/// Fills the rectangle with the ink's four-colour gradient, corners rounded by the radius,
		/// and outlines it in the border colour.
		/// </summary>
		internal void FillGradient(Graphics gr, Rectangle rect, float radius, InkColor ink, Color border) {
			RoundRectPainter.SetQuality(gr, quality);
			RoundRectPainter.FillGradient(gr, rect, radius, ink.Color1, ink.Color2, ink.Color3, ink.Color4, border);
		}

		/// <summary>
		/// Releases the renderer; it holds nothing beyond its quality.
		/// </summary>
		internal void Dispose() {
		}
	}
}
