/*
 * Label row item whose only work is setting its row-item type.
 */
namespace EvreRex
{
    public class RowItemLabel : RowItem
    {
        public RowItemLabel()
        {
            this.AssignType(RowItemType.RowItemLabel);
        }
    }
}
