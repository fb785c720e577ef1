/*
 * Drives a SearchBox on a real, shown form through window messages and checks the events it raises
 * and the pixels it paints. xUnit builds a new instance for each test, so each test gets its own
 * form, box and change list, and Dispose closes the form afterwards. TextChanged appends box.Text
 * to changes, so a test can compare the whole sequence of texts. Keys go to the inner TextBox,
 * clicks go to the box itself, and Pixels reads the painted result back through DrawToBitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EvreRex.SearchBox;
using Xunit;

namespace DatabaseSearch.Tests
{
    /// <summary>
    /// The search box (002) doing its jobs on a shown form, placed as SearchForm.Designer.cs places
    /// it: 240x36, docked at the top, white, with the default empty hint.
    /// </summary>
    public class SearchBoxTests : IDisposable
    {
        readonly Form form = new Form();
        readonly SearchBox box = new SearchBox();
        readonly Button other = new Button();
        /// <summary>
        /// Holds box.Text at each TextChanged, in order. Tests clear it when only later events
        /// should count.
        /// </summary>
        readonly List<string> changes = new List<string>();

        public SearchBoxTests()
        {
            box.BackColor = Color.White;
            box.Dock = DockStyle.Top;
            box.Size = new Size(240, 36);
            box.TextChanged += (s, e) => changes.Add(box.Text);
            // Top = 100 keeps the button clear of the 36-pixel box docked above it, so it can take
            // focus without covering the box.
            other.Top = 100;
            form.ClientSize = new Size(240, 268);
            form.Controls.Add(other);
            form.Controls.Add(box);
            // Show followed by DoEvents creates the handles and runs the pending messages before
            // any test sends its own.
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        TextBox Inner
        {
            // Relies on the box's first child being its TextBox; the cast throws if it is not.
            get { return (TextBox)box.Controls[0]; }
        }

        void Type(string keys)
        {
            WindowMessages.Type(Inner, keys);
        }

        void Click(int x, int y)
        {
            // Moves the real pointer to the same spot as well, then sends down and up at
            // box-relative (x, y).
            Cursor.Position = box.PointToScreen(new Point(x, y));
            WindowMessages.Send(box, WindowMessages.WM_LBUTTONDOWN, 1, x, y);
            WindowMessages.Send(box, WindowMessages.WM_LBUTTONUP, 0, x, y);
        }

        void Leave()
        {
            // Moving focus to the button takes it from the inner box; DoEvents lets the leave
            // handling run before the test checks.
            other.Focus();
            Application.DoEvents();
        }

        [Fact]
        public void EveryKeyRaisesTextChangedWithTheTextSoFar()
        {
            Type("ch");
            Assert.Equal(new[] { "c", "ch" }, changes);
        }

        [Fact]
        public void TextIsEmptyWhileTheHintShowsAndSwappingItOutIsNoEdit()
        {
            box.ShadowText = "Search";
            // Drops anything that setting the hint raised, so only the typed key is checked.
            changes.Clear();
            Assert.Equal("Search", Inner.Text);
            Assert.Equal(string.Empty, box.Text);
            Type("c");
            Assert.Equal(new[] { "c" }, changes);
        }

        [Fact]
        public void WriteAfterLeavingTheEmptyBoxRaisesTextChanged()
        {
            // Leaving writes the empty hint over the empty text, which raises nothing here.
            Type("");
            Leave();
            box.Text = "c";
            // Only the later write of "c" is recorded.
            Assert.Single(changes);
        }

        [Fact]
        public void TextSetWhileTheHintShowsIsDrawnInForeColor()
        {
            Leave();
            Assert.Equal(Color.Gray, Inner.ForeColor);
            box.Text = "c";
            Assert.Equal(box.ForeColor, Inner.ForeColor);
        }

        [Fact]
        public void MovingTheInnerBoxRaisesParentChangedAndNoHandleCreated()
        {
            TextBox inner = Inner;
            List<string> events = new List<string>();
            inner.ParentChanged += (s, e) => events.Add("ParentChanged");
            inner.HandleCreated += (s, e) => events.Add("HandleCreated");
            // Removing and re-adding the box gives two ParentChanged events. No HandleCreated
            // shows that the handle is kept.
            box.Controls.Remove(inner);
            form.Controls.Add(inner);
            Assert.Equal(new[] { "ParentChanged", "ParentChanged" }, events);
        }

        [Fact]
        public void EnterRaisesEnterPressedAndAddsNoNewline()
        {
            int entered = 0;
            box.EnterPressed += (s, e) => entered++;
            // "\r" is the Enter key; the box text must stay "ch" afterwards.
            Type("ch\r");
            Assert.Equal(1, entered);
            Assert.Equal("ch", box.Text);
        }

        [Fact]
        public void ClickOnTheClearDiscEmptiesTheTextUnlessCancelled()
        {
            bool cancel = true;
            box.ClearClick += (s, e) => e.Cancel = cancel;
            Type("ch");
            // x = 220 lies on the clear disc, which Pixels samples at (215, 16); the handler
            // cancels, so the text stays.
            Click(220, 16);
            Assert.Equal("ch", box.Text);
            cancel = false;
            // x = 120 is inside the text field, away from the disc, so it clears nothing.
            Click(120, 16);
            Assert.Equal("ch", box.Text);
            Click(220, 16);
            Assert.Equal(string.Empty, box.Text);
        }

        [Fact]
        public void MouseDownOnTheGlassRaisesMagnifyingGlassClick()
        {
            int clicks = 0;
            box.MagnifyingGlassClick += (s, e) => clicks++;
            Click(120, 16);
            // x = 19 is near the glass ring sampled at (15, 16); only this click counts.
            Click(19, 16);
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void DrawsGradientFieldGlassAndClearDiscWithText()
        {
            Leave();
            // Captured after leaving the empty box; typed is captured after "c", when the clear
            // disc appears.
            Color[] empty = Pixels();
            Type("c");
            Color[] typed = Pixels();
            // Silver at the top to (106, 131, 157) at the bottom, around the white rounded field.
            Near(Color.Silver, empty[0]);
            Near(Color.FromArgb(106, 131, 157), empty[1]);
            Assert.Equal(Color.White.ToArgb(), empty[2].ToArgb());
            Assert.Equal(Color.FromArgb(149, 155, 162).ToArgb(), empty[3].ToArgb());
            // The grey clear disc shows only once text is entered.
            Assert.Equal(Color.White.ToArgb(), empty[4].ToArgb());
            Assert.Equal(Color.FromArgb(175, 177, 179).ToArgb(), typed[4].ToArgb());
        }

        // Gradient top and bottom, field, glass ring, clear disc (clear of its cross).
        Color[] Pixels()
        {
            using (Bitmap bitmap = new Bitmap(240, 36))
            {
                box.DrawToBitmap(bitmap, new Rectangle(0, 0, 240, 36));
                return new[] { bitmap.GetPixel(1, 0), bitmap.GetPixel(1, 35), bitmap.GetPixel(205, 7),
                    bitmap.GetPixel(15, 16), bitmap.GetPixel(215, 16) };
            }
        }

        static void Near(Color expected, Color actual)
        {
            // Each channel must be within 3 of expected; for Silver (192, 192, 192), values from
            // 189 to 195 pass.
            Assert.True(Math.Abs(expected.R - actual.R) < 4 && Math.Abs(expected.G - actual.G) < 4
                && Math.Abs(expected.B - actual.B) < 4, actual.ToString());
        }
    }
}
