/*
 * A text cell whose Text setter stores a new value without raising PropertyChanged, unlike the
 * checkbox and image items. ShouldSerializeText always returns true, so the text is serialized
 * even at its default.
 */
namespace EvreRex {
    public class RowItemText : RowItem {
        // Methods
        public RowItemText() {
            this.SetDataType(EvreRex.RowItemType.RowItemText);
        }

        public RowItemText(string aText)
            : this() {
            this.text = aText;
        }

        // Properties
        public string Text {
            get {
                return this.text;
            }
            set {
                // The comparison only skips a redundant store; no notification follows either way.
                if (this.text != value) {
                    this.text = value;
                }
            }
        }

        protected virtual bool ShouldSerializeText() {
            return true;
        }

        private string GetHighlightSubText() {
            return this.highlightSubText;
        }

        private void SetHighlightSubText(string aText) {
            if (this.highlightSubText != aText) {
                this.highlightSubText = aText;
            }
        }

        protected virtual bool ShouldSerializeHighlightSubText() {
            return ((this.highlightSubText != null) && (this.highlightSubText.Length > 0));
        }

        // Fields
        private string text = Strings.dy(-1156664982);
        private string highlightSubText = string.Empty;
	}
}
