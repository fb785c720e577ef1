using System.Drawing;

namespace EvreRex {
	internal enum InkringType {
		FantasticTube = 0,
	}

	/// <summary>
	/// The rounded scroll bar's painter: the shared rounded gradient (RoundRectPainter),
	/// anti-aliased unless DisableGdiPlus is set.
	/// </summary>
	internal sealed class Inkring {
		/// <summary>
		/// Global switch (WinCESettings.DisableGdiPlus): draw without anti-aliasing.
		/// </summary>
		internal static bool DisableGdiPlus = false;

		private InkringType type;

		internal void SetType(InkringType aType) {
			type = aType;
		}

		internal void DrawCircle(Graphics gr, Rectangle rect, int radius, InkColor ink, Color border) {
			RoundRectPainter.SetQuality(gr, DisableGdiPlus ? RenderQuality.None : RenderQuality.AntiAlias);
			RoundRectPainter.FillGradient(gr, rect, radius, ink.Color1, ink.Color2, ink.Color3, ink.Color4, border);
		}

		/// <summary>
		/// Releases the painter; it holds nothing beyond its type.
		/// </summary>
		internal void Dispose() {
		}
	}
}
