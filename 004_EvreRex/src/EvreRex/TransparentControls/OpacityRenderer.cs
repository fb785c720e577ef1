using System.Drawing;
using System.Drawing.Imaging;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Draws a bitmap at (x, y) blended with a constant alpha (0 = invisible, 255 = opaque).
	/// </summary>
	internal static class OpacityRenderer
	{
		internal static void DrawImageTransparent(Graphics g, Bitmap image, byte alpha, int x, int y)
		{
			ColorMatrix matrix = new ColorMatrix();
			matrix.Matrix33 = alpha / 255f;
			using (ImageAttributes attributes = new ImageAttributes())
			{
				attributes.SetColorMatrix(matrix);
				g.DrawImage(image, new Rectangle(x, y, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			}
		}
	}
}
