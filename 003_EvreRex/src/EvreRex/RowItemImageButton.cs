/*
 * Row item for an image button that tracks whether it is held: touch down sets Pressed, touch up
 * clears it, and ItemStyleImageButton.Draw reads it to choose the image.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace EvreRex
{
    public class RowItemImageButton : RowItem
    {
        public RowItemImageButton()
        {
            this.AssignType(RowItemType.RowItemImageButton);
        }

        bool pressed;
        public bool Pressed
        {
            get
            {
                return pressed;
            }
            set
            {
                pressed = value;
                OnPropertyChanged(this, new PropertyChangedEventArgs("Pressed"));
            }
        }

        /// <summary>
        /// Both touch handlers return true and raise Pressed's change notification even when the
        /// state is unchanged.
        /// </summary>
        internal override bool OnTouch_Down()
        {
            this.Pressed = true;
            return true;
        }

        internal override bool OnTouch_Up()
        {
            this.Pressed = false;
            return true;
        }
    }
}
