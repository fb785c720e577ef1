#region Using directives

using System.Runtime.CompilerServices;

#endregion

namespace EvreRex {
	/// <summary>
	/// rowstyles define the appearance of each rows
	/// </summary>
	public class RowStyle {
		#region Fields

		/// <summary>
		/// Height in design units; the RowHeight getter scales it by
		/// RowListControl.unitSize.Height, so 32 at a unit height of 1.5 gives 48.
		/// </summary>
		private int m_RowHeight = 32;
		private int m_RowWidth = 150;
		private ItemChangedHandler m_RowStyleChanged;

		// An Element containing a list of stated styles for this RowStyle
		private ItemStyles m_ItemStyles;

		private string m_Name = null;

		private TouchList m_parent;
		private bool m_ShowCursorInDesigner = false;

		#endregion

		#region Constructor

		public RowStyle() {
			m_ItemStyles = new ItemStyles(this);
			// Any change in the item styles is forwarded as a change of this row style.
			m_ItemStyles.AddInternalItemStylesChanged(delegate(object sender, ItemChangedEventArgs e) { RaiseChanged(e); });
		}

		#endregion

		#region Internal RowStyleChanged add or remove  / Notify Observers Logic

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void AddChangedHandler(ItemChangedHandler e) {
			m_RowStyleChanged += e;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void RemoveChangedHandler(ItemChangedHandler e) {
			m_RowStyleChanged -= e;
		}

		internal void RaiseChanged(ItemChangedEventArgs e) {
			if (m_RowStyleChanged != null) {
				m_RowStyleChanged(this, e);
			}
		}

		internal void RaiseContentChanged() {
			ItemChangedEventArgs e = new ItemChangedEventArgs(ItemChangeType.ContentChanged);
			if (m_RowStyleChanged != null) {
				m_RowStyleChanged(this, e);
			}
		}

		#endregion

		#region Internal parent

		internal void SetParent(TouchList aParent) {
			m_parent = aParent;
		}

		internal void ClearParent() {
			m_parent = null;
		}

		#endregion

		#region Properties

		public string Name {
			get { return m_Name; }
			set { m_Name = value; }
		}

		protected virtual bool ShouldSerializeName() {
			bool retValue = false;
			if (m_Name != null && m_Name.Length > 0) {
				retValue = true;
			}
			return retValue;
		}

		public int RowHeight {
			get { return (int)(m_RowHeight * RowListControl.unitSize.Height); }
			set {
				// Stores the value unscaled, so reading RowHeight back returns the value times the
				// unit height.
				m_RowHeight = value;
				RaiseContentChanged();
			}
		}

		/// <summary>
		/// The width the list last gave its rows (UpdateLayout); item rectangles are measured in it.
		/// </summary>
		internal int GetRowWidth() {
			return m_RowWidth;
		}

		internal void SetRowWidth(int value) {
			m_RowWidth = value;
		}

		public ItemStyles ItemStyles {
			get { return (m_ItemStyles); }
			set {
				// Changes in the new ItemStyles are forwarded as in the constructor; the handler
				// attached to the old instance stays on it.
				m_ItemStyles = value;
				m_ItemStyles.AddInternalItemStylesChanged(delegate(object sender, ItemChangedEventArgs e) { RaiseChanged(e); });
				RaiseContentChanged();
			}
		}

		public bool ShowCursorInDesigner {
			get { return (m_ShowCursorInDesigner); }
			set {
				m_ShowCursorInDesigner = value;
				RaiseContentChanged();
			}
		}

		#endregion
	}
}
