/*
 * A search field built as a UserControl that hosts a borderless multiline text box and paints
 * everything around it. A lazily built bitmap holds the gradient bands, the rounded inner fill,
 * the border and the magnifying glass. A separate small bitmap holds the clear button, which is
 * painted over the main bitmap only while _textEntered is true. When the box is empty and
 * unfocused it shows grey hint text, and _textEntered records whether the content belongs to the
 * user. A one-shot _textChanged flag keeps hint swaps from being reported as edits. Property
 * setters discard the affected cached images and repaint, and all geometry is derived from the
 * current Width and Height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace EvreRex.SearchBox
{
    /// <summary>
    /// TextBox style control, with an arched border.
    /// </summary>
    public class SearchBox : UserControl
    {
        private const string _DefaultText = "";
        private const int _DefBorderArch = 10;
        private static readonly Color _DefBorderColor = Color.Transparent;
        /// <summary>
        /// With two colours RedrawBackground paints a single vertical gradient band over the full
        /// height, from silver at the top to slate blue.
        /// </summary>
        private static readonly Color[] _DefGradientColors = new Color[] { Color.Silver, Color.FromArgb(106, 131, 157) };
        private static readonly Color _DefShadowTextColor = Color.Gray;
        private static readonly Color _DefBackColor = Color.White;

        #region Fields

        /// <summary>
        /// Corner radius for the rounded inner rectangle. The filled shape multiplies it by
        /// _scaleFactor.Height.
        /// </summary>
        private int _borderArch;
        private Color _borderColor;
        /// <summary>
        /// One entry gives a solid clear. n entries give n-1 stacked gradient bands.
        /// </summary>
        private Color[] _surroundingColor;
        private Color _shadowTextColor;
        /// <summary>
        /// The output record and the token are both filled by the GDI+ startup call in the
        /// constructor.
        /// </summary>
        private GdiplusStartupOutput _gdiplusStartupOutput;
        private IntPtr _gdiplusToken;
        private string _shadowText;
        private SubclassTextBox _innerTextBox;
        /// <summary>
        /// Cached background, created in OnPaint at the control's size and set to null by
        /// DiscardMainAreaImage so that the next paint rebuilds it.
        /// </summary>
        private Bitmap _innerTextBoxAreaImage;
        private Graphics _innerTextBoxAreaImageGr;
        /// <summary>
        /// Clear-button image, sized to ClearButtonRectangle and built by RedrawClearButton only
        /// while it is null.
        /// </summary>
        private Bitmap _maskBitmap;
        private Graphics _maskBitmapGr;
        /// <summary>
        /// True while the inner box holds the user's text, or has focus. False while the hint is
        /// shown.
        /// </summary>
        private bool _textEntered;
        /// <summary>
        /// Holds the last factor passed to ScaleControl, not a running product. It scales pen
        /// widths and the inner fill radius, and it divides the font size.
        /// </summary>
        private SizeF _scaleFactor;
        /// <summary>
        /// One-shot flag: the next inner TextChanged is swallowed and the flag is reset.
        /// </summary>
        private bool _textChanged;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// SearchBox constructor
        /// </summary>
        public SearchBox()
        {
            this._borderArch = SearchBox._DefBorderArch;
            this._borderColor = SearchBox._DefBorderColor;
            this._surroundingColor = SearchBox._DefGradientColors;
            this._shadowText = SearchBox._DefaultText;
            this._shadowTextColor = SearchBox._DefShadowTextColor;
            this._scaleFactor = new SizeF(1f, 1f);
            this._innerTextBox = new SubclassTextBox();
            this._innerTextBox.AddEnterPressedHandler(new EventHandler(this.InnerTextBox_EnterPressed));
            base.Controls.Add(this._innerTextBox);
            // At this point the getter still returns the inherited colour. The white default is
            // applied through the override further down.
            this._innerTextBox.BackColor = this.BackColor;
            this._innerTextBox.Multiline = true;
            this._innerTextBox.BorderStyle = BorderStyle.None;
            // The hint is written before the TextChanged handler is attached, so this first write
            // cannot reach OnTextChanged.
            this.ShowShadowText();
            this._innerTextBox.GotFocus += new EventHandler(this.InnerTextBox_GotFocus);
            this._innerTextBox.LostFocus += new EventHandler(this.InnerTextBox_LostFocus);
            // Only the family and style of this font survive. LocateAndResizeInnerTextBox replaces
            // its size from the control height, which gives 9 points for the default 36 pixels.
            this._innerTextBox.Font = new Font("Arial", 9f, FontStyle.Regular);
            this._innerTextBox.KeyDown += new KeyEventHandler(this.InnerTextBox_KeyDown);
            this._innerTextBox.KeyUp += new KeyEventHandler(this.InnerTextBox_KeyUp);
            this._innerTextBox.KeyPress += new KeyPressEventHandler(this.InnerTextBox_KeyPress);
            this._innerTextBox.TextChanged += new EventHandler(this.InnerTextBox_TextChanged);
            // Setting the size runs OnResize, which discards both cached images and positions the
            // inner box.
            base.Width = 240;
            base.Height = 36;
            this.BackColor = SearchBox._DefBackColor;
            // Goes through the Text setter. Because the value is empty and the box is unfocused,
            // the hint is shown again.
            this.Text = string.Empty;
            this._textEntered = false;
            this._textChanged = false;
            this.LocateAndResizeInnerTextBox();
            // Starts GDI+ and stores the token and the output record in the fields.
            GdiplusNative.GdiplusStartup(out this._gdiplusToken, new GdiplusStartupInput(), out this._gdiplusStartupOutput);
        }

        #endregion Constructors

        #region Events

        public event CancelEventHandler ClearClick;

        public event EventHandler MagnifyingGlassClick;

        public event EventHandler EnterPressed;

        #endregion Events

        #region Properties

        /// <summary>
        /// SearchBox's ForeColor property
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                // The inner box does not follow this colour directly. It copies ForeColor only
                // when the Text setter runs or when focus replaces the hint.
                if (!base.ForeColor.Equals(value))
                {
                    base.ForeColor = value;
                }
            }
        }

        /// <summary>
        /// SearchBox's BackColor property
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // Assigning an equal colour does nothing, so it causes no repaint.
                if (!base.BackColor.Equals(value))
                {
                    base.BackColor = value;
                    this._innerTextBox.BackColor = value;
                    // Inner fill and mask colours derive from BackColor, so both cached images are
                    // rebuilt.
                    this.RedrawInnerTextBoxAreaImage(RefreshFlags.MainArea | RefreshFlags.Buttons);
                }
            }
        }

        /// <summary>
        /// Uses the WinForms ShouldSerialize naming convention, so the designer writes BackColor
        /// only when it differs from white.
        /// </summary>
        protected virtual bool ShouldSerializeBackColor()
        {
            return this.BackColor != SearchBox._DefBackColor;
        }

        /// <summary>
        /// Grading of the border
        /// </summary>
        public int BorderArch
        {
            get
            {
                return this._borderArch;
            }
            set
            {
                // Negative radii are ignored without an error, and the old value stays.
                if (value >= 0)
                {
                    if (this._borderArch != value)
                    {
                        this._borderArch = value;
                        this.RedrawInnerTextBoxAreaImage(RefreshFlags.MainArea);
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeBorderArch()
        {
            return this._borderArch != SearchBox._DefBorderArch;
        }

        /// <summary>
        /// BorderColor property
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return this._borderColor;
            }
            set
            {
                if (this._borderColor != value)
                {
                    this._borderColor = value;
                    this.RedrawInnerTextBoxAreaImage(RefreshFlags.MainArea);
                }
            }
        }

        protected virtual bool ShouldSerializeBorderColor()
        {
            return this._borderColor != SearchBox._DefBorderColor;
        }

        /// <summary>
        /// SurroundingViewColor property
        /// </summary>
        public Color[] SurroundingColor
        {
            get
            {
                return this._surroundingColor;
            }
            set
            {
                // Equals on an array compares references. A new array with identical colours still
                // triggers a redraw, while editing the current array in place does not.
                if (!this._surroundingColor.Equals(value))
                {
                    this._surroundingColor = value;
                    this.RedrawInnerTextBoxAreaImage(RefreshFlags.MainArea);
                }
            }
        }

        protected virtual bool ShouldSerializeSurroundingColor()
        {
            // This is a reference comparison, so any assigned array, even one equal in content to
            // the default, counts as non-default.
            return this._surroundingColor != SearchBox._DefGradientColors;
        }

        /// <summary>
        /// Text entered by the user
        /// </summary>
        public override string Text
        {
            get
            {
                // Returns empty while the hint is displayed, so the hint text is never reported as
                // user input. An empty box with focus returns its real, empty text.
                if (!this.TextEntered)
                {
                    return string.Empty;
                }
                else
                {
                    return this._innerTextBox.Text;
                }
            }
            set
            {
                // bug fix for mono
                if (Environment.OSVersion.Platform != PlatformID.Win32NT
                    && value.StartsWith("System.Windows.Forms"))
                    return;

                this._innerTextBox.Text = value;
                // Assigning "" while the inner box has focus skips the hint and still marks the
                // text as entered, which makes the clear button visible.
                if (value == string.Empty && !this._innerTextBox.Focused)
                {
                    ShowShadowText();
                }
                else
                {
                    this._innerTextBox.ForeColor = this.ForeColor;
                    SetTextEntered(true);
                }
            }
        }

        protected virtual bool ShouldSerializeText()
        {
            return this.Text != string.Empty;
        }

        /// <summary>
        /// Text shadow 
        /// </summary>
        public string ShadowText
        {
            get
            {
                return this._shadowText;
            }
            set
            {
                // The new hint replaces the inner box's content only while no user text is
                // present. In every case the control is repainted from the existing caches.
                if (!this._shadowText.Equals(value))
                {
                    this._shadowText = value;
                    if (!this.TextEntered)
                    {
                        this.ShowShadowText();
                    }

                    this.RedrawInnerTextBoxAreaImage(RefreshFlags.None);
                }
            }
        }

        protected virtual bool ShouldSerializeShadowText()
        {
            return this._shadowText != SearchBox._DefaultText;
        }

        /// <summary>
        /// Color of the shadow text
        /// </summary>
        public Color ShadowTextColor
        {
            get
            {
                return this._shadowTextColor;
            }
            set
            {
                // ShowShadowText is rerun so that the new colour is applied to the visible hint;
                // it also rewrites the hint text.
                if (!this._shadowTextColor.Equals(value))
                {
                    this._shadowTextColor = value;
                    if (!this.TextEntered)
                    {
                        this.ShowShadowText();
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeShadowTextColor()
        {
            return this._shadowTextColor != SearchBox._DefShadowTextColor;
        }

        #endregion Properties

        #region Methods

        // Protected Methods

        /// <summary>
        /// Arrangement upon redimension
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Every shape is proportional to Width and Height, so both cached images are thrown
            // away and rebuilt at the new size.
            this.RedrawInnerTextBoxAreaImage(RefreshFlags.MainArea | RefreshFlags.Buttons);
            // The guard covers resizes that arrive while _innerTextBox is still null.
            if (this._innerTextBox != null)
            {
                this.LocateAndResizeInnerTextBox();
            }
        }

        /// <summary>
        /// Method that suppress default method function
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// OnPaint Method
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The bitmap is created lazily at the current size. ChangeApparence then renders every
            // layer into it in one pass.
            if (this._innerTextBoxAreaImage == null)
            {
                this._innerTextBoxAreaImage = new Bitmap(base.Width, base.Height);
                this._innerTextBoxAreaImageGr = Graphics.FromImage(this._innerTextBoxAreaImage);
                this.ChangeApparence();
            }
            e.Graphics.DrawImage(this._innerTextBoxAreaImage, 0, 0);
            if (this.TextEntered)
            {
                ImageAttributes imgAttributes = new ImageAttributes();

                // Both bounds are the same colour, so only pixels exactly equal to
                // GetContrastingColor are drawn transparent. Because that colour always differs
                // from BackColor, BackColor pixels in the mask stay opaque.
                imgAttributes.SetColorKey(this.GetContrastingColor(), this.GetContrastingColor());

                ControlBounds clearButton = this.ClearButtonRectangle();
                // Example for a 240×36 control: the float bounds (212.52, 9, 15, 15) round to
                // (213, 9, 15, 15), which is the on-screen rectangle for the mask.
                Rectangle r = Rectangle.Round(new RectangleF(clearButton.X, clearButton.Y, clearButton.Width, clearButton.Height));
                e.Graphics.DrawImage(this._maskBitmap, r, 0, 0, r.Width, r.Height, GraphicsUnit.Pixel, imgAttributes);
                imgAttributes.Dispose();
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Method called when the user scales the control
        /// </summary>
        /// <param name="factor">Representation of height and width expansion</param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // Only the factor is stored. It takes effect the next time the images or the font are
            // rebuilt.
            this._scaleFactor = factor;
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Both cached images are released. GDI+ is not shut down here, as a shutdown would end
            // it for every control in the process.
            this.DiscardMainAreaImage();
            this.DiscardButtonsImage();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method called when the user clicks on the control
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (this.TextEntered)  // Only if the text is real
            {
                // ClearClick is raised for any click while text is entered, before the hit test. A
                // handler that sets Cancel stops the clear check entirely.
                var cancelEventArgs = new CancelEventArgs();
                this.OnClearClick(cancelEventArgs);

                if (cancelEventArgs.Cancel)
                {
                    return;
                }

                // The click arguments carry no position, so the current cursor position is read
                // and converted to client coordinates.
                Point tmp = Control.MousePosition;
                tmp = PointToClient(tmp);
                ControlBounds rectClear = this.ClearButtonRectangle();
                if (rectClear.X <= tmp.X && rectClear.Right() >= tmp.X
                    && rectClear.Y <= tmp.Y
                    && rectClear.Bottom() >= tmp.Y)  // If the click is inside the clear button, clear the text
                {
                    // This write is not flagged, so it reaches TextChanged subscribers as a real
                    // edit. If the box has focus, the hint stays hidden and the user can keep
                    // typing.
                    this._innerTextBox.Text = string.Empty;
                    if (!this._innerTextBox.Focused)
                    {
                        this.SetTextEntered(false);
                        this.ShowShadowText();
                    }
                }
            }
        }

        /// <summary>
        /// OnClearClick method
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnClearClick(CancelEventArgs e)
        {
            if (this.ClearClick != null)
            {
                this.ClearClick(this, e);
            }
        }

        /// <summary>
        /// OnMagnifyingGlassClick method
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnMagnifyingGlassClick(EventArgs e)
        {
            if (this.MagnifyingGlassClick != null)
            {
                this.MagnifyingGlassClick(this, e);
            }
        }

        /// <summary>
        /// OnEnterPressed method
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnEnterPressed(EventArgs e)
        {
            if (this.EnterPressed != null)
            {
                this.EnterPressed(this, e);
            }
        }

        /// <summary>
        /// Method called when the user presses the mouse on the control
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The glass is tested on mouse down. Its area lies left of the inner box, so these
            // clicks reach this control: at 240×36 the glass spans x 12 to 27 and the text box
            // starts at 39.
            if (this.ClickedMagnifyingGlass(new Point(e.X, e.Y)))
            {
                this.OnMagnifyingGlassClick(EventArgs.Empty);
            }
        }

        // Private Methods

        /// <summary>
        /// Shows the shadow text in the inner textbox
        /// </summary>
        private void ShowShadowText()
        {
            // The colour is set before the text so the hint never appears in the user's colour.
            // Clearing the flag then repaints without the clear button.
            this._innerTextBox.ForeColor = this.ShadowTextColor;
            this._innerTextBox.Text = this.ShadowText;
            this.SetTextEntered(false);
        }

        /// <summary>
        /// Change the appearance of the control
        /// </summary>
        private void ChangeApparence()
        {
            // Order matters: the background covers the whole bitmap first, and the fill, border
            // and glass are drawn on top. The clear button goes into its own mask bitmap, not into
            // this one.
            this.RedrawBackground();
            this.RedrawInnerBorder();
            this.RedrawBorder();
            this.RedrawMagnifyingGlass();
            this.RedrawClearButton();
        }

        /// <summary>
        /// Redraw of surrounding view
        /// </summary>
        private void RedrawBackground()
        {
            // A single colour is cleared with managed Graphics and needs no device context.
            if (this.SurroundingColor.Length == 1)
            {
                this._innerTextBoxAreaImageGr.Clear(this.SurroundingColor[0]);
            }
            else
            {
                // While the HDC is held the managed Graphics cannot draw, so ReleaseHdc comes only
                // after the GdiGraphics has been disposed.
                IntPtr hdc = this._innerTextBoxAreaImageGr.GetHdc();
                using (GdiGraphics gr = new GdiGraphics((DeviceContextHandle)hdc))
                {
                    int colorAmount = SurroundingColor.Length - 1;
                    // Integer division. For example, height 36 with three colours gives two bands
                    // of 18 pixels, at y 0 and y 18.
                    int brushHeight = Height / colorAmount;
                    var bounds = new ControlBounds(0f, 0f, Width, brushHeight);

                    for (int i = 0; i < colorAmount; i++)
                    {
                        using (var brush = new GradientBrushWrapper(new FloatPoint(0f, 0f), new FloatPoint(0f, bounds.Height), SurroundingColor[i], SurroundingColor[i + 1]))
                        {
                            gr.FillRectangle(brush, bounds);
                        }
                        bounds.Y += bounds.Height;
                    }
                }

                this._innerTextBoxAreaImageGr.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// Redefine the internal form of the control
        /// </summary>
        private void RedrawInnerBorder()
        {
            IntPtr hdc = this._innerTextBoxAreaImageGr.GetHdc();
            using (GdiGraphics gr = new GdiGraphics((DeviceContextHandle)hdc))
            {
                // The rectangle is inset by 2.5% horizontally and 15% vertically. At 240×36 it is
                // (6, 5.4, 227.05, 24.5), and this BackColor fill forms the visible text field
                // over the gradient.
                float recX = Width * 0.025f;
                float recY = Height * 0.15f;
                float recWidth = 0.95f * (Width - 1);
                float recHeight = 0.7f * (Height - 1);
                gr.SetQuality(RenderQuality.AntiAlias);
                using (var brush = new SolidFillBrush(BackColor))
                {
                    gr.FillRoundRectangle(brush, recX, recY, recWidth, recHeight, BorderArch * _scaleFactor.Height);
                }
            }
            this._innerTextBoxAreaImageGr.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Redraw the border of the control
        /// </summary>
        private void RedrawBorder()
        {
            IntPtr hdc = this._innerTextBoxAreaImageGr.GetHdc();
            using (GdiGraphics gr = new GdiGraphics((DeviceContextHandle)hdc))
            {
                float recX = Width * 0.025f;
                float recY = Height * 0.15f;
                float recWidth = 0.95f * (Width - 1);
                float recHeight = 0.7f * (Height - 1);
                // Anti-aliasing is switched off for the 1-pixel outline. With the default
                // Transparent border colour the outline is invisible.
                gr.SetQuality(RenderQuality.None);
                using (var pen = new OutlinePen(BorderColor, 1f))
                {
                    gr.DrawRoundRectangle(pen, recX, recY, recWidth, recHeight, BorderArch);
                }
            }
            this._innerTextBoxAreaImageGr.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Definition of the designed magnifying glass
        /// </summary>
        private void RedrawMagnifyingGlass()
        {
            Color Blue = Color.FromArgb(149, 155, 162);
            IntPtr hdc = this._innerTextBoxAreaImageGr.GetHdc();
            using (GdiGraphics gr = new GdiGraphics((DeviceContextHandle)hdc))
            {
                gr.SetQuality(RenderQuality.AntiAlias);

                using (OutlinePen BluePen = new OutlinePen(Blue, 2f * _scaleFactor.Height))
                {
                    ControlBounds magnifyingGlass = this.MagnifyingGlassRectangle();

                    // Example at 240×36: the button is (12, 9, 15, 15), so the ring starts at (15,
                    // 12) with a diameter of 8.25.
                    float diameterRate = 0.2f,
                          radiusRate = 0.9f,
                          ringSize = magnifyingGlass.Height * 0.55f, // 55% of the button height
                          x = magnifyingGlass.X + diameterRate * magnifyingGlass.Width,
                          y = magnifyingGlass.Y + diameterRate * magnifyingGlass.Height;

                    ControlBounds ellipseRectangle = new ControlBounds(x, y, ringSize, ringSize);

                    // Draw the ring of the glass
                    gr.DrawEllipse(BluePen, ellipseRectangle);

                    // Draw the handle of the glass
                    gr.DrawLine(BluePen,
                        ellipseRectangle.X + magnifyingGlass.Width * radiusRate,
                        ellipseRectangle.Y + magnifyingGlass.Height * radiusRate,
                        (float)(x + ringSize * (0.5 + Math.Sqrt(2) / 4)),
                        (float)(y + ringSize * (0.5 + Math.Sqrt(2) / 4)));
                }
            }
            this._innerTextBoxAreaImageGr.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Definition of the designed button to clear the text
        /// </summary>
        private void RedrawClearButton()
        {
            Color Darkgray = Color.FromArgb(175, 177, 179);
            // The mask is only built when absent. DiscardButtonsImage forces a rebuild when the
            // size or BackColor changes.
            if (this._maskBitmap == null)
            {
                ControlBounds r = this.ClearButtonRectangle();
                // The size is truncated to whole pixels. Width and height are always equal here,
                // so the circle fills the square mask.
                _maskBitmap = new Bitmap((int)r.Width, (int)r.Height);
                _maskBitmapGr = Graphics.FromImage(_maskBitmap);
                _maskBitmapGr.Clear(this.BackColor);
                IntPtr hdc = _maskBitmapGr.GetHdc();
                using (GdiGraphics gr = new GdiGraphics((DeviceContextHandle)hdc))
                {
                    gr.SetQuality(RenderQuality.AntiAlias);
                    using (var brush = new SolidFillBrush(Darkgray))
                    {
                        gr.FillEllipse(brush, 0f, 0f, r.Width, r.Height);
                    }

                    // The coefficients give about 0.296 and 0.704 of the side. For a 15-pixel mask
                    // the first stroke runs from (4.45, 4.45) to (10.55, 10.55) in BackColor,
                    // cutting a cross out of the grey disc.
                    FloatPoint point1 = new FloatPoint((1.3f - (float)System.Math.Sqrt(2d) / 2f) * r.Width / 2f, (1.3f - (float)System.Math.Sqrt(2d) / 2f) * r.Height / 2f),
                        point2 = new FloatPoint((0.7f + (float)System.Math.Sqrt(2d) / 2f) * r.Width / 2f, (0.7f + (float)System.Math.Sqrt(2d) / 2f) * r.Height / 2f);

                    using (OutlinePen pen = new OutlinePen(this.BackColor, 2f * _scaleFactor.Height))
                    {
                        gr.DrawLine(pen, point1, point2);
                        // Because the mask is square, these mixed coordinates give the opposite
                        // diagonal, from (10.55, 4.45) to (4.45, 10.55).
                        gr.DrawLine(pen, point2.X, point1.Y, point1.Y, point2.X);
                    }
                }

                _maskBitmapGr.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// Hides the shadow text when the inner textbox gets the focus
        /// </summary>
        private void InnerTextBox_GotFocus(object sender, EventArgs e)
        {
            // Focus on the inner box is re-raised as this control's own GotFocus.
            this.OnGotFocus(e);

            if (!this.TextEntered)
            {
                // Swapping the hint text for an empty string must not look like user input. The
                // flag makes the next TextChanged be ignored; writing "" over "" raises none.
                this._textChanged = this._innerTextBox.Text != string.Empty;
                this._innerTextBox.Text = string.Empty;
                // The user's colour replaces the grey hint colour before typing begins.
                this._innerTextBox.ForeColor = this.ForeColor;
            }
            // The flag is set even when the box is empty, so the clear button shows while the box
            // has focus.
            this.SetTextEntered(true);
        }

        /// <summary>
        /// Shows the shadow text when the inner textbox loses the focus while empty
        /// </summary>
        private void InnerTextBox_LostFocus(object sender, EventArgs e)
        {
            this.OnLostFocus(e);
            if (this._innerTextBox.Text == string.Empty)
            {
                // The flag suppresses the TextChanged that the hint text write raises, if any.
                this._textChanged = this.ShadowText != string.Empty;
                this.ShowShadowText();
                this.SetTextEntered(false);
            }
        }

        // Private Properties

        /// <summary>
        /// True when the inner textbox holds the user's text instead of the shadow text
        /// </summary>
        private bool TextEntered
        {
            get
            {
                return _textEntered;
            }
        }

        /// <summary>
        /// Sets whether the inner textbox holds the user's text
        /// </summary>
        /// <param name="b"></param>
        private void SetTextEntered(bool b)
        {
            if (_textEntered != b)
            {
                this._textEntered = b;
                // Only an actual change repaints. The flag decides whether OnPaint overlays the
                // clear button.
                this.RedrawInnerTextBoxAreaImage(RefreshFlags.None);
            }
        }

        private void InnerTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return is marked handled and not forwarded as KeyDown. EnterPressed arrives
            // separately through the handler registered in the constructor.
            if (e.KeyCode != Keys.Return)
            {
                this.OnKeyDown(e);
            }
            else
            {
                e.Handled = true;
            }
        }

        private void InnerTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }

        private void InnerTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.OnKeyPress(e);
        }

        private void InnerTextBox_TextChanged(object sender, EventArgs e)
        {
            // Example: on focus with the hint "Search", the flag is set and writing "" raises this
            // event once. It clears the flag and is swallowed, and the next real keystroke is
            // forwarded.
            if (this._textChanged)
            {
                this._textChanged = false;
            }
            else
            {
                this.OnTextChanged(e);
            }
        }

        private void InnerTextBox_EnterPressed(object sender, EventArgs e)
        {
            this.OnEnterPressed(e);
        }

        #endregion Methods

        #region Helper Methods

        /// <summary>
        /// Check if the (x,y) point is in the magnifying glass of the control
        /// </summary>
        /// <param name="point">Point of the test</param>
        /// <returns>True if the point is in the magnifying glass</returns>
        private bool ClickedMagnifyingGlass(Point point)
        {
            ControlBounds magnifyingGlassRectangle = MagnifyingGlassRectangle();
            // The bounds are inclusive on all four edges.
            if (point.X >= magnifyingGlassRectangle.X
                && point.X <= magnifyingGlassRectangle.X + magnifyingGlassRectangle.Width
                && point.Y >= magnifyingGlassRectangle.Y
                && point.Y <= magnifyingGlassRectangle.Y + magnifyingGlassRectangle.Height)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calculate the clear button rectangle
        /// </summary>
        /// <returns>Rectangle of the button</returns>
        private ControlBounds ClearButtonRectangle()
        {
            // The size is rounded to whole pixels and used for both width and height, while x
            // subtracts the unrounded 0.43×Height. At 240×36 this gives (212.52, 9, 15, 15), with
            // the right edge near 95% of the width.
            float radius = (int)System.Math.Round(0.43f * base.Height);
            float width = radius;
            float x = 0.95f * base.Width - 0.43f * base.Height;
            float y = 0.25f * base.Height;
            return new ControlBounds(x, y, width, radius);
        }

        /// <summary>
        /// Calculate the rectangle of the magnifying glass
        /// </summary>
        /// <returns>Rectangle of the magnifying glass</returns>
        private ControlBounds MagnifyingGlassRectangle()
        {
            // Same size rule as the clear button, anchored at 5% of the width. At 240×36 this
            // gives (12, 9, 15, 15).
            float magnifyingGlassDiameter = (int)System.Math.Round(0.43f * base.Height);
            float width = magnifyingGlassDiameter;
            float x = 0.05f * base.Width;
            float y = 0.25f * base.Height;
            return new ControlBounds(x, y, width, magnifyingGlassDiameter);
        }

        /// <summary>
        /// Calculate the color drawn as transparent in the clear button image
        /// </summary>
        /// <returns>Transparent key color</returns>
        private Color GetContrastingColor()
        {
            // The key must differ from BackColor, so Pink is used unless the background is already
            // Pink, in which case LightPink is used.
            if (this.BackColor != Color.Pink)
            {
                return Color.Pink;
            }
            else
            {
                return Color.LightPink;
            }
        }

        private void LocateAndResizeInnerTextBox()
        {
            // At 240×36 the bounds are (39, 11, 161, 14). The box ends at x 200, between the glass
            // at 12–27 and the clear button at 213.
            int x = (int)System.Math.Round(0.1f * Width + 0.43f * Height);
            int y = (int)System.Math.Round(0.3f * Height);
            int width = (int)System.Math.Round(0.8f * Width - 0.86f * Height);
            int height = (int)System.Math.Round(0.39999998f * Height);

            this._innerTextBox.Bounds = new Rectangle(x, y, width, height);

            string fontFamily = this._innerTextBox.Font.Name;
            FontStyle fontStyle = this._innerTextBox.Font.Style;
            Font oldFont = this._innerTextBox.Font;

            // Size is Height/4 divided by the scale factor: height 36 at factor 1 gives 9, and
            // height 54 at factor 1.5 also gives 9. The old font is disposed only after the new
            // one has been assigned.
            this._innerTextBox.Font = new Font(fontFamily, this.Height / 4f / _scaleFactor.Height, fontStyle);
            oldFont.Dispose();
        }

        /// <summary>
        /// Redraw and reconstruct the inner image
        /// </summary>
        /// <param name="redraw">Element desired to be redrawn</param>
        private void RedrawInnerTextBoxAreaImage(RefreshFlags redraw)
        {
            // None repaints from the existing caches without discarding anything. The flags can be
            // combined, so MainArea | Buttons rebuilds both images.
            if (redraw == RefreshFlags.None)
            {
                this.Refresh();
                return;
            }
            if ((redraw & RefreshFlags.MainArea) != 0)
            {
                this.DiscardMainAreaImage();
            }
            if ((redraw & RefreshFlags.Buttons) != 0)
            {
                this.DiscardButtonsImage();
            }
            this.Refresh();
        }

        /// <summary>
        /// Discard image of the buttons in the control
        /// </summary>
        private void DiscardButtonsImage()
        {
            // The bitmap and its Graphics are released together and set to null, so the null test
            // in RedrawClearButton rebuilds both.
            if (_maskBitmap != null)
            {
                this._maskBitmap.Dispose();
                this._maskBitmap = null;
            }
            if (_maskBitmapGr != null)
            {
                this._maskBitmapGr.Dispose();
                this._maskBitmapGr = null;
            }
        }

        /// <summary>
        /// Discard image of the inner area of the control
        /// </summary>
        private void DiscardMainAreaImage()
        {
            // Setting the image to null makes OnPaint create a new bitmap and Graphics at the
            // current size.
            if (_innerTextBoxAreaImage != null)
            {
                this._innerTextBoxAreaImage.Dispose();
                this._innerTextBoxAreaImage = null;
            }
            if (_innerTextBoxAreaImageGr != null)
            {
                this._innerTextBoxAreaImageGr.Dispose();
                this._innerTextBoxAreaImageGr = null;
            }
        }

        #endregion
    }// End of class SearchBox
}
