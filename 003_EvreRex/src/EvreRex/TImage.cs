#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ImageHandle = SkinImage;

#endregion

namespace EvreRex {
	/// <summary>
	/// usually not directly used, but as a col of Row in RowStyle
	/// </summary>
	public class TImage : INotifyPropertyChanged, IDisposable {
		#region Fields

		private PropertyChangedEventHandler m_PropertyChanged;

		private ImageHandle m_Data = null;
		private string m_Filename = null;
		private string m_Resx = null;
		private Bitmap m_Bitmap = null;
		private string m_name;

		private bool m_UseColorKey = false;

		#endregion

		#region Properties

		public bool UseColorKey {
			get { return m_UseColorKey; }
			set {
				if (m_UseColorKey != value) {
					m_UseColorKey = value;
					OnPropertyChanged(new PropertyChangedEventArgs("image.usecolorkey"));
				}
			}
		}

		protected virtual bool ShouldSerializeUseColorKey() {
			return m_UseColorKey;
		}

		internal virtual ImageHandle GetImageData() {
			return m_Data;
		}

		internal virtual void SetImageData(ImageHandle data) {
			m_Data = data;
		}

		public virtual string ImageFromFile {
			get { return m_Filename; }
			set {
				m_Filename = value;
				// In design mode only the name is stored and no file is loaded. The path is
				// resolved next to the executing assembly's CodeBase.
				if (m_Filename != null && !IsDesignMode) {
					// Path to Assembly file
					string path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
					// full path to File
					string fileName = Path.Combine(path, value);
					// The previous handle is disposed once the new one has loaded.
					ImageHandle oldData = m_Data;
					SetImageData(ImageHandle.FromFile(fileName));
					if (oldData != null) {
						oldData.Dispose();
					}
				}
			}
		}

		protected virtual bool ShouldSerializeImageFromFile() {
			return ((m_Filename != null) && (!string.Empty.Equals(m_Filename)));
		}

		public virtual string ImageFromResx {
			get { return m_Resx; }
			set {
				m_Resx = value;
				if (!IsDesignMode && value != null) {
					try {
						// This resolves the assembly that called this setter, which may not be the
						// one holding the resource.
						Assembly anAssembly = Assembly.GetCallingAssembly();
						ImageHandle oldData = m_Data;
						SetImageData(SkinImage.FromResource(anAssembly, m_Resx));
						if (oldData != null) {
							oldData.Dispose();
						}
					} catch (Exception) {
						// Load failures are shown to the user and swallowed, so m_Data keeps its
						// previous value.
						MessageBox.Show("Can not Load Image", "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}
			}
		}

		protected virtual bool ShouldSerializeImageFromResx() {
			return ((m_Resx != null) && (!string.Empty.Equals(m_Resx)));
		}

		public virtual Bitmap ImageInDesigner {
			get { return m_Bitmap; }
			set {
				// The previous bitmap is disposed, so this object owns any bitmap assigned here.
				if (m_Bitmap != null) {
					m_Bitmap.Dispose();
					m_Bitmap = null;
				}
				m_Bitmap = value;
			}
		}

		protected virtual bool ShouldSerializeImageInDesigner() {
			return (m_Bitmap != null);
		}

		public string Name {
			get { return m_name; }
			set { m_name = value; }
		}

		protected virtual bool ShouldSerializeName() {
			bool retValue = false;
			if (m_name != null && !string.Empty.Equals(m_name)) {
				retValue = true;
			}
			return retValue;
		}

		#endregion

		#region Methods

		public void Dispose() {
			if (m_Data != null) {
				m_Data.Dispose();
				m_Data = null;
			}

			if (m_Bitmap != null) {
				m_Bitmap.Dispose();
				m_Bitmap = null;
			}
		}

		protected bool IsDesignMode {
			// Design mode is taken to be the Windows desktop (the designer).
			get { return (Environment.OSVersion.Platform == PlatformID.Win32NT); }
		}

		#endregion

		#region Public methods

		/// <summary>
		///procedure to use when loading a file directly 
		/// also used internal 
		/// </summary>
		/// <param name="anAssembly">the assembly holding the resource</param>
		/// <param name="aResourceName">the aResourceName</param>		
		public void LoadImageFromAssembly(Assembly anAssembly, string aResourceName) {
			// Silently ignores a missing assembly or an empty resource name.
			if (anAssembly == null ||
				aResourceName == null ||
				aResourceName.Length == 0) {
				return;
			}
			// The old data is disposed before loading. If the load then fails, m_Data stays null.
			if (m_Data != null) {
				m_Data.Dispose();
				m_Data = null;
			}

			if (!IsDesignMode) {
				try {
					SetImageData(SkinImage.FromResource(anAssembly, aResourceName));
				} catch (Exception) {
					MessageBox.Show("Can not Load Image", "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		/// <summary>
		/// procedure to load image from a stream
		/// </summary>
		/// <param name="aStream">a MemoryStream</param>		
		private void LoadImageFromStream(MemoryStream aStream) {
			if (aStream == null) {
				return;
			}
			//  for safety we are going to release what ever we have
			if (m_Data != null) {
				m_Data.Dispose();
				m_Data = null;
			}

			if (!IsDesignMode) {
				try {
					SetImageData(ImageHandle.LoadImageFromStream(aStream));
				} catch (Exception e) {
					MessageBox.Show("Can not Load Image \n" + e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		/// <summary>
		///  procedure to load the image from a byte array.
		/// </summary>		
		/// <param name="aData">the  data array</param>		
		public void LoadImageFromArray(byte[] aData) {
			if (aData == null) {
				return;
			}

			//  for safety we are going to release what ever we have
			if (m_Data != null) {
				m_Data.Dispose();
				m_Data = null;
			}

			if (!IsDesignMode) {
				try {
					SetImageData(ImageHandle.LoadImageFromArray(aData));
				} catch (Exception e) {
					MessageBox.Show("Can not Load Image \n" + e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}

		#endregion

		#region INotifyPropertyChanged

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
	}
}
