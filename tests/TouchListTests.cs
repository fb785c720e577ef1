/*
 * Exercises the TouchList control through xUnit facts that each build a list on a shared form,
 * drive it with reflected mouse and key handlers, X11 pointer input or bound data sources, then
 * check gathered rows, raised events, row state or captured pixels. ProgramList, CheckList and
 * Bound build the lists, Finger, Tap and Hold feed input, and Pump runs the message loop so
 * deferred painting and timers happen before a fact asserts. The form, the gathered row indexes
 * and the event log are instance fields that xUnit recreates for each fact, and Dispose releases
 * the form afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using EvreRex;
using Xunit;

namespace DatabaseSearch.Tests
{
	/// <summary>
	/// The TouchList part (003) doing its jobs: a list with the program's three row styles
	/// (SearchForm.Designer.cs) fed row by row through GatheringItemEvent, the data-bound list,
	/// TouchListLite, check-box items and the rounded scroll bar.
	/// </summary>
	public class TouchListTests : IDisposable
	{
		/// <summary>
		/// Host for every list a fact builds; it is shown so that layout and painting run, and it
		/// is disposed with the test instance.
		/// </summary>
		readonly Form form = new Form();
		/// <summary>
		/// Row indexes the gathering handler saw for the first time, in order; facts compare it to
		/// a range to prove rows were requested forward only and without gaps.
		/// </summary>
		readonly List<int> gathered = new List<int>();
		/// <summary>
		/// Selection, press, click and menu notices as short strings, in the order they were
		/// raised; ProgramList clears it after setup so facts see only their own input.
		/// </summary>
		readonly List<string> events = new List<string>();

		public void Dispose()
		{
			form.Dispose();
		}

		/// <summary>
		/// Makes a 16 by 16 image of one flat colour by encoding a bitmap to PNG bytes and loading
		/// those into a TImage, so pixel checks can tell which image index a row drew.
		/// </summary>
		static TImage Png(Color color)
		{
			using (Bitmap bitmap = new Bitmap(16, 16))
			using (MemoryStream stream = new MemoryStream())
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(color);
				bitmap.Save(stream, ImageFormat.Png);
				TImage image = new TImage();
				image.LoadImageFromArray(stream.ToArray());
				return image;
			}
		}

		/// <summary>
		/// Builds a middle-left text slot; the top and bottom margins let two texts share one
		/// 35-pixel row, as the Selected style does with 0/20 and 18/0.
		/// </summary>
		static ItemStyleText Text(string name, FontStyle style, Color fore, int top, int bottom)
		{
			ItemStyleText text = new ItemStyleText();
			text.Alignment = Alignment.MiddleLeft;
			text.Font = new Font("Tahoma", 8F, style);
			text.ForeColor = fore;
			text.MarginTop = top;
			text.MarginBottom = bottom;
			text.Name = name;
			return text;
		}

		/// <summary>
		/// Image slot named Discontinued, pushed to the right by a 222-pixel left margin; the
		/// gathering handler fills it, and the pixel checks look for its colour near x 227.
		/// </summary>
		static ItemStyleImage Image()
		{
			ItemStyleImage image = new ItemStyleImage();
			image.Alignment = Alignment.MiddleRight;
			image.MarginBottom = 10;
			image.MarginLeft = 222;
			image.MarginTop = 9;
			image.Name = "Discontinued";
			return image;
		}

		/// <summary>
		/// Every row style here is 35 pixels high, so with no scrolling row n spans y 35n to
		/// 35n+34; facts aim taps and pixel reads by that.
		/// </summary>
		static EvreRex.RowStyle Style(params ItemStyle[] items)
		{
			EvreRex.RowStyle style = new EvreRex.RowStyle();
			foreach (ItemStyle item in items)
				style.ItemStyles.Add(item);
			style.RowHeight = 35;
			return style;
		}

		// The program's list: Normal, Alternative (a Gainsboro band) and Selected row styles, and
		// a handler that, like SearchForm's, steps a forward-only record position once per new row.
		TouchList ProgramList(int rows)
		{
			// Image index 0 is white and 1 is red; the handler picks 1 for even records, so row 0
			// shows red and row 1 white.
			TImageList images = new TImageList();
			images.Images.Add(Png(Color.White));
			images.Images.Add(Png(Color.Red));
			// Full-row fill for the Alternative style; its name matches no branch in the handler,
			// so it is given a RowItemRectangle.
			ItemStyleRectangle band = new ItemStyleRectangle();
			band.BorderColor = Color.Gainsboro;
			band.FillColor = Color.Gainsboro;
			band.Name = "FilledRectangle";
			TouchList list = new TouchList();
			list.BackColor = Color.White;
			// Cursor colours; the first pixel check expects a green channel between 170 and 195,
			// which covers these two greys (174 and 191).
			list.CursorGradientBackground.Color1 = Color.FromArgb(168, 174, 176);
			list.CursorGradientBackground.Color2 = Color.Empty;
			list.CursorGradientBackground.Color3 = Color.Empty;
			list.CursorGradientBackground.Color4 = Color.FromArgb(183, 191, 197);
			// Style indexes follow the order of adding: 0 Normal, 1 Alternative, 2 Selected; Row(i
			// % 2, 2) below relies on this order.
			list.RowStyles.Add(Style(Text("Name", FontStyle.Regular, SystemColors.ControlText, 0, 0), Image()));
			list.RowStyles.Add(Style(band, Text("Name", FontStyle.Regular, SystemColors.ControlText, 0, 0), Image()));
			list.RowStyles.Add(Style(Text("Name", FontStyle.Bold, Color.White, 0, 20), Text("EnglishName", FontStyle.Regular, Color.White, 18, 0), Image()));
			list.SeparatorEnabled = false;
			list.UseGradientBackground = false;
			list.Bounds = new Rectangle(0, 0, 240, 197);
			// Last record the handler moved to; it starts before the first row and only moves
			// forward, so a row asked for again reuses the current record instead of stepping
			// back.
			int record = -1;
			list.GatheringItemEvent += delegate(object sender, GatheringItemEventArgs args) {
				// Only a row index past the last one seen advances the record and is logged;
				// further item requests for the same row leave both alone.
				if (record < args.RowIndex)
				{
					record = args.RowIndex;
					gathered.Add(args.RowIndex);
				}
				// Each row's Name item carries the record number in its Tag, so the Selected
				// style's EnglishName can be built from the row's own Name item (row 0 yields
				// English 0); this relies on Name coming before EnglishName in that style.
				if (args.RowItemStyle.Name == "Name")
				{
					RowItemText item = new RowItemText("Product " + record);
					item.Tag = record;
					args.Item = item;
				}
				else if (args.RowItemStyle.Name == "EnglishName")
					args.Item = new RowItemText("English " + list.Rows[args.RowIndex].Items["Name"].Tag);
				else if (args.RowItemStyle.Name == "Discontinued")
					args.Item = new RowItemImage(images, record % 2 == 0 ? 1 : 0);
				else
					args.Item = new RowItemRectangle();
			};
			// Logs the new index and how the selection was made, for example changed 2 ByMouse.
			list.SelectedIndexChanged += delegate(object s, SelectedIndexChangedEventArgs e) { events.Add("changed " + list.SelectedIndex + " " + e.Selection); };
			list.SelectedItemPressed += delegate { events.Add("pressed " + list.SelectedIndex); };
			form.ClientSize = new Size(240, 197);
			form.Controls.Add(list);
			form.Show();
			// SearchForm.LoadItems and ApplyRowStyles.
			list.AllRowsCount = rows;
			for (int i = 0; i < list.AllRowsCount; i++)
			{
				Row row = new Row(i % 2, 2);
				row.RowIndex = i;
				list.Rows.Add(row);
			}
			// Selecting row 0 and refreshing at the top starts the first gathering pass; the pump
			// lets it paint before the setup notices are cleared from the log.
			list.SelectedIndex = 0;
			list.JumpToTheTop();
			list.ForceRefresh();
			Pump(50);
			events.Clear();
			return list;
		}

		/// <summary>
		/// Runs the message loop for at least the given time, sleeping 5 ms between passes, and
		/// once more at the end so even a zero wait handles queued messages.
		/// </summary>
		static void Pump(int milliseconds)
		{
			for (int end = Environment.TickCount + milliseconds; Environment.TickCount < end; Thread.Sleep(5))
				Application.DoEvents();
			Application.DoEvents();
		}

		// A finger event on the list's inner row control.
		static void Finger(Control list, string what, int x, int y)
		{
			// The list takes input through its first child, so events go there; the protected
			// OnMouseDown, OnMouseMove and OnMouseUp are invoked by reflection with the left
			// button and coordinates in that child's space.
			Control rows = list.Controls[0];
			typeof(Control).GetMethod("OnMouse" + what, BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(rows, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		/// <summary>
		/// Press and release at one point with no message pumping between them.
		/// </summary>
		static void Tap(Control list, int x, int y)
		{
			Finger(list, "Down", x, y);
			Finger(list, "Up", x, y);
		}

		/// <summary>
		/// Draws the inner row control into a bitmap of the list's size so facts can read pixels
		/// without capturing the screen.
		/// </summary>
		static Bitmap Capture(Control list)
		{
			Bitmap bitmap = new Bitmap(list.Width, list.Height);
			list.Controls[0].DrawToBitmap(bitmap, new Rectangle(0, 0, list.Width, list.Height));
			return bitmap;
		}

		[Fact]
		public void RowsAreGatheredInOrderAndDrawnWithTheirStyles()
		{
			// Thirty rows of 35 pixels in a list 197 pixels high leave rows 0 to 5 at least partly
			// visible, so only those six are gathered although all 30 rows exist.
			TouchList list = ProgramList(30);
			Assert.Equal(Enumerable.Range(0, 6), gathered);
			Assert.Equal(30, list.Rows.Count);
			Assert.Equal("English 0", ((RowItemText)list.Rows[0].Items["EnglishName"]).Text);
			// At y 40 the odd row 1 shows the Alternative band, and y 75 falls in row 2, a plain
			// white Normal row.
			using (Bitmap shot = Capture(list))
			{
				Assert.InRange(shot.GetPixel(200, 5).G, 170, 195);                         // the cursor
				Assert.Equal(Color.Gainsboro.ToArgb(), shot.GetPixel(200, 40).ToArgb());    // the band
				Assert.Equal(Color.White.ToArgb(), shot.GetPixel(200, 75).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), shot.GetPixel(227, 17).ToArgb());         // row 0's image
				Assert.Equal(Color.White.ToArgb(), shot.GetPixel(227, 52).ToArgb());       // row 1's image
			}
		}

		[Fact]
		public void TapSelectsAndTapOnTheSelectedRowPressesIt()
		{
			TouchList list = ProgramList(30);
			// y 80 lies in row 2 (70 to 104); the first tap selects it, and the second, on the now
			// selected row, raises a press instead of another change.
			Tap(list, 100, 80);
			Tap(list, 100, 80);
			Assert.Equal(new[] { "changed 2 ByMouse", "pressed 2" }, events);
		}

		[Fact]
		public void TapOnARowsFirstPixelSelectsThatRow()
		{
			TouchList list = ProgramList(30);
			// y 35 is exactly where row 1 starts, so an off-by-one in the row lookup would pick
			// row 0.
			Tap(list, 100, 35);
			Assert.Equal(1, list.SelectedIndex);
		}

		[Fact]
		public void DragScrollsAndTheScrollBarFollows()
		{
			TouchList list = ProgramList(30);
			// Dragging 140 pixels up is four rows (140 / 35), so the list should settle at scroll
			// value 4 with rows 4 to 9 visible and 0 to 9 gathered; the pump before release lets
			// the scroll take effect.
			Finger(list, "Down", 100, 150);
			Finger(list, "Move", 100, 10);
			Pump(150);
			Finger(list, "Up", 100, 10);
			Pump(100);
			Assert.Equal(4, list.ScrollBarValue);
			Assert.Equal(4, list.VScrollBar.Value);
			Assert.Equal(Enumerable.Range(0, 10), gathered);
		}

		[Fact]
		public void FlickKeepsScrollingThenStops()
		{
			TouchList list = ProgramList(30);
			// Three moves 10 ms apart give a release speed, so after Up the list should keep
			// moving; the first pump waits for it to stop and the second confirms it stays put.
			Finger(list, "Down", 100, 150);
			foreach (int y in new[] { 140, 120, 100 })
			{
				Thread.Sleep(10);
				Finger(list, "Move", 100, y);
			}
			Finger(list, "Up", 100, 100);
			int released = list.ScrollBarValue;
			Pump(2000);
			int stopped = list.ScrollBarValue;
			Pump(200);
			Assert.True(stopped > released, released + " -> " + stopped);
			Assert.Equal(stopped, list.ScrollBarValue);
			// Even while coasting, rows must be gathered strictly forward with no index skipped.
			Assert.Equal(Enumerable.Range(0, gathered.Count), gathered);
			// Once the motion has ended, a tap must again be handled as a selection.
			Tap(list, 100, 100);
			Assert.Contains("ByMouse", events.Last());
		}

		/// <summary>
		/// Native X11 and XTest calls, used only by Hold to synthesise pointer input at the display
		/// level.
		/// </summary>
		[DllImport("libX11.so.6")]
		static extern IntPtr XOpenDisplay(IntPtr name);

		[DllImport("libX11.so.6")]
		static extern int XCloseDisplay(IntPtr display);

		[DllImport("libXtst.so.6")]
		static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, ulong delay);

		[DllImport("libXtst.so.6")]
		static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, ulong delay);

		// Holds the real left button at a screen point for the given time, then taps the points
		// given after it. Another thread does this while this one handles the press.
		static void Hold(Point at, int milliseconds, params Point[] then)
		{
			// Moves to the point and presses on this thread; a second thread releases after the
			// given delay and taps each further point with a 200 ms motion delay, while this
			// thread keeps pumping so the list handles the press meanwhile; the input thread
			// closes the display.
			IntPtr display = XOpenDisplay(IntPtr.Zero);
			XTestFakeMotionEvent(display, -1, at.X, at.Y, 0);
			XTestFakeButtonEvent(display, 1, true, 0);
			Thread input = new Thread(delegate() {
				XTestFakeButtonEvent(display, 1, false, (ulong)milliseconds);
				foreach (Point point in then)
				{
					XTestFakeMotionEvent(display, -1, point.X, point.Y, 200);
					XTestFakeButtonEvent(display, 1, true, 0);
					XTestFakeButtonEvent(display, 1, false, 0);
				}
				XCloseDisplay(display);
			});
			input.Start();
			// Pumping until the input thread ends, then 300 ms more, lets the last events arrive
			// before the fact checks the log.
			while (input.IsAlive)
				Pump(50);
			Pump(300);
		}

		[Fact]
		public void HeldPressOpensTheContextMenuAndAQuickTapSelects()
		{
			TouchList list = ProgramList(30);
			list.ContextMenu = new ContextMenu(new[] { new MenuItem("Item", delegate { events.Add("item"); }) });
			list.ContextMenu.Popup += delegate { events.Add("popup"); };
			// Screen coordinates of row 2, since XTest works on the whole screen.
			Point row = list.PointToScreen(new Point(100, 80));
			// A 100 ms hold is expected to count as a tap and only select row 2; an 800 ms hold
			// opens the menu, and the follow-up tap 20 right and 10 down is expected to land on
			// its single item.
			Hold(row, 100);
			Assert.Equal(new[] { "changed 2 ByMouse" }, events);
			Hold(row, 800, new Point(row.X + 20, row.Y + 10));
			Assert.Equal(new[] { "changed 2 ByMouse", "popup", "item" }, events);
		}

		[Fact]
		public void UpAndDownMoveTheSelection()
		{
			TouchList list = ProgramList(30);
			Control rows = list.Controls[0];
			// IsInputKey must report the arrow keys as input keys, otherwise the form would use
			// them to move focus before the row control sees them.
			Assert.True((bool)typeof(Control).GetMethod("IsInputKey", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(rows, new object[] { Keys.Down }));
			MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
			MethodInfo keyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic);
			// Down, Down, Up from row 0 gives rows 1, 2, then 1 again, each flagged ByKeyboard.
			foreach (Keys key in new[] { Keys.Down, Keys.Down, Keys.Up })
			{
				keyDown.Invoke(rows, new object[] { new KeyEventArgs(key) });
				keyUp.Invoke(rows, new object[] { new KeyEventArgs(key) });
			}
			Assert.Equal(new[] { "changed 1 ByKeyboard", "changed 2 ByKeyboard", "changed 1 ByKeyboard" }, events);
		}

		[Fact]
		public void AddingTheCountedRowsKeepsTheCount()
		{
			// An unshown list with no styles; only the row collection's numbering is checked.
			TouchList list = new TouchList();
			list.AllRowsCount = 3;
			for (int i = 0; i < list.AllRowsCount; i++)
				list.Rows.Add(new Row());
			Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, list.Rows.Count).Select(i => list.Rows[i].RowIndex));
			Assert.Equal(3, list.AllRowsCount);
			list.Rows.Add(new Row());
			Assert.Equal(4, list.AllRowsCount);
		}

		// A list of check boxes, built row by row from the gathering event.
		TouchList CheckList(object dataSource, Func<RowItemCheckBox> newItem)
		{
			TouchList list = new TouchList();
			list.RowStyles.Add(Style(new ItemStyleCheckBox { Name = "Box", MarginRight = 200, DisplayMember = "" }));
			list.RowStyles.Add(Style(new ItemStyleCheckBox { Name = "Box", MarginRight = 200, DisplayMember = "" }));
			// These defaults are static, so rows created from here on use style 0 when normal and
			// 1 when selected, and they stay set for later facts.
			Row.DefaultNormalRowStyle = 0;
			Row.DefaultSelectedRowStyle = 1;
			list.GatheringItemEvent += delegate(object s, GatheringItemEventArgs a) { a.Item = newItem(); };
			list.RowItemClicked += delegate(object s, RowItemClickedEventArgs e) { events.Add(e.Name + " " + e.RowIndex); };
			list.Bounds = new Rectangle(0, 0, 240, 197);
			form.Controls.Add(list);
			form.Show();
			// Without a source the list gets three unbound rows; with one, the rows come from the
			// bound list.
			if (dataSource != null)
				list.DataSource = dataSource;
			else
				list.AllRowsCount = 3;
			list.ForceRefresh();
			Pump(50);
			return list;
		}

		[Fact]
		public void ClickOnACheckBoxTogglesIt()
		{
			TouchList list = CheckList(null, () => new RowItemCheckBox());
			// y 50 lies in row 1 and x 10 inside its box, so the tap toggles that row's item and
			// reports its name and row.
			Tap(list, 10, 50);
			Assert.True(((RowItemCheckBox)list.Rows[1].Items["Box"]).Checked);
			Assert.Equal(new[] { "Box 1" }, events);
		}

		// Stands for a check box whose change notice carries the name TouchList listens for.
		class NamedCheckBox : RowItemCheckBox
		{
			/// <summary>
			/// Raises the protected change notice by hand, as if the box had reported its own
			/// Checked change.
			/// </summary>
			public void Raise()
			{
				OnPropertyChanged(this, new PropertyChangedEventArgs("Checked"));
			}
		}

		[Fact]
		public void ToggledCheckBoxIsWrittenBackToTheBoundList()
		{
			BindingList<bool> values = new BindingList<bool> { false, false, false };
			TouchList list = CheckList(values, () => new NamedCheckBox());
			NamedCheckBox item = (NamedCheckBox)list.Rows[1].Items["Box"];
			// Setting Checked and then raising the notice is expected to copy true into element 1
			// of the bound list, leaving elements 0 and 2 false.
			item.Checked = true;
			item.Raise();
			Assert.Equal(new[] { false, true, false }, values);
		}

		[Fact]
		public void BoundDataTableShowsItsDisplayMember()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Id", typeof(int));
			table.Columns.Add("Title", typeof(string));
			table.Rows.Add(1, "Chai");
			table.Rows.Add(2, "Chang");
			TouchList list = new TouchList();
			list.Bounds = new Rectangle(0, 0, 240, 197);
			form.Controls.Add(list);
			form.Show();
			// The display member is set before the source, so the first bind already reads the
			// Title column; each row then holds a single text item.
			list.DisplayMember = "Title";
			list.DataSource = table;
			Pump(50);
			Assert.Equal(new[] { "Chai", "Chang" }, Enumerable.Range(0, 2).Select(i => ((RowItemText)list.Rows[i].Items.Values.Single()).Text));
		}

		[Fact]
		public void TouchListLiteShowsItsItems()
		{
			TouchListLite lite = new TouchListLite();
			lite.Bounds = new Rectangle(0, 0, 240, 197);
			// The line is split on the bar into an image index, title, subtitle and second image
			// index; here images 0 and 1 surround the two texts.
			lite.Items = new[] { "0|Title|Subtitle|1" };
			form.Controls.Add(lite);
			form.Show();
			Pump(50);
			Row row = ((TouchList)lite.Controls[0]).Rows[0];
			Assert.Equal(new[] { "Title", "Subtitle" }, row.Items.Values.OfType<RowItemText>().Select(t => t.Text));
			Assert.Equal(new[] { 0, 1 }, row.Items.Values.OfType<RowItemImage>().Select(i => i.ImageIndex));
		}

		[Fact]
		public void ImageFromFileLoadsTheFileBesideTheLibrary()
		{
			// Writes a red PNG beside the library assembly, loads it by bare file name and deletes
			// it at once, so the image must be read when ImageFromFile is set, not at paint time.
			string file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(TImage).Assembly.CodeBase).LocalPath), "red.png");
			using (Bitmap red = new Bitmap(16, 16))
			{
				using (Graphics g = Graphics.FromImage(red))
					g.Clear(Color.Red);
				red.Save(file, ImageFormat.Png);
			}
			TImage image = new TImage();
			image.ImageFromFile = "red.png";
			File.Delete(file);
			TouchListLite lite = new TouchListLite();
			lite.Bounds = new Rectangle(0, 0, 240, 197);
			lite.ImageList = new TImageList();
			lite.ImageList.Images.Add(image);
			lite.Items = new[] { "0|Title|Subtitle|0" };
			form.Controls.Add(lite);
			form.Show();
			Pump(50);
			// The fact expects the pixel at (12, 18) of row 0 to show the loaded red.
			using (Bitmap shown = Capture((TouchList)lite.Controls[0]))
				Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(12, 18).ToArgb());
		}

		[Fact]
		public void TouchListLiteRowHeightIsScaledOnce()
		{
			// Reads the non-public static unit size of RowListControl by reflection; it is set to
			// 2 by 2 for the call and restored in finally, because a static value is seen by every
			// later fact.
			FieldInfo unitSize = typeof(TouchList).Assembly.GetType("RowListControl").GetField("unitSize", BindingFlags.Static | BindingFlags.NonPublic);
			TouchListLite lite = new TouchListLite();
			object saved = unitSize.GetValue(null);
			try
			{
				unitSize.SetValue(null, new SizeF(2f, 2f));
				EvreRex.RowStyle style = (EvreRex.RowStyle)typeof(TouchListLite).GetMethod("CreateDefaultRowStyle", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(lite, new object[] { Color.White, "x" });
				// With a scale of 2, 72 means the style's base height of 36 was scaled once;
				// scaling twice would give 144.
				Assert.Equal(72, style.RowHeight);
			}
			finally
			{
				unitSize.SetValue(null, saved);
			}
		}

		[Fact]
		public void RoundedScrollBarDrawsItsThumb()
		{
			// Maximum 10, LargeChange 2 and Value 5 put the thumb in the lower half of the
			// 100-pixel track, so the fact expects red at y 60 and nothing drawn at y 20.
			RoundedVScrollBar bar = new RoundedVScrollBar();
			bar.ScrollBarColor = Color.Red;
			bar.Location = new Point(0, 0);
			bar.Size = new Size(8, 100);
			bar.Maximum = 10;
			bar.LargeChange = 2;
			bar.Value = 5;
			bar.Visible = true;
			using (Bitmap bitmap = new Bitmap(8, 100))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					bar.Draw(g);
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(3, 60).ToArgb());
				Assert.Equal(0, bitmap.GetPixel(3, 20).A);
			}
		}

		// Rows, the bound list and the designer's serialization.

		[Fact]
		public void InsertingOrRemovingARowRenumbersTheRowsAfterIt()
		{
			TouchList list = new TouchList();
			list.AllRowsCount = 3;
			for (int i = 0; i < list.AllRowsCount; i++)
				list.Rows.Add(new Row());
			// Inserting at 1 and then removing at 0 must renumber every later row so that RowIndex
			// keeps matching position.
			list.Rows.Insert(1, new Row());
			Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, list.Rows.Count).Select(i => list.Rows[i].RowIndex));
			list.Rows.RemoveAt(0);
			Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, list.Rows.Count).Select(i => list.Rows[i].RowIndex));
		}

		// A list bound to the source, each row showing its item through the display member.
		TouchList Bound(object source, string displayMember)
		{
			TouchList list = new TouchList();
			list.Bounds = new Rectangle(0, 0, 240, 197);
			form.Controls.Add(list);
			form.Show();
			// With the display member set to *, the facts expect each row's text to be the string
			// item itself.
			list.DisplayMember = displayMember;
			list.DataSource = source;
			Pump(50);
			return list;
		}

		static IEnumerable<string> Texts(TouchList list)
		{
			return Enumerable.Range(0, list.Rows.Count).Select(i => ((RowItemText)list.Rows[i].Items.Values.Single()).Text);
		}

		[Fact]
		public void ItemsAddedToTheBoundListGetOneRowEach()
		{
			BindingList<string> values = new BindingList<string> { "a", "b" };
			TouchList list = Bound(values, "*");
			// The append is checked without pumping and the insert at the front after a pump; both
			// must also raise AllRowsCount to match.
			values.Add("c");
			Assert.Equal(new[] { "a", "b", "c" }, Texts(list));
			values.Insert(0, "z");
			Pump(50);
			Assert.Equal(new[] { "z", "a", "b", "c" }, Texts(list));
			Assert.Equal(4, list.AllRowsCount);
		}

		[Fact]
		public void ItemsDeletedFromTheBoundListLoseTheirRows()
		{
			// Thirty items do not all fit, so fewer than 25 rows are built; removing item 25,
			// which has no row yet, must still lower the count, and removing item 0 must bring v1
			// to the top.
			BindingList<string> values = new BindingList<string>(Enumerable.Range(0, 30).Select(i => "v" + i).ToList());
			TouchList list = Bound(values, "*");
			Assert.True(list.Rows.Count < 25);
			values.RemoveAt(25);
			Assert.Equal(29, list.AllRowsCount);
			values.RemoveAt(0);
			Pump(50);
			Assert.Equal(28, list.AllRowsCount);
			Assert.Equal("v1", Texts(list).First());
		}

		[Fact]
		public void BoundCheckBoxWithoutAValueIsUnchecked()
		{
			DataTable table = new DataTable();
			table.Columns.Add("Done", typeof(bool));
			table.Rows.Add(true);
			// A DBNull in the bound column must show as an unchecked box.
			table.Rows.Add(DBNull.Value);
			TouchList list = new TouchList();
			list.RowStyles.Add(Style(new ItemStyleCheckBox { Name = "Box", MarginRight = 200, DisplayMember = "Done" }));
			list.RowStyles.Add(Style(new ItemStyleCheckBox { Name = "Box", MarginRight = 200, DisplayMember = "Done" }));
			Row.DefaultNormalRowStyle = 0;
			Row.DefaultSelectedRowStyle = 1;
			list.Bounds = new Rectangle(0, 0, 240, 197);
			form.Controls.Add(list);
			form.Show();
			list.DataSource = table;
			Pump(50);
			Assert.Equal(new[] { true, false }, Enumerable.Range(0, 2).Select(i => ((RowItemCheckBox)list.Rows[i].Items["Box"]).Checked));
		}

		[Fact]
		public void DisposedListNoLongerFollowsItsSource()
		{
			BindingList<string> values = new BindingList<string> { "a", "b" };
			TouchList list = Bound(values, "*");
			// After Dispose, the list is expected to ignore the source's change notices, so a
			// later Add leaves the count at 2.
			list.Dispose();
			values.Add("c");
			Assert.Equal(2, list.AllRowsCount);
		}

		[Fact]
		public void OnlyAScrollBarColorOtherThanTheDefaultIsSerialized()
		{
			TouchList list = new TouchList();
			// ShouldSerializeValue tells the designer whether to write the property; the default
			// colour is left out and any other is written.
			PropertyDescriptor color = TypeDescriptor.GetProperties(list)["ScrollBarColor"];
			Assert.False(color.ShouldSerializeValue(list));
			list.ScrollBarColor = Color.Red;
			Assert.True(color.ShouldSerializeValue(list));
		}

		[Fact]
		public void TextStyleSerializesAnotherFontFamily()
		{
			ItemStyleText text = new ItemStyleText();
			PropertyDescriptor font = TypeDescriptor.GetProperties(text)["Font"];
			Assert.False(font.ShouldSerializeValue(text));
			// Any family other than the default font must be written out.
			text.Font = new Font("DejaVu Serif", 8F, FontStyle.Regular);
			Assert.True(font.ShouldSerializeValue(text));
		}

		[Fact]
		public void TouchListLiteReportsALineWithoutNumbersAndShowsTheRest()
		{
			TouchListLite lite = new TouchListLite();
			lite.Bounds = new Rectangle(0, 0, 240, 197);
			form.Controls.Add(lite);
			form.Show();
			HashSet<Form> reports = new HashSet<Form>();
			// The timer closes and records every form other than the host every 50 ms, so the
			// reports raised while Items is set are counted and dismissed.
			using (System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				closer.Tick += delegate {
					foreach (Form shown in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
					{
						reports.Add(shown);
						shown.Close();
					}
				};
				closer.Start();
				// Of the four lines, x|B|b|1 has a non-number first field and 0|C|c| an empty last
				// one; both are expected to be reported and skipped, so D becomes row 1.
				lite.Items = new[] { "0|A|a|1", "x|B|b|1", "0|C|c|", "1|D|d|0" };
			}
			Pump(50);
			Assert.Equal(2, reports.Count);
			Row row = ((TouchList)lite.Controls[0]).Rows[1];
			Assert.Equal(new[] { "D", "d" }, row.Items.Values.OfType<RowItemText>().Select(t => t.Text));
		}
	}
}
