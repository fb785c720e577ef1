namespace EvreRex.TransparentControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using EvreRex.TransparentControls;

    /// <summary>
    /// Panel filled with a rounded-corner gradient and optional border, blended at Opacity over its
    /// parent's background and cached in mBitmap for children to copy.
    /// </summary>
    public class TPanelVista : System.Windows.Forms.Panel, System.ComponentModel.INotifyPropertyChanged, IControlBackground
    {
        /// <summary>   
        /// This event may be raised in the VS designer and at runtime.  
        /// </summary>   
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private RoundRectangleDrawer mRoundRectangleDrawer;
        private Color mBorderColor = Color.Transparent;
        /// <summary>
        /// Gradient colors; InitializeComponent sets the defaults and subscribes to changes so an
        /// edit to any color redraws the panel.
        /// </summary>
        private InkColor myBackground;
        private System.Drawing.Bitmap mBitmap;
        private int mRadius = 0;
        /// <summary>
        /// Set during OnPaintBackground so a parent change raised by our own paint only passes the
        /// event on and does not start another refresh.
        /// </summary>
        private bool mAlreadyInPaint;
        private bool myDisposed;
        /// <summary>
        /// The parent the handler below is hooked to, so it can be unhooked when the parent changes.
        /// </summary>
        private INotifyPropertyChanged mAwareParent;
        private PropertyChangedEventHandler mParentPropertyChanged;
        /// <summary>
        /// Alpha applied to the whole rounded fill; values of 250 and above take the faster path
        /// that copies without blending.
        /// </summary>
        private byte mOpacity = 255;

        public TPanelVista()
        {
            this.InitializeComponent();

            this.mRoundRectangleDrawer = new RoundRectangleDrawer();

            // Hook to the parent's property changes to redraw when its background changes
            this.ParentChanged += ((object sender, System.EventArgs e)
            =>
            {
                // The old parent lets go of this panel
                if ((this.mAwareParent != null))
                {
                    this.mAwareParent.PropertyChanged -= this.mParentPropertyChanged;
                    this.mAwareParent = null;
                }

                if ((this.Parent != null))
                {
                    // Se  possibile controllare la proprit di Parent.Backcolor
                    INotifyPropertyChanged awareParent = this.Parent as INotifyPropertyChanged;

                    if ((awareParent != null))
                    {
                        this.mAwareParent = awareParent;
                        awareParent.PropertyChanged += this.mParentPropertyChanged = ((object psender, System.ComponentModel.PropertyChangedEventArgs qe)
                                    =>
                        {
                            // Rinfresca solo se non  in paint (cio pu avvenire solo durante la paint del controllo padre)
                            if (this.mAlreadyInPaint)
                            {
                                // The event is still passed on so nested children learn the
                                // background changed, even though this panel does not refresh now.
                                OnPropertyChanged(qe);
                                return;
                            }

                            // Cambiando il parent delle proprit (ad 'esempio il colore del backcolor) il controllo deve disegnarsi da capo.
                            CleanDrawObjects();
                            base.Refresh();
                            OnPropertyChanged(qe);
                        });
                    }
                }
            });
        }

        /// <summary>   
        /// Raises the PropertyChanged event.  
        /// </summary>   
        /// <param name="e"></param>   
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, e);
            }
        }

        public Color BorderColor
        {
            get
            {
                return mBorderColor;
            }
            set
            {
                mBorderColor = value;
                CleanDrawObjects();
                base.Invalidate();
            }
        }

        protected virtual bool ShouldSerializeBorderColor()
        {
            return !this.mBorderColor.Equals(Color.Transparent);
        }

        public InkColor GradientBackground
        {
            get
            {
                return myBackground;
            }
            set
            {
                if ((myBackground != null))
                {
                    myBackground.PropertyChanged -= new PropertyChangedEventHandler(this.cRectColor_PropertyChanged);
                }

                myBackground = value;
                if ((myBackground != null))
                {
                    myBackground.PropertyChanged += new PropertyChangedEventHandler(this.cRectColor_PropertyChanged);
                }

                // Unlike the other setters this does not invalidate, so the new gradient appears
                // only on the next repaint.
                CleanDrawObjects();
            }
        }

        protected virtual bool ShouldSerializeGradientBackground()
        {
            return !(myBackground == null);
        }

        public byte Opacity
        {
            get
            {
                return mOpacity;
            }
            set
            {
                if ((this.mOpacity != value))
                {
                    this.mOpacity = value;
                    this.CleanDrawObjects();
                    this.Invalidate();
                }
            }
        }

        protected virtual bool ShouldSerializeOpacity()
        {
            const byte defaultValue = 255;
            return (this.mOpacity != defaultValue);
        }

        /// <summary>
        /// Only mBitmap is cached here; dropping it forces the parent slice, the gradient and the
        /// blend to be rebuilt together.
        /// </summary>
        private void CleanDrawObjects()
        {
            // Dispose any graphics that are resources
            if (this.mBitmap != null)
            {
                this.mBitmap.Dispose();
                this.mBitmap = null;
            }
        }

        public int Radius
        {
            get
            {
                return mRadius;
            }
            set
            {
                mRadius = value;
                CleanDrawObjects();
                Invalidate();
            }
        }

        protected virtual bool ShouldSerializeRadius()
        {
            // The int field is compared with a float literal, which gives the same result as
            // comparing with 0.
            return (this.mRadius != 0f);
        }

        /// <summary>
        /// On Win32NT (the designer) this getter never builds an image, so it returns null until a
        /// paint has run DrawBackground.
        /// </summary>
        public System.Drawing.Bitmap BackgroundImage
        {
            get
            {
                if (mBitmap == null)
                {
                    // After disposal the getter returns null rather than rebuilding a bitmap that
                    // nothing would release.
                    if (this.myDisposed)
                    {
                        return this.mBitmap;
                    }

                    Rectangle rectangle = new Rectangle(0, 0, base.Width, base.Height);

                    // bug fix for mono
                    if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
                    {
                        this.DrawBackgroundFromCached(rectangle, this.myBackground, this.mBorderColor);
                    }
                }

                return mBitmap;
            }
        }

        internal void BackgroundImageUpdated(Bitmap image)
        {
        }

        public System.Drawing.Bitmap OffscreenImage
        {
            get
            {
                if (mBitmap == null)
                {
                    if (this.myDisposed)
                    {
                        return this.mBitmap;
                    }

                    Rectangle rectangle = new Rectangle(0, 0, base.Width, base.Height);

                    // bug fix for mono
                    if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
                    {
                        this.DrawBackgroundFromCached(rectangle, this.myBackground, this.mBorderColor);
                    }
                }

                return mBitmap;
            }
        }

        ~TPanelVista()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The myDisposed guard keeps cleanup to one run; a finalizer call, with disposing false,
        /// only sets the flag and passes the call on to the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.myDisposed)
            {
                if (disposing)
                {
                    // Dispose the round rectangle drawer
                    if (this.mRoundRectangleDrawer != null)
                    {
                        this.mRoundRectangleDrawer.Dispose();
                    }

                    // Unhook from our colors
                    if ((this.myBackground != null))
                    {
                        // Unsubscribing stops the gradient object from keeping this panel alive
                        // and from calling into it after disposal.
                        this.myBackground.PropertyChanged -= new PropertyChangedEventHandler(this.cRectColor_PropertyChanged);
                    }

                    // Dispose grafic objects
                    this.CleanDrawObjects();
                }

                this.myDisposed = true;
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
            this.myBackground = new InkColor();
            this.myBackground.Color1 = Color.FromArgb(((byte)(97)), ((byte)(97)), ((byte)(97)));
            this.myBackground.Color2 = Color.Empty;
            this.myBackground.Color3 = Color.Empty;
            this.myBackground.Color4 = Color.FromArgb(((byte)(32)), ((byte)(32)), ((byte)(32)));
            this.myBackground.PropertyChanged += new PropertyChangedEventHandler(this.cRectColor_PropertyChanged);
        }

        /// <summary>
        /// Color changes can come from another thread; BeginInvoke moves both steps to the UI
        /// thread in the same order.
        /// </summary>
        private void cRectColor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new VistaPanelRepaintRealBackground(this.CleanDrawObjects));
                BeginInvoke(new VistaPanelRepaintRealBackground(this.Invalidate));
                return;
            }

            this.CleanDrawObjects();
            this.Invalidate();
        }

        protected override void OnResize (System.EventArgs e)
        {
            this.CleanDrawObjects ();
            base.OnResize (e);
        }

        /// <summary>
        /// base.OnPaintBackground is skipped so that pixels outside the rounded corners show the
        /// parent instead of BackColor.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            // Paint background without call base method, to make colors and image transparents
            if (this.myDisposed)
            {
                return;
            }

            this.mAlreadyInPaint = true;

            // Draw the background
            Rectangle bounds = new Rectangle(0, 0, base.Width, base.Height);

            // Call the drawing method (bug fix for mono)
            if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                this.DrawBackgroundFromCached(e.Graphics, bounds, this.myBackground, this.mBorderColor);
            }
            else
            {
                this.DrawBackground(e.Graphics, bounds, this.myBackground, this.mBorderColor);
            }

            this.mAlreadyInPaint = false;
        }

        private void DrawBorderShadowTop(Graphics e)
        {
            // We have nothing to draw
            if (this.mBorderColor.Equals(Color.Transparent))
            {
                return;
            }

            // Draw the border shadow
            using (Pen aPen = new Pen(this.mBorderColor))
            {
                // This draws the bottom edge (Height - 1) even though the method is named Top.
                e.DrawLine(aPen, 0, this.Height - 1, this.Width - 1, this.Height - 1);
            }
        }

        private void DrawBorderShadowBottom(Graphics e)
        {
            // We have nothing to draw
            if (this.mBorderColor.Equals(Color.Transparent))
            {
                return;
            }

            // Draw the border shadow
            using (Pen aPen = new Pen(this.mBorderColor))
            {
                e.DrawLine(aPen, 0, 1, this.Width - 1, 1);
            }
        }

        private void DrawBackground(Graphics e, Rectangle rect, InkColor gradient, Color borderColor)
        {
            // Refresh background image
            if ((this.mBitmap == null))
            {
                this.mBitmap = new Bitmap(rect.Width, rect.Height);

                // Create temp graphics
                using (Graphics tmpGraphics = System.Drawing.Graphics.FromImage(this.mBitmap))
                {
                    // One pixel is taken off each dimension so the border's right and bottom edges
                    // stay inside the bitmap.
                    Rectangle vRect = new Rectangle(0, 0, rect.Width - 1, rect.Height - 1);

                    this.DrawCorrectBackground(tmpGraphics, new Point(0, 0));
                    this.DrawStandardBorderAndFillRoundGradient(tmpGraphics, vRect, gradient, borderColor);
                }

                // Blend the fill over the parent into the cache, so children copy what the panel shows
                if ((this.mOpacity < 250))
                {
                    Bitmap fillBitmap = this.mBitmap;
                    this.mBitmap = new Bitmap(rect.Width, rect.Height);
                    using (Graphics tmpGraphics = System.Drawing.Graphics.FromImage(this.mBitmap))
                    {
                        // Copy the parent background to the cache
                        this.DrawCorrectBackground(tmpGraphics, new Point(0, 0));

                        // Draw image using transparency
                        OpacityRenderer.DrawImageTransparent(tmpGraphics, fillBitmap, this.mOpacity, 0, 0);
                    }

                    fillBitmap.Dispose();
                }
            }

            // Draw the cached image
            e.DrawImage(this.mBitmap, rect.X, rect.Y);
        }

        // Disegno sul device corrente
        private void DrawBackgroundFromCached(Graphics e, Rectangle rect, InkColor gradient, Color borderColor)
        {
            // Prepare the cached background image
            this.DrawBackgroundFromCached(rect, gradient, borderColor);

            // Draw the cached image
            e.DrawImage(this.mBitmap, rect.X, rect.Y);
        }

        // Disegno sul device this.OffscreenImage
        private void DrawBackgroundFromCached(Rectangle rect, InkColor gradient, Color borderColor)
        {
            // Refresh background image
            if ((this.mBitmap == null))
            {
                // Prepare the temp image
                Bitmap osBitmap = new Bitmap(rect.Width, rect.Height);
                // The blend goes into a second bitmap over a fresh parent slice, so the cached
                // result is final and needs only a plain copy on each paint.
                using (Graphics tmpGraphics = System.Drawing.Graphics.FromImage(osBitmap))
                {
                    Rectangle vRect = new Rectangle(0, 0, rect.Width - 1, rect.Height - 1);

                    // Copy the background to the control
                    this.DrawCorrectBackground(tmpGraphics, new Point(0, 0));

                    // Draw border and fill the background image
                    this.DrawStandardBorderAndFillRoundGradient(tmpGraphics, vRect, gradient, borderColor);
                }

                // Prepare the temp image
                this.mBitmap = new Bitmap(rect.Width, rect.Height);
                
                // Create temp graphics
                using (Graphics tmpGraphics = System.Drawing.Graphics.FromImage(this.mBitmap))
                {
                    // Draw transparent
                    if ((this.mOpacity >= 250))
                    {
                        // Fast bitblt
                        tmpGraphics.DrawImage(osBitmap, 0, 0);
                    }
                    else
                    {
                        // Copy the background to the control
                        this.DrawCorrectBackground(tmpGraphics, new Point(0, 0));

                        // Draw the background image
                        OpacityRenderer.DrawImageTransparent(tmpGraphics, osBitmap, this.mOpacity, 0, 0);
                    }
                }

                // Dispose temp bitmap
                if ((osBitmap != null))
                {
                    osBitmap.Dispose();
                    osBitmap = null;
                }
            }
        }

        // Disegna il background dgli elementi che eventualmente sono sotto al bottone
        private void DrawCorrectBackground(Graphics e, Point screenOffset)
        {
            IControlBackground awareParent = this.Parent as IControlBackground;

            // Copy the background from its own properties
            if ((awareParent == null || awareParent.OffscreenImage == null))
            {
                // This throws when Parent is null, and nothing shown checks for it before the
                // panel is painted.
                e.Clear(this.Parent.BackColor);
                return;
            }

            Rectangle destinationRect = this.Bounds;
            Rectangle sourceRect = this.Bounds;
            destinationRect.X = sourceRect.X;
            destinationRect.Y = this.Bounds.Y;

            // Fast Bitblt using the Parent control background image
            e.DrawImage(awareParent.OffscreenImage, screenOffset.X, screenOffset.Y, destinationRect, GraphicsUnit.Pixel);
        }

        private void DrawStandardBorderAndFillRoundGradient(Graphics e, Rectangle rect, InkColor gradient, Color borderColor)
        {
            if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // Forza bitbit veloce
                this.mRoundRectangleDrawer.ForceToAcceleratedGradientMode(GradientDrawMode.Accelerated);
            }

            // Fills a rounded rectangle with gradient color.
            mRoundRectangleDrawer.FillRoundRectangle(e, rect, this.mRadius, gradient, borderColor);
        }

        private delegate void VistaPanelRepaintRealBackground();
    }
}
