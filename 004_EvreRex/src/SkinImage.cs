using System;
using System.Drawing;
using System.IO;
using System.Reflection;

/// <summary>
/// A decoded image (PNG, BMP, JPEG ...) held as a GDI+ bitmap, with its alpha channel kept. The
/// buttons load their icons as SkinImage and the list loads its row images through it (there
/// under the name ImageHandle); this one file is compiled into both parts.
/// </summary>
internal sealed class SkinImage : IDisposable
{
	private Bitmap bitmap;

	private SkinImage(Image image)
	{
		// A copy, so the bitmap does not depend on the stream it was decoded from staying open.
		bitmap = new Bitmap(image);
	}

	internal static SkinImage FromResource(Assembly assembly, string name)
	{
		using (Stream stream = assembly.GetManifestResourceStream(name))
		{
			if (stream == null)
			{
				throw new ArgumentException("No resource " + name + " in " + assembly.GetName().Name);
			}
			return LoadImageFromStream(stream);
		}
	}

	internal static SkinImage FromFile(string fileName)
	{
		using (Stream stream = File.OpenRead(fileName))
		{
			return LoadImageFromStream(stream);
		}
	}

	internal static SkinImage LoadImageFromStream(Stream stream)
	{
		using (Image image = Image.FromStream(stream))
		{
			return new SkinImage(image);
		}
	}

	internal static SkinImage LoadImageFromArray(byte[] data)
	{
		using (MemoryStream stream = new MemoryStream(data))
		{
			return LoadImageFromStream(stream);
		}
	}

	internal Size GetSize()
	{
		return bitmap.Size;
	}

	/// <summary>
	/// Draws the image stretched into the rectangle, which holds left, top, right and bottom the
	/// way a native RECT does (Width is the right edge, Height the bottom edge).
	/// </summary>
	internal void Draw(Graphics g, Rectangle rect)
	{
		g.DrawImage(bitmap, new Rectangle(rect.X, rect.Y, rect.Width - rect.X, rect.Height - rect.Y));
	}

	public void Dispose()
	{
		if (bitmap != null)
		{
			bitmap.Dispose();
			bitmap = null;
		}
	}
}
