/*
 * Form that paints its background from a bitmap, optionally stretched to the form's size, and
 * caches a form-sized rendered copy so that a repaint is a single image draw. A background set on
 * the instance wins. Otherwise a static image shared by every TForm is rendered into a static
 * defaultBackground, which is rebuilt whenever a form of a different size asks for it.
 * OffscreenImage exposes whichever rendered bitmap is in use, and a BackColor PropertyChanged is
 * raised each time one is built. Resizing, colour changes and stretch changes drop the instance
 * copy so the next paint rebuilds it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EvreRex.TransparentControls
{
 /// <summary>
 /// Form class with transparent background and double buffering
 /// </summary>
    public class TForm : Form, INotifyPropertyChanged, IDisposable, IControlBackground
    {
        /// <summary>
        /// Shared by every TForm: the fallback image, its full source rectangle, and a rendering of
        /// it sized to the form that last built it.
        /// </summary>
        private static Bitmap staticBackgroundImage = null;
        private static Rectangle backgroundImageDimension;
        private static Bitmap defaultBackground = null;

        private bool disposed = false;

        #region Fields

        /// <summary>
        /// Both start true; ShouldSerializeStretchBackground relies on true being the default.
        /// </summary>
        private bool stretchBackground = true;
        private bool enableDoubleBuffering = true;

        private Bitmap backgroundImage = null;
        /// <summary>
        /// Rendered background at the form's size; null means it is rebuilt at the next paint.
        /// </summary>
        private Bitmap offscreenImage = null;

        /// <summary>
        /// A single Graphics for whichever bitmap was rendered last. It is disposed before a new
        /// one is created, and also by InvalidateOffscreenImage.
        /// </summary>
        private Graphics graphics;
        /// <summary>
        /// displayRectangle holds the form's bounds and is set on resize;
        /// backgroundProcessingDimension is the full source rectangle of the instance image.
        /// </summary>
        private Rectangle displayRectangle;
        private Rectangle backgroundProcessingDimension;

        #endregion

        #region OverridenProperties

        /// <summary>
        /// Must be public
        /// </summary>
        public TForm ()
        {
            
        }
        /// <summary>
        /// Static background image used as default image when no other background image is specified
        /// </summary>
        public static Bitmap StaticBackgroundImage 
        {
            get { return staticBackgroundImage; }
            set 
            { 
                staticBackgroundImage = value;
                StaticBackgroundImageChanged();
            }
        }

        private static void StaticBackgroundImageChanged()
        {
            // Clearing to null keeps the old source rectangle. Disposing defaultBackground below
            // forces it to be re-rendered from the new image the next time a form needs it.
            if (staticBackgroundImage != null)
                backgroundImageDimension = new Rectangle(0, 0, staticBackgroundImage.Width, staticBackgroundImage.Height);

            // Background changed, reload defaultbackground
            if (defaultBackground != null)
            {
                defaultBackground.Dispose();
                defaultBackground = null;
            }
        }

        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized add and remove lock on the form instance, so concurrent subscriptions
            // do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { propertyChanged += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { propertyChanged -= value; }
        }

        /// <summary>
        /// Fires when a property has changed
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (propertyChanged != null)
                propertyChanged(this, e);
        }

        
        #endregion
        
        #region Properties

        /// <summary>
        /// If true, background will be stretched for maximum area covering. Background will keep its ratio if image is selected
        /// </summary>
        public bool StretchBackground
        {
            get { return stretchBackground; }
            set
            {
                if (stretchBackground != value)
                {
                    stretchBackground = value;
                    InvalidateOffscreenImage();
                    Invalidate();
                    OnPropertyChanged(new PropertyChangedEventArgs("StretchBackground"));
                }
            }
        }

        protected virtual bool ShouldSerializeStretchBackground()
        {
            // Only false is serialized, since true is the initial value.
            return !stretchBackground;
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                if (value != base.BackColor)
                {
                    // BackColor is painted into the cached copy as the clear colour, so the copy
                    // is dropped when the colour changes.
                    base.BackColor = value;
                    InvalidateOffscreenImage();
                    Invalidate();
                    OnPropertyChanged(new PropertyChangedEventArgs("BackColor"));
                }
            }
        }


        /// <summary>
        /// Flag allowing to disable double buffering
        /// </summary>
        public bool EnableDoubleBuffering
        {
            get
            {
                return enableDoubleBuffering;
            }
            set
            {
                if (enableDoubleBuffering != value)
                {
                    enableDoubleBuffering = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("EnableDoubleBuffering"));
                }
            }
        }

        /// <summary>
        /// Give an optional background image
        /// </summary>
        public Bitmap BackgroundImage
        {
            // Falls back to the shared image when the instance has none.
            // ShouldSerializeBackgroundImage checks only the instance field, so the shared image
            // is not written into each form.
            get { if (backgroundImage == null && (staticBackgroundImage != null)) return staticBackgroundImage; return backgroundImage; }
            set
            {
                backgroundImage = value;
                UpdateBackgroundImage();
                OnPropertyChanged(new PropertyChangedEventArgs("BackgroundImage"));
            }
        }

        protected virtual bool ShouldSerializeBackgroundImage()
        {
            return (backgroundImage != null);
        }

        private void UpdateBackgroundImage()
        {
            // When the image is set to null the old rectangle is kept, but PaintBackground then
            // ignores it.
            if (backgroundImage != null)
                backgroundProcessingDimension = new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height);

            InvalidateOffscreenImage();
            Invalidate();
        }

        /// <summary>
        /// Gets the offscreen image used for double buffering
        /// </summary>
        public Bitmap OffscreenImage
        {
            get 
            {
                // The copy is built lazily. For a form with no image of its own, the shared
                // defaultBackground, just resized to this form, is returned; if neither image
                // exists the result is null.
                if (offscreenImage == null)
                    UpdateOffscreenImage();
                
                if (backgroundImage == null && defaultBackground != null)
                    return defaultBackground; 
                
                return offscreenImage; 
            }
        }

        #endregion

        #region Finalizer

        ~TForm()
        {
            Dispose(false);
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
            // Use SupressFinalize in case a subclass 
            // of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes every call after the first do nothing; bitmaps are released only when
            // disposing is true.
            if (!this.disposed)
            {
                if (disposing)
                {
                    InvalidateOffscreenImage();
                    base.Dispose(true);
                }
                this.disposed = true;
            }
        }


        #region Overrider

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (enableDoubleBuffering) // Use double buffering
            {
                // The copy is rebuilt only after it was dropped; otherwise this step is just a
                // draw of the cached bitmap.
                UpdateOffscreenImage();
                // Draw offscreen image
                if (offscreenImage != null)
                {
                    e.Graphics.DrawImage(offscreenImage, 0, 0);
                }
                else // if no offscreen image, check whether there is a static background image from another form already 
                    if (staticBackgroundImage != null)
                    {
                        if (defaultBackground == null)
                            CreateDefaultOffscreen();

                        if (defaultBackground != null) // Just in case of ...
                            e.Graphics.DrawImage(defaultBackground, 0, 0);
                    }
                    else // no image specified, just clear background : no double buffering used
                        e.Graphics.Clear(this.BackColor);
            }
            else // no doube buffering
            {
                // Without double buffering, the background is drawn straight to the screen
                // Graphics on every paint.
                PaintBackground(e.Graphics);
            }
        }

        # endregion


        #region OnScreenOffscreen

        private void UpdateOffscreenImage()
        {
            // offscreenImage is built only for an instance background. For the shared image, the
            // static defaultBackground is used instead and offscreenImage stays null.
            if (offscreenImage == null && backgroundImage != null) // no offscreen image yet, draw the background image into it
            {
                offscreenImage = new Bitmap(this.Width, this.Height);
                if (graphics != null)
                {
                    graphics.Dispose();
                    graphics = null;
                }
                graphics = Graphics.FromImage(offscreenImage);
                PaintBackground(graphics);
                // Update parent background
                OnPropertyChanged(new PropertyChangedEventArgs("BackColor"));
            }
            // We have to use the default background of every TForm (only used internally)
            else if (backgroundImage == null && staticBackgroundImage != null)
                    CreateDefaultOffscreen();
        }

        private void CreateDefaultOffscreen()
        {
            // Update default background if alread instanciated
            if (defaultBackground != null && (defaultBackground.Width != this.Width || defaultBackground.Height != this.Height))
            {
                defaultBackground.Dispose();
                defaultBackground = null;
            }

            if (defaultBackground == null)
            {
                defaultBackground = new Bitmap(this.Width, this.Height);
                if (graphics != null)
                {
                    graphics.Dispose();
                    graphics = null;
                }
                graphics = Graphics.FromImage(defaultBackground);
                PaintBackground(graphics);
                // Update parent background
                OnPropertyChanged(new PropertyChangedEventArgs("BackColor"));
            }
        }

        /// <summary>
        /// Clears with BackColor first, so any area the image leaves uncovered shows the colour.
        /// Stretching maps the whole source rectangle onto displayRectangle. Without stretching the
        /// image is drawn at native size from the origin, so a 480x640 image on a 240x320 bitmap
        /// shows only its top-left 240x320 part.
        /// </summary>
        private void PaintBackground(Graphics graphics)
        {
            graphics.Clear(this.BackColor);
            if (backgroundImage != null && graphics != null)
            {
                if (stretchBackground)
                    graphics.DrawImage(backgroundImage, displayRectangle, backgroundProcessingDimension, GraphicsUnit.Pixel);
                else
                    graphics.DrawImage(backgroundImage, backgroundProcessingDimension, backgroundProcessingDimension, GraphicsUnit.Pixel);
            }
            else if (staticBackgroundImage != null) // use static background
            {
                if (stretchBackground)
                    graphics.DrawImage(staticBackgroundImage, displayRectangle, backgroundImageDimension, GraphicsUnit.Pixel);
                else
                    graphics.DrawImage(staticBackgroundImage, backgroundImageDimension, backgroundImageDimension, GraphicsUnit.Pixel);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            InvalidateOffscreenImage(); // background image not invalidated
            // displayRectangle changes only here, so stretched drawing always uses the size from
            // the latest resize.
            displayRectangle = new Rectangle(0, 0, this.Width, this.Height);
            base.OnResize(e);
        }

        /// <summary>
        /// The static defaultBackground is left alone because it is shared by all TForm instances.
        /// </summary>
        private void InvalidateOffscreenImage()
        {
            if (offscreenImage != null)
            {
                offscreenImage.Dispose();
                offscreenImage = null;
            }

            if (graphics != null)
            {
                graphics.Dispose();
                graphics = null;
            }
        }

        #endregion


    }
}
