/*
 * A panel that paints its BackColor and an optional background bitmap, either stretched to the
 * panel or at its natural size, and shares the result as OffscreenImage through
 * IControlBackground. With EnableDoubleBuffering, the rendering is cached in a bitmap that is
 * rebuilt lazily after any setter or resize disposes it. Without it, each paint draws directly.
 * PropertyChanged tells listening children, such as TLabel, when a setting changes or a new
 * OffscreenImage has just been built, so they can recopy their background.
 */
namespace EvreRex.TransparentControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class TPanel : System.Windows.Forms.Panel, System.ComponentModel.INotifyPropertyChanged, IControlBackground
    {
        /// <summary>   
        /// This event may be raised in the VS designer and at runtime.  
        /// </summary>   
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private System.Drawing.Bitmap mBitmap;
        private System.Drawing.Bitmap _offscreenImage;
        private Graphics _offscreenGraphics;
        /// <summary>
        /// Defaults to true, matching ShouldSerializeStretchBackground, which writes the value only
        /// when it is false.
        /// </summary>
        private bool mStretchBackground = true;
        private bool mEnableDoubleBuffering = true;
        /// <summary>
        /// The whole background bitmap as a source rectangle; updated only when a non-null image is
        /// assigned.
        /// </summary>
        private Rectangle _fullImageRect;
        /// <summary>
        /// The target for stretched drawing. Only OnResize sets it, so it reflects the size at the
        /// last resize.
        /// </summary>
        private Rectangle _fullControlRect;

        public TPanel()
        {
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

        public bool StretchBackground
        {
            get
            {
                return mStretchBackground;
            }
            set
            {
                if ((this.mStretchBackground != value))
                {
                    this.mStretchBackground = value;
                    this.CleanDrawObjects();
                    this.Invalidate();
                    // Notifies children only after the cache is gone, so a child that refreshes
                    // rebuilds from the new setting.
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("StretchBackground"));
                }
            }
        }

        protected virtual bool ShouldSerializeStretchBackground()
        {
            return !this.mStretchBackground;
        }


        /// <summary>
        /// Raises no PropertyChanged itself. Children hear of the change when the cache is rebuilt
        /// and "OffscreenImage" is raised.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                this.CleanDrawObjects();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Changes the painting mode only; the current cache is neither cleared nor invalidated.
        /// </summary>
        public bool EnableDoubleBuffering
        {
            get
            {
                return mEnableDoubleBuffering;
            }
            set
            {
                if ((this.mEnableDoubleBuffering != value))
                {
                    this.mEnableDoubleBuffering = value;
                    this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("EnableDoubleBuffering"));
                }
            }
        }

        /// <summary>
        /// The panel keeps a reference without disposing it. Setting null keeps the old source
        /// rectangle, which Transcribe then ignores.
        /// </summary>
        public Bitmap BackgroundImage
        {
            get
            {
                return mBitmap;
            }
            set
            {
                mBitmap = value;
                this.OnBackgroundImageSet();
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("BackgroundImage"));
            }
        }

        private void OnBackgroundImageSet()
        {
            if ((this.mBitmap != null))
            {
                this._fullImageRect = new Rectangle(0, 0, this.mBitmap.Width, this.mBitmap.Height);
            }

            this.CleanDrawObjects();
            this.Invalidate();
        }

        /// <summary>
        /// Builds the cache on first access even when double buffering is off, so children always
        /// have an image to copy from.
        /// </summary>
        public Bitmap OffscreenImage
        {
            get
            {
                if (this._offscreenImage == null)
                {
                    this.EnsureImageTranscribed();
                }

                return this._offscreenImage;
            }
        }

        /// <summary>
        /// The buffered path blits the cache. The other path clears and redraws on every paint.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            if (this.mEnableDoubleBuffering)
            {
                this.EnsureImageTranscribed();
                e.Graphics.DrawImage(this._offscreenImage, 0, 0);
                return;
            }

            this.Transcribe(e.Graphics);
        }

        /// <summary>
        /// Raises "OffscreenImage" only after a new image is fully drawn, so listeners never read a
        /// half-built bitmap.
        /// </summary>
        private void EnsureImageTranscribed()
        {
            // See if we need to create the offscreen image
            if ((this._offscreenImage == null))
            {
                this._offscreenImage = new Bitmap(this.Width, this.Height);
                this._offscreenGraphics = Graphics.FromImage(this._offscreenImage);

                // Now paint the background into the offscreen image
                this.Transcribe(this._offscreenGraphics);

                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("OffscreenImage"));
            }
        }

        /// <summary>
        /// Stretched drawing scales the whole bitmap into _fullControlRect. Otherwise the bitmap is
        /// drawn 1:1 at the top-left, and anything beyond the panel is cropped.
        /// </summary>
        private void Transcribe(Graphics e)
        {
            // Clear the window with the background color
            e.Clear(this.BackColor);

            // Draw the background image.
            if ((this.mBitmap != null && e != null))
            {
                if (this.mStretchBackground)
                {
                    e.DrawImage(this.mBitmap, this._fullControlRect, this._fullImageRect, GraphicsUnit.Pixel);
                }
                else
                {
                    e.DrawImage(this.mBitmap, this._fullImageRect, this._fullImageRect, GraphicsUnit.Pixel);
                }
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            // Drops the cache and records the new size before base.OnResize runs, so a repaint
            // triggered there rebuilds at the new size.
            this.CleanDrawObjects();

            // recreate it the next time we are asked to show the picture
            this._fullControlRect = new Rectangle(0, 0, this.Width, this.Height);
            base.OnResize(e);
        }

        protected override void Dispose(bool disposing)
        {
            // The background image is the caller's, so only the cached image is released.
            if (disposing)
            {
                this.CleanDrawObjects();
            }

            base.Dispose(disposing);
        }

        private void CleanDrawObjects()
        {
            if ((this._offscreenImage != null))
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
    }
}
