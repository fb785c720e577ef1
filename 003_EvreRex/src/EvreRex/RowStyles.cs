#region Using directives

using System;
using System.Collections;
using System.Runtime.CompilerServices;

#endregion

namespace EvreRex {
	/// <summary>
	/// represents a list of RowStyles
	/// </summary>
	public class RowStyles : CollectionBase {
		#region Fields

		private TouchList m_parent;
		private ItemChangedHandler m_RowStylesChanged;

		#endregion

		#region Constructor

		public RowStyles(TouchList aParent) {
			m_parent = aParent;
		}

		public RowStyles(TouchList aParent, int capacity) : base(capacity) {
			m_parent = aParent;
		}

		#endregion

		#region Private helpers

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void AddChangedHandler(ItemChangedHandler e) {
			m_RowStylesChanged += e;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void RemoveChangedHandler(ItemChangedHandler e) {
			m_RowStylesChanged -= e;
		}

		internal void RaiseChanged(ItemChangedEventArgs e) {
			if (m_RowStylesChanged != null) {
				m_RowStylesChanged(this, e);
			}
		}

		/// <summary> parent </summary>
		internal void SetParent(TouchList aParent) {
			m_parent = aParent;
		}

		internal void ClearParent() {
			m_parent = null;
		}

		#endregion

		#region Indexers

		public RowStyle this[int index] {
			get {
				if (index >= 0 && index < List.Count) {
					return (RowStyle)List[index];
				}
				return null;
			}
			set { List[index] = value; }
		}

		#endregion

		#region Parent

		public TouchList Parent {
			get { return (m_parent); }
		}

		#endregion

		#region CollectionBase Methods

		public int Add(RowStyle anItem) {
			return (List.Add(anItem));
		}

		public virtual bool Contains(RowStyle anItem) {
			return (List.Contains(anItem));
		}

		public virtual int IndexOf(RowStyle anItem) {
			return (List.IndexOf(anItem));
		}

		public virtual void Insert(int index, RowStyle anItem) {
			List.Insert(index, anItem);
		}

		public virtual void Remove(RowStyle anItem) {
			List.Remove(anItem);
		}

		/// <summary>
		/// Performs additional custom processes when clearing the
		/// contents of the <see cref="T:System.Collections.CollectionBase" />
		/// instance. This member overrides <see cref="M:System.Collections.CollectionBase.OnClear" />.
		/// </summary>
		protected override void OnClear() {
			// Unhooks each style and clears its parent before the base clear empties the list.
			foreach (RowStyle rowStyle in List) {
				if (rowStyle != null) {
					rowStyle.RemoveChangedHandler(this.rowStylesChanged);
					rowStyle.ClearParent();
				}
			}
			base.OnClear();

			// inform listeners
			ItemChangedEventArgs e = new ItemChangedEventArgs(ItemChangeType.AllRowItemsRemoved);
			// Listeners get a single AllRowItemsRemoved event after the clear, not one event per
			// style.
			rowStylesChanged(this, e);
		}

		/// <summary>
		/// Performs additional custom processes after inserting a new element into the
		/// <see cref="T:System.Collections.CollectionBase" />
		/// instance. This member overrides <see cref="M:System.Collections.CollectionBase.OnInsertComplete" />.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert value.</param>
		/// <param name="value">The new value of the element at index.</param>
		protected override void OnInsertComplete(int index, object value) {
			RowStyle aRowStyle = value as RowStyle;
			if (aRowStyle != null) {
				// Subscribing the collection lets each style's own changes reach the collection's
				// listeners.
				aRowStyle.AddChangedHandler(this.rowStylesChanged);
				// The parent is set before listeners are told of the insert, so handlers see a
				// parented style.
				aRowStyle.SetParent(m_parent);
				ItemChangedEventArgs e = new ItemChangedEventArgs(ItemChangeType.RowItemInserted);
				rowStylesChanged(this, e);
			}
			base.OnInsertComplete(index, value);
		}

		/// <summary>
		/// Performs additional custom processes after removing an element from the
		/// <see cref="T:System.Collections.CollectionBase" />
		/// instance. This member overrides <see cref="M:System.Collections.CollectionBase.OnRemoveComplete" />.
		/// </summary>
		/// <param name="index">The zero-based index at which value can be found.</param>
		/// <param name="value">The value of the element to remove from index.</param>
		protected override void OnRemoveComplete(int index, object value) {
			RowStyle aRowStyle = value as RowStyle;
			if (aRowStyle != null) {
				// Unsubscribing here stops a removed style from still raising events through this
				// collection.
				aRowStyle.RemoveChangedHandler(this.rowStylesChanged);
				aRowStyle.ClearParent();
				ItemChangedEventArgs e = new ItemChangedEventArgs(ItemChangeType.OneRowItemRemoved);
				rowStylesChanged(this, e);
			}
			base.OnRemoveComplete(index, value);
		}

		/// <summary>
		/// A style replaced through the indexer is unhooked as on remove, and the new one hooked
		/// as on insert.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue) {
			OnRemoveComplete(index, oldValue);
			OnInsertComplete(index, newValue);
			base.OnSetComplete(index, oldValue, newValue);
		}

		#endregion

		#region Internal RowStylesChanged / Notify Observers Logic

		/// <summary>
		/// Keeps the original sender, so listeners can tell whether the collection or one style
		/// changed.
		/// </summary>
		private void rowStylesChanged(object sender, ItemChangedEventArgs e) {
			if (m_RowStylesChanged != null) {
				m_RowStylesChanged(sender, e);
			}
		}

		#endregion
	}
}
