/*
 * A row item of the rectangle type that carries no data of its own.
 */
namespace EvreRex {
    public class RowItemRectangle : RowItem {
        // Methods
        public RowItemRectangle() {
            this.SetDataType(EvreRex.RowItemType.RowItemRectangle);
        }
    }

}
