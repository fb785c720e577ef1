using System;
using System.Drawing;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// How TPanelVista asks its painter to fill; the shared painter has one way only.
	/// </summary>
	internal enum GradientDrawMode
	{
		Accelerated
	}

	/// <summary>
	/// The smoothing TVistaButton asks of its painter.
	/// </summary>
	internal enum CanvasMode
	{
		AntiAlias
	}

	/// <summary>
	/// TPanelVista's rounded gradient painter: a thin wrapper over the shared RoundRectPainter.
	/// </summary>
	internal class RoundRectangleDrawer : IDisposable
	{
		internal void ForceToAcceleratedGradientMode(GradientDrawMode mode)
		{
			// The shared painter has a single mode, so there is nothing to switch.
		}

		internal void FillRoundRectangle(Graphics g, Rectangle rect, int radius, InkColor colors, Color border)
		{
			RoundRectPainter.FillGradient(g, rect, radius, colors.Color1, colors.Color2, colors.Color3, colors.Color4, border);
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// TVistaButton's rounded gradient painter: a thin wrapper over the shared RoundRectPainter
	/// that remembers the smoothing asked for until the next face is drawn.
	/// </summary>
	internal class ButtonRenderer : IDisposable
	{
		private RenderQuality quality = RenderQuality.None;

		internal void SetSmoothingMode(CanvasMode mode)
		{
			quality = RenderQuality.AntiAlias;
		}

		internal void GradientRectangle(Graphics g, Rectangle rect, float radius, InkColor colors, Color border)
		{
			RoundRectPainter.SetQuality(g, quality);
			RoundRectPainter.FillGradient(g, rect, radius, colors.Color1, colors.Color2, colors.Color3, colors.Color4, border);
		}

		public void Dispose()
		{
		}
	}
}
