/*
 * A component that owns a TImageCollection and re-raises that collection's PropertyChanged
 * notifications as its own. The constructor subscribes to the first collection. The Images setter
 * moves the subscription from the old collection to the new one, so only the current collection is
 * heard.
 */
#region Using directives

using System.ComponentModel;
using System.Runtime.CompilerServices;

#endregion

namespace EvreRex {
	/// <summary>
	/// TImageList a bundle of imagess
	/// </summary>
	public class TImageList : Component, INotifyPropertyChanged {
		#region Fields

		private PropertyChangedEventHandler m_PropertyChanged;

		private TImageCollection m_Images;

		#endregion

		#region Constructor

		public TImageList() {
			m_Images = new TImageCollection();
			m_Images.PropertyChanged += new PropertyChangedEventHandler(this.OnImagenPropertyChangedEventHandler);
		}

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

		#region Inform Observers

		/// <summary>
		/// Passes the original sender on, so listeners see the collection or the TImage that
		/// changed rather than this list.
		/// </summary>
		private void OnImagenPropertyChangedEventHandler(object sender, PropertyChangedEventArgs e) {
			if (m_PropertyChanged != null) {
				m_PropertyChanged(sender, e);
			}
		}

		#endregion

		#region Properties

		public TImageCollection Images {
			get { return m_Images; }
			set {
				if (m_Images != null) {
					// A freshly built delegate still unsubscribes, since removal matches on target
					// and method.
					m_Images.PropertyChanged -= new PropertyChangedEventHandler(this.OnImagenPropertyChangedEventHandler);
				}
				m_Images = value;
				m_Images.PropertyChanged += new PropertyChangedEventHandler(this.OnImagenPropertyChangedEventHandler);
			}
		}

		#endregion
	}
}
