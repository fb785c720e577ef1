/*
 * Describes a text row item's look (text, font, colours, wrapping, alignment) and paints it. Both
 * paint methods fill the background and call RenderText, which either draws the text on one line
 * with NoWrap or hands it to DrawStringWrapped. Wrapping runs as a pipeline: TextWrap splits the
 * text into paragraphs, TextWrapParagraph splits those into lines, and TextWrapLine greedily packs
 * space-separated words by measured width, with SplitString doing each split. DrawStringWrapped
 * then stacks the resulting lines at a fixed line height, places them as one block and clips them
 * to the content rectangle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvreRex
{
    public class ItemStyleLabel : ItemStyle
    {
        /// <summary>
        /// Tags the style with the label row-item type before DataType is read from GetTypeOfData.
        /// </summary>
        public ItemStyleLabel()
            : base()
        {
            this.AssignDataType(RowItemType.RowItemLabel);
            this.DataType = this.GetTypeOfData();
        }

        string text = @"";
        /// <summary>
        /// Only a changed value invalidates. A null value is stored as given, and RenderText then
        /// draws nothing.
        /// </summary>
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                if (text != value)
                {
                    text = value;
                    this.RaisePropertyChanged_Invalidate();
                }
            }
        }
        /// <summary>
        /// By the ShouldSerialize convention, the designer saves Text only when it differs from the
        /// empty default, so a null Text also counts as non-default.
        /// </summary>
        protected virtual bool ShouldSerializeText()
        {
            return (@"" != text);
        }

        /// <summary>
        /// The default font matches the check in ShouldSerializeFont; size, style and the face name
        /// asked for are compared.
        /// </summary>
        Font font = new Font("Tahoma", 8.0f, FontStyle.Regular);
        public Font Font
        {
            get
            {
                return font;
            }
            set
            {
                // The inequality check skips assigning the current font again, so that font is not
                // disposed while it is still in use. A different value disposes the old font
                // before storing the new one.
                if (font != value)
                {
                    if (font != null)
                    {
                        font.Dispose();
                    }
                    font = value;
                    this.RaisePropertyChanged_Invalidate();
                }
            }
        }
        protected virtual bool ShouldSerializeFont()
        {
            return ((font.Size != 8.0f) || (font.Style != FontStyle.Regular) || (font.OriginalFontName != "Tahoma"));
        }

        Color foreColor = SystemColors.ControlText;
        public Color ForeColor
        {
            get
            {
                return foreColor;
            }
            set
            {
                if (foreColor != value)
                {
                    foreColor = value;
                    this.RaisePropertyChanged_Invalidate();
                }
            }
        }
        protected virtual bool ShouldSerializeForeColor()
        {
            // ForeColor is used by both the wrapped and unwrapped paths; it is saved only when it
            // differs from SystemColors.ControlText.
            return (foreColor != SystemColors.ControlText);
        }

        /// <summary>
        /// Colour for the selected state, reached through internal get and set methods rather than
        /// a property. It defaults to white and is saved only when it differs.
        /// </summary>
        Color selectedForeColor = Color.White;
        internal Color GetSelectedForeColor()
        {
            return selectedForeColor;
        }
        internal void SetSelectedForeColor(Color value)
        {
            if (selectedForeColor != value)
            {
                selectedForeColor = value;
                this.RaisePropertyChanged_Invalidate();
            }
        }
        protected virtual bool ShouldSerializeSelectedForeColor()
        {
            return (selectedForeColor != Color.White);
        }

        /// <summary>
        /// Chooses between word-wrapped drawing and single-line NoWrap drawing. It is on by
        /// default, so it is saved only when turned off, and the setter invalidates on every
        /// assignment.
        /// </summary>
        bool textwrap_enabled = true;
        public bool TextWrapEnabled
        {
            get
            {
                return textwrap_enabled;
            }
            set
            {
                textwrap_enabled = value;
                this.RaisePropertyChanged_Invalidate();
            }
        }
        protected virtual bool ShouldSerializeTextWrapEnabled()
        {
            return (!textwrap_enabled);
        }

        /// <summary>
        /// The font is owned and disposed here, and when Font replaces it, so a font assigned through
        /// Font must not be shared with other users.
        /// </summary>
        public override void Dispose()
        {
            if (font != null)
            {
                font.Dispose();
                font = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Designer preview with the same output as Draw: the background, then the style's Text.
        /// </summary>
        public virtual void DrawInDesginer(Graphics gr, int anOffsetY)
        {
            FillItemBackground(gr, GetContentRect(), anOffsetY);

            RenderText(gr, this.Text, anOffsetY);
        }

        /// <summary>
        /// Fills the background and renders the style's Text at the row's vertical offset.
        /// </summary>
        public virtual void Draw(Graphics gr, RowItemLabel aData, int anOffsetY)
        {
            FillItemBackground(gr, GetContentRect(), anOffsetY);

            RenderText(gr, this.Text, anOffsetY);
        }

        /// <summary>
        /// Returns without drawing when there is no font or the text is null or empty; the caller
        /// has already filled the background. The content rectangle is moved down by anOffsetY, and
        /// the StringFormat built from Alignment is disposed here after either path.
        /// </summary>
        internal void RenderText(Graphics aGr, string aText, int anOffsetY)
        {
            string text = aText;
            if ((font == null) || (text == null) || (text.Length == 0))
            {
                return;
            }

            Rectangle itemRect = GetContentRect();
            itemRect.Y += anOffsetY;

            StringFormat format = GetStringFormat();

            if (textwrap_enabled)
            {
                DrawStringWrapped(aGr, font, text, itemRect, format);
            }
            else
            {
                // Replaces the flags from GetStringFormat so DrawString keeps the text on one
                // line.
                format.FormatFlags = StringFormatFlags.NoWrap;

				var brush = BrushUtils.GetBrushLive(foreColor);
				aGr.DrawString(text, font, brush, itemRect, format);
            }

            format.Dispose();
        }

        /// <summary>
        /// Lays out the wrapped lines itself instead of relying on DrawString's wrapping. Each line
        /// gets a slot the height of the tallest measured line. The block of all slots is placed
        /// vertically by LineAlignment, while each line keeps the horizontal Alignment across the
        /// full width. Returns early on empty text or a zero width.
        /// </summary>
        private void DrawStringWrapped(Graphics g, Font font, String Text, Rectangle rect, StringFormat format)
        {
            if (Text == null || Text.Length == 0 || rect.Width == 0)
            {
                return;
            }

            // Created on each call and disposed at the end of this method.
            SolidBrush brush = new SolidBrush(foreColor);
            String[] words = TextWrap(g, font, Text, rect.Width);

			System.Drawing.SizeF string_size = new System.Drawing.SizeF(0, 0);
            float max_width = 0.0F, max_height = 0.0F;

            for (int i = 0; i < words.Length; ++i)
            {
				string_size = g.MeasureString(words[i], font);
                if (max_width < string_size.Width)
                {
                    max_width = string_size.Width;
                }

                if (max_height < string_size.Height)
                {
                    max_height = string_size.Height;
                }
            }

            // The block height is the line count times the tallest line. Example: a 40-high rect
            // with two lines each measuring 13 gives a 26-pixel block; Center adds (40-26)/2 = 7
            // to Y, Far adds 14, and Near adds nothing. A block taller than the rect gets a
            // negative offset and is trimmed by the clip.
            System.Drawing.SizeF blockRect = new System.Drawing.SizeF(max_width, max_height * words.Length);

            System.Drawing.Rectangle stringRect;
            int i_x = rect.X;
            int i_y = rect.Y;
            if (format.LineAlignment == StringAlignment.Center)
            {
                i_y += (int)((rect.Height - blockRect.Height) / 2);
            }
            else if (format.LineAlignment == StringAlignment.Far)
            {
                i_y += (int)((rect.Height - blockRect.Height));
            }

            stringRect = new Rectangle(i_x, i_y, rect.Width, (int)max_height);
            
			// The clip, within the caller's clip, keeps overflowing lines inside the row; the
			// caller's clip is restored afterwards.
			System.Drawing.Region clipRegion = new System.Drawing.Region(rect);
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.IntersectClip(clipRegion);

            stringRect.Height = (int)max_height;
            for (int i = 0; i < words.Length; ++i)
            {
                g.DrawString(words[i], font, brush, stringRect, format);
                // The line height is truncated to an int, so lines measuring 13.6 advance 13
                // pixels at each step.
                stringRect.Y += (int)max_height;
            }

            g.Restore(state);

			clipRegion.Dispose();
			clipRegion = null;

			((System.Drawing.Brush)brush).Dispose();
			brush = null;
        }

        /// <summary>
        /// Splits on the literal separator and keeps empty pieces: "a,,b" split on "," gives a, an
        /// empty string, and b. Text without the separator gives a one-element array, so the result
        /// always has at least one element. aText must not be null.
        /// </summary>
        internal string[] SplitString(string aText, string aSeparator)
        {
            List<string> strList = new System.Collections.Generic.List<string>();
            string remainingString = aText;

            int index = remainingString.IndexOf(aSeparator);
            while (index > -1)
            {
                strList.Add(remainingString.Substring(0, index));
                remainingString = remainingString.Remove(0, index + aSeparator.Length);

                index = remainingString.IndexOf(aSeparator);
            }
            strList.Add(remainingString);

            return strList.ToArray();
        }

        internal string[] TextWrap(Graphics graphics, Font font, String Text, int width)

        {
            // Break text into paragraphs.
            List<String> paragraphs = new System.Collections.Generic.List<string>();
            {
                // The separator here is the two characters backslash and n, not a newline. Each
                // Environment.NewLine is first rewritten into it, so text that literally contains
                // backslash-n also starts a new paragraph.
                string strText = Text.Replace(Environment.NewLine, @"\n");
                String[] paragraphsArray = SplitString(strText, @"\n");
                for (int i = 0; i < paragraphsArray.Length; ++i)
                {
                    String[] words = TextWrapParagraph(graphics, font, paragraphsArray[i], width);
                    paragraphs.AddRange(words);
                }
            }

            return paragraphs.ToArray();
        }

        internal String[] TextWrapParagraph(Graphics graphics, Font font, String paragraph, int width)
        {
            // Break paragraph into lines.
            List<String> lines = new List<String>();
            {
                // Splits on the two characters backslash and r, not on a carriage return, and
                // wraps each piece separately, so each piece starts its own line.
                String[] linesArray = SplitString(paragraph, @"\r");
                for (int i = 0; i < linesArray.Length; ++i)
                {
                    String[] words = TextWrapLine(graphics, font, linesArray[i], width);
                    lines.AddRange(words);
                }
            }
            return lines.ToArray();
        }

        /// <summary>
        /// Greedy word wrap for one line. A line narrower than width comes back unchanged as a
        /// single element, so an empty line stays one empty line. Otherwise words are packed while
        /// the measured candidate stays narrower than width. A word wider than width is not broken
        /// and gets a line of its own.
        /// </summary>
        internal String[] TextWrapLine(Graphics graphics, Font font, String line, int width)
        {
            System.Drawing.SizeF size = graphics.MeasureString(line, font);
            if (size.Width < width)
            {
                String[] words = new String[1];
                words[0] = line;
                return words;
            }

            // These replace the two-character sequences backslash-r, backslash-n and backslash-t
            // with spaces; real control characters are left alone.
            line = line.Replace(@"\r", @" ");
            line = line.Replace(@"\n", @" ");
            line = line.Replace(@"\t", @" ");
            // Slashes and hyphens are swapped for placeholders, which are changed back before the
            // line is split into words, so the words keep their slashes and hyphens.
            line = line.Replace(@"/", @"{$s1}");
            line = line.Replace(@"-", @"{$s2}");

            // Splitting on single spaces yields empty entries for runs of spaces. Those are
            // skipped below, so runs of spaces collapse to one.
            String[] words_internal = line.Replace(@"{$s1}", @"/").Replace(@"{$s2}", @"-").Split(' ');

            // This is only an initial capacity hint; width is in pixels, while the line length is
            // in characters.
            List<String> lines = new List<string>(line.Length / width);
            String sLine = string.Empty;
            foreach (String word in words_internal)
            {
                if (word.Length > 0)
                {
					// The candidate is measured with a leading space even while sLine is empty, so
					// the first word must fit together with that space.
					if (graphics.MeasureString(sLine + @" " + word, font).Width < width)
                    {
                        if ((lines.Count == 0) && (sLine.Length == 0))
                        {
                            sLine = word;
                        }
                        else
                        {
                            sLine = sLine + @" " + word;
                        }
                    }
                    else
                    {
                        // If the first word alone does not fit, no empty first line is added.
                        if (sLine.Length > 0)
                        {
                            lines.Add(sLine);
                        }
                        sLine = word;
                    }
                }
            }
            // Adds the last, partly filled line. A line made only of spaces yields no lines at
            // all.
            if (sLine != string.Empty)
            {
                lines.Add(sLine);
            }

            return lines.ToArray();
        }

        /// <summary>
        /// Maps each of the nine listed Alignment values to a vertical LineAlignment and a
        /// horizontal Alignment; any other value keeps the StringFormat defaults. The caller owns
        /// the returned format and disposes it.
        /// </summary>
        private StringFormat GetStringFormat()
        {
            StringFormat format = new StringFormat();

            switch (this.Alignment)
            {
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
