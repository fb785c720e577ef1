using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// How smoothly the shared painter's callers draw: None and AntiAlias set the smoothing mode, Best
/// also asks for high-quality pixel offsets.
/// </summary>
internal enum RenderQuality
{
	None,
	AntiAlias,
	Best
}

/// <summary>
/// The rounded-rectangle drawing that every part shares; this one file is compiled into each part
/// that draws rounded faces (the search box, the list's cursor and scroll bar, the buttons and the
/// panel), whatever name the part gives its painter.
/// </summary>
internal static class RoundRectPainter
{
	/// <summary>
	/// A path around the rectangle with corners of the given radius; a radius of 0 (or less) gives
	/// the plain rectangle, since an arc of zero size cannot be drawn.
	/// </summary>
	internal static GraphicsPath CreatePath(RectangleF rect, float radius)
	{
		GraphicsPath path = new GraphicsPath();
		float diameter = System.Math.Min(2f * radius, System.Math.Min(rect.Width, rect.Height));
		if (diameter <= 0f)
		{
			path.AddRectangle(rect);
			return path;
		}
		path.AddArc(rect.X, rect.Y, diameter, diameter, 180f, 90f);
		path.AddArc(rect.Right - diameter, rect.Y, diameter, diameter, 270f, 90f);
		path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0f, 90f);
		path.AddArc(rect.X, rect.Bottom - diameter, diameter, diameter, 90f, 90f);
		path.CloseFigure();
		return path;
	}

	internal static void Fill(Graphics g, Brush brush, RectangleF rect, float radius)
	{
		using (GraphicsPath path = CreatePath(rect, radius))
		{
			g.FillPath(brush, path);
		}
	}

	internal static void Draw(Graphics g, Pen pen, RectangleF rect, float radius)
	{
		using (GraphicsPath path = CreatePath(rect, radius))
		{
			g.DrawPath(pen, path);
		}
	}

	internal static void SetQuality(Graphics g, RenderQuality quality)
	{
		g.SmoothingMode = (quality == RenderQuality.None) ? SmoothingMode.None : SmoothingMode.AntiAlias;
		g.PixelOffsetMode = (quality == RenderQuality.Best) ? PixelOffsetMode.HighQuality : PixelOffsetMode.Default;
	}

	/// <summary>
	/// Fills the rounded rectangle with a top-to-bottom gradient: color1 at 0 %, color2 at 49 %
	/// and color3 at 50 % when they are not Color.Empty, color4 at 100 %; then outlines it in the
	/// border colour (a transparent border draws nothing).
	/// </summary>
	internal static void FillGradient(Graphics g, Rectangle rect, float radius, Color color1, Color color2, Color color3, Color color4, Color border)
	{
		if (rect.Width <= 0 || rect.Height <= 0)
		{
			return;
		}
		Color[] colors = new Color[4];
		float[] positions = new float[4];
		int count = 0;
		colors[count] = color1;
		positions[count++] = 0f;
		if (!color2.Equals(Color.Empty))
		{
			colors[count] = color2;
			positions[count++] = 0.49f;
		}
		if (!color3.Equals(Color.Empty))
		{
			colors[count] = color3;
			positions[count++] = 0.50f;
		}
		colors[count] = color4;
		positions[count++] = 1f;

		ColorBlend blend = new ColorBlend(count);
		System.Array.Copy(colors, blend.Colors, count);
		System.Array.Copy(positions, blend.Positions, count);
		// One pixel taller than the face, so the bottom row does not wrap around to color1.
		Rectangle gradientRect = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height + 1);
		using (LinearGradientBrush brush = new LinearGradientBrush(gradientRect, color1, color4, LinearGradientMode.Vertical))
		{
			brush.InterpolationColors = blend;
			Fill(g, brush, rect, radius);
		}
		using (Pen pen = new Pen(border))
		{
			Draw(g, pen, rect, radius);
		}
	}
}
