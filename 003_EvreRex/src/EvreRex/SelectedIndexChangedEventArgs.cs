namespace EvreRex {
	/// <summary> is to show the SelectionType which was done</summary>
	public class SelectedIndexChangedEventArgs : System.EventArgs {
		/// <summary>
		/// Unknown is only a default; the constructor always overwrites it.
		/// </summary>
		private SelectionType m_Selection = SelectionType.Unknown;

		public SelectedIndexChangedEventArgs(SelectionType aSelection) {
			m_Selection = aSelection;
		}


		public SelectionType Selection {
			get { return m_Selection; }
		}
	}
}
