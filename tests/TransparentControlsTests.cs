/*
 * Checks the transparent controls by painting them into bitmaps through their protected background
 * and paint handlers, and by sending mouse messages to their window procedures, then comparing
 * pixels, click counts and vibration periods. BottomBar rebuilds the program's bottom bar on a
 * shared form; Render, Mouse and Call drive the controls, and Near and AssertNear allow a colour
 * tolerance for gradients and smoothing. Some facts depend on a child asking its parent for the
 * background, so the order of Render calls matters where noted.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EvreRex;
using EvreRex.TransparentControls;
using Xunit;

namespace DatabaseSearch.Tests
{
	/// <summary>
	/// The transparent controls (004) doing their jobs: the program's bottom bar (a TPanelVista
	/// holding TVistaButtons, with the colours of SearchForm.Designer.cs), TLabel, TPanel and TForm.
	/// </summary>
	public class TransparentControlsTests : IDisposable
	{
		/// <summary>
		/// Win32 mouse message numbers passed to WindowMessages.Send.
		/// </summary>
		const int WM_MOUSEMOVE = 0x0200, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202;

		readonly Form form = new Form();

		public void Dispose()
		{
			form.Dispose();
		}

		// The bottom bar as SearchForm.Designer.cs builds it, with one button (Back).
		TVistaButton BottomBar(out TPanelVista panel)
		{
			// A panel 35 high at the bottom of a client area 268 high, with the 45 by 27 button at
			// (3, 5) inside it.
			panel = new TPanelVista();
			panel.BorderColor = Color.FromArgb(168, 174, 176);
			panel.GradientBackground.Color1 = Color.FromArgb(168, 174, 176);
			panel.GradientBackground.Color2 = Color.Empty;
			panel.GradientBackground.Color3 = Color.Empty;
			panel.GradientBackground.Color4 = Color.FromArgb(183, 191, 197);
			panel.Opacity = 255;
			panel.Bounds = new Rectangle(0, 233, 240, 35);
			TVistaButton button = new TVistaButton();
			button.BackColor = Color.Transparent;
			button.BorderColor = Color.FromArgb(61, 88, 117);
			button.BorderColorPressed = Color.FromArgb(61, 88, 117);
			button.Font = new Font("Tahoma", 9F, FontStyle.Bold);
			button.ForeColor = Color.White;
			button.GradientBackground.Color1 = Color.FromArgb(115, 134, 143);
			button.GradientBackground.Color2 = Color.FromArgb(65, 92, 120);
			button.GradientBackground.Color3 = Color.FromArgb(44, 69, 103);
			button.GradientBackground.Color4 = Color.FromArgb(61, 88, 117);
			button.GradientBackgroundPressed.Color1 = Color.FromArgb(61, 88, 117);
			button.GradientBackgroundPressed.Color2 = Color.FromArgb(44, 69, 103);
			button.GradientBackgroundPressed.Color3 = Color.FromArgb(65, 92, 120);
			button.GradientBackgroundPressed.Color4 = Color.FromArgb(115, 134, 143);
			button.Opacity = 255;
			button.Radius = 5F;
			button.Location = new Point(3, 5);
			button.Size = new Size(45, 27);
			button.Text = "Back";
			// The vibration length the click fact expects to find recorded.
			button.VibratePeriod = 50;
			panel.Controls.Add(button);
			form.ClientSize = new Size(240, 268);
			form.Controls.Add(panel);
			return button;
		}

		// Paints the control the way its window would be painted, into a bitmap of its size.
		static Bitmap Render(Control control)
		{
			// Background first, then the face, as a window paint does; the clip rectangle covers
			// the whole control.
			Bitmap bitmap = new Bitmap(control.Width, control.Height);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				PaintEventArgs e = new PaintEventArgs(g, new Rectangle(Point.Empty, control.Size));
				Call(control, "OnPaintBackground", e);
				Call(control, "OnPaint", e);
			}
			return bitmap;
		}

		// Delivers a mouse message to the control's window procedure, as a tap does.
		static void Mouse(Control control, int msg, int x, int y)
		{
			// The button-state argument is 1 while the left button is held and 0 on release.
			WindowMessages.Send(control, msg, msg == WM_LBUTTONUP ? 0 : 1, x, y);
		}

		static void Call(Control control, string name, object arg)
		{
			// Finds the protected handler whose single parameter matches the argument's runtime
			// type, and invokes it.
			typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { arg.GetType() }, null)
				.Invoke(control, new object[] { arg });
		}

		/// <summary>
		/// Colours match when each of red, green and blue is within the tolerance (default 12);
		/// alpha is ignored.
		/// </summary>
		static bool Near(Color actual, Color expected, int tolerance = 12)
		{
			return Math.Abs(actual.R - expected.R) <= tolerance && Math.Abs(actual.G - expected.G) <= tolerance && Math.Abs(actual.B - expected.B) <= tolerance;
		}

		static void AssertNear(Color expected, Color actual)
		{
			Assert.True(Near(actual, expected), "expected about " + expected + ", got " + actual);
		}

		[Fact]
		public void PanelVistaDrawsTheProgramsGradientAndBorder()
		{
			TPanelVista panel;
			BottomBar(out panel);
			Bitmap face = Render(panel);
			// The top and bottom inside rows show the first and last gradient colours.
			AssertNear(Color.FromArgb(168, 174, 176), face.GetPixel(120, 1));
			AssertNear(Color.FromArgb(183, 191, 197), face.GetPixel(120, 33));
			// The border closes the gradient at the bottom and the sides.
			AssertNear(Color.FromArgb(168, 174, 176), face.GetPixel(120, 34));
			AssertNear(Color.FromArgb(168, 174, 176), face.GetPixel(0, 20));
		}

		[Fact]
		public void VistaButtonDrawsItsRoundedFaceAndTextOverThePanel()
		{
			TPanelVista panel;
			TVistaButton button = BottomBar(out panel);
			// The button asks the panel for its background before the panel has painted.
			Bitmap face = Render(button);
			Bitmap under = Render(panel);
			// Outside the rounded corner lies the panel's own background, not black.
			Assert.Equal(under.GetPixel(3, 5), face.GetPixel(0, 0));
			// The top of the face shows gradient Color1 and the lower left Color4.
			AssertNear(Color.FromArgb(115, 134, 143), face.GetPixel(22, 1));
			AssertNear(Color.FromArgb(61, 88, 117), face.GetPixel(2, 25));
			// Counts near-white pixels in the text area; more than 20 is taken as drawn text.
			int white = 0;
			for (int x = 5; x < 40; x++)
				for (int y = 5; y < 22; y++)
					if (Near(face.GetPixel(x, y), Color.White, 30))
						white++;
			Assert.True(white > 20, "white text pixels: " + white);
		}

		[Fact]
		public void VistaButtonShowsThePressedFaceOnlyWhileHeldInside()
		{
			TPanelVista panel;
			TVistaButton button = BottomBar(out panel);
			Mouse(button, WM_LBUTTONDOWN, 10, 10);
			// The pressed face starts with 61,88,117 at the top, the reverse of the normal
			// 115,134,143; moving out to y 100 restores the normal face, moving back in restores
			// the pressed one, and the release ends it.
			AssertNear(Color.FromArgb(61, 88, 117), Render(button).GetPixel(22, 1));
			Mouse(button, WM_MOUSEMOVE, 10, 100);
			Assert.False(Near(Render(button).GetPixel(22, 1), Color.FromArgb(61, 88, 117)));
			Mouse(button, WM_MOUSEMOVE, 10, 10);
			AssertNear(Color.FromArgb(61, 88, 117), Render(button).GetPixel(22, 1));
			Mouse(button, WM_LBUTTONUP, 10, 10);
			Assert.False(Near(Render(button).GetPixel(22, 1), Color.FromArgb(61, 88, 117)));
		}

		[Fact]
		public void VistaButtonClicksAndVibratesOnceOnAReleaseInsideOnly()
		{
			TPanelVista panel;
			TVistaButton button = BottomBar(out panel);
			int clicks = 0;
			button.Click += delegate { clicks++; };
			VibrationHandler.LastPeriod = 0;
			Mouse(button, WM_LBUTTONDOWN, 10, 10);
			// A release at x 100, past the 45-pixel width, must neither click nor vibrate; a
			// release 2 pixels from the press does both once and records the period of 50.
			Mouse(button, WM_LBUTTONUP, 100, 10);
			Assert.Equal(0, clicks);
			Assert.Equal(0, VibrationHandler.LastPeriod);
			Mouse(button, WM_LBUTTONDOWN, 10, 10);
			Mouse(button, WM_LBUTTONUP, 12, 12);
			Assert.Equal(1, clicks);
			Assert.Equal(50, VibrationHandler.LastPeriod);
		}

		[Fact]
		public void VistaButtonDrawsTheIconItLoadsFromAnAssembly()
		{
			TPanelVista panel;
			TVistaButton plain = BottomBar(out panel);
			// Two identical bars on the same form; the second call replaces the panel variable,
			// which this fact does not use.
			TVistaButton withIcon = BottomBar(out panel);
			withIcon.Text = plain.Text = "";
			// The face has been painted once before the icon loads.
			Render(withIcon);
			// An icon that Mono's System.Windows.Forms carries as a resource.
			withIcon.LoadImageResxIconFromAssembly(typeof(Form).Assembly, "16_computer.png");
			Bitmap a = Render(plain), b = Render(withIcon);
			int changed = 0;
			// Compares the top-left 16 by 16 corner of the plain and the icon button; more than 30
			// differing pixels means the icon was drawn.
			for (int x = 2; x < 18; x++)
				for (int y = 2; y < 18; y++)
					if (a.GetPixel(x, y) != b.GetPixel(x, y))
						changed++;
			Assert.True(changed > 30, "icon pixels: " + changed);
		}

		[Fact]
		public void LabelDrawsWrappedTextOverItsParentWithItsBackColorOpacity()
		{
			form.BackColor = Color.Black;
			TLabel label = new TLabel();
			label.Bounds = new Rectangle(10, 10, 60, 100);
			label.BackColor = Color.White;
			label.BackColorOpacity = 128;
			label.ForeColor = Color.Red;
			label.Text = "one two three four five six";
			form.Controls.Add(label);
			Bitmap face = Render(label);
			// Half-opaque white over the black form gives about mid grey at the far corner.
			AssertNear(Color.FromArgb(128, 128, 128), face.GetPixel(59, 99));
			int lowest = 0;
			for (int x = 0; x < 60; x++)
				for (int y = 0; y < 100; y++)
					if (face.GetPixel(x, y).R > 200 && face.GetPixel(x, y).G < 100)
						lowest = Math.Max(lowest, y);
			// Red pixels lower than two lines' height show the text wrapped within 60 pixels.
			Assert.True(lowest > 2 * label.Font.Height, "text ends at row " + lowest);
		}

		static Bitmap Blue()
		{
			Bitmap image = new Bitmap(20, 20);
			using (Graphics g = Graphics.FromImage(image))
				g.Clear(Color.Blue);
			return image;
		}

		// The container draws its BackColor and its image (unstretched, at the top left), and a
		// transparent button on it shows the container's picture in its corners.
		void AssertHandsBackgroundToChild(Control container)
		{
			TVistaButton onImage = new TVistaButton(), onColor = new TVistaButton();
			onImage.Bounds = new Rectangle(5, 5, 40, 20);
			onColor.Bounds = new Rectangle(40, 40, 40, 20);
			container.Controls.Add(onImage);
			container.Controls.Add(onColor);
			Bitmap back = Render(container);
			// The 20 by 20 image covers only the top-left corner, so (10, 10) is blue and (60, 60)
			// shows the lime back colour.
			Assert.Equal(Color.Blue.ToArgb(), back.GetPixel(10, 10).ToArgb());
			Assert.Equal(Color.Lime.ToArgb(), back.GetPixel(60, 60).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), Render(onImage).GetPixel(0, 0).ToArgb());
			Assert.Equal(Color.Lime.ToArgb(), Render(onColor).GetPixel(0, 0).ToArgb());
		}

		[Fact]
		public void PanelHandsItsBackColorAndImageToTransparentChildren()
		{
			TPanel panel = new TPanel();
			panel.Bounds = new Rectangle(0, 0, 100, 100);
			panel.BackColor = Color.Lime;
			panel.StretchBackground = false;
			panel.BackgroundImage = Blue();
			form.Controls.Add(panel);
			AssertHandsBackgroundToChild(panel);
		}

		[Fact]
		public void FormHandsItsBackColorAndImageToTransparentChildren()
		{
			using (TForm tform = new TForm())
			{
				tform.ClientSize = new Size(100, 100);
				tform.BackColor = Color.Lime;
				tform.StretchBackground = false;
				tform.BackgroundImage = Blue();
				AssertHandsBackgroundToChild(tform);
			}
		}

		[Fact]
		public void FormWithItsOwnImageLeavesTheSharedDefaultBackgroundAlone()
		{
			// A red image set as the static default for every TForm; it is reset to null in
			// finally so later facts are unaffected.
			Bitmap shared = new Bitmap(20, 20);
			using (Graphics g = Graphics.FromImage(shared))
				g.Clear(Color.Red);
			TForm.StaticBackgroundImage = shared;
			try
			{
				using (TForm own = new TForm())
				using (TForm plain = new TForm())
				{
					own.ClientSize = plain.ClientSize = new Size(100, 100);
					own.StretchBackground = plain.StretchBackground = false;
					own.BackgroundImage = Blue();
					// The form with its own image repaints, then a form without one paints.
					Render(own);
					Render(own);
					// The plain form must still paint the shared red default, not the blue image
					// the other form set.
					Assert.Equal(Color.Red.ToArgb(), Render(plain).GetPixel(10, 10).ToArgb());
				}
			}
			finally
			{
				TForm.StaticBackgroundImage = null;
			}
		}

		[Fact]
		public void PanelVistaIsReleasedWhenDisposedThroughItsOwnTypeOrItsForm()
		{
			TPanelVista panel, onForm;
			BottomBar(out panel);
			BottomBar(out onForm);
			// Painting once creates the offscreen image that disposal must release.
			Render(onForm);
			panel.Dispose();
			Assert.True(panel.IsDisposed);
			Assert.False(form.Controls.Contains(panel));
			Assert.Null(panel.OffscreenImage);
			// The form disposes its controls through Control's Dispose.
			form.Dispose();
			Assert.Null(onForm.OffscreenImage);
		}

		[Fact]
		public void LabelDisposedThroughItsOwnTypeIsReleased()
		{
			TLabel label = new TLabel();
			label.Bounds = new Rectangle(10, 10, 60, 20);
			form.Controls.Add(label);
			// Disposing the label through its own type must also remove it from its parent's
			// controls.
			label.Dispose();
			Assert.True(label.IsDisposed);
			Assert.False(form.Controls.Contains(label));
		}
	}
}
