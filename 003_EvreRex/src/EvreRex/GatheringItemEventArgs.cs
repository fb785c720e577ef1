namespace EvreRex {
	/// <summary>
	/// Asks the list's owner for the item that one item style shows in one row; the handler sets
	/// Item.
	/// </summary>
	public class GatheringItemEventArgs : System.EventArgs {
		private int m_RowIndex;
		private ItemStyle m_RowItemStyle;
		private bool m_IsSelectedRow;
		private RowItem m_Item;

		public GatheringItemEventArgs(int aRowIndex, ItemStyle aRowItemStyle, bool anIsSelectedRow) {
			m_RowIndex = aRowIndex;
			m_RowItemStyle = aRowItemStyle;
			m_IsSelectedRow = anIsSelectedRow;
		}

		public int RowIndex {
			get { return m_RowIndex; }
		}

		public ItemStyle RowItemStyle {
			get { return m_RowItemStyle; }
		}

		public bool IsSelectedRow {
			get { return m_IsSelectedRow; }
		}

		public RowItem Item {
			get { return m_Item; }
			set { m_Item = value; }
		}
	}
}
