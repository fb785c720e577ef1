namespace EvreRex {
	/// <summary>
	/// A selection about to move from one index to another; a handler can set Cancel to keep it.
	/// </summary>
	public class IndexEventArgs : System.EventArgs {
		private int m_OldIndex;
		private int m_NewIndex;

		public bool Cancel = false;

		public IndexEventArgs(int anOldIndex, int aNewIndex) {
			m_OldIndex = anOldIndex;
			m_NewIndex = aNewIndex;
		}

		public int OldIndex {
			get { return m_OldIndex; }
		}

		public int NewIndex {
			get { return m_NewIndex; }
		}
	}
}
