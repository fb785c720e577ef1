using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Draws on a device context: the HDC that SearchBox takes from its bitmap's Graphics, which
/// Graphics.FromHdc draws into. Rounded rectangles go through the shared RoundRectPainter.
/// </summary>
internal sealed class GdiGraphics : IDisposable
{
    private Graphics graphics;

    internal GdiGraphics(DeviceContextHandle hdc)
    {
        this.graphics = Graphics.FromHdc(hdc);
    }

    /// <summary>
    /// Sets the smoothing of what is drawn next
    /// </summary>
    internal void SetQuality(RenderQuality quality)
    {
        RoundRectPainter.SetQuality(this.graphics, quality);
    }

    /// <summary>
    /// Fills a rounded rectangle
    /// </summary>
    internal void FillRoundRectangle(SolidFillBrush brush, float x, float y, float width, float height, float radius)
    {
        RoundRectPainter.Fill(this.graphics, brush.brush, new RectangleF(x, y, width, height), radius);
    }

    /// <summary>
    /// Fills an ellipse
    /// </summary>
    internal void FillEllipse(SolidFillBrush brush, float x, float y, float width, float height)
    {
        this.graphics.FillEllipse(brush.brush, x, y, width, height);
    }

    /// <summary>
    /// Draws a line
    /// </summary>
    internal void DrawLine(OutlinePen pen, FloatPoint point1, FloatPoint point2)
    {
        this.graphics.DrawLine(pen.pen, point1.X, point1.Y, point2.X, point2.Y);
    }

    /// <summary>
    /// Draws a line
    /// </summary>
    internal void DrawLine(OutlinePen pen, float x1, float y1, float x2, float y2)
    {
        this.graphics.DrawLine(pen.pen, x1, y1, x2, y2);
    }

    /// <summary>
    /// Outlines a rounded rectangle
    /// </summary>
    internal void DrawRoundRectangle(OutlinePen pen, float x, float y, float width, float height, float radius)
    {
        RoundRectPainter.Draw(this.graphics, pen.pen, new RectangleF(x, y, width, height), radius);
    }

    /// <summary>
    /// Outlines an ellipse
    /// </summary>
    internal void DrawEllipse(OutlinePen pen, ControlBounds bounds)
    {
        this.graphics.DrawEllipse(pen.pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }

    /// <summary>
    /// Fills a rectangle
    /// </summary>
    internal void FillRectangle(GradientBrushWrapper brush, ControlBounds bounds)
    {
        this.graphics.FillRectangle(brush.brush, bounds.X, bounds.Y, bounds.Width, bounds.Height);
    }

    public void Dispose()
    {
        this.graphics.Dispose();
    }
}

internal sealed class OutlinePen : IDisposable
{
    internal Pen pen;

    internal OutlinePen(Color color, float width)
    {
        this.pen = new Pen(color, width);
    }

    public void Dispose()
    {
        this.pen.Dispose();
    }
}

internal sealed class SolidFillBrush : IDisposable
{
    internal Brush brush;

    internal SolidFillBrush(Color color)
    {
        this.brush = new SolidBrush(color);
    }

    public void Dispose()
    {
        this.brush.Dispose();
    }
}

/// <summary>
/// A linear gradient from point1 in color1 to point2 in color2. It tiles (the brush's default wrap
/// mode), so a rectangle below the two points repeats the gradient.
/// </summary>
internal sealed class GradientBrushWrapper : IDisposable
{
    internal LinearGradientBrush brush;

    internal GradientBrushWrapper(FloatPoint point1, FloatPoint point2, Color color1, Color color2)
    {
        this.brush = new LinearGradientBrush(new PointF(point1.X, point1.Y), new PointF(point2.X, point2.Y), color1, color2);
    }

    public void Dispose()
    {
        this.brush.Dispose();
    }
}
