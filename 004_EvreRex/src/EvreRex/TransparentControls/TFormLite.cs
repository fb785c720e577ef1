/*
 * Lighter form that paints its optional background bitmap directly on every background paint, with
 * no cached copy and no stretching. It raises PropertyChanged when the image changes. It returns
 * the image itself as OffscreenImage, so consumers of that property read the source bitmap.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace EvreRex.TransparentControls
{
// Use this class when memory is a concern
 
    public class TFormLite : Form, INotifyPropertyChanged, IControlBackground
    {

        #region Fields

        private Bitmap backgroundImage = null;
        /// <summary>
        /// Sized to the image rather than the form: the image is drawn at native size from the
        /// origin and clipped by the form.
        /// </summary>
        private Rectangle displayRectangle;

        #endregion

        public TFormLite ()
        {
        }

        #region Event

        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized add and remove lock on the form instance while the handler list
            // changes.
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
        /// Give an optional background image
        /// </summary>
        public Bitmap BackgroundImage
        {
            get { return backgroundImage; }
            set
            {
                backgroundImage = value;
                UpdateBackgroundImage();
                OnPropertyChanged(new PropertyChangedEventArgs("BackgroundImage"));
            }
        }

        private void UpdateBackgroundImage()
        {
            // When the image is cleared the old rectangle is kept, but PaintBackground skips
            // drawing.
            if (backgroundImage != null)
                displayRectangle = new Rectangle(0, 0, backgroundImage.Width, backgroundImage.Height);
            Invalidate();
        }

        /// <summary>
        /// Gets the offscreen image used for double buffering
        /// </summary>
        public Bitmap OffscreenImage
        {
            get 
            {
                // No buffer exists, so the source bitmap is returned, or null when none is set.
                return backgroundImage;
            }
        }

        #endregion

        #region Overrider

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            PaintBackground(e.Graphics);
        }

        # endregion

        private void PaintBackground(Graphics graphics)
        {
            // Clearing first fills any area the image does not cover with BackColor.
            graphics.Clear(this.BackColor);
            if (backgroundImage != null && graphics != null)
            {
                    graphics.DrawImage(backgroundImage, displayRectangle, displayRectangle, GraphicsUnit.Pixel);
            }
        }

    }
}
