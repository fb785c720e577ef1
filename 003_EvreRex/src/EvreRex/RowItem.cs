/*
 * Base type for the cells of a row. It records its RowItemType and ItemStyle through internal
 * setters and raises PropertyChanged for subclasses through OnPropertyChanged. Its TryClick,
 * TryEdit and TryToggle hooks return false here, so a subclass overrides only the actions it
 * handles and returns true for them.
 */
namespace EvreRex {
    using System;
    using System.ComponentModel;

    public class RowItem : INotifyPropertyChanged,IDisposable {
        // Events
        public event PropertyChangedEventHandler PropertyChanged;

        // Methods
        public RowItem() {
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // With no subscribers, nothing is raised.
            if (this.PropertyChanged != null) {
                this.PropertyChanged(sender, e);
            }
        }

        // Properties
        public RowItemType DataType {
            get {
                return this.dataType;
            }
        }

        internal void SetDataType(RowItemType aDataType) {
            this.dataType = aDataType;
        }

        internal ItemStyle GetStyle() {
            return this.style;
        }

        internal void SetStyle(ItemStyle aStyle) {
            this.style = aStyle;
        }

        public virtual void Dispose() {
        }

        internal virtual bool TryClick() {
            return false;
        }

        internal virtual bool TryEdit() {
            return false;
        }

        internal virtual bool TryToggle() {
            return false;
        }

        private RowItemType dataType;
        private ItemStyle style;
        public object Tag;
    }
}
