/*
 * Holds the text style for a row item and paints text with it. The font, colour and wrap setters
 * call Invalidate. Draw takes the text from a RowItemText, or the style's Name when none is given.
 * DrawText places that text in the content rectangle, moved down by the vertical offset. With
 * wrapping on, WrapText splits the text into paragraphs, then parts, then words measured against
 * the width, and DrawWrappedText stacks the lines at the tallest line's height inside a clip. Each
 * ShouldSerialize method returns true when its value differs from the default set here, or for
 * DisplayMember when it is non-empty.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

namespace EvreRex {
	public class ItemStyleText : ItemStyle {

		/// <summary>
		/// Default font is 8pt regular in the face named here; ShouldSerializeFont compares the face
		/// asked for as well as size and style, so a different family at 8pt regular is serialized.
		/// </summary>
		private Font font = new Font(Strings.dy(-1156665334), 8f, FontStyle.Regular);

		/// <summary>
		/// ShouldSerializeForeColor compares against this default, so only a different colour is
		/// serialized.
		/// </summary>
		private Color foreColor = SystemColors.ControlText;

		/// <summary>
		/// This is reached through GetSelectedForeColor and SetSelectedForeColor rather than a
		/// property, and white is the default ShouldSerializeSelectedForeColor checks.
		/// </summary>
		private Color selectedForeColor = Color.White;

		private Color backColor = Color.Transparent;

		/// <summary>
		/// Wrapping starts on, so ShouldSerializeTextWrapEnabled returns true only when it has been
		/// turned off.
		/// </summary>
		private bool textWrapEnabled = true;

		public ItemStyleText() {
			DataType = RowItemType.RowItemText;
		}

		public Font Font {
			get {
				return font;
			}
			set {
				// Font has no equality operator, so this compares references: assigning an equal
				// but separate Font still counts as a change and invalidates.
				if (font != value) {
					font = value;
					Invalidate();
				}
			}
		}

		protected virtual bool ShouldSerializeFont() {
			return ((font.Size != 8f) || (font.Style != FontStyle.Regular) || (font.OriginalFontName != Strings.dy(-1156665334)));
		}

		public Color ForeColor {
			get {
				return foreColor;
			}
			set {
				if (foreColor != value) {
					foreColor = value;
					Invalidate();
				}
			}
		}

		protected virtual bool ShouldSerializeForeColor() {
			return (ForeColor != SystemColors.ControlText);
		}

		internal Color GetSelectedForeColor() {
			return selectedForeColor;
		}

		internal void SetSelectedForeColor(Color aColor) {
			// Color equality also compares whether a colour is named, so an ARGB white built by
			// FromArgb counts as different from Color.White, here and in
			// ShouldSerializeSelectedForeColor.
			if (selectedForeColor != aColor) {
				selectedForeColor = aColor;
				Invalidate();
			}
		}

		protected virtual bool ShouldSerializeSelectedForeColor() {
			return (selectedForeColor != Color.White);
		}

		public bool TextWrapEnabled {
			get {
				return textWrapEnabled;
			}
			set {
				// Unlike the other setters, this one invalidates even when the value is unchanged.
				textWrapEnabled = value;
                Invalidate();
			}
		}

		protected virtual bool ShouldSerializeTextWrapEnabled() {
			return !TextWrapEnabled;
		}

		public string DisplayMember {
			get {
				return displayMember;
			}
			set {
				displayMember = value;
			}
		}

		protected virtual bool ShouldSerializeDisplayMember() {
			// Null and empty both count as unset and are not serialized.
			return ((displayMember != null) && (displayMember.Length > 0));
		}

		public override void Dispose() {
			// The field is set to null after disposal, so a second Dispose skips the font, and
			// DrawText then draws nothing because it returns on a null font.
			if (font != null) {
				font.Dispose();
				font = null;
			}
			base.Dispose();
		}

		public virtual void DrawInDesginer(Graphics gr, int anOffsetY) {
			// Uses the style's Name as sample text, the same fallback Draw uses when it has no
			// data.
			FillItemBackground(gr, GetContentRect(), anOffsetY);
			DrawText(gr, Name, anOffsetY);
		}

		public virtual void Draw(Graphics gr, RowItemText aData, int anOffsetY) {
			FillItemBackground(gr, GetContentRect(), anOffsetY);
			// Name is used only when aData is null; a RowItemText whose Text is null or empty
			// draws only the background.
			string text = Name;
			if (aData != null) {
				text = aData.Text;
			}
			DrawText(gr, text, anOffsetY);
		}

		internal void DrawText(Graphics gr, string text, int offsetY) {
			string value = text;
			// A disposed font or empty text draws nothing more, because the background has already
			// been filled by the caller.
			if ((font == null) || (value == null) || (value.Length == 0)) {
				return;
			}
			Rectangle bounds = GetContentRect();
			// The offset moves the whole content rectangle down: for example, a Y of 4 with an
			// offset of 20 draws from 24.
			bounds.Y = (bounds.Y + offsetY);
			StringFormat format = CreateStringFormat();
			if (textWrapEnabled) {
				// The wrapped path makes and disposes its own brush, while the single-call path
				// uses a brush from BrushCache, which is not disposed here; both paths dispose the
				// format.
				DrawWrappedText(gr, font, value, bounds, format);
				format.Dispose();
				return;
			}
			SolidBrush brush = BrushCache.GetBrush(foreColor);
			gr.DrawString(value, font, brush, bounds, format);
			format.Dispose();
		}

		private void DrawWrappedText(Graphics gr, Font textFont, string text, Rectangle bounds, StringFormat format) {
			// A zero width returns early, which also keeps WrapWords from dividing by zero when it
			// sets its list capacity.
			if (((text == null) || (text.Length == 0)) || (bounds.Width == 0)) {
				return;
			}
			SolidBrush brush = new SolidBrush(foreColor);
			string[] lines = WrapText(gr, textFont, text, bounds.Width);
			SizeF lineSize = new SizeF(0f, 0f);
			float maxWidth = 0f;
			float lineHeight = 0f;
			int i;
			// Every line is measured so that the widest and the tallest are known; all lines then
			// share the tallest height.
			for (i = 0; (i < lines.Length); i = (i + 1)) {
				lineSize = gr.MeasureString(lines[i], textFont);
				if (maxWidth < lineSize.Width) {
					maxWidth = lineSize.Width;
				}
				if (lineHeight < lineSize.Height) {
					lineHeight = lineSize.Height;
				}
			}
			// For example, three lines at most 14 high give a block 42 high.
			SizeF textSize = new SizeF(maxWidth, (lineHeight * lines.Length));
			Rectangle lineBounds;
			int left = bounds.X;
			int top = bounds.Y;
			// Vertical alignment is applied to the whole block here, because each line is drawn in
			// its own line-high rectangle. For example, with bounds 60 high and a block 42 high,
			// Center moves the top down by 9 and Far by 18. A block taller than the bounds gives a
			// negative shift, so its lines start above the top.
			if (format.LineAlignment != StringAlignment.Near) {
				if (format.LineAlignment == StringAlignment.Center) {
					top = (top + ((int) ((bounds.Height - textSize.Height) / 2f)));
				} else {
					top = (top + ((int) (bounds.Height - textSize.Height)));
				}
			}
			// Each line rectangle is as wide as the bounds, so DrawString applies the horizontal
			// alignment per line.
			lineBounds = new Rectangle(left, top, bounds.Width, ((int) lineHeight));
			Region clip = new Region(bounds);
			// Clipping to the item bounds, within the caller's clip, keeps overflowing lines out of
			// neighbouring items; the caller's clip is restored before returning.
			System.Drawing.Drawing2D.GraphicsState state = gr.Save();
			gr.IntersectClip(clip);
			lineBounds.Height = ((int) lineHeight);
			for (int line = 0; (line < lines.Length); line = (line + 1)) {
				gr.DrawString(lines[line], textFont, brush, lineBounds, format);
				// The height is cast to int at each step, so a 14.7 line height advances 14 per
				// line.
				lineBounds.Y = (lineBounds.Y + ((int) lineHeight));
			}
			gr.Restore(state);
			clip.Dispose();
			clip = null;
			brush.Dispose();
			brush = null;
		}

		/// <summary>
		/// Splits at every occurrence and keeps empty pieces. With a comma as separator, "a,,b"
		/// gives "a", "", "b", and text ending in the separator gives a trailing empty string. Text
		/// without the separator comes back as a one-element array.
		/// </summary>
		internal string[] SplitText(string text, string separator) {
			List<string> parts = new List<string>();
			string rest = text;
			int index = rest.IndexOf(separator);
			while ((index > -1)) {
				parts.Add(rest.Substring(0, index));
				rest = rest.Remove(0, (index + separator.Length));
				index = rest.IndexOf(separator);
			}
			parts.Add(rest);
			return parts.ToArray();
		}

		internal string[] WrapText(Graphics gr, Font textFont, string text, int width) {
			List<string> lines = new List<string>();
			// Environment.NewLine is first replaced with the same separator the split uses, so
			// both forms break paragraphs.
			string normalized = text.Replace(Environment.NewLine, Strings.dy(-1156665321));
			// Each paragraph is wrapped separately, so every paragraph starts a new line.
			foreach (string paragraph in SplitText(normalized, Strings.dy(-1156665321))) {
				string[] paragraphLines = WrapParagraph(gr, textFont, paragraph, width);
				lines.AddRange(paragraphLines);
			}
			return lines.ToArray();
		}

		internal string[] WrapParagraph(Graphics gr, Font textFont, string text, int width) {
			List<string> lines = new List<string>();
			// This is a second split on another separator; each part is wrapped separately and
			// also starts its own line.
			foreach (string part in SplitText(text, Strings.dy(-1156665312))) {
				string[] partLines = WrapWords(gr, textFont, part, width);
				lines.AddRange(partLines);
			}
			return lines.ToArray();
		}

		internal string[] WrapWords(Graphics gr, Font textFont, string text, int width) {
			SizeF size = gr.MeasureString(text, textFont);
			// Text that fits is returned as one line, unchanged, before any of the replacements
			// below.
			if (size.Width < width) {
				string[] single = new string[1];
				single[0] = text;
				return single;
			}
			// These replacements apply only to text that did not fit, and they run before the
			// split on spaces.
			text = text.Replace(Strings.dy(-1156665312), Strings.dy(-1156665304));
			text = text.Replace(Strings.dy(-1156665296), Strings.dy(-1156665304));
			text = text.Replace(Strings.dy(-1156665288), Strings.dy(-1156665152));
			text = text.Replace(Strings.dy(-1156665143), Strings.dy(-1156665304));
			text = text.Replace(Strings.dy(-1156665135), Strings.dy(-1156665127));
			text = text.Replace(Strings.dy(-1156665118), Strings.dy(-1156665110));
			char[] separators = new char[1];
			separators[0] = ' ';
			// Consecutive spaces produce empty words, which the loop skips.
			string[] words = text.Split(separators);
			// This sets only the initial capacity: for example, 300 characters at width 150
			// reserve 2 entries.
			List<string> lines = new List<string>((text.Length / width));
			string line = string.Empty;
			foreach (string word in words) {
				if (word.Length > 0) {
					// The joining string is included in the measurement even when line is empty,
					// so the first word must fit together with it.
					if (gr.MeasureString(line + Strings.dy(-1156665304) + word, textFont).Width < width) {
						// The first word that fits replaces the empty line instead of being joined
						// to it.
						if ((lines.Count == 0) && (line.Length == 0)) {
							line = word;
						} else {
							line = line + Strings.dy(-1156665304) + word;
						}
					} else {
						// A single word wider than the width is still placed alone on its own line
						// and is clipped rather than broken; no empty line is added before it.
						if (line.Length > 0) {
							lines.Add(line);
						}
						line = word;
					}
				}
			}
			// The last partial line is kept; when every word is empty, the result has no lines and
			// the part adds nothing.
			if (line != string.Empty) {
				lines.Add(line);
			}
			return lines.ToArray();
		}

		/// <summary>
		/// Maps the nine Alignment values to vertical LineAlignment and horizontal Alignment; any
		/// other value keeps the StringFormat defaults, Near and Near. The caller disposes the
		/// returned format.
		/// </summary>
		private StringFormat CreateStringFormat() {
			StringFormat format = new StringFormat();
			switch (Alignment) {
			case Alignment.TopLeft:
				format.LineAlignment = StringAlignment.Near;
				format.Alignment = StringAlignment.Near;
				break;
			case Alignment.TopCenter:
				format.LineAlignment = StringAlignment.Near;
				format.Alignment = StringAlignment.Center;
				break;
			case Alignment.TopRight:
				format.LineAlignment = StringAlignment.Near;
				format.Alignment = StringAlignment.Far;
				break;
			case Alignment.MiddleLeft:
				format.LineAlignment = StringAlignment.Center;
				format.Alignment = StringAlignment.Near;
				break;
			case Alignment.MiddleCenter:
				format.LineAlignment = StringAlignment.Center;
				format.Alignment = StringAlignment.Center;
				break;
			case Alignment.MiddleRight:
				format.LineAlignment = StringAlignment.Center;
				format.Alignment = StringAlignment.Far;
				break;
			case Alignment.BottomLeft:
				format.LineAlignment = StringAlignment.Far;
				format.Alignment = StringAlignment.Near;
				break;
			case Alignment.BottomCenter:
				format.LineAlignment = StringAlignment.Far;
				format.Alignment = StringAlignment.Center;
				break;
			case Alignment.BottomRight:
				format.LineAlignment = StringAlignment.Far;
				format.Alignment = StringAlignment.Far;
				break;
			}
			return format;
		}
	}
}
