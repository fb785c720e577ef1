/*
 * Implements a radio-button control on top of TButtonBase. It tracks a checked flag, keeps sibling
 * TRadioButtons under the same parent exclusive when one is clicked, and chooses among four images
 * (checked or unchecked, focused or not) for painting. Each state can take its image from a
 * per-instance slot, from a class-wide static slot shared by every TRadioButton, or from a plain
 * Bitmap property. A per-instance slot is filled from a file next to the executing assembly or
 * from a manifest resource. A left mouse press runs UncheckOthers, and the Checked setter repaints
 * and raises CheckStateChanged only on a real change. RefreshImageAndProp and RefreshPathProp
 * override base members and pick the state's image and file name, falling back from focused to
 * unfocused and from checked to unchecked when a slot is empty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace EvreRex.TransparentControls
{
	public class TRadioButton : TButtonBase
	{
		/// <summary>
		/// Backing delegate for CheckStateChanged; it stays null until the first handler is added,
		/// so raising the event must check for null.
		/// </summary>
		private EventHandler CheckStateChanged_Event = null;
		/// <summary>
		/// Read by StaticImage_Assign each time a static Resx property is set, so the value it
		/// holds at that moment decides which assembly is searched.
		/// </summary>
		public static Assembly StaticAssemblyForResources = null;
		/// <summary>
		/// Class-wide image slots: each state has a file name, a resource name and a bs slot, and
		/// every TRadioButton instance reads the same static bs slots as a fallback.
		/// </summary>
		private static String staticImageFileChecked = null;
		private static String staticImageResxChecked = null;
		private static bs staticImageChecked = null;
		private static String staticImageFileUnchecked = null;
		private static String staticImageResxUnchecked = null;
		private static bs staticImageUnchecked = null;
		private static String staticImageFileCheckedFocused = null;
		private static String staticImageResxCheckedFocused = null;
		private static bs staticImageCheckedFocused = null;
		private static String staticImageFileUncheckedFocused = null;
		private static String staticImageResxUncheckedFocused = null;
		private static bs staticImageUncheckedFocused = null;
		
		public event EventHandler CheckStateChanged
		{
			// Synchronized makes add and remove lock on the instance, so concurrent subscribers
			// cannot lose each other's combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.CheckStateChanged_Event += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{ this.CheckStateChanged_Event -= value; }
		}

		/// <summary>
		/// Raises CheckStateChanged with empty args; called only from the Checked setter after the
		/// new state and repaint request are in place.
		/// </summary>
		private void CheckStateChanged_Event_OnRaise()
		{
			if (this.CheckStateChanged_Event != null)
			{
				this.CheckStateChanged_Event(this, EventArgs.Empty);
			}
		}
	
		/// <summary>
		/// Sets the default text, a 100 by 20 size, far horizontal text alignment and a middle-left
		/// image.
		/// </summary>
		public TRadioButton()
		{
			this.Text = ao.ox(252849028);
			this.Size = new System.Drawing.Size(100, 20);

			// Specific Defaults
			this.TextAlignHorizontal = StringAlignment.Far;
			this.ImageAlignment = Alignment.MiddleLeft;
		}

		/// <summary>
		/// Setting a static file image hands both static fields by reference to
		/// TImageButton.InitStaticFileImage, which writes the name and the checked slot used by all
		/// instances.
		/// </summary>
		public static String StaticImageFileChecked
		{
			get { return staticImageFileChecked; }
			set {
				TImageButton.InitStaticFileImage(ref staticImageChecked, ref staticImageFileChecked, value);
			}
		}	
	
	
		/// <summary>
		/// Resx counterpart of StaticImageFileChecked; both setters write the same
		/// staticImageChecked slot, so whichever is assigned last decides what instances fall back
		/// to.
		/// </summary>
		public static String StaticImageResxChecked
		{
			get { return staticImageResxChecked; }
			set {
				StaticImage_Assign(ref staticImageChecked, ref staticImageResxChecked, value);
			}
		}
		
		public static String StaticImageFileUnchecked
		{
			get { return staticImageFileUnchecked; }
			set {
				TImageButton.InitStaticFileImage(ref staticImageUnchecked, ref staticImageFileUnchecked, value);
			}
		}		
	
		public static String StaticImageResxUnchecked
		{
			get { return staticImageResxUnchecked; }
			set {
				StaticImage_Assign(ref staticImageUnchecked, ref staticImageResxUnchecked, value);
			}
		}
		
		public static String StaticImageFileCheckedFocused
		{
			get { return staticImageFileCheckedFocused; }
			set {
				TImageButton.InitStaticFileImage(ref staticImageCheckedFocused, ref staticImageFileCheckedFocused, value);
			}
		}	
	
	
		public static String StaticImageResxCheckedFocused
		{
			get { return staticImageResxCheckedFocused; }
			set {
				StaticImage_Assign(ref staticImageCheckedFocused, ref staticImageResxCheckedFocused, value);
			}
		}
		
		
		public static String StaticImageFileUncheckedFocused
		{
			get { return staticImageFileUncheckedFocused; }
			set {
				TImageButton.InitStaticFileImage(ref staticImageUncheckedFocused, ref staticImageFileUncheckedFocused, value);
			}
		}		
	
		public static String StaticImageResxUncheckedFocused
		{
			get { return staticImageResxUncheckedFocused; }
			set {
				StaticImage_Assign(ref staticImageUncheckedFocused, ref staticImageResxUncheckedFocused, value);
			}
		}
		
		/// <summary>
		/// Stores the resource name and, only on Windows CE, replaces the cached sound stream with
		/// the named manifest resource from the assembly that called this setter.
		/// </summary>
		public String SoundResx
		{
			get { return this.soundResx; }
			set {
				
				this.soundResx = value;
				if(Environment.OSVersion.Platform == PlatformID.WinCE)
				{
					if(soundStream != null)
					{
						// The previous stream is disposed before the lookup, so a name that is not
						// found leaves soundStream null and OnMouseUp plays nothing.
						soundStream.Dispose();
						soundStream = null;
					}
					soundStream = Assembly.GetCallingAssembly().GetManifestResourceStream(this.soundResx);
				}
			}
		}
		
		/// <summary>
		/// The designer writes SoundResx into generated code only when it is non-null and
		/// non-empty.
		/// </summary>
		protected virtual bool ShouldSerializeSoundResx()
		{
			return (soundResx != null && soundResx.Length > 0);
		}	
	
		/// <summary>
		/// Checked reports the current flag; setting it to the value it already has does nothing,
		/// so no repaint and no CheckStateChanged is raised for a repeat.
		/// </summary>
		public bool Checked
		{
			get{
				return this.tChecked;
			}
			set{
				// Assigning Checked directly does not touch siblings; only UncheckOthers, run from
				// a mouse press, clears the others.
				if (this.tChecked != value)
				{
					this.tChecked = value;
					// The paint flag is kept equal to the checked flag, and RefreshState runs
					// before Invalidate and before the event, so handlers see the refreshed state.
					this.tCheckedPaint = this.tChecked;
					this.RefreshState();
					this.Invalidate();
					this.CheckStateChanged_Event_OnRaise();
				}
			}
		}
	
		/// <summary>
		/// Only a checked button is written by the designer, since false is the default.
		/// </summary>
		protected virtual bool ShouldSerializeChecked()
		{
			return this.tChecked;
		}		
		
		public int VibratePeriod
		{
			get { return this.vibratePeriod; }
			set { this.vibratePeriod = value; }
		}

		/// <summary>
		/// VibratePeriod is serialized only when nonzero.
		/// </summary>
		protected virtual bool ShouldSerializeVibratePeriod()
		{
			return (this.vibratePeriod != 0);
		}
		
		
		/// <summary>
		/// File setter for the unchecked image: the name is stored first, then an empty or null
		/// value disposes and clears imageUncheckedRestored and stops there.
		/// </summary>
		public String ImageFileUnchecked
		{
			get { return this.imageFileUnchecked; }
			set
			{
				this.imageFileUnchecked = value;
				if ((value == null) || (value.Length == 0))
				{
					if (this.imageUncheckedRestored != null)
					{
						this.imageUncheckedRestored.Dispose();
						this.imageUncheckedRestored = null;
					} 
					return;
				}
				// In design mode only the name is kept; files are resolved only at run time.
				if ((this.imageFileUnchecked != null) && (IsDesignMode == false))
				{
					// The full path is the directory of the executing assembly's CodeBase joined
					// to the value by a fixed separator string, e.g. a value of x.png becomes that
					// directory, the separator, then x.png.
					String strExecPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
					String strFullPath = strExecPath + ao.ox(252847981) + value;
					// A missing file shows a warning and returns, leaving the previously loaded
					// image in place.
					if(File.Exists(strFullPath) == false) 
					{
						MessageBox.Show(ao.ox(252848746), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						return;
					} 
					// When WinCESettings.UsePngLibrary is true the setter only records the name
					// and stores nothing in the slot.
					if(WinCESettings.UsePngLibrary == false) 
					{
						try 
						{
							string aStrExtension = Path.GetExtension(strFullPath);
							// The extension is lowercased before comparison, so the check ignores
							// case; a mismatch warns and returns without changing the slot.
							if (aStrExtension.ToLower() != ao.ox(252847973))
							{
								MessageBox.Show(ao.ox(252848704), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
								return;
							}
						
							// The old slot value is captured first and disposed only after the new
							// value is stored, so if bs.uo throws, the field keeps the old one and
							// the catch shows a warning.
							bs oldImage = this.imageUncheckedRestored;
							this.imageUncheckedRestored = bs.uo(strFullPath);
							if (oldImage != null)
								oldImage.Dispose();
						}
						catch (Exception)
						{
							MessageBox.Show(ao.ox(252848892), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Designer serialization for the file name: written only when non-null and not equal to
		/// string.Empty.
		/// </summary>
		protected virtual bool ShouldSerializeImageFileUnchecked()
		{
			return ((this.imageFileUnchecked != null) && (!string.Empty.Equals(this.imageFileUnchecked)));
		}
		
		
		/// <summary>
		/// Same steps as ImageFileUnchecked, writing the unchecked-focused slot instead.
		/// </summary>
		public String ImageFileUncheckedFocused
		{
			get { return this.imageFileUncheckedFocused; }
			set
			{
				this.imageFileUncheckedFocused = value;
				if ((value == null) || (value.Length == 0))
				{
					if (this.imageUncheckedFocusedRestored != null)
					{
						this.imageUncheckedFocusedRestored.Dispose();
						this.imageUncheckedFocusedRestored = null;
					} 
					return;
				}
				if ((this.imageFileUncheckedFocused != null) && (IsDesignMode == false))
				{
					String strExecPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
					String strFullPath = strExecPath + ao.ox(252847981) + value;
					if(File.Exists(strFullPath) == false) 
					{
						MessageBox.Show(ao.ox(252848780), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						return;
					} 
					if(WinCESettings.UsePngLibrary == false) 
					{
						try 
						{
							string aStrExtension = Path.GetExtension(strFullPath);
							if (aStrExtension.ToLower() != ao.ox(252847973))
							{
								MessageBox.Show(ao.ox(252848477), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
								return;
							}
						
							bs oldImage = this.imageUncheckedFocusedRestored;
							this.imageUncheckedFocusedRestored = bs.uo(strFullPath);
							if (oldImage != null)
								oldImage.Dispose();
						}
						catch (Exception)
						{
							MessageBox.Show(ao.ox(252848384), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
					}
				}
			}
		}
		
		protected virtual bool ShouldSerializeImageFileUncheckedFocused()
		{
			return ((this.imageFileUncheckedFocused != null) && (!string.Empty.Equals(this.imageFileUncheckedFocused)));
		}	
		
		
		/// <summary>
		/// Same steps as ImageFileUnchecked for the checked slot; ImageResxChecked writes this same
		/// imageCheckedRestored slot, so the two properties overwrite each other and clearing
		/// either one disposes the shared value.
		/// </summary>
		public String ImageFileChecked
		{
			get{
				return this.imageFileChecked;
			}
			set
			{
				this.imageFileChecked = value;
				if ((value == null) || (value.Length == 0))
				{
					if (this.imageCheckedRestored != null)
					{
						this.imageCheckedRestored.Dispose();
						this.imageCheckedRestored = null;
					} 
					return;
				}
				if ((this.imageFileChecked != null) && (IsDesignMode == false))
				{
					String strExecPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
					String strFullPath = strExecPath + ao.ox(252847981) + value;
					if(File.Exists(strFullPath) == false) 
					{
						MessageBox.Show(ao.ox(252848523), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						return;
					} 
					if(WinCESettings.UsePngLibrary == false) 
					{
						try 
						{
							string aStrExtension = Path.GetExtension(strFullPath);
							if (aStrExtension.ToLower() != ao.ox(252847973))
							{
								MessageBox.Show(ao.ox(252848227), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
								return;
							}
						
							bs oldImage = this.imageCheckedRestored;
							this.imageCheckedRestored = bs.uo(strFullPath);
							if (oldImage != null)
								oldImage.Dispose();
						}
						catch (Exception)
						{
							MessageBox.Show(ao.ox(252848153), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
					}
				}
			}
		}
		
		protected virtual bool ShouldSerializeImageFileChecked()
		{
			return ((this.imageFileChecked != null) && (!string.Empty.Equals(this.imageFileChecked)));
		}
		 
		
		/// <summary>
		/// Same steps for the checked-focused slot, which ImageResxCheckedFocused also writes.
		/// </summary>
		public String ImageFileCheckedFocused
		{
			get { return this.imageFileCheckedFocused; }
			set
			{
				this.imageFileCheckedFocused = value;
				if ((value == null) || (value.Length == 0))
				{
					if (this.imageCheckedFocusedRestored != null)
					{
						this.imageCheckedFocusedRestored.Dispose();
						this.imageCheckedFocusedRestored = null;
					} 
					return;
				}
				if ((this.imageFileCheckedFocused != null) && (IsDesignMode == false))
				{
					String strExecPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
					String strFullPath = strExecPath + ao.ox(252847981) + value;
					if(File.Exists(strFullPath) == false) 
					{
						MessageBox.Show(ao.ox(252848299), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						return;
					} 
					if(WinCESettings.UsePngLibrary == false) 
					{
						try 
						{
							string aStrExtension = Path.GetExtension(strFullPath);
							if (aStrExtension.ToLower() != ao.ox(252847973))
							{
								MessageBox.Show(ao.ox(252852090), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
								return;
							}
						
							bs oldImage = this.imageCheckedFocusedRestored;
							this.imageCheckedFocusedRestored = bs.uo(strFullPath);
							if (oldImage != null)
								oldImage.Dispose();
						}
						catch (Exception)
						{
							MessageBox.Show(ao.ox(252852011), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
					}
				}
			}
		}
		
		protected virtual bool ShouldSerializeImageFileCheckedFocused()
		{
			return ((this.imageFileCheckedFocused != null) && (!string.Empty.Equals(this.imageFileCheckedFocused)));
		}
		
		
		
		/// <summary>
		/// Resource setter for the unchecked image: it shares imageUncheckedRestored with
		/// ImageFileUnchecked, and an empty or null value disposes and clears that slot.
		/// </summary>
		public String ImageResxUnchecked
		{
			get { return this.imageResxUnchecked; }
			set
			{
				this.imageResxUnchecked = value;
				if ((value == null) || (value.Length == 0))
				{
					if (this.imageUncheckedRestored != null)
					{
						this.imageUncheckedRestored.Dispose();
						this.imageUncheckedRestored = null;
					} 
					return;
				}
				if ((IsDesignMode == false) && (value != null))
				{
					try
					{
						// Path.GetExtension is applied to the resource name itself, so the same
						// lowercase extension check as the file setters applies.
						string aStrExtension = Path.GetExtension(this.imageResxUnchecked);
						if (aStrExtension.ToLower() != ao.ox(252847973))
						{
							// On a wrong extension the warning is shown but the slot keeps its
							// previous value.
							MessageBox.Show(ao.ox(252852156), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
						else
						{
							// GetCallingAssembly is the assembly whose code invoked this setter,
							// so the resource is looked up there rather than in this library.
							Assembly aAssembly = Assembly.GetCallingAssembly();
							bs oldImage = this.imageUncheckedRestored;
							this.imageUncheckedRestored = bs.up(aAssembly, this.imageResxUnchecked);
							if (oldImage != null)
								oldImage.Dispose();
						}
					}
					catch (Exception)
					{
						MessageBox.Show(ao.ox(252851816), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}
			}
		}

		protected virtual bool ShouldSerializeImageResxUnchecked()
		{
			return ((this.imageResxUnchecked != null) && (!string.Empty.Equals(this.imageResxUnchecked)));
		}		
		
		/// <summary>
		/// Fills the unchecked slot from an explicitly given assembly and resource name through
		/// TButtonBase.CreateIcon; the imageResxUnchecked name field is not changed.
		/// </summary>
		public void LoadImageResxUncheckedFromAssembly(Assembly anAssembly, String aResourceName)
		{
			string propName = ao.ox(252851734);
			
			TButtonBase.CreateIcon(ref this.imageUncheckedRestored, anAssembly, aResourceName, propName);
		}

		
		/// <summary>
		/// Same steps as ImageResxUnchecked, writing the unchecked-focused slot shared with
		/// ImageFileUncheckedFocused.
		/// </summary>
		public String ImageResxUncheckedFocused
		{
			get { return this.imageResxUncheckedFocused; }
			set
			{
				this.imageResxUncheckedFocused = value;
				if ((value == null) || (value.Length == 0))
				{
					if (this.imageUncheckedFocusedRestored != null)
					{
						this.imageUncheckedFocusedRestored.Dispose();
						this.imageUncheckedFocusedRestored = null;
					} 
					return;
				}
				if ((IsDesignMode == false) && (value != null))
				{
					try
					{
						string aStrExtension = Path.GetExtension(this.imageResxUncheckedFocused);
						if (aStrExtension.ToLower() != ao.ox(252847973))
						{
							MessageBox.Show(ao.ox(252851865), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
						else
						{
							Assembly aAssembly = Assembly.GetCallingAssembly();
							bs oldImage = this.imageUncheckedFocusedRestored;
							this.imageUncheckedFocusedRestored = bs.up(aAssembly, this.imageResxUncheckedFocused);
							if (oldImage != null)
								oldImage.Dispose();
						}
					}
					catch (Exception)
					{
						MessageBox.Show(ao.ox(252851532), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}
			}
		}

		protected virtual bool ShouldSerializeImageResxUncheckedFocused()
		{
			return ((this.imageResxUncheckedFocused != null) && (!string.Empty.Equals(this.imageResxUncheckedFocused)));
		}		
		
		public void LoadImageResxUncheckedFocusedFromAssembly(Assembly anAssembly, String aResourceName)
		{
			string propName = ao.ox(252851693);
			
			TButtonBase.CreateIcon(ref this.imageUncheckedFocusedRestored, anAssembly, aResourceName, propName);
		}
		
		
		/// <summary>
		/// Same steps for the checked slot shared with ImageFileChecked.
		/// </summary>
		public String ImageResxChecked
		{
			get{
				return this.imageResxChecked;
			}
			set
			{
				this.imageResxChecked = value;
				if ((value == null) || (value.Length == 0))
				{
					if (this.imageCheckedRestored != null)
					{
						this.imageCheckedRestored.Dispose();
						this.imageCheckedRestored = null;
					} 
					return;
				}
				if ((IsDesignMode == false) && (value != null))
				{
					try
					{
						string aStrExtension = Path.GetExtension(this.imageResxChecked);
						if (aStrExtension.ToLower() != ao.ox(252847973))
						{
							MessageBox.Show(ao.ox(252851311), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
						else
						{
							Assembly aAssembly = Assembly.GetCallingAssembly();
							bs oldImage = this.imageCheckedRestored;
							this.imageCheckedRestored = bs.up(aAssembly, this.imageResxChecked);
							if (oldImage != null)
								oldImage.Dispose();
						}
					}
					catch (Exception)
					{
						MessageBox.Show(ao.ox(252851237), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}
			}
		}

		protected virtual bool ShouldSerializeImageResxChecked()
		{
			return ((this.imageResxChecked != null) && (!string.Empty.Equals(this.imageResxChecked)));
		}			
		
		/// <summary>
		/// Explicit-assembly loader for the checked slot; the fixed property-name string is passed
		/// along to CreateIcon with the slot by reference.
		/// </summary>
		public void LoadImageResxCheckedFromAssembly(Assembly anAssembly, String aResourceName)
		{
			string propName = ao.ox(252851405);
			
			TButtonBase.CreateIcon(ref this.imageCheckedRestored, anAssembly, aResourceName, propName);
		}
		 
		
		/// <summary>
		/// Same steps for the checked-focused slot shared with ImageFileCheckedFocused.
		/// </summary>
		public String ImageResxCheckedFocused
		{
			get{
				return this.imageResxCheckedFocused;
			}
			set
			{
				this.imageResxCheckedFocused = value;
				if ((value == null) || (value.Length == 0))
				{
					if (this.imageCheckedFocusedRestored != null)
					{
						this.imageCheckedFocusedRestored.Dispose();
						this.imageCheckedFocusedRestored = null;
					} 
					return;
				}
				if ((IsDesignMode == false) && (value != null))
				{
					try
					{
						string aStrExtension = Path.GetExtension(this.imageResxCheckedFocused);
						if (aStrExtension.ToLower() != ao.ox(252847973))
						{
							MessageBox.Show(ao.ox(252851030), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
						else
						{
							Assembly aAssembly = Assembly.GetCallingAssembly();
							bs oldImage = this.imageCheckedFocusedRestored;
							this.imageCheckedFocusedRestored = bs.up(aAssembly, this.imageResxCheckedFocused);
							if (oldImage != null)
								oldImage.Dispose();
						}
					}
					catch (Exception)
					{
						MessageBox.Show(ao.ox(252850951), ao.ox(252847919), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}
			}
		}

		protected virtual bool ShouldSerializeImageResxCheckedFocused()
		{
			return ((this.imageResxCheckedFocused != null) && (!string.Empty.Equals(this.imageResxCheckedFocused)));
		}
		
		public void LoadImageResxCheckedFocusedFromAssembly(Assembly anAssembly, String aResourceName)
		{
			string propName = ao.ox(252851110);
			
			TButtonBase.CreateIcon(ref this.imageCheckedFocusedRestored, anAssembly, aResourceName, propName);
		}
		
		
		/// <summary>
		/// Plain bitmap for the unchecked state; the Refresh helpers pair it with whichever
		/// unchecked slot they choose.
		/// </summary>
		public Bitmap ImageUnchecked
		{
			get
			{
				return this.imageUnchecked;
			}
			set
			{
				this.imageUnchecked = value;
				// Repaint is requested only in design mode; at run time the setter just stores the
				// bitmap.
				if (!IsDesignMode)
					return;
				this.Invalidate();				
			} 
		}


		protected virtual bool ShouldSerializeImageUnchecked()
		{
			return (this.imageUnchecked != null);
		}		
		
	
		
		/// <summary>
		/// Checked-state bitmap, returned by the checked branches of RefreshImageAndProp alongside
		/// the chosen checked slot.
		/// </summary>
		public Bitmap ImageChecked
		{
			get{
				return this.imageChecked;
			}
			set
			{
				this.imageChecked = value;
				if (!IsDesignMode)
					return;
				this.Invalidate();				
			} 
		}

		protected virtual bool ShouldSerializeImageChecked()
		{
			return (this.imageChecked != null);
		}

		/// <summary>
		/// Non-left buttons return before the base handler, so TButtonBase sees no press for them.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			// Checking happens before Focus, so when OnGotFocus runs RefreshState the button is
			// already checked and the focused-checked image is chosen.
			this.UncheckOthers();
			this.Focus();
			
			base.OnMouseDown(e);
		}
		
		/// <summary>
		/// Moves with any button other than the left one are dropped before the base handler.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

			base.OnMouseMove (e);
		}

		/// <summary>
		/// On left release, Vibrate runs and the cached sound plays before the base handler.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;

		    Vibrate();
			if(soundStream != null)
			{
				PlaySound(soundStream);
				// The stream is rewound after playing so the next click starts the sound from the
				// beginning.
				soundStream.Position = 0;
			}
		
			base.OnMouseUp (e);
		}
		
		/// <summary>
		/// Walks every control of the parent and sets Checked true on this button and false on each
		/// other TRadioButton; non-radio controls are skipped.
		/// </summary>
		private void UncheckOthers()
		{
			
			// Without a parent nothing changes, so clicking an unparented button does not check
			// it.
			if(this.Parent == null)
				return;
							
			// Each sibling's setter raises its own CheckStateChanged only if its value actually
			// flips, e.g. with three buttons where the second was checked, clicking the third
			// raises the event on the second and third only.
			for(int i = 0; i < this.Parent.Controls.Count; ++i)
			{
				if(this.Parent.Controls[i] is TRadioButton)
				{
					TRadioButton radioButton = this.Parent.Controls[i] as TRadioButton;
					if(object.ReferenceEquals(this, radioButton))
					{
						this.Checked = true;
					}
					else
					{
						radioButton.Checked = false;
					}
				}
			}
		}

		/// <summary>
		/// Focus changes switch between focused and unfocused images, so state is refreshed and a
		/// repaint requested before the base handler runs.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			this.RefreshState();

			this.Invalidate();
						
			base.OnGotFocus(e);
		}
		
		protected override void OnLostFocus(EventArgs e)
		{
			this.RefreshState();

			this.Invalidate();
			
			base.OnLostFocus(e);
		}

		
		/// <summary>
		/// Chooses one of four fallback chains from the focus and checked flags and writes the
		/// chosen bs slot and bitmap through the ref parameters.
		/// </summary>
		internal override void RefreshImageAndProp( ref bs imageX ,ref Bitmap imageBitmap)
		{
			if (this.Focused)
			{
				if (this.tChecked)
				{
					this.RefreshImageAndProp_F_C( ref imageX ,ref imageBitmap);
				}
				else
				{
					this.RefreshImageAndProp_F_U( ref imageX ,ref imageBitmap);
				}
			}
			else
			{
				if (this.tChecked)
				{
					this.RefreshImageAndProp_NF_C( ref imageX ,ref imageBitmap);
				}
				else
				{
					this.RefreshImageAndProp_NF_U( ref imageX ,ref imageBitmap);
				}
			}
			return;			
		}
		
		
		/// <summary>
		/// Picks the file name for the current state the same way; the ref string is left unchanged
		/// when no name is found along the chain.
		/// </summary>
		internal override void RefreshPathProp(ref string imageP)
		{
			if (this.Focused)
			{
				if (this.tChecked)
				{
					this.RefreshPathProp_F_C(ref imageP);
				}
				else
				{
					this.RefreshPathProp_F_U(ref imageP);
				}
			}
			else
			{
				if (this.tChecked)
				{
					this.RefreshPathProp_NF_C(ref imageP);
				}
				else
				{
					this.RefreshPathProp_NF_U(ref imageP);
				}
			}
			return;										
		}		
		
		/// <summary>
		/// Focused-checked order: instance slot, static slot, then the unfocused checked chain; the
		/// bitmap is always imageChecked here.
		/// </summary>
		private void RefreshImageAndProp_F_C( ref bs imageX ,ref Bitmap imageBitmap)
		{
			if (imageCheckedFocusedRestored != null)
			{
				imageX = imageCheckedFocusedRestored;
				imageBitmap = this.imageChecked;
				return;
			}	
			if ( TRadioButton.staticImageCheckedFocused != null)
			{
				imageX = TRadioButton.staticImageCheckedFocused; 
				imageBitmap = this.imageChecked;
				return;		
			}		
			// E.g. focused and checked with only imageUncheckedRestored set: this falls to NF_C,
			// then NF_U, which returns imageUncheckedRestored with imageUnchecked.
			RefreshImageAndProp_NF_C( ref imageX ,ref imageBitmap);
			return;
		}	

		/// <summary>
		/// Only file names are consulted here; Resx names do not feed this chain.
		/// </summary>
		private void RefreshPathProp_F_C(ref string imageP)
		{
			if ( imageFileCheckedFocused != null ) 
			{
				imageP = imageFileCheckedFocused;
				return;
			}
			RefreshPathProp_NF_C(ref imageP);
			return;
		}	
		
		/// <summary>
		/// Unfocused-checked order: instance slot, then static slot, then the unchecked chain.
		/// </summary>
		private void RefreshImageAndProp_NF_C(ref bs imageX, ref Bitmap imageBitmap)
		{
			if (imageCheckedRestored != null)
			{
				imageX = imageCheckedRestored;
				imageBitmap = this.imageChecked;
				return;
			}	
			if ( TRadioButton.staticImageChecked != null)
			{
				imageX = TRadioButton.staticImageChecked; 
				imageBitmap = this.imageChecked;
				return;		
			}		
			RefreshImageAndProp_NF_U( ref imageX ,ref imageBitmap);
			return;
		}		
		
		private void RefreshPathProp_NF_C(ref string imageP)
		{
			if ( imageFileChecked != null ) 
			{
				imageP = imageFileChecked;
				return;
			}
			RefreshPathProp_NF_U(ref imageP);
			return;
		}	
				
		/// <summary>
		/// Focused-unchecked order: instance slot, static slot, then the unfocused unchecked chain.
		/// </summary>
		private void RefreshImageAndProp_F_U( ref bs imageX ,ref Bitmap imageBitmap)
		{
			if (imageUncheckedFocusedRestored != null)
			{
				imageX = imageUncheckedFocusedRestored;
				imageBitmap = this.imageUnchecked;
				return;
			}	
			if ( TRadioButton.staticImageUncheckedFocused != null)
			{
				imageX = TRadioButton.staticImageUncheckedFocused; 
				imageBitmap = this.imageUnchecked;
				return;		
			}		
			RefreshImageAndProp_NF_U( ref imageX ,ref imageBitmap);
			return;
		}	

		private void RefreshPathProp_F_U(ref string imageP)
		{
			if ( imageFileUncheckedFocused != null ) 
			{
				imageP = imageFileUncheckedFocused;
				return;
			}
			RefreshPathProp_NF_U(ref imageP);
			return;
		}	

		/// <summary>
		/// End of every image chain: the instance slot is used when present, otherwise the static
		/// unchecked slot is returned as is, which may be null.
		/// </summary>
		private void RefreshImageAndProp_NF_U(ref bs imageX, ref Bitmap imageBitmap)
		{
			if (imageUncheckedRestored != null)
			{
				imageX = imageUncheckedRestored;
				imageBitmap = this.imageUnchecked;
				return;
			}	
			imageX = TRadioButton.staticImageUnchecked; 
			imageBitmap = this.imageUnchecked;
			return;
		}		
		
		private void RefreshPathProp_NF_U(ref string imageP)
		{
			// When imageFileUnchecked is null the caller's imageP keeps whatever it held before
			// the call.
			if ( imageFileUnchecked != null ) 
			{
				imageP = imageFileUnchecked;
			}
			return;
		}	
		

		/// <summary>
		/// Passes StaticAssemblyForResources with the given static slot and name to
		/// TImageButton.InitStaticResxImage; the static Resx setters ignore the bool it returns.
		/// </summary>
		private static bool StaticImage_Assign(ref bs imageX, ref String pathX, String value)
		{
			return TImageButton.InitStaticResxImage(TRadioButton.StaticAssemblyForResources, ref imageX, ref pathX, value);
 		}
	}
}
