#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

#endregion

namespace EvreRex {
	/// <summary>
	/// TImageCollection list representation for use in ImageList
	/// </summary>
	public class TImageCollection : CollectionBase, INotifyPropertyChanged {
		#region Fields

		private PropertyChangedEventHandler m_PropertyChanged;

		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { m_PropertyChanged += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { m_PropertyChanged -= value; }
		}

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
			if (m_PropertyChanged != null) {
				m_PropertyChanged(this, e);
			}
		}

		#endregion

		#region CollectionBase Methods

		public int Add(TImage value) {
			return this.List.Add(value);
		}

		public int IndexOf(TImage value) {
			return this.List.IndexOf(value);
		}

		public void Insert(int index, TImage value) {
			this.List.Insert(index, value);
		}

		public bool Contains(TImage value) {
			// If value is not of type TImage, this will return false.
			return this.List.Contains(value);
		}

		public TImage this[int index] {
			get {
				if (index >= 0 && index < List.Count) {
					return (TImage)List[index];
				}
				// Unlike the row indexers, an out-of-range index throws here instead of returning
				// null.
				throw new ArgumentOutOfRangeException();
			}
			set {
				if (index >= 0 && index < List.Count) {
					List[index] = value;
					return;
				}
				throw new ArgumentOutOfRangeException();
			}
		}


		/// <summary>
		/// Performs additional custom processes when clearing the  contents of the <see cref="T:System.Collections.CollectionBase" />
		/// instance. This member overrides <see cref="M:System.Collections.CollectionBase.OnClear" />.
		/// </summary>
		protected override void OnClear() {
			foreach (object o in List) {
				TImage obj = o as TImage;
				if (obj != null) {
					obj.PropertyChanged -= new PropertyChangedEventHandler(this.OnImagenPropertyChangedEventHandler);
					// Images are disposed on clear only on Windows CE, but OnRemoveComplete
					// disposes them on every platform.
					if (Environment.OSVersion.Platform == PlatformID.WinCE) {
						if (obj != null) {
							obj.Dispose();
						}
					}
				}
			}

			base.OnClear();

			// inform listeners
			{
				PropertyChangedEventArgs e = new PropertyChangedEventArgs("image.oncleared");
				// The collection itself is the sender for clear, insert and remove notices;
				// changes from a single image keep that image as sender.
				OnImagenPropertyChangedEventHandler(this, e);
			}
		}

		/// <summary>
		/// Performs additional custom processes after inserting a new element into the  <see cref="T:System.Collections.CollectionBase" /> instance. This member overrides <see cref="M:System.Collections.CollectionBase.OnInsertComplete" />.
		/// </summary>
		/// <param name="index">The zero-based index at which to insert value.</param>
		/// <param name="value">The new value of the element at index. </param>
		protected override void OnInsertComplete(int index, object value) {
			TImage obj = value as TImage;
			if (obj != null) {
				// Removed and cleared images are unsubscribed, so events stop when an image leaves
				// the list.
				obj.PropertyChanged += new PropertyChangedEventHandler(this.OnImagenPropertyChangedEventHandler);
				PropertyChangedEventArgs e = new PropertyChangedEventArgs("image.oninserted");
				OnImagenPropertyChangedEventHandler(this, e);
			}
			base.OnInsertComplete(index, value);
		}


		/// <summary>
		/// Performs additional custom processes after removing an element from the  <see cref="T:System.Collections.CollectionBase" /> instance. This member overrides <see cref="M:System.Collections.CollectionBase.OnRemoveComplete" />.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="value" /> can be found.</param>
		/// <param name="value">The value of the element to remove from <paramref name="index" />.</param>
		protected override void OnRemoveComplete(int index, object value) {
			TImage obj = value as TImage;
			if (obj != null) {
				obj.PropertyChanged -= new PropertyChangedEventHandler(this.OnImagenPropertyChangedEventHandler);
				if (obj != null) {
					// The collection owns its images: removing one disposes it, so the caller must
					// not use it afterwards.
					obj.Dispose();
				}
				PropertyChangedEventArgs e = new PropertyChangedEventArgs("image.onremoved");
				OnImagenPropertyChangedEventHandler(this, e);
			}
			base.OnRemoveComplete(index, value);
		}

		/// <summary>
		/// An image replaced through the indexer is unhooked and disposed as on remove, and the new
		/// one hooked as on insert; putting an image back in its own place changes nothing.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue) {
			if (oldValue != newValue) {
				OnRemoveComplete(index, oldValue);
				OnInsertComplete(index, newValue);
			}
			base.OnSetComplete(index, oldValue, newValue);
		}


		#endregion

		#region Inform Observers

		private void OnImagenPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e) {
			if (m_PropertyChanged != null) {
				m_PropertyChanged(sender, e);
			}
		}

		#endregion
	}
}
