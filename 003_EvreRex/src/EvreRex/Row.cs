/*
 * Holds one row's items keyed by name, its normal and selected style indices, its row index and a
 * build flag that starts true. The parameterless constructor copies the static defaults 0 and 1
 * when it runs, so changing those statics affects only rows created afterwards.
 */
namespace EvreRex {
    using System.Collections.Generic;

    public class Row  {

        // Methods
        public Row() {
            this.NormalRowStyle = EvreRex.Row.DefaultNormalRowStyle;
            this.SelectedRowStyle = EvreRex.Row.DefaultSelectedRowStyle;
        }

        public Row(int aNormalRowStyle, int aSelectedRowStyle) {
            this.NormalRowStyle = aNormalRowStyle;
            this.SelectedRowStyle = aSelectedRowStyle;
        }

        // Properties
        public int RowIndex {
            get {
                return this.rowIndex;
            }
            set {
                this.rowIndex = value;
            }
        }

        /// <summary>
        /// The list sets the row index when it adds or builds the row.
        /// </summary>
        internal void SetRowIndex(int aRowIndex) {
            this.rowIndex = aRowIndex;
        }

        // Fields
        public static int DefaultNormalRowStyle = 0;
        public static int DefaultSelectedRowStyle = 1;
        private int rowIndex;
        public bool IsSelectable = true;
        /// <summary>
        /// Keys use the Dictionary default comparison, which is ordinal and case-sensitive, and Add
        /// throws on a duplicate name.
        /// </summary>
        public Dictionary<string, RowItem> Items = new Dictionary<string, RowItem>();
        public int NormalRowStyle;
        internal bool needsBuild = true;
        public int SelectedRowStyle;
    }
}
