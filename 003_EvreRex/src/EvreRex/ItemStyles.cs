#region Using directives

using System;
using System.Collections;
using System.Runtime.CompilerServices;

#endregion

namespace EvreRex {
	/// <summary>
	/// The item styles of one row style, drawn in order.
	/// </summary>
	public class ItemStyles : CollectionBase {
		#region Fields

		private RowStyle m_parent;
		private ItemChangedHandler m_ItemStylesChanged;

		#endregion

		#region Constructor

		public ItemStyles(RowStyle aParent) {
			m_parent = aParent;
		}

		#endregion

		#region Internal ItemStylesChanged / Notify Observers Logic

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void AddInternalItemStylesChanged(ItemChangedHandler e) {
			m_ItemStylesChanged += e;
		}

		internal void RaiseChanged(ItemChangedEventArgs e) {
			if (m_ItemStylesChanged != null) {
				m_ItemStylesChanged(this, e);
			}
		}

		internal RowStyle GetParent() {
			return m_parent;
		}

		#endregion

		#region Indexers

		public ItemStyle this[int index] {
			get { return (ItemStyle)List[index]; }
		}

		#endregion

		#region CollectionBase Methods

		public int Add(ItemStyle anItem) {
			return List.Add(anItem);
		}

		/// <summary>
		/// An added style learns its row style, which its rectangle is measured in, and the list is
		/// told of the insert.
		/// </summary>
		protected override void OnInsertComplete(int index, object value) {
			ItemStyle anItemStyle = value as ItemStyle;
			if (anItemStyle != null) {
				anItemStyle.SetParent(this);
				RaiseChanged(new ItemChangedEventArgs(ItemChangeType.RowItemInserted));
			}
			base.OnInsertComplete(index, value);
		}

		#endregion
	}
}
