#region Using directives

using System;
using System.Collections;
using System.Runtime.CompilerServices;

#endregion

namespace EvreRex {
	/// <summary>
	/// rows grab items
	/// </summary>
	public class Rows : CollectionBase {
		#region Fields

		private ItemChangedHandler m_RowsChanged;
		private TouchList m_parent;

		#endregion

		#region Constructor

		public Rows(TouchList aParent) {
			m_parent = aParent;
		}

		public Rows(TouchList aParent, int capacity) : base(capacity) {
			m_parent = aParent;
		}

		#endregion

		#region Internal RowsChanged add or remove / Notify Observers Logic

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void AddChangedHandler(ItemChangedHandler e) {
			m_RowsChanged += e;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void RemoveChangedHandler(ItemChangedHandler e) {
			m_RowsChanged -= e;
		}

		private void NotifyInternalRowsChanged(ItemChangedEventArgs e) {
			if (m_RowsChanged != null) {
				m_RowsChanged(this, e);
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

		#region Indexers

		/// <summary>
		/// An out-of-range index returns null instead of throwing; the setter still throws.
		/// </summary>
		public Row this[int index] {
			get {
				if (index >= 0 && index < List.Count) {
					return (Row)List[index];
				}
				return null;
			}
			set { List[index] = value; }
		}

		#endregion

		#region Parent

		public TouchList Parent {
			get { return m_parent; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Appends the row at index Count. The container count is raised to Count when the rows
		/// outgrow it, so setting AllRowsCount to N and adding N rows gives rows 0 to N-1 and a
		/// count of N.
		/// </summary>
		public int Add(Row anItem) {
            // Rows added through the public Add and Insert are marked built; AppendRow
            // leaves needsBuild as it is.
            anItem.needsBuild = false;
			int index = List.Add(anItem);
			anItem.SetRowIndex(index);
			if (Count > m_parent.rowContainer.rowCount) {
				m_parent.rowContainer.rowCount = Count;
			}

			return index;
		}

		/// <summary>
		/// Appends without touching the container's row count, unlike Add.
		/// </summary>
		internal int AppendRow(Row anItem) {
			int index = List.Add(anItem);
			anItem.SetRowIndex(index);
			return index;
		}

		public virtual bool Contains(Row anItem) {
			return List.Contains(anItem);
		}

		public virtual int IndexOf(Row anItem) {
			return List.IndexOf(anItem);
		}

		public virtual void Insert(int index, Row anItem) {
			// An index more than one past the container's row count is ignored without error.
			if (index > m_parent.rowContainer.rowCount + 1) return;
			// Gaps up to the index are filled with empty rows so List.Insert does not throw for an
			// index beyond Count.
			if (index > Count) {
				for (int i = Count; i < index; i++) {
					Row emptyRow = new Row();
					emptyRow.SetRowIndex(i);
					List.Add(emptyRow);
				}
			}

			// The container count grows by one here, while OnRemoveComplete lowers it, so the two
			// stay in step only for rows added this way.
			m_parent.rowContainer.rowCount++;
            anItem.needsBuild = false;
			// The inserted row and the rows after it, which move up one, are given their new row
			// index.
			anItem.SetRowIndex(index);
			List.Insert(index, anItem);
			for (int i = index + 1; i < Count; i++) {
				this[i].SetRowIndex(i);
			}
		}


		public virtual void Remove(Row anItem) {
			List.Remove(anItem);
		}


		#endregion

		#region implemented abstract members of CollectionBase

		/// <summary>
		/// Performs additional custom processes when clearing the  contents of the <see cref="T:System.Collections.CollectionBase" />
		/// instance. This member overrides <see cref="M:System.Collections.CollectionBase.OnClear" />.
		/// </summary>
		protected override void OnClear() {
			// Runs before base.OnClear, while List still holds the rows, so their handlers can be
			// detached.
			foreach (Row aRow in List) {
				if ((aRow != null) && (Parent != null)) {
					Parent.DetachRowItemHandlers(aRow);
				}
			}

			if (m_parent != null) {
				m_parent.rowContainer.rowCount = 0;
			}

			base.OnClear();
		}

		/// <summary>
		/// Performs additional custom processes after inserting a new element into the <see cref="T:System.Collections.CollectionBase" />
		/// instance. This member overrides <see cref="M:System.Collections.CollectionBase.OnInsertComplete" />.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert value.</param>
		/// <param name="value">The new value of the element at index. </param>
		protected override void OnInsertComplete(int index, object value) {
			base.OnInsertComplete(index, value);
		}

		/// <summary>
		/// Performs additional custom processes after removing an element from the <see cref="T:System.Collections.CollectionBase" />
		/// instance. This member overrides <see cref="M:System.Collections.CollectionBase.OnRemoveComplete" />.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="value" /> can be found.</param>
		/// <param name="value">The value of the element to remove from <paramref name="index" />.</param>
		protected override void OnRemoveComplete(int index, object value) {
			Row aRow = value as Row;
			if ((aRow != null) && (Parent != null)) {
				Parent.DetachRowItemHandlers(aRow);
			}

			// The guard keeps the container count from going below zero when rows were added
			// without raising it.
			if (m_parent != null && m_parent.rowContainer.rowCount > 0) {
				m_parent.rowContainer.rowCount--;
			}
			// The rows after the removed one move down one and are given their new row index.
			for (int i = index; i < Count; i++) {
				this[i].SetRowIndex(i);
			}

			base.OnRemoveComplete(index, value);
		}

		#endregion

		#region Notify Oberservers Logic

		private void NotifyRowsChanged(object sender, ItemChangedEventArgs e) {
			if (m_RowsChanged != null) {
				m_RowsChanged(sender, e);
			}
		}

		#endregion
	}
}
