using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvreRex.TransparentControls
{
    /// <summary> Represents a label with background transparency and animated text. </summary>
    public class TLabelAnimated : UserControl
    {
        private Bitmap backgroundImage;
        private Point textLocation;
        private System.Windows.Forms.Timer timer;
        private Mode animatorMode;
        private IAnimator animator;
        private StringFormat textSF;
        private int marginLeftRight;
        private int marginTopBottom;
        private Graphics g_offscreen;
        private Bitmap b_offscreen;
        private bool mustRecalcImages;
        /// <summary> The parent the control is hooked to, so it can be unhooked when the parent changes. </summary>
        private INotifyPropertyChanged notifyingParent;
        private System.ComponentModel.IContainer components = null;

        /// <summary> Initializes a new instance of this control. </summary>
        public TLabelAnimated()
        {
            InitializeComponent();

            this.Text = "Transp Label";
            this.Mode = Mode.LeftToRight;

            // Near and Near is the default that the ShouldSerialize methods for both alignments
            // compare against.
            this.textSF = new StringFormat();
            this.textSF.Alignment = StringAlignment.Near;
            this.textSF.LineAlignment = StringAlignment.Near;

            // The text starts at the top-left corner, and the animator moves it from there on each
            // tick.
            this.TextLocation = new Point(0, 0);

            this.timer = new System.Windows.Forms.Timer();
            this.timer.Interval = 100;
            this.timer.Tick += delegate(object sender, EventArgs e)
            {
                // Without an animator there is nothing to move, so the timer switches itself off.
                // StartAnimation turns it back on.
                if (this.animator == null)
                {
                    this.timer.Enabled = false;
                    return;
                }

                // animate the text location
                this.TextLocation = this.animator.ChangeTextLocation(this);

                // Each tick moves the text, so the off-screen buffer must be rebuilt. Otherwise
                // the Windows CE path would keep copying the previous frame.
                this.mustRecalcImages = true;
                // Refresh paints at once rather than waiting for the message queue, so each tick
                // shows its own frame.
                this.Refresh();
            };

            // The control repaints whenever its parent reports a property change, so it follows
            // changes in the background it copies.
            this.ParentChanged += delegate(object sender, EventArgs e)
            {
                // The old parent lets go of this control
                if (this.notifyingParent != null)
                {
                    this.notifyingParent.PropertyChanged -= new PropertyChangedEventHandler(OnParent_PropertyChanged);
                    this.notifyingParent = null;
                }

                if (this.Parent != null)
                {
                    INotifyPropertyChanged iNotifyPropertyChange = this.Parent as INotifyPropertyChanged;
                    if (iNotifyPropertyChange != null)
                    {
                        // The handler is taken off the previous parent above, so only the current
                        // parent holds one subscription.
                        this.notifyingParent = iNotifyPropertyChange;
                        iNotifyPropertyChange.PropertyChanged += new PropertyChangedEventHandler(OnParent_PropertyChanged);
                    }
                }
            };
        }

        /// <summary> Indicates whether the control is being rendered in the forms designer or not. </summary>
        /// <returns> True if the control is being rendered in the designer or not. </returns>
        private bool IsControlDrawnOnDesignTime()
        {
            if (this.Site != null && this.Site.DesignMode)
            {
                return true;
            }

            return false;
        }

        /// <summary> The text size in pixels. </summary>
        private Size textSize = Size.Empty;


        public Size TextSize
        {
            get
            {
                // Each read creates a Graphics and measures again, so it reflects the current Text
                // and Font.
                this.RecalculateTextSize();
                return textSize;
            }
        }

        private void RecalculateTextSize()
        {
            // get the text size
            using (Graphics g = this.CreateGraphics())
            {
                this.textSize = g.MeasureString(this.Text, this.Font).ToSize();
            }
        }


        /// <summary> Gets or sets the animation strategy used for animating the text. </summary>
        public IAnimator Animator
        {
            get { return animator; }
            set
            {
                // A null value does not clear the animator. It switches back to LeftToRight, and
                // the Mode setter then creates a new animator for that mode.
                if (value != null)
                {
                    this.animator = value;

                    // if the user sets up a custom animation, then the Mode is set to Custom
                    // The field, not Mode, follows a built-in animator, so the instance is kept.
                    if (this.animator is AnimatorBackAndForth)
                    {
                        this.animatorMode = Mode.BackAndForth;
                    }
                    else if (this.animator is AnimatorRightToLeft || this.animator is AnimatorLeftToRight)
                    {
                        this.animatorMode = this.animator is AnimatorRightToLeft ? Mode.RightToLeft : Mode.LeftToRight;
                    }
                    else
                    {
                        // CreateAnimator does nothing for Custom, so the instance assigned above
                        // is kept.
                        this.Mode = Mode.Custom;
                    }
                }
                else
                {
                    this.Mode = Mode.LeftToRight;
                }
            }
        }

        /// <summary> Gets or sets the delay interval in miliseconds between 2 cycles. </summary>
        public int Delay
        {
            get { return timer.Interval; }
            // The value is the timer interval in milliseconds. The default of 100 gives about ten
            // steps a second.
            set { timer.Interval = value; }
        }

        /// <summary> Gets or sets the location for text drawing. </summary>
        public Point TextLocation
        {
            get { return textLocation; }
            set { textLocation = value; }
        }

        private int GetMarginLeftRight()
        {
            return marginLeftRight;
        }

        /// <summary> Sets the horizontal margin. </summary>
        /// <remarks>
        /// The border between text and control bounds.
        /// </remarks>
        /// <param name="value"></param>
        private void SetMarginLeftRight(int value)
        {
            if (this.marginLeftRight != value)
            {
                this.marginLeftRight = value;
                this.RecalcImages();
                this.Invalidate();
            }
        }

        /// <summary> When overriden in a derived class, determines if the value of 
        /// the MarginLeftRight property needs persistence.</summary>
        /// <returns>The default is true. </returns>
        protected virtual bool ShouldSerializeMarginLeftRight()
        {
            return true;
        }

        private int GetMarginTopBottom()
        {
            return marginTopBottom;
        }

        /// <summary> Sets the vertical margin. </summary>
        /// <param name="value"></param>
        private void SetMarginTopBottom(int value)
        {
            if (this.marginTopBottom != value)
            {
                this.marginTopBottom = value;
                this.RecalcImages();
                this.Invalidate();
            }
        }

        /// <summary> When overriden in a derived class, determines if the value of 
        /// the MarginTopBottom property needs persistence.</summary>
        /// <returns>The default is true. </returns>
        protected virtual bool ShouldSerializeMarginTopBottom()
        {
            return true;
        }

        /// <summary> Gets or sets the animation strategy. </summary>
        public Mode Mode
        {
            get { return animatorMode; }
            set
            {
                this.animatorMode = value;
                // Every set creates a new animator, even when the mode has not changed. Any events
                // hooked on the old instance are not moved to the new one.
                this.CreateAnimator();
            }
        }

        /// <summary> When overriden in a derived class, determines if the value of 
        /// the Mode property needs persistence.</summary>
        /// <returns> True if the Mode is not Mode.LeftToRight. </returns>
        protected virtual bool ShouldSerializeMode()
        {
            return this.animatorMode != Mode.LeftToRight;
        }

        /// <summary> Resets the animation strategy to its default. </summary>
        protected void ResetMode()
        {
            this.Mode = Mode.LeftToRight;
        }

        /// <summary> Creates the animator matching the current mode. </summary>
        private void CreateAnimator()
        {
            switch (animatorMode)
            {
                case Mode.LeftToRight:
                    {
                        this.animator = new AnimatorLeftToRight();
                        break;
                    }
                case Mode.RightToLeft:
                    {
                        this.animator = new AnimatorRightToLeft();
                        break;
                    }
                case Mode.BackAndForth:
                    {
                        this.animator = new AnimatorBackAndForth();
                        break;
                    }
                case Mode.Custom:
                    {
                        // nothing
                        break;
                    }
            }
        }

        /// <summary>
        /// The value runs from 0, where the tint is invisible, to 255, where it is fully opaque.
        /// 150 is the default that ShouldSerializeBackColorOpacity compares against.
        /// </summary>
        private byte backColorOpacity = 150;

        /// <summary> Gets or sets the opacity factor for the background color. </summary>
        /// <remarks> Default value is 150. </remarks>
        public byte BackColorOpacity
        {
            get { return backColorOpacity; }
            set
            {
                if (this.backColorOpacity != value)
                {
                    this.backColorOpacity = value;
                    this.RecalcImages();
                    this.Invalidate();
                }
            }
        }

        /// <summary> When overriden in a derived class, determines if the value of 
        /// the BackColorOpacity property needs persistence.</summary>
        /// <returns> True if the BackColorOpacity property is not the default value. </returns>
        protected virtual bool ShouldSerializeBackColorOpacity()
        {
            return backColorOpacity != 150;
        }

        private StringAlignment GetTextAlignHorizontal()
        {
            return textSF.Alignment;
        }

        /// <summary> Sets the horizontal text alignment. </summary>
        /// <param name="value"></param>
        private void SetTextAlignHorizontal(StringAlignment value)
        {
            this.textSF.Alignment = value;
            this.RecalcImages();
            this.Invalidate();
        }

        /// <summary> When overriden in a derived class, determines if the value of 
        /// the TextAlignHorizontal property needs persistence.</summary>
        /// <returns> True if the TextAlignHorizontal property is not the default value. </returns>
        protected virtual bool ShouldSerializeTextAlignHorizontal()
        {
            return this.textSF.Alignment != StringAlignment.Near;
        }

        private StringAlignment GetTextAlignVertical()
        {
            return textSF.LineAlignment;
        }

        /// <summary> Sets the vertical text alignment. </summary>
        /// <param name="value"></param>
        private void SetTextAlignVertical(StringAlignment value)
        {
            this.textSF.LineAlignment = value;
            this.RecalcImages();
            this.Invalidate();
        }

        /// <summary> When overriden in a derived class, determines if the value of 
        /// the TextAlignVertical property needs persistence.</summary>
        /// <returns> True if the TextAlignVertical property is not the default value. </returns>
        protected virtual bool ShouldSerializeTextAlignVertical()
        {
            return this.textSF.LineAlignment != StringAlignment.Near;
        }

        /// <summary> When overriden in a derived class, determines if the value of 
        /// the Animator property needs persistence.</summary>
        /// <remarks>This property never needs serializing because the Mode property takes care of this.</remarks>
        /// <returns> True if the Animator property needs persistence.</returns>
        protected virtual bool ShouldSerializeAnimator()
        {
            // Mode alone is saved. Reloading it rebuilds the animator, so a custom animator has to
            // be assigned again in code.
            return false;
        }

        /// <summary> The textual value of the control displayed on it. </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // Setting the same text again does nothing. A new value is measured and the buffer
                // is dropped before Refresh, so the first paint uses the new size.
                if (base.Text != value)
                {
                    base.Text = value;
                    this.RecalculateTextSize();
                    this.RecalcImages();
                    this.Refresh();
                }
            }
        }

        /// <summary> When overriden in a derived class, determines if the value of 
        /// the Text property needs persistence.</summary>
        /// <returns> The default is true.</returns>
        protected virtual bool ShouldSerializeText()
        {
            return true;
        }

        /// <summary> Refreshes the control when the parent gets refreshed. </summary>
        private void OnParent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change in the parent means the buffered background is out of date, so the buffer
            // is rebuilt on the next paint.
            this.mustRecalcImages = true;
            this.Invalidate();
        }

        #region Overrides of UserControl methods

        /// <summary> Invalidates the control on resize. </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A resized control needs a buffer of the new size. The buffer is created again on the
            // next paint.
            this.RecalcImages();
        }

        /// <summary>
        /// All drawing happens in OnPaintBackground, so this override stays empty to keep the base
        /// class from painting over the finished frame.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // do nothing
        }

        /// <summary> Paint the background of the control. </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The size is measured again on every paint with the paint surface, so TextSize stays
            // current for animators even when only the font changed.
            this.textSize = e.Graphics.MeasureString(this.Text, this.Font).ToSize();

            // On Windows CE the frame is composed in an off-screen bitmap and copied in one call.
            // Elsewhere the control draws straight to the paint surface.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // recalculate images if properties have changed
                if (this.mustRecalcImages == true)
                {
                    // generate the images
                    this.RecalcImages();
                    // The flag is cleared only after RecalcImages has dropped the buffer, so the
                    // rebuild below always runs for this paint.
                    this.mustRecalcImages = false;
                }

                // generate offscreen image
                if (GenerateOffscreenImage())
                {
                    // draw text on the offscreen image
                    DrawText(g_offscreen, new Point(0, 0));
                }

                // draw offscreen image
                e.Graphics.DrawImage(b_offscreen, 0, 0);
                // Returning here skips base.OnPaintBackground, which would otherwise clear the
                // area the buffer has just filled.
                return;
            }
            base.OnPaintBackground(e);
            DrawText(e.Graphics, new Point(0, 0));
        }

        /// <summary> Clean-up work. </summary>
        private void MyDispose()
        {
            if (this.backgroundImage != null)
            {
                this.backgroundImage.Dispose();
                this.backgroundImage = null;
            }

            if (this.b_offscreen != null)
            {
                this.b_offscreen.Dispose();
                this.b_offscreen = null;
            }

            if (this.g_offscreen != null)
            {
                this.g_offscreen.Dispose();
                this.g_offscreen = null;
            }

            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
        }

        #endregion

        #region Drawing

        /// <summary> Recalculate images. </summary>
        internal void RecalcImages()
        {
            // free memory
            if (this.g_offscreen != null)
            {
                this.g_offscreen.Dispose();
                this.g_offscreen = null;
            }

            if (this.b_offscreen != null)
            {
                this.b_offscreen.Dispose();
                this.b_offscreen = null;
            }
        }

        /// <summary>
        /// The return value reports whether a new, empty buffer was made and so needs to be drawn.
        /// </summary>
        private bool GenerateOffscreenImage()
        {
            if (this.b_offscreen == null)
            {
                this.b_offscreen = new Bitmap(this.Width, this.Height);
                this.g_offscreen = Graphics.FromImage(this.b_offscreen);
                return (true);
            }
            return (false);
        }

        private void DrawText(Graphics g, Point offset)
        {
            // test for transparent text color
            if (this.ForeColor == Color.Transparent)
            {
                return;
            }

            // create draw rectangle
            Rectangle drawBounds = new Rectangle(offset.X, offset.Y, this.Width, this.Height);

            // On Windows CE the parent's image is drawn here by offset. The rectangle overload
            // below skips that step on this platform, so the background is never drawn twice.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                this.DrawBackground(g, offset);
            }

            // The order is parent background, then the tinted overlay, then the text on top. If it
            // is changed, the tint will cover the text.
            this.DrawBackground(g, drawBounds);
            // The text area is the control shrunk by the margins on each side. For example, a
            // 100x30 control with margins 5 and 2 clips the text to (5, 2, 90, 26).
            drawBounds.Inflate(-this.marginLeftRight, -this.marginTopBottom);
            // draw text at specified location
            this.DrawTextOnControl(g, drawBounds);
        }

        /// <summary> Draw the control filling the specified Graphics drawing surface. </summary>
        /// <param name="g"> The Graphics object on which to be drawn.</param>
        /// <param name="bounds"> The drawing rectangle.</param>
        private void DrawTextOnControl(Graphics g, Rectangle bounds)
        {
            if (this.Text == null || this.Text.Length == 0)
            {
                return;
            }

            SolidBrush controlBrush = new SolidBrush(base.ForeColor);

            Region oldRegion = new Region(bounds);
            // Clipping keeps text that has moved past the margins from painting over the edges,
            // which matters as the animator slides it out of view.
            g.Clip = oldRegion;
            // The position comes only from TextLocation, which the animator sets. The alignment
            // settings in textSF are not applied on this path.
            g.DrawString(this.Text, this.Font, controlBrush, (float)this.textLocation.X, (float)this.textLocation.Y);
            // restore state
            g.ResetClip();
            oldRegion.Dispose();
            oldRegion = null;

            controlBrush.Dispose();
            controlBrush = null;
        }

        private void DrawTextWrapped(Graphics g, Rectangle bounds)
        {
            if (this.Text == null || this.Text.Length == 0)
            {
                return;
            }

            SolidBrush controlBrush = new SolidBrush(base.ForeColor);

            // Each wrapped line gets a slot as tall as the tallest segment, so the lines are
            // evenly spaced.
            string[] segments = TextHelper.SegmentText(g, this.Font, this.Text, bounds.Width, WrapperMode.Automatic);
            SizeF size = new SizeF(0, 0);
            float maxWidth = 0.0f;
            float maxHeight = 0.0f;

            // determine segment size
            int i;
            for (i = 0; i < segments.Length; i++)
            {
                size = g.MeasureString(segments[i], this.Font);

                if (maxWidth < size.Width)
                {
                    maxWidth = size.Width;
                }

                if (maxHeight < size.Height)
                {
                    maxHeight = size.Height;
                }
            }

            SizeF totalSize = new SizeF(maxWidth, maxHeight * segments.Length);

            Rectangle textBounds;
            int rectX = bounds.X;
            int rectY = bounds.Y;

            if (this.textSF.LineAlignment != StringAlignment.Near)
            {
                if (this.textSF.LineAlignment == StringAlignment.Center)
                {
                    // Vertical offset for centred text. For example, bounds 100 high with 3 lines
                    // of 20 gives a total of 60, so the block starts 20 lower.
                    rectY = rectY + (int)((bounds.Height - totalSize.Height) / 2);
                }
                else
                {
                    // Far alignment puts the block at the bottom. In the same example it starts 40
                    // lower. If the text is taller than the bounds, the offset is negative and the
                    // clip cuts off the bottom.
                    rectY = rectY + (int)((bounds.Height - totalSize.Height));
                }
            }

            textBounds = new Rectangle(rectX, rectY, bounds.Width, (int)maxHeight);

            // set up clipping region
            Region oldRegion = new Region(bounds);
            g.Clip = oldRegion;

            // reset text Height
            textBounds.Height = (int)maxHeight;

            // draw each segment
            for (i = 0; i < segments.Length; i++)
            {
                g.DrawString(segments[i], this.Font, controlBrush, textBounds, this.textSF);
                textBounds.Y = textBounds.Y + (int)maxHeight;
            }

            // restore state
            g.ResetClip();
            oldRegion.Dispose();
            oldRegion = null;

            controlBrush.Dispose();
            controlBrush = null;
        }

        private void DrawBackground(Graphics g, Point offset)
        {
            // When the parent exposes its off-screen image, the part that lies under this control
            // is copied, so the control looks see-through.
            IControlBackground background = this.Parent as IControlBackground;

            if (background == null || background.OffscreenImage == null)
            {
                // Without a parent image, the fallbacks in order are the parent's back color, then
                // this control's own background image, then its own back color.
                if (this.backgroundImage == null && this.Parent != null)
                {
                    g.Clear(this.Parent.BackColor);
                }
                else if (this.backgroundImage != null)
                {
                    g.DrawImage(this.backgroundImage, offset.X, offset.Y);
                }
                else
                {
                    g.Clear(this.BackColor);
                }
                return;
            }

            // Bounds is in the parent's coordinates, so it picks out the slice of the parent image
            // that matches this control's position and size.
            Rectangle rect = this.Bounds;
            rect.X = rect.X;
            rect.Y = Bounds.Y;

            // A control that starts past the right or bottom edge of the parent's image has
            // nothing to copy.
            if (rect.X > background.OffscreenImage.Width || rect.Y > background.OffscreenImage.Height)
            {
                return;
            }

            g.DrawImage(background.OffscreenImage, offset.X, offset.Y, rect, GraphicsUnit.Pixel);
        }

        /// <summary> Draw the control filling the specified Graphics drawing surface. </summary>
        /// <param name="g">The Graphics object on which to be drawn.</param>
        /// <param name="bounds">The drawing rectangle.</param>
        private void DrawBackground(Graphics g, Rectangle bounds)
        {
            // test for transparent back color
            if (this.BackColor.Equals(Color.Transparent))
            {
                return;
            }

            // get background image
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                this.DrawBackground(g, bounds.Location);
            }

            // process back image
            Bitmap overlayImage = new Bitmap(bounds.Width, bounds.Height);
            Graphics tG = Graphics.FromImage(overlayImage);
            try
            {
                // clear image
                tG.Clear(this.BackColor);
            }
            finally
            {
                if (tG != null)
                {
                    tG.Dispose();
                }
            }

            // draw image with opacity
            ImageManipulation.DrawImageTransparent(g, overlayImage, this.backColorOpacity, bounds.X, bounds.Y);

            // dispose and clear objects
            overlayImage.Dispose();
            overlayImage = null;
        }

        #endregion

        /// <summary>
        /// The timer ticks only while the control exists and a message loop runs. StartAnimation
        /// must come before StopAnimation, because after Dispose the timer is null.
        /// </summary>
        public void StartAnimation()
        {
            this.timer.Enabled = true;
        }

        public void StopAnimation()
        {
            this.timer.Enabled = false;
        }

        /// <summary> Disposes the resources used by this instance of the control.</summary>
        /// <param name="disposing"> A value indicating whether to release memory. </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The control's own resources are released before the components and the base
                // class.
                this.MyDispose();
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> Required method for Designer support - do not modify the contents of this method with the code editor. </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TLabelAnimated
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "TLabelAnimated";
            this.ResumeLayout(false);
        }

        #endregion
    }

    public enum AnimationType
    {
        MoveFromLeftToRight,
        MoveFromRightToLeft,
        MoveFromTopToBottom,
        MoveFromBottomToTop
    }

    public class AnimationCycleArgs:EventArgs
    {
        int cycleCount;

        public AnimationCycleArgs()
        {

        }

        /// <summary>
        /// The count is fixed when the object is made. The parameterless constructor leaves it at
        /// 0.
        /// </summary>
        public AnimationCycleArgs(int aCycleCount)
        {
            this.cycleCount = aCycleCount;
        }

        public int CycleCount
        {
            get { return this.cycleCount; }
        }

    }

    public delegate void AnimationCycleCompletedHandler(object sender, AnimationCycleArgs e);

    public enum WrapperMode
    {
        Automatic,
        FolderPath
    }

    public interface IAnimator
    {
        Point ChangeTextLocation(TLabelAnimated tLabelAnimated);
        event AnimationCycleCompletedHandler AnimationCycleCompleted;
    }

    /// <summary> Defines the available animations. </summary>
    public enum Mode
    {
        LeftToRight,
        RightToLeft,
        BackAndForth,
        Custom
    }


}
