/*
 * Holds a vertical scroll bar's range, step sizes, position, placement and colour, and paints only
 * its thumb as a rounded shape through an Inkring. Each property setter raises PropertyChanged
 * only when the stored value actually changes; Value is also clamped to Minimum..Maximum and
 * raises ValueChanged first. Draw asks GetIndicator for the thumb rectangle, which scales
 * LargeChange and Value against the range and the bar height. The Inkring is created in the
 * constructor and released in the finalizer.
 */
using System.Drawing;
using System;
using System.ComponentModel;
using EvreRex;

namespace EvreRex
{
    // A vertical scroll bar that supports rounded borders.
    public class RoundedVScrollBar : INotifyPropertyChanged, IVScrollBar
    {
        int value;
        Point location;
        Size size;
        bool visible;
        int largeChange;
        int maximum;
        int minimum;
        int smallChange;

        /// <summary>
        /// Owned by this bar, reused for every Draw and disposed in the finalizer.
        /// </summary>
        Inkring ring;

        public RoundedVScrollBar()
        {
            ring = new Inkring();
        }

        public event System.EventHandler ValueChanged;
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Shared default: the initial ScrollBarColor and the reference value for
        /// ShouldSerializeScrollBarColor.
        /// </summary>
        internal static Color defaultScrollbarColor = Color.FromArgb(64,64,64);
        public Color BorderColor = Color.FromArgb(64,64,64);

        public Point Location
        {
            get { return location; }
            set
            {
                if (location != value)
                {
                    location = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Location"));
                }
            }
        }
        public Size Size
        {
            get { return size; }
            set
            {
                if (size != value)
                {
                    size = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Size"));
                }
            }
        }
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Visible"));
                }
            }
        }
        public int LargeChange
        {
            get { return largeChange; }
            set
            {
                if (largeChange != value)
                {
                    largeChange = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("LargeChange"));
                }
            }
        }
        public int Maximum
        {
            get { return maximum; }
            set
            {
                // Maximum is never stored below the current LargeChange: with LargeChange 10,
                // setting 4 stores 10. The check uses LargeChange at the time of the call, and a
                // later LargeChange change does not re-check it, so LargeChange should be set
                // first. The event fires only if the stored result differs from before.
                int oldMaximum = this.maximum;
                this.maximum = value;

                if (this.maximum < this.LargeChange)
                {
                    this.maximum = this.LargeChange;
                }

                if (this.maximum != oldMaximum)
                {
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Maximum"));
                }
            }
        }
        public int Minimum
        {
            get { return minimum; }
            set
            {
                if (minimum != value)
                {
                    minimum = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Minimum"));
                }
            }
        }
        public int SmallChange
        {
            get { return smallChange; }
            set
            {
                if (smallChange != value)
                {
                    smallChange = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("SmallChange"));
                }
            }
        }
        public int Value
        {
            get { return value; }

            set
            {
                // Clamps to Minimum..Maximum: with a range of 0..100, setting 150 stores 100. The
                // first equality test uses the raw value, and the events fire only if the clamped
                // result differs, ValueChanged before PropertyChanged. Changing Minimum or Maximum
                // later does not re-clamp Value.
                if (value != this.value)
                {
                    int oldValue = this.value;
                    if (value < Minimum)
                    {
                        this.value = this.Minimum;
                    }
                    else if (value > Maximum)
                    {
                        this.value = this.Maximum;
                    }
                    else
                    {
                        this.value = value;
                    }

                    if (oldValue != this.value)
                    {
                        OnValueChanged(EventArgs.Empty);
                        OnPropertyChanged(this, new PropertyChangedEventArgs("Value"));
                    }
                }
            }

        }

        /// <summary>
        /// Draws nothing while hidden. The thumb rectangle is narrowed by one pixel, and the ring's
        /// type is set before every draw, using ScrollBarColor and the DPI-scaled Radius.
        /// </summary>
        public void Draw(Graphics gr)
        {
            if (Visible == true)
            {
                Rectangle rect = GetIndicator();
                rect.Width = rect.Width - 1;

                InkColor inkColor = new InkColor(
                                                 ScrollBarColor,
                                                 Color.Empty,
                                                 Color.Empty,
                                                 ScrollBarColor);

                ring.SetType(InkringType.FantasticTube);
                ring.DrawCircle(gr, rect, Radius, inkColor, ScrollBarColor);
            }
        }

        /// <summary>
        /// The Inkring is released here, when the bar is finalized.
        /// </summary>
        ~RoundedVScrollBar()
        {
            if (ring != null)
            {
                ring.Dispose();
                ring = null;
            }
        }

        /// <summary>
        /// The thumb height is LargeChange as a share of Maximum minus Minimum, times the bar
        /// height, kept between the bar width and the bar height. The offset is Value minus Minimum
        /// as the same share, kept so the thumb stays inside the bar. Example: range 0..200,
        /// LargeChange 50, height 100 and width 8 give a 25-pixel thumb; Value 100 places it 50
        /// down, while Value 190 gives 95 and is pulled back to 75.
        /// </summary>
        Rectangle GetIndicator()
        {
            float visibleItemsValue = this.LargeChange;
            float totalItemsValue = Maximum - Minimum;

            int width = this.Size.Width;
            int height = this.Size.Height;

            int indicatorHeight = (int)((visibleItemsValue / totalItemsValue) * this.Size.Height);
            if (indicatorHeight > height)
            {
                indicatorHeight = height;
            }
            // The lower limit equals the bar width, so a very large range still leaves at least a
            // square thumb.
            if (indicatorHeight < width)
            {
                indicatorHeight = width;
            }

            float currentPosValue = this.Value - this.Minimum;
            // The offset uses Value less Minimum, its place within the range.
            int indicatorOffsetY = (int)((currentPosValue / totalItemsValue) * this.Size.Height);
            if (indicatorOffsetY > this.Size.Height - indicatorHeight)
            {
                indicatorOffsetY = this.Size.Height - indicatorHeight;
            }

            if (indicatorOffsetY < 0)
            {
                indicatorOffsetY = 0;
            }

            return new Rectangle(Location.X, Location.Y + indicatorOffsetY, this.Size.Width, indicatorHeight);
        }


        public Color ScrollBarColor
        {
            get
            {
                return scrollBarColor;
            }
            set
            {
                if (scrollBarColor != value)
                {
                    scrollBarColor = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("ScrollBarColor"));
                }
            }
        }
        protected virtual bool ShouldSerializeScrollBarColor()
        {
            return (!defaultScrollbarColor.Equals(ScrollBarColor));
        }

        /// <summary>
        /// The getter scales the stored ratio by DpiUtils.ScaleFactor.Width and truncates, while
        /// the setter stores and compares the raw number: setting 2 with a scale of 1.5 reads back
        /// as 3.
        /// </summary>
        public int Radius
        {
            get
            {
                return (int)(radiusRatio * DpiUtils.ScaleFactor.Width);
            }
            set
            {
                if (radiusRatio != value)
                {
                    radiusRatio = value;
                    OnPropertyChanged(this, new PropertyChangedEventArgs("Radius"));
                }
            }
        }
        int radiusRatio = 2;
        Color scrollBarColor = defaultScrollbarColor;
    }
}
