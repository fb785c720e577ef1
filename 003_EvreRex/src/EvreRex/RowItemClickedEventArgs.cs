/*
 * Carries the clicked item's name and its row index, both fixed at construction.
 */
namespace EvreRex {
    using System;

    public class RowItemClickedEventArgs : EventArgs {
        // Methods
        public RowItemClickedEventArgs(string aName, int aRowIndex) {
            // Both initial values are overwritten by the constructor arguments, so a null aName
            // stays null and RowIndex is always the value passed in.
            this.name = string.Empty;
            this.name = aName;
            this.rowIndex = aRowIndex;
        }

        // Properties
        public string Name {
            get {
                return this.name;
            }
        }

        public int RowIndex {
            get {
                return this.rowIndex;
            }
        }

        // Fields
        private string name;
        private int rowIndex = -1;
    }

}
