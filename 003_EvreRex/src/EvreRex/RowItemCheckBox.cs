/*
 * A checkbox cell whose Checked setter raises PropertyChanged on every assignment; toggling flips
 * Checked and reports that the action was handled.
 */
namespace EvreRex {
    using System.ComponentModel;

    public class RowItemCheckBox : RowItem {
        // Methods
        public RowItemCheckBox() {
            this.SetDataType(EvreRex.RowItemType.RowItemCheckBox);
        }

        public RowItemCheckBox(bool aChecked)
            : this() {
            // Sets the field directly, so construction raises no PropertyChanged.
            this.isChecked = aChecked;
        }

        // Properties
        public bool Checked {
            get {
                return this.isChecked;
            }
            set {
                this.isChecked = value;
                this.OnPropertyChanged(this, new PropertyChangedEventArgs(Strings.dy(-1156664363)));
            }
        }

        internal override bool TryToggle() {
            this.Checked = !this.Checked;
            return true;
        }

        // Fields
        private bool isChecked;
    }
}
