/*
 * A label that draws its text over a see-through background, doing all painting in
 * OnPaintBackground. On WinCE the whole picture is built once into a cached offscreen bitmap: the
 * parent's background is copied in, BackColor is blended over it at BackColorOpacity, then the
 * wrapped text is drawn inside the margins. After that, each paint only blits the cache. On other
 * platforms the base background is painted and the same steps draw straight onto the paint
 * surface. Property setters, resizes and the parent's PropertyChanged events drop the cache or
 * flag it stale so the next paint rebuilds it.
 */
namespace EvreRex.TransparentControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class TLabel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Blend level handed to OpacityRenderer for the BackColor fill; 150 is also the default
        /// tested by ShouldSerializeBackColorOpacity.
        /// </summary>
        private byte mBackColorOpacity = 150;
        private System.Drawing.Bitmap mBitmap;
        private StringFormat mStringFormat;
        private int mMarginLeftRight;
        private int mMarginTopBottom;
        /// <summary>
        /// The WinCE offscreen cache; both fields are created together and disposed together by
        /// CleanDrawObjects.
        /// </summary>
        private Graphics _offscreenGraphics;
        private Bitmap _offscreenImage;
        /// <summary>
        /// Set when BackColor or a parent property changes; only the WinCE paint path reads it, and
        /// it clears it after dropping the cache.
        /// </summary>
        private bool _backgroundRefreshRequired;
        /// <summary>
        /// True while OnPaintBackground runs, so parent notifications raised during painting don't
        /// start a nested Refresh.
        /// </summary>
        private bool _alreadyInPaintBackground;
        /// <summary>
        /// The parent the handler below is hooked to, so it can be unhooked when the parent changes.
        /// </summary>
        private System.ComponentModel.INotifyPropertyChanged _awareParent;
        /// <summary>
        /// The exact delegate instance subscribed, kept so the same instance can be removed with -=
        /// when the parent changes.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler _parentPropertyChanged;
        private System.ComponentModel.IContainer components;

        public TLabel()
        {
            this.InitializeComponent();
            this.mStringFormat = new StringFormat();
            this.mStringFormat.Alignment = StringAlignment.Near;
            this.mStringFormat.LineAlignment = StringAlignment.Near;
            this.Text = "This is a TLabel";

            // we don't know if there is a BackColor defined in the parent control yet.
            this.ParentChanged += ((object sender, EventArgs e)
            =>
            {
                // The old parent lets go of this label
                if (_awareParent != null)
                {
                    // Unhooks from the previous parent first, so a reparented label stops
                    // repainting for a parent it no longer sits on.
                    _awareParent.PropertyChanged -= _parentPropertyChanged;
                    _awareParent = null;
                }

                if ((this.Parent != null))
                {
                    // If the parent supports property-changed events, hook to them
                    System.ComponentModel.INotifyPropertyChanged awareParent
                        = this.Parent as System.ComponentModel.INotifyPropertyChanged;

                    if ((awareParent != null))
                    {
                        _awareParent = awareParent;
                        // Stores the lambda in _parentPropertyChanged and subscribes it in one
                        // expression, so the later -= removes this exact delegate.
                        awareParent.PropertyChanged += _parentPropertyChanged = ((object psender, System.ComponentModel.PropertyChangedEventArgs qe)
                        =>
                        {
                            // While painting, the label may read the parent's OffscreenImage, and
                            // TPanel raises PropertyChanged when that getter builds its image;
                            // refreshing here would loop back into painting.
                            if (_alreadyInPaintBackground)
                            {
                                return;
                            }

                            _backgroundRefreshRequired = true;
                            // Refresh repaints synchronously, so the stale flag is consumed before
                            // this handler returns.
                            this.Refresh();
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Reports design mode only when the control is sited and the site says so; an unsited
        /// control counts as runtime.
        /// </summary>
        private bool IsDesignMode()
        {
            // http://stackoverflow.com/questions/7162780/using-designmode-not-working-in-vs08-winform-user-control
            if (this.Site != null && this.Site.DesignMode)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The setter changes nothing for an equal colour; for a new one it leaves the cache in
        /// place and marks it stale for the next WinCE paint.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                if (value != base.BackColor)
                {
                    _backgroundRefreshRequired = true;
                    base.BackColor = value;
                }
            }
        }

        /// <summary>
        /// Inset applied to the top and bottom of the text area; a 30-pixel-tall label with 5 here
        /// leaves 20 pixels for text.
        /// </summary>
        public int MarginTopBottom
        {
            get
            {
                return mMarginTopBottom;
            }
            set
            {
                if ((this.mMarginTopBottom != value))
                {
                    this.mMarginTopBottom = value;
                    this.CleanDrawObjects();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Always serialized, even at zero.
        /// </summary>
        protected virtual bool ShouldSerializeMarginTopBottom()
        {
            return true;
        }

        public int MarginLeftRight
        {
            get
            {
                return mMarginLeftRight;
            }
            set
            {
                if ((this.mMarginLeftRight != value))
                {
                    this.mMarginLeftRight = value;
                    this.CleanDrawObjects();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Always serialized, even at zero.
        /// </summary>
        protected virtual bool ShouldSerializeMarginLeftRight()
        {
            return true;
        }

        /// <summary>
        /// Byte range 0 to 255. A change drops the cache because the blended fill is baked into it.
        /// </summary>
        public byte BackColorOpacity
        {
            get
            {
                return mBackColorOpacity;
            }
            set
            {
                if ((this.mBackColorOpacity != value))
                {
                    this.mBackColorOpacity = value;
                    this.CleanDrawObjects();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Must match the field initializer, or the designer would write out or omit the wrong
        /// value.
        /// </summary>
        protected virtual bool ShouldSerializeBackColorOpacity()
        {
            const int defaultValue = 150;
            return (this.mBackColorOpacity != defaultValue);
        }

        /// <summary>
        /// Stored on the shared StringFormat that DrawString uses. There is no equality check, so
        /// every assignment drops the cache and invalidates.
        /// </summary>
        public System.Drawing.StringAlignment TextAlignHorizontal
        {
            get
            {
                return this.mStringFormat.Alignment;
            }
            set
            {
                this.mStringFormat.Alignment = value;
                this.CleanDrawObjects();
                this.Invalidate();
            }
        }

        protected virtual bool ShouldSerializeTextAlignHorizontal()
        {
            return (this.mStringFormat.Alignment != StringAlignment.Near);
        }

        /// <summary>
        /// Also read by DrawForeground, which positions the whole block of lines itself before
        /// DrawString applies the same format per line.
        /// </summary>
        public System.Drawing.StringAlignment TextAlignVertical
        {
            get
            {
                return this.mStringFormat.LineAlignment;
            }
            set
            {
                this.mStringFormat.LineAlignment = value;
                this.CleanDrawObjects();
                this.Invalidate();
            }
        }

        protected virtual bool ShouldSerializeTextAlignVertical()
        {
            return (this.mStringFormat.LineAlignment != StringAlignment.Near);
        }

        /// <summary>
        /// Uses Refresh rather than Invalidate, so the new text is painted before the setter
        /// returns.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                if ((base.Text != value))
                {
                    base.Text = value;
                    this.CleanDrawObjects();
                    this.Refresh();
                }
            }
        }

        protected virtual bool ShouldSerializeText()
        {
            return true;
        }

        /// <summary>
        /// The cache is sized to Width by Height, so any resize must discard it.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            this.CleanDrawObjects();
        }

        /// <summary>
        /// Also releases mBitmap, which CleanDrawObjects leaves alone.
        /// </summary>
        private void MyDispose()
        {
            if (this.mBitmap != null)
            {
                this.mBitmap.Dispose();
                this.mBitmap = null;
            }

            if (this._offscreenImage != null)
            {
                this._offscreenImage.Dispose();
                this._offscreenImage = null;
            }

            if (this._offscreenGraphics != null)
            {
                this._offscreenGraphics.Dispose();
                this._offscreenGraphics = null;
            }
        }

        /// <summary>
        /// Left empty on purpose: all drawing happens in OnPaintBackground. Because base.OnPaint
        /// isn't called, Paint event handlers never run.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            this._alreadyInPaintBackground = true;

            // Use doublebuffering only for windows mobile
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // Drops the stale cache here, inside the paint, so it is rebuilt below with the
                // new colours.
                if (_backgroundRefreshRequired)
                {
                    this.CleanDrawObjects();
                    _backgroundRefreshRequired = false;
                }

                // Returns true only when a new cache was just created, so the content is drawn
                // once and later paints reuse the bitmap.
                if (this.EnsureOffscreenGraphicsReady())
                {
                    // Disegna offscreen il contenuto del button
                    this.PaintMyStuff(this._offscreenGraphics, new Point(0, 0));
                }

                // Runs on every WinCE paint, whether the cache is new or reused.
                e.Graphics.DrawImage(this._offscreenImage, 0, 0);
            }
            else
            {
                // Draw background normally for non-ce platforms
                base.OnPaintBackground(e);

                // Draw our background on top of that
                this.PaintMyStuff(e.Graphics, new Point(0, 0));
            }

            this._alreadyInPaintBackground = false;
        }

        /// <summary>
        /// Disposes the Graphics before the Bitmap it draws on. Internal, so other controls in the
        /// assembly can force a rebuild.
        /// </summary>
        internal void CleanDrawObjects()
        {
            if (this._offscreenGraphics != null)
            {
                this._offscreenGraphics.Dispose();
                this._offscreenGraphics = null;
            }

            if (this._offscreenImage != null)
            {
                this._offscreenImage.Dispose();
                this._offscreenImage = null;
            }
        }

        /// <summary>
        /// Checks only the image field; a non-null image implies its Graphics was created with it.
        /// </summary>
        private bool EnsureOffscreenGraphicsReady()
        {
            // See if we need to create the offscreen image
            if ((this._offscreenImage == null))
            {
                this._offscreenImage = new Bitmap(this.Width, this.Height);
                this._offscreenGraphics = Graphics.FromImage(this._offscreenImage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// screenOffset is (0, 0) in every call shown. With a transparent ForeColor nothing is
        /// drawn at all, background included.
        /// </summary>
        private void PaintMyStuff(Graphics e, System.Drawing.Point screenOffset)
        {
            if (this.ForeColor == Color.Transparent)
            {
                // Why drawing if the color is transparent?
                return;
            }

            Rectangle controlRect = new Rectangle(screenOffset.X, screenOffset.Y, this.Width, this.Height);

            // On WinCE the parent's pixels are copied here. On other platforms DrawBackground does
            // this itself, and only when BackColor isn't transparent.
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // Copia lo sfondo da uno dei suoi valori
                this.CopyBackground(e, screenOffset);
            }

            // Draw the control background?
            this. DrawBackground(e, controlRect);

            // Draw the control foreground
            controlRect.Inflate(-this.mMarginLeftRight, -this.mMarginTopBottom);
            // The negative inflate shrinks the rectangle on every side: 100x30 with margins 4 and
            // 2 becomes (4, 2, 92, 26).
            this.DrawForeground(e, controlRect);
        }

        /// <summary>
        /// Wraps Text to the rectangle's width using TButtonBase.BreakText, then stacks the lines
        /// at a fixed pitch equal to the tallest line. Vertical alignment is computed here for the
        /// whole block; horizontal alignment is left to StringFormat on each line.
        /// </summary>
        private void DrawForeground(Graphics e, Rectangle rect)
        {
            if (this.Text == null || this.Text.Length == 0)
            {
                return;
            }

            // Aggiorna la variabile che punta al device su cui stampare lo sfondo
            this.GetGraphicsCorrectGraphics(ref e);

            // Brush of the contained text
            System.Drawing.SolidBrush textBrush = new SolidBrush(this.ForeColor);

            // Draw each lines using text size
            string[] aLines = TButtonBase.BreakText(e, this.Font, this.Text, rect.Width);
            SizeF myStringSize = new SizeF(0f, 0f);
            float maxWidth = 0f;
            float maxHeight = 0f;
            int i;

            // Finds the widest and tallest line. The height becomes the pitch for every line, so
            // lines of mixed height are spaced evenly.
            for (i = 0; i <= aLines.Length - 1; i++)
            {
                myStringSize = e.MeasureString(aLines[i], this.Font);
                if (maxWidth < myStringSize.Width)
                {
                    maxWidth = myStringSize.Width;
                }

                if (maxHeight < myStringSize.Height)
                {
                    maxHeight = myStringSize.Height;
                }
            }

            // The block height is pitch times line count; for example, 2 lines at 10 pixels gives
            // 20.
            myStringSize = new SizeF(maxWidth, maxHeight * aLines.Length);
            Rectangle textRect;
            int x = rect.X;
            int y = rect.Y;

            if (mStringFormat.LineAlignment != StringAlignment.Near)
            {
                if (mStringFormat.LineAlignment == StringAlignment.Center)
                {
                    y = y + (int)((rect.Height - myStringSize.Height) / 2f);
                }
                else
                {
                    y = y + (int)(rect.Height - myStringSize.Height);
                }
            }

            textRect = new Rectangle(x, y, rect.Width, (int)maxHeight);
            // Clips to the text area so lines that run past the margins are cut off.
            Region oldRegion = new Region(rect);
            e.Clip = oldRegion;
            textRect.Height = (int)maxHeight;

            for (int lineCount = 0; lineCount <= aLines.Length - 1; lineCount++)
            {
                e.DrawString(aLines[lineCount], this.Font, textBrush, textRect, mStringFormat);
                // Moves down one pitch per line, truncated to whole pixels.
                textRect.Y += (int)maxHeight;
            }

            e.ResetClip();
            oldRegion.Dispose();
            oldRegion = null;
            textBrush.Dispose();
            textBrush = null;
        }

        /// <summary>
        /// Fills the surface with what lies behind the label. If the parent supplies an
        /// OffscreenImage, the label's Bounds area of that image is copied. Otherwise the parent's
        /// BackColor is used when mBitmap is null, and mBitmap is drawn when it isn't.
        /// </summary>
        private void CopyBackground(Graphics e, System.Drawing.Point screenOffset)
        {
            IControlBackground awareParent = this.Parent as IControlBackground;

            // Copy the background from its own properties
            if ((awareParent == null || awareParent.OffscreenImage == null))
            {
                if (this.mBitmap == null && this.Parent != null)
                {
                    e.Clear(this.Parent.BackColor);
                    return;
                }

                // Fast Bitblt using the Parent control background image
                e.DrawImage(this.mBitmap, screenOffset.X, screenOffset.Y);
                return;
            }

            // Both rectangles end up equal to Bounds. The one named destinationRect is passed to
            // DrawImage as the source area in the parent's image.
            Rectangle destinationRect = this.Bounds;
            Rectangle sourceRect = this.Bounds;
            destinationRect.X = sourceRect.X;
            destinationRect.Y = this.Bounds.Y;

            // Nothing to copy if the control lies outside the parent background image
            if ((destinationRect.X > awareParent.OffscreenImage.Width)
                        || (destinationRect.Y > awareParent.OffscreenImage.Height))
            {
                return;
            }

            // Aggiorna la variabile che punta al device su cui stampare lo sfondo
            this.GetGraphicsCorrectGraphics(ref e);

            // Fast Bitblt using the Parent control background image
            e.DrawImage(awareParent.OffscreenImage, screenOffset.X, screenOffset.Y, destinationRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Copies the parent background (on non-WinCE platforms), then blends a solid BackColor
        /// fill over it at mBackColorOpacity. A transparent BackColor skips both steps.
        /// </summary>
        private void DrawBackground(Graphics e, Rectangle controlRect)
        {
            // We have nothing to draw
            if (this.BackColor.Equals(Color.Transparent))
            {
                return;
            }

            // Update the variable that points to the device used to draw the background
            if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                this.GetGraphicsCorrectGraphics(ref e);

                // Copy the background from the parent control
                this.CopyBackground(e, controlRect.Location);
            }

            // Create a temp image for transparent background
            Bitmap bmp = new Bitmap(controlRect.Width, controlRect.Height);
            Graphics bufferedGraphics = System.Drawing.Graphics.FromImage(bmp);

            try
            {
                bufferedGraphics.Clear(this.BackColor);
            }
            finally
            {
                if (bufferedGraphics != null)
                {
                    bufferedGraphics.Dispose();
                }
            }

            // Aggiorna la variabile che punta al device su cui stampare lo sfondo
            this.GetGraphicsCorrectGraphics(ref e);

            // Draw the temp image
            OpacityRenderer.DrawImageTransparent(e, bmp, this.mBackColorOpacity, controlRect.X, controlRect.Y);
            bmp.Dispose();
            bmp = null;
        }

        /// <summary>
        /// On WinCE, swaps any surface for the offscreen Graphics so every step draws into the
        /// cache. On other platforms the surface is left as it is.
        /// </summary>
        private void GetGraphicsCorrectGraphics(ref Graphics e)
        {
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE && !object.ReferenceEquals(e, this._offscreenGraphics))
            {
                e = this._offscreenGraphics;
            }
        }

        /// <summary>
        /// Managed resources are released only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // MyDispose releases only the bitmaps and does not recurse into this method.
            if (disposing)
            {
                this.MyDispose();
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "TLabel";
            this.ResumeLayout(false);
        }
    }
}
