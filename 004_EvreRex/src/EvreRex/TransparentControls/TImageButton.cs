/*
 * Draws a button from bitmaps chosen by state, in the order disabled, pressed while the pointer is
 * inside, focused, then normal. Each per-instance bitmap takes precedence over the class-wide
 * static one. Instance bitmaps come from files beside the assembly holding this class or from
 * embedded resources. Static ones load through InitStaticFileImage and InitStaticResxImage, and
 * only on Windows CE. The mouse handlers keep mbPressed and mbMouseHitInButton current, and
 * GetImageAndBounds reads them with Enabled and Focused to pick the bitmap. Click is raised from
 * OnMouseUp only when the release lands inside the hit area, and caught load errors become
 * MessageBox warnings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// A button control drawn with images for its normal, pressed, focused and disabled states.
	/// </summary>
	public class TImageButton : TButtonBase
	{
		/// <summary>
		/// Assembly the static resource images are taken from.
		/// </summary>
		public static Assembly StaticAssemblyForResources;

		/// <summary>
		/// Each state has a file name, a resource name and one bitmap shared by every instance.
		/// Both name setters of a state dispose and replace the same bitmap, so whichever ran last
		/// with a changed name decides what is drawn. The other name is left as it was and no
		/// longer matches the bitmap.
		/// </summary>
		private static string sImageFileDisabled;
		private static string sImageResxDisabled;
		private static CF.Bitmap sImageDisabled;
		private static string sImageFileFocused;
		private static string sImageResxFocused;
		private static CF.Bitmap sImageFocused;
		private static string sImageFileIcon;
		private static string sImageResxIcon;
		private static CF.Bitmap sImageIcon;
		private static string sImageFileNormal;
		private static string sImageResxNormal;
		private static CF.Bitmap sImageNormal;
		private static string sImageFilePressed;
		private static string sImageResxPressed;
		private static CF.Bitmap sImagePressed;

		/// <summary>
		/// Allows the click notification to pass only when raised by a completed press.
		/// </summary>
		protected bool ShouldClick;

		/// <summary>
		/// Adds nothing to the base construction; instance bitmaps are set later through the image
		/// properties or the Load...FromAssembly methods.
		/// </summary>
		public TImageButton()
		{
		}

		/// <summary>
		/// event handler for button pressing.
		/// </summary>
		/// <remarks>See <see cref="DoPressed()"/>.</remarks>
		public event System.EventHandler Pressed;
		/// <summary>
		/// Notifies about the Pressed event.
		/// </summary>
		private void DoPressed()
		{
			// Called from OnMouseDown for every left-button press, before any release, so handlers
			// see it even when the press is later dragged off and produces no Click. With no
			// subscribers the null check skips the call.
			if (Pressed != null) Pressed(this,EventArgs.Empty);
		}

		#region OLD Properties and Methods


		/// <summary>
		/// On Windows CE, assigning a name disposes the current sound stream and opens the manifest
		/// resource of that name from the assembly whose code called this setter. On other
		/// platforms only the name is stored and _Sound is left as it was.
		/// </summary>
		public string SoundResx
		{
			get { return _SoundResx; }
			set
			{
				_SoundResx = value;
				if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
				{
					if (_Sound != null)
					{
						_Sound.Dispose();
						_Sound = null;
					}
					// GetManifestResourceStream returns null when the calling assembly has no
					// resource of that name, and OnMouseUp then plays nothing. The value is not
					// compared with the old one, so assigning the same name reopens the stream.
					_Sound = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(_SoundResx);
				}
			}
		}

		/// <summary>
		/// shall SoundResx be serialized?
		/// </summary>
		/// <remarks>See <see cref="SoundResx"/>.</remarks>
		protected virtual bool ShouldSerializeSoundResx()
		{
			// By the Windows Forms naming convention the designer calls ShouldSerializeX to decide
			// whether to write property X. A null or empty resource name counts as the default and
			// is left out.
			return ((_SoundResx!=null) && (_SoundResx.Length > 0));
		}



		#region Vibration stuff

		/// <summary>
		/// duration of vibration
		/// </summary>
		public int VibratePeriod
		{
			get { return _VibratePeriod; }
			// Only stores the value, with no range check and no repaint; zero counts as the
			// default in ShouldSerializeVibratePeriod.
			set
			{
				_VibratePeriod = value;
			}
		}

		/// <summary>
		/// shall VibratePeriod be serialized?
		/// </summary>
		/// <remarks>See <see cref="VibratePeriod"/>.</remarks>
		protected virtual bool ShouldSerializeVibratePeriod()
		{
			return (_VibratePeriod != 0);
		}
		#endregion

		/// <summary>
		/// Image file of the "normal mode" 
		/// </summary>
		/// <remarks>See <see cref="ImageFileNormal"/>.</remarks>
		public virtual string ImageFileNormal
		{
			get { return _ImageFileNormal; }
			set
			{
				// An unchanged name returns at once, so reassigning the current file neither
				// reloads it nor repeats any warning.
				if (_ImageFileNormal != value)
				{
					_ImageFileNormal = value;
					// The old bitmap is disposed before any load. From here until a load succeeds
					// _ImageNormal is null, and PaintImageBoundsNormal falls back to the static
					// sImageNormal.
					if (_ImageNormal != null)
					{
						_ImageNormal.Dispose();
                        _ImageNormal = null;
					}
                    // Runs before the empty-name check so that clearing the name also recomputes
                    // bounds and queues a repaint.
                    InitImageBounds();
					this.Invalidate();
					if ((value == null) || (value.Length == 0)) return;

					// In design mode the name is kept but no file is read.
					if (!IsDesignMode)
					{
						// The file is looked up in the directory of the assembly that contains
						// this class, joined with a backslash. A CodeBase of \App\Lib.dll and a
						// value of btn.png give \App\btn.png, and a value such as img\btn.png is
						// taken below that directory.
						string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
						string fname = dir + "\\"+_ImageFileNormal ;
						// A missing file shows a warning and returns with _ImageNormal still null.
						if (!System.IO.File.Exists(fname) )
						{
							MessageBox.Show("Pressed Image file does not exists", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							return;
						}
						// A bitmap is loaded here only when WinCESettings.UsePngLibrary is false
						// and the extension is .png; with UsePngLibrary true nothing is loaded and
						// the image stays null.
						if (!WinCESettings.UsePngLibrary)
						{
							try
							{
								// ToLower makes the test case-insensitive, so btn.PNG passes while
								// btn.bmp shows a warning and returns without loading.
								if (System.IO.Path.GetExtension(fname).ToLower()!=".png")
								{
									MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
									return;
								}
								_ImageNormal = CF.Bitmap.FromFile(fname);
							}
							catch (Exception ex)
							{
								// Any exception from the extension test or the load is shown as a
								// warning and swallowed. The image stays null while the property
								// keeps the new name.
								MessageBox.Show( "Error loading image file", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// shall ImageFileNormal be serialized?
		/// </summary>
		/// <remarks>See <see cref="ImageFileNormal"/>.</remarks>
		protected virtual bool ShouldSerializeImageFileNormal()
		{
			// Null and empty names both count as the default and are not written by the designer.
			return ((_ImageFileNormal != null) && (string.Empty.Equals(_ImageFileNormal)== false));
		}

		/// <summary>
		/// Image file of the components 'pressed mode' 
		/// </summary>
		/// <remarks>See <see cref="ImageFilePressed"/>.</remarks>
		public virtual string ImageFilePressed
		{
			get { return _ImageFilePressed; }
			set
			{
				// Follows the same steps as ImageFileNormal for the pressed bitmap. It skips an
				// unchanged name, disposes the old bitmap, recomputes bounds and repaints, then
				// loads from the assembly directory outside design mode.
				if (_ImageFilePressed != value)
				{
					_ImageFilePressed = value;
					// While _ImagePressed is null, PaintImageBoundsPressed falls back to
					// sImagePressed and then to the normal bitmaps.
					if (_ImagePressed != null)
					{
						_ImagePressed.Dispose();
                        _ImagePressed = null;
					}
                    InitImageBounds();
					this.Invalidate();
					if ((value == null) || (value.Length == 0)) return;
					
					if (!IsDesignMode)
					{
						string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
						string fname = dir + "\\"+_ImageFilePressed ;
						if (!System.IO.File.Exists(fname) )
						{
							MessageBox.Show("Pressed Image file does not exists", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							return;
						}
						if (!WinCESettings.UsePngLibrary)
						{
							try   
							{
								if (System.IO.Path.GetExtension(fname).ToLower()!=".png")
								{
									MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
									return;
								}
								// Reached only when the file exists, UsePngLibrary is false and
								// the extension is .png.
								_ImagePressed = CF.Bitmap.FromFile(fname);
							}
							catch (Exception ex)
							{
								MessageBox.Show( "Error loading image file", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// shall ImageFilePressed be serialized?
		/// </summary>
		/// <remarks>See <see cref="ImageFilePressed"/>.</remarks>
		protected virtual bool ShouldSerializeImageFilePressed()
		{
			return ((_ImageFilePressed != null) && (string.Empty.Equals(_ImageFilePressed)== false));
		}


		/// <summary>
		/// Image file of the components 'selected mode' 
		/// </summary>
		/// <remarks>See <see cref="ImageFileIcon"/>.</remarks>
		public virtual string ImageFileIcon
		{
			get { return _ImageFileIcon; }
			set
			{
				// Same load sequence as the other file properties, aimed at _ImageIcon, with a
				// missing file reported as an icon file.
				if (_ImageFileIcon != value)
				{
					_ImageFileIcon = value;
					if (_ImageIcon != null)
					{
						_ImageIcon.Dispose();
                        _ImageIcon = null;
                    }
                    InitImageBounds();
					this.Invalidate();
					if ((value == null) || (value.Length == 0)) return;

					if (!IsDesignMode)
					{
						string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
						string fname = dir + "\\"+_ImageFileIcon ;
						if (!System.IO.File.Exists(fname) )
						{
							MessageBox.Show("Icon Image file does not exists", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							return;
						}
						if (!WinCESettings.UsePngLibrary)
						{
							try
							{
								if (System.IO.Path.GetExtension(fname).ToLower()!=".png")
								{
									MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
									return;
								}
								_ImageIcon = CF.Bitmap.FromFile(fname);
							}
							catch (Exception ex)
							{
								MessageBox.Show( "Error loading image file", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// shall ImageFileIcon be serialized?
		/// </summary>
		/// <remarks>See <see cref="ImageFileIcon"/>.</remarks>
		protected virtual bool ShouldSerializeImageFileIcon()
		{
			return ((_ImageFileIcon != null) && (string.Empty.Equals(_ImageFileIcon)== false));
		}

		#region Static Image Selection
        /// <summary>
        /// Image file path for disabled mode which is shared by all the instances of this control 
        /// </summary>
        /// <remarks>
        /// <para>See <see cref="ImageFileDisabled"/>.</para>
        /// <para>You can call LoadStaticImagesFromAssembly or set StaticAssemblyForResources and use StaticImageResxDisabled</para>
        /// </remarks>
        public static string StaticImageFileDisabled
        {
            get { return sImageFileDisabled; }
            set
            {
                // The bool result of InitStaticFileImage is discarded, so a failed load shows only
                // through its warning; the new name is recorded either way.
                InitStaticFileImage(ref sImageDisabled, ref sImageFileDisabled, value);
            }
        }

        /// <summary>
        /// Image resource path for disabled mode which is shared by all the instances of this control 
        /// </summary>
        /// <remarks>
        /// <para>See <see cref="ImageResxDisabled"/>.</para>
        /// <para>You can call LoadStaticImagesFromAssembly or set StaticAssemblyForResources and use StaticImageResxDisabled</para>
        /// </remarks>
        public static string StaticImageResxDisabled
        {
            get { return sImageResxDisabled; }
            set
            {
                // Resources come from StaticAssemblyForResources as it is at this moment, so that
                // field must be set first. Otherwise on Windows CE a warning is shown, the bitmap
                // stays null and the name is still recorded. Assigning the same name again then
                // does nothing until the name is changed.
                InitStaticResxImage(ref sImageDisabled, ref sImageResxDisabled, value);
            }
        }

        /// <summary>
        /// Shared focused bitmap, used by PaintImageBoundsFocused when an instance has no
        /// _ImageFocused.
        /// </summary>
        public static string StaticImageFileFocused
        {
            get { return sImageFileFocused; }
            set
            {
                if (sImageFileFocused != value)
                {
                    InitStaticFileImage(ref sImageFocused, ref sImageFileFocused, value);
                }
            }
        }

        /// <summary>
        /// Resource counterpart of StaticImageFileFocused; both write sImageFocused, so the later
        /// changed one wins.
        /// </summary>
        public static string StaticImageResxFocused
        {
            get { return sImageResxFocused; }
            set
            {
                InitStaticResxImage(ref sImageFocused, ref sImageResxFocused, value);
            }
        }

        /// <summary>
        /// Shared icon bitmap, drawn at IconPosition by DrawIconStaticCF on each instance whenever
        /// it is not null.
        /// </summary>
        public static string StaticImageFileIcon
        {
            get { return sImageFileIcon; }
            set
            {
                InitStaticFileImage(ref sImageIcon, ref sImageFileIcon, value);
            }
        }

        /// <summary>
        /// Loads the shared icon from StaticAssemblyForResources, with the same preconditions as
        /// StaticImageResxDisabled.
        /// </summary>
        public static string StaticImageResxIcon
        {
            get { return sImageResxIcon; }
            set
            {
                InitStaticResxImage(ref sImageIcon, ref sImageResxIcon, value);
            }
        }

        /// <summary>
        /// Last fallback of the normal state. PaintImageBoundsNormal uses it whenever an instance
        /// has no _ImageNormal, and the other states reach it when they have no image of their own.
        /// </summary>
        public static string StaticImageFileNormal
        {
            get { return sImageFileNormal; }
            set
            {
                InitStaticFileImage(ref sImageNormal, ref sImageFileNormal, value);

            }
        }

        /// <summary>
        /// Resource form of the shared normal bitmap; setting it to a new name replaces any bitmap
        /// loaded from StaticImageFileNormal.
        /// </summary>
        public static string StaticImageResxNormal
        {
            get { return sImageResxNormal; }
            set
            {
                InitStaticResxImage(ref sImageNormal, ref sImageResxNormal, value);
            }
        }

        /// <summary>
        /// Shared pressed bitmap. Besides being drawn, a non-null value makes the mouse handlers
        /// recompute bounds and repaint on press, drag and release.
        /// </summary>
        public static string StaticImageFilePressed
        {
            get { return sImageFilePressed; }
            set
            {
                InitStaticFileImage(ref sImagePressed, ref sImageFilePressed, value);
            }
        }

        /// <summary>
        /// Resource form of the shared pressed bitmap, taken from StaticAssemblyForResources.
        /// </summary>
        public static string StaticImageResxPressed
        {
            get { return sImageResxPressed; }
            set
            {
                InitStaticResxImage(ref sImagePressed, ref sImageResxPressed, value);
            }
        }
        #endregion
        #endregion

		#region Instance Image Selection

        /// <summary>
        /// Image file of the "disabled mode" 
        /// </summary>
        /// <remarks>See <see cref="ImageFileDisabled"/>.</remarks>
        public virtual string ImageFileDisabled
        {
            get { return _ImageFileDisabled; }
            set
            {
                // Same steps as ImageFileNormal, for the disabled bitmap. With _ImageDisabled
                // null, PaintImageBoundsDisabled uses sImageDisabled and then the normal bitmaps.
                if (_ImageFileDisabled != value)
                {
                    _ImageFileDisabled = value;
                    if (_ImageDisabled != null)
                    {
                        _ImageDisabled.Dispose();
                        _ImageDisabled = null;
                    }
                    InitImageBounds();
                    this.Invalidate();
                    if ((value == null) || (value.Length == 0)) return;
                    if (!IsDesignMode)
                    {
                        string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                        string fname = dir + "\\" + _ImageFileDisabled;
                        if (!System.IO.File.Exists(fname))
                        {
                            MessageBox.Show("Disabled Image file does not exists", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        if (!WinCESettings.UsePngLibrary)
                        {
                            try
                            {
                                if (System.IO.Path.GetExtension(fname).ToLower() != ".png")
                                {
                                    MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                    return;
                                }
                                _ImageDisabled = CF.Bitmap.FromFile(fname);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Error loading image file", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// shall ImageFileDisabled be serialized?
        /// </summary>
        /// <remarks>See <see cref="ImageFileDisabled"/>.</remarks>
        protected virtual bool ShouldSerializeImageFileDisabled()
        {
            return ((_ImageFileDisabled != null) && (string.Empty.Equals(_ImageFileDisabled) == false));
        }


        /// <summary>
        /// Image file of the components 'focused mode' 
        /// </summary>
        /// <remarks>See <see cref="ImageFileFocused"/>.</remarks>
        public virtual string ImageFileFocused
        {
            get { return _ImageFileFocused; }
            set
            {
                // Same steps again, for the bitmap drawn while the control has focus and is not
                // pressed with the pointer inside.
                if (_ImageFileFocused != value)
                {
                    _ImageFileFocused = value;
                    if (_ImageFocused != null)
                    {
                        _ImageFocused.Dispose();
                        _ImageFocused = null;
                    }
                    InitImageBounds();
                    this.Invalidate();
                    if ((value == null) || (value.Length == 0)) return;

                    if (!IsDesignMode)
                    {
                        string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                        string fname = dir + "\\" + _ImageFileFocused;
                        if (!System.IO.File.Exists(fname))
                        {
                            MessageBox.Show("Focused Image file does not exists", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        if (!WinCESettings.UsePngLibrary)
                        {
                            try
                            {
                                if (System.IO.Path.GetExtension(fname).ToLower() != ".png")
                                {
                                    MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                    return;
                                }
                                _ImageFocused = CF.Bitmap.FromFile(fname);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Error loading image file", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// shall ImageFileFocused be serialized?
        /// </summary>
        /// <remarks>See <see cref="ImageFileFocused"/>.</remarks>
        protected virtual bool ShouldSerializeImageFileFocused()
        {
            return ((_ImageFileFocused != null) && (string.Empty.Equals(_ImageFileFocused) == false));
        }

        /// <summary>
        /// Resx Resource file of the components 'normal mode' 
        /// </summary>
        /// <remarks>See <see cref="ImageResxNormal"/>.</remarks>
        public virtual string ImageResxNormal
        {
            get { return _ImageResxNormal; }
            set
            {
                // The name is stored before any check, so the getter returns it even when the load
                // fails or is skipped. Unlike ImageFileNormal there is no comparison with the old
                // value, so assigning the same name reloads the resource.
                _ImageResxNormal = value;
                // An empty name frees the picture, if there is one, repaints and returns.
                if ((value == null) || (value.Length == 0))
                {
                    if (_ImageNormal != null)
                    {
                        _ImageNormal.Dispose();
                        _ImageNormal = null;
                        InitImageBounds();
                        this.Invalidate();
                    }
                    return;
                }
                if (!IsDesignMode && (value != null))
                {
                    try
                    {
                        // Only names with a .png extension in any letter case are loaded. Any
                        // other name shows a warning and keeps the previous bitmap, since nothing
                        // is disposed on that path.
                        if (System.IO.Path.GetExtension(_ImageResxNormal).ToLower() != ".png")
                        {
                            MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG resource images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        }
                        else
                        {
                            // GetCallingAssembly names the assembly whose code called this setter,
                            // so the resource must be embedded there.
                            // LoadImageResxNormalFromAssembly takes the assembly explicitly
                            // instead.
                            Assembly CallingAssembly = System.Reflection.Assembly.GetCallingAssembly();
                            // The old bitmap is disposed first, so if the extraction throws, the
                            // normal image is left null rather than showing the previous one.
                            if (_ImageNormal != null)
                            {
                                _ImageNormal.Dispose();
                                _ImageNormal = null;
                            }
                            _ImageNormal = CF.Bitmap.ExtractFromAssembly(CallingAssembly, _ImageResxNormal);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the extension test, the disposal or the extraction end here
                        // as a warning, and the stored name is kept.
                        MessageBox.Show("Could not load image resource", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }
        /// <summary>
        /// shall ImageResxNormal be serialized?
        /// </summary>
        /// <remarks>See <see cref="ImageResxNormal"/>.</remarks>
        protected virtual bool ShouldSerializeImageResxNormal()
        {
            return ((_ImageResxNormal != null) && (string.Empty.Equals(_ImageResxNormal) == false));
        }

        /// <summary>
        /// Loads ImageNormal Resx Image from a specific assembly
        /// </summary>
        /// <param name="anAssembly">Assembly reference</param>
        /// <param name="aResourceName">Resource Path</param>
        public void LoadImageResxNormalFromAssembly(System.Reflection.Assembly anAssembly, string aResourceName)
        {
            const string ImageTypeText = "Normal";
            // The field is passed by reference, so what LoadImageFromAssembly loads is stored in
            // _ImageNormal.
            LoadImageFromAssembly(ref _ImageNormal, anAssembly, aResourceName, ImageTypeText);
        }


        /// <summary>
        /// Resx Resource file of the components 'pressed mode' 
        /// </summary>
        /// <remarks>See <see cref="ImageResxPressed"/>.</remarks>
		public virtual string ImageResxPressed
		{
			get { return _ImageResxPressed; }
			set
			{
				// Same flow as ImageResxNormal, but clearing the name only disposes the bitmap;
				// InitImageBounds and Invalidate are not called on that path.
				_ImageResxPressed = value; 
				if ((value==null)||(value.Length == 0))
				{
					if (_ImagePressed != null)
					{
						_ImagePressed.Dispose();
                        _ImagePressed = null;
                    }
					return;
				}
				if (!IsDesignMode && (value != null))
				{
					try
					{
						if (System.IO.Path.GetExtension(_ImageResxPressed).ToLower()!=".png")
						{
							MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG resource images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
						else
						{
							Assembly CallingAssembly = System.Reflection.Assembly.GetCallingAssembly();
							if (_ImagePressed != null)
							{
								_ImagePressed.Dispose();
								_ImagePressed = null;
							}
							_ImagePressed = CF.Bitmap.ExtractFromAssembly(CallingAssembly, _ImageResxPressed);
						}
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Could not load image resource", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
			}
		}
        /// <summary>
        /// Loads ImagePressed Resx Image from a specific assembly
        /// </summary>
        /// <param name="aResourceName">Resource Path</param>
        public void LoadImageResxPressedFromAssembly(System.Reflection.Assembly anAssembly, string aResourceName)
        {
            const string ImageTypeText = "Pressed";
            // Loads into _ImagePressed without touching ImageResxPressed, so after this call the
            // stored resource name and the shown bitmap can differ.
            LoadImageFromAssembly(ref _ImagePressed, anAssembly, aResourceName, ImageTypeText);
        }

        /// <summary>
		/// shall ImageResxPressed be serialized?
		/// </summary>
		/// <remarks>See <see cref="ImageResxPressed"/>.</remarks>
		protected virtual bool ShouldSerializeImageResxPressed()
		{
			return ((_ImageResxPressed != null) && (string.Empty.Equals(_ImageResxPressed)== false));
		}


		/// <summary>
		/// Resx Resource file of the components 'disabled mode' 
		/// </summary>
		/// <remarks>See <see cref="ImageResxDisabled"/>.</remarks>
		public virtual string ImageResxDisabled
		{
			get { return _ImageResxDisabled; }
			set
			{
				// Same flow as ImageResxPressed, for the disabled bitmap, with the resource taken
				// from the caller's assembly.
				_ImageResxDisabled = value; 
				if ((value==null)||(value.Length == 0))
				{
					if (_ImageDisabled != null)
					{
						_ImageDisabled.Dispose();
                        _ImageDisabled = null;
                    }
					return;
				}
				if (!IsDesignMode && (value != null))
				{
					try
					{
						if (System.IO.Path.GetExtension(_ImageResxDisabled).ToLower()!=".png")
						{
							MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG resource images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
						else
						{
							Assembly CallingAssembly = System.Reflection.Assembly.GetCallingAssembly();
							if (_ImageDisabled != null)
							{
								_ImageDisabled.Dispose();
								_ImageDisabled = null;
							}
							_ImageDisabled = CF.Bitmap.ExtractFromAssembly(CallingAssembly, _ImageResxDisabled);
						}
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Could not load image resource", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
			}
		}

		/// <summary>
		/// shall ImageResxDisabled be serialized?
		/// </summary>
		/// <remarks>See <see cref="ImageResxDisabled"/>.</remarks>
		protected virtual bool ShouldSerializeImageResxDisabled()
		{
			return ((_ImageResxDisabled != null) && (string.Empty.Equals(_ImageResxDisabled)== false));
		}
        /// <summary>
        /// Loads imageDisabled Resx Image from a specific assembly
        /// </summary>
        /// <param name="aResourceName">Resource Path</param>
        public void LoadImageResxDisabledFromAssembly(System.Reflection.Assembly anAssembly, string aResourceName)
        {
            const string ImageTypeText = "Disabled";
            // Fills _ImageDisabled only; ImageResxDisabled keeps its old name.
            LoadImageFromAssembly(ref _ImageDisabled, anAssembly, aResourceName, ImageTypeText);
        }

        /// <summary>
		/// Resx Resource file of the components 'focused mode' 
		/// </summary>
		/// <remarks>See <see cref="ImageResxFocused"/>.</remarks>
		public virtual string ImageResxFocused
		{
			get { return _ImageResxFocused; }
			set
			{
				// Same flow for the focused bitmap; a non-.png name keeps whatever focused bitmap
				// was already loaded.
				_ImageResxFocused = value; 
				if ((value==null)||(value.Length == 0))
				{
					if (_ImageFocused != null)
					{
						_ImageFocused.Dispose();
                        _ImageFocused = null;
                    }
					return;
				}
				if (!IsDesignMode && (value != null))
				{
					try
					{
						if (System.IO.Path.GetExtension(_ImageResxFocused).ToLower()!=".png")
						{
							MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG resource images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
						else
						{
							Assembly CallingAssembly = System.Reflection.Assembly.GetCallingAssembly();
							if (_ImageFocused != null)
							{
								_ImageFocused.Dispose();
								_ImageFocused = null;
							}
							_ImageFocused = CF.Bitmap.ExtractFromAssembly(CallingAssembly, _ImageResxFocused);
						}
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Could not load image resource", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
			}
		}

        /// <summary>
        /// Loads Image Focused Resx Image from a specific assembly
        /// </summary>
        /// <param name="aResourceName">Resource Path</param>
        public void LoadImageResxFocusedFromAssembly(System.Reflection.Assembly anAssembly, string aResourceName)
        {
            const string ImageTypeText = "Focused";
            // Fills _ImageFocused only; ImageResxFocused is not changed.
            LoadImageFromAssembly(ref _ImageFocused, anAssembly, aResourceName, ImageTypeText);
        }


		/// <summary>
		/// shall ImageResxFocused be serialized?
		/// </summary>
		/// <remarks>See <see cref="ImageResxFocused"/>.</remarks>
		protected virtual bool ShouldSerializeImageResxFocused()
		{
			return ((_ImageResxFocused != null) && (string.Empty.Equals(_ImageResxFocused)== false));
		}


		/// <summary>
		/// Resx Resource file of the components 'selected mode' 
		/// </summary>
		/// <remarks>See <see cref="ImageResxIcon"/>.</remarks>
		public virtual string ImageResxIcon
		{
			get { return _ImageResxIcon; }
			set
			{
				// Same flow for _ImageIcon, including storing the name before any check.
				_ImageResxIcon = value; 
				if ((value==null)||(value.Length == 0))
				{
					if (_ImageIcon != null)
					{
						_ImageIcon.Dispose();
                        _ImageIcon = null;
                    }
					return;
				}
				if (!IsDesignMode && (value != null))
				{
					try
					{
						if (System.IO.Path.GetExtension(_ImageResxIcon).ToLower()!=".png")
						{
							MessageBox.Show("You should have the PngWinCE.dll Reference to use PNG resource images", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						}
						else
						{
							Assembly CallingAssembly = System.Reflection.Assembly.GetCallingAssembly();
							if (_ImageIcon != null)
							{
								_ImageIcon.Dispose();
								_ImageIcon = null;
							}
							_ImageIcon = CF.Bitmap.ExtractFromAssembly(CallingAssembly, _ImageResxIcon);
						}
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Could not load image resource", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
			}
		}

		/// <summary>
		/// Shall ImageResxIcon be serialized?
		/// </summary>
		/// <remarks>See <see cref="ImageResxIcon"/>.</remarks>
		protected virtual bool ShouldSerializeImageResxIcon()
		{
			return ((_ImageResxIcon != null) && (string.Empty.Equals(_ImageResxIcon)== false));
		}
        /// <summary>
        /// Loads image selected from a specific assembly
        /// </summary>
        /// <param name="aResourceName">Resource Path</param>
        public void LoadImageResxIconFromAssembly(System.Reflection.Assembly anAssembly, string aResourceName)
        {
            const string ImageTypeText = "Icon";
            LoadImageFromAssembly(ref _ImageIcon, anAssembly, aResourceName, ImageTypeText);
        }


		#region TImageButton design properties

		/// <summary>
		/// Image to use, when button is in 'normal mode' in designer
		/// </summary>
		public virtual System.Drawing.Bitmap ImageDesignerNormal
		{
			get 
			{ 
				return _ImageNormal_desgn; 
			}
			set
			{
				// Stored in every mode but repainted only at design time. At run time
				// PaintImageBoundsNormal and PaintImageBoundsFocused still hand this bitmap out as
				// the icon.
				_ImageNormal_desgn = value;
				if (!IsDesignMode) return;
				this.Invalidate();
			}
		}
		/// <summary>
		/// Specifies whether the ImageDesignerNormal property should be serialized (used by the designer to hide defaults).
		/// </summary>
		/// <remarks>See <see cref="ImageDesignerNormal"/>.</remarks>
		protected virtual bool ShouldSerializeImageDesignerNormal()
		{
			return (_ImageNormal_desgn != null);
		}

		/// <summary>
		/// Gets the pressed-state design-time image.
		/// </summary>
		internal virtual System.Drawing.Bitmap GetImageDesignerPressed()
		{
			return _ImagePressed_desgn;
		}
		/// <summary>
		/// Sets the pressed-state design-time image.
		/// </summary>
		/// <param name="value">The new pressed-state design-time image.</param>
		internal virtual void SetImageDesignerPressed(System.Drawing.Bitmap value)
		{
			// This bitmap becomes the icon of the pressed state in PaintImageBoundsPressed,
			// whether the pressed bitmap is the instance or the shared one.
			_ImagePressed_desgn = value;
			if (!IsDesignMode) return;
			this.Invalidate();
		}
		/// <summary>
		/// Specifies whether the pressed-state design-time image should be serialized (used by the designer to hide defaults).
		/// </summary>
		/// <remarks>See <see cref="GetImageDesignerPressed"/>.</remarks>
		protected virtual bool ShouldSerializeImageDesignerPressed()
		{
			return (_ImagePressed_desgn != null);
		}

		/// <summary>
		/// Image to use, when button is in 'selected mode' in designer
		/// </summary>
		public virtual System.Drawing.Bitmap ImageDesignerIcon
		{
			get 
			{ 
				return _ImageIcon_desgn; 
			}
			set
			{
				// Same rule as ImageDesignerNormal: always stored, repainted only in design mode.
				_ImageIcon_desgn = value;
				if (!IsDesignMode) return;
				this.Invalidate();
			}
		}
		/// <summary>
		/// Specifies whether the ImageDesignerIcon property should be serialized (used by the designer to hide defaults).
		/// </summary>
		/// <remarks>See <see cref="ImageDesignerIcon"/>.</remarks>
		protected virtual bool ShouldSerializeImageDesignerIcon()
		{
			return (_ImageIcon_desgn != null);
		}
		/// <summary>
		/// Gets the disabled-state design-time image.
		/// </summary>
		internal virtual System.Drawing.Bitmap GetImageDesignerDisabled()
		{
			return _ImageDisabled_desgn;
		}
		/// <summary>
		/// Sets the disabled-state design-time image.
		/// </summary>
		/// <param name="value">The new disabled-state design-time image.</param>
		internal virtual void SetImageDesignerDisabled(System.Drawing.Bitmap value)
		{
			// Handed out as the icon by PaintImageBoundsDisabled whether the disabled bitmap is
			// the instance or the shared one.
			_ImageDisabled_desgn = value;
			if (!IsDesignMode) return;
			this.Invalidate();
		}
		/// <summary>
		/// Specifies whether the disabled-state design-time image should be serialized (used by the designer to hide defaults).
		/// </summary>
		/// <remarks>See <see cref="GetImageDesignerDisabled"/>.</remarks>
		protected virtual bool ShouldSerializeImageDesignerDisabled()
		{
			return (_ImageDisabled_desgn != null);
		}
		/// <summary>
		/// Position of the icon
		/// </summary>
		public System.Drawing.Point IconPosition
		{
			get { return _iconPosition; }
			set
			{
				// DrawIconStaticCF multiplies each coordinate by the matching _imageRect
				// dimension, so this point is scaled rather than used as raw pixels.
				_iconPosition = value;
                InitImageBounds();
                this.Invalidate();
			}
		}

		/// <summary>
		/// shall IconPosition be serialized?
		/// </summary>
		/// <remarks>See <see cref="IconPosition"/>.</remarks>
		protected virtual bool ShouldSerializeIconPosition()
		{
			// (2,2) counts as the default; any other point, (0,0) included, is written by the
			// designer.
			Point ip = new Point(2,2);
			return ((_iconPosition.X!=ip.X)||(_iconPosition.Y!=ip.Y));
		}

        /// Distance between the top and bottom margins and the actual caption
        [System.Obsolete]
        public int TextMarginTopBottom
        {
            get { return _textmarginTopBottom; }
            set
            {
                if (_textmarginTopBottom != value)
                {
                    // A changed margin recomputes bounds and repaints, while an equal value
                    // returns without either.
                    _textmarginTopBottom = value;
                    InitImageBounds();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// shall TextMarginTopBottom be serialized?
        /// </summary>
        /// <remarks>See <see cref="TextMarginTopBottom"/>.</remarks>
        protected virtual bool ShouldSerializeTextMarginTopBottom()
        {
            return (_textmarginTopBottom != 0);
        }

        /// Distance between the left and right margins and the actual caption
        [System.Obsolete]
        public int TextMarginLeftRight
        {
            get { return _textmarginLeftRight; }
            set
            {
                if (_textmarginLeftRight != value)
                {
                    _textmarginLeftRight = value;
                    InitImageBounds();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// shall TextMarginLeftRight be serialized?
        /// </summary>
        /// <remarks>See <see cref="TextMarginLeftRight"/>.</remarks>
        protected virtual bool ShouldSerializeTextMarginLeftRight()
        {
            return (_textmarginLeftRight != 0);
        }
        #endregion
		#endregion

        #region Mouse Events
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Other buttons return before base.OnMouseDown, so MouseDown subscribers never see
            // them either.
            if (e.Button != MouseButtons.Left) return;

			// Capturing the mouse keeps MouseMove and MouseUp arriving here after the pointer
			// leaves the control. OnMouseMove needs that to notice the pointer leaving and
			// re-entering.
			this.Capture = true;
			
			// The press starts inside the control, so both flags end up true and GetImageAndBounds
			// picks the pressed state. Pressed is raised after mbPressed is set but before
			// mbMouseHitInButton is, so a handler still sees the hit flag's previous value.
			mbPressed = true;
			DoPressed();
			mbMouseHitInButton = true;
			// Taking focus means that after release the focused bitmap is chosen, when one exists.
			this.Focus();
			// Redraws only when some pressed bitmap may exist. The names are compared with
			// string.Empty, so a null name also passes; only exactly empty names together with a
			// null sImagePressed skip the redraw. Refresh paints at once, so the pressed look
			// appears before the base handler runs.
			if ((this.ImageResxPressed != string.Empty) || (this.ImageFilePressed != string.Empty) || (sImagePressed != null))
			{
				InitImageBounds();
				this.Refresh();
			}
			base.OnMouseDown (e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves without the left button, plain hover included, return at once, and no
            // MouseMove event is raised for them.
            if (e.Button != MouseButtons.Left) return;

			// While the pointer stays on the same side of the hit area the method returns early
			// and base.OnMouseMove is skipped, so during a drag MouseMove is raised only when the
			// pointer crosses the edge.
			bool bHitNow = IsMouseHitAtXy(e.X, e.Y);
			if (bHitNow == mbMouseHitInButton) return;
			
			// Dragging out clears the hit flag, so the pressed bitmap gives way to the focused or
			// normal one, and dragging back restores it. Invalidate queues the repaint rather than
			// painting at once.
			mbMouseHitInButton = bHitNow;
			if ((this.ImageResxPressed != string.Empty) || (this.ImageFilePressed != string.Empty) || (sImagePressed != null))
			{
				InitImageBounds();
				this.Invalidate();
			}
			base.OnMouseMove (e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;

			// Capture is released and both flags cleared before the hit test, so the button
			// returns to its unpressed look wherever the release happens.
			this.Capture = false;
			
			mbPressed = false;
			mbMouseHitInButton = false;
			if ((this.ImageResxPressed != string.Empty) || (this.ImageFilePressed != string.Empty) || (sImagePressed != null))
			{
				InitImageBounds();
				this.Refresh();
			}
			// A release outside the hit area ends here, with no vibration, no sound, no base
			// MouseUp and no Click.
			if (!IsMouseHitAtXy(e.X, e.Y)) return;
			Vibrate();
			if (this._Sound != null) 
			{
				// Rewinding the stream to zero after playing lets the next release play the sound
				// from its start.
				PlaySound(_Sound);
				_Sound.Position = 0;
			}
			// Click is raised through base.OnClick directly, after MouseUp, with ShouldClick true
			// only around that call.
			base.OnMouseUp (e);
			ShouldClick = true;
			base.OnClick(EventArgs.Empty);
			ShouldClick = false;

        }

        protected override void OnClick(EventArgs e)
        {
            // While ShouldClick is false, any call reaching this override, such as one raised
            // outside OnMouseUp, passes nothing to the base.
            if (ShouldClick)
            {
                base.OnClick(e);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus changes which state GetImageAndBounds picks, so bounds are recomputed and a
            // repaint is queued.
            InitImageBounds();
            Invalidate();
            base.OnGotFocus(e);
        } 

        protected override void OnLostFocus(EventArgs e)
        {
            // Losing focus drops back from the focused to the normal bitmap, so the same recompute
            // and repaint are needed.
            InitImageBounds();
            Invalidate();
            base.OnLostFocus(e);
        } 
        #endregion


		#region Image select and init methods

		/// <summary>
		/// Initialices a static file image given its file
		/// </summary>
		/// <param name="aImage"></param>
		/// <param name="aImageFile"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		internal static bool InitStaticFileImage(ref CF.Bitmap aImage, ref string aImageFile,string value)
		{
			// Returns true when the name changed and was then cleared, loaded, or recorded off
			// Windows CE without loading. Returns false when the name is unchanged or the file is
			// missing or fails to load. Setting a.png twice in a row returns true, then false.
			if(aImageFile != value) 
			{ 
				aImageFile = value; 
				// The old shared bitmap is disposed first, so every instance drawing it loses it
				// at once, even if the new file then fails.
				if(aImage != null)	
				{ 	
					aImage.Dispose();
					aImage = null; 
				}

				if (value == null || value.Length == 0) 
					return true;                    

				// Off Windows CE the name is stored but nothing is loaded, so the static bitmap
				// stays null there.
				if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
				{
					string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
					// Same lookup as the instance file setters: the directory of the assembly
					// containing this class, a backslash, then the value.
					string fname = dir + @"\"+ value;
					if (!System.IO.File.Exists(fname))
					{    
						MessageBox.Show("Could not load static Image file\r\n" + fname, "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						// The name stays recorded even though loading failed, so a retry needs a
						// different name first.
						return false;
					}
					else
					{
						try   
						{
							aImage = CF.Bitmap.FromFile(fname);
						}
						catch (Exception ex)
						{
							MessageBox.Show("Could not load static Image file\r\n" + fname , "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
							return false;
						}
					}

				}
				return true; 
			}       
			return false;		
		}         
		/// <summary>
		/// Initializes a static Image given its Assembly and resource
		/// </summary>
		/// <param name="aImage"></param>
		/// <param name="aImageResx"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private static bool InitStaticResxImage(ref CF.Bitmap aImage, ref  string aImageResx, string value)
		{
			// Reads StaticAssemblyForResources at call time; a null value there leads to the
			// warning branch on Windows CE.
			return InitStaticResxImage(StaticAssemblyForResources, ref aImage, ref aImageResx, value);
		}

		/// <summary>
		/// Initializes a static Image given its Assembly and resource
		/// </summary>
		/// <param name="assembly"></param>
		/// <param name="aImage"></param>
		/// <param name="aImageResx"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		internal static bool InitStaticResxImage(Assembly assembly, ref CF.Bitmap aImage, ref  string aImageResx, string value)
		{
			// Same contract as InitStaticFileImage: true for a changed name that was cleared,
			// loaded or recorded off Windows CE, and false otherwise.
			if (aImageResx != value)
			{
				aImageResx = value;
				if (aImage != null)
				{
					aImage.Dispose();
					aImage = null;
				}

				if (value == null || value.Length == 0)
					return true;

				if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
				{
					// The name was already recorded and the old bitmap disposed before this check,
					// so a null assembly leaves the state with no shared bitmap.
					if (assembly == null)
					{
						MessageBox.Show("Could not load static Image Resource \r\n You must specify an assembly to take the resources from.\r\n(You can set StaticAssemblyForResources or use the corresponding Load..Resx methods", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						return false;
					}
					try
					{
						aImage = CF.Bitmap.ExtractFromAssembly(assembly, value);
					}
					catch (Exception ex)
					{
						MessageBox.Show("Could not load static Image Resource \r\n" + value + "\r\n is it declared in the project in the compact framework path (Recursos\\X86\\Hitos en pasos de Proyecto.bmp)?", "Error Loading Image", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						return false;
					}

				}


				return true;
			}
			return false;
		}


		#endregion Image select methods

		#region Image selection onpaint/onpaintbackground methods requiring implementation in subclasses

        /// <summary>
        /// Gets the image and bounds .
        /// </summary>
        internal override void GetImageAndBounds(ref CF.Bitmap aImageBoundsSource ,ref Bitmap aImageToDraw)
        {
			// States are tested in priority order: disabled, then pressed with the pointer inside,
			// then focused, then normal. An enabled, focused button pressed and dragged off has
			// mbPressed true but mbMouseHitInButton false, so it shows the focused bitmap.
			if (Enabled == false)
			{
                PaintImageBoundsDisabled(ref aImageBoundsSource, ref aImageToDraw);
				return;
			}
			if (mbPressed && mbMouseHitInButton)
			{
                PaintImageBoundsPressed(ref aImageBoundsSource, ref aImageToDraw);
			    return;
			}
			else if (this.Focused)
			{
                PaintImageBoundsFocused(ref aImageBoundsSource, ref aImageToDraw);
			    return;
			}
            PaintImageBoundsNormal(ref aImageBoundsSource, ref aImageToDraw);
		}

        /// <summary>
        /// Gets the caption path and clipping.
        /// </summary>
        internal override void GetCaptionPathAndClipping(ref string aCaptionPathSource)
        {
			// Same priority order as GetImageAndBounds, applied to the file names.
			if (Enabled == false)
			{
                PaintCaptionBoundsDisabled(ref aCaptionPathSource);
				return;
			}
			if (mbPressed && mbMouseHitInButton)
			{
                PaintCaptionBoundsPressed(ref aCaptionPathSource);
			    return;
			}
			else if (this.Focused)
			{
                PaintCaptionBoundsFocused(ref aCaptionPathSource);
			    return;
			}
            PaintCaptionBoundsNormal(ref aCaptionPathSource);
		}

		/// <summary>
		/// When control is disabled
		/// </summary>
		private void PaintImageBoundsDisabled(ref CF.Bitmap aImageBounds, ref System.Drawing.Bitmap aIcon)
		{
			// The instance bitmap comes first, then the shared one, then whatever the normal state
			// yields. In both disabled cases the icon is the disabled designer bitmap.
			if (_ImageDisabled != null) //priorize styles
			{
				aImageBounds = _ImageDisabled;
				aIcon = _ImageDisabled_desgn;
				return;
			}
			else if (sImageDisabled != null)
            {
                aImageBounds = sImageDisabled;
                aIcon = _ImageDisabled_desgn;
                return;
			}
			PaintImageBoundsNormal(ref aImageBounds, ref aIcon);
		}
		/// <summary>
		/// When control is disabled
		/// </summary>
        private void PaintCaptionBoundsDisabled(ref string aCaptionPath)
        {
            // Only null is tested, so an empty disabled file name still wins over the normal one.
            if (_ImageFileDisabled != null)
            {
                aCaptionPath = _ImageFileDisabled;
                return;
            }
            aCaptionPath = _ImageFileNormal;
        }

		/// <summary>
		/// When control is focused
		/// </summary>
		private void PaintImageBoundsFocused(ref CF.Bitmap aImageBounds, ref System.Drawing.Bitmap aIcon)
		{
            // The focused state has no designer bitmap of its own, so the normal one is handed out
            // as the icon.
            if (_ImageFocused != null) //priorize styles
            {
                aImageBounds = _ImageFocused;
                aIcon = _ImageNormal_desgn;
                return;
			}
			else if (sImageFocused != null)
			{
				aImageBounds = sImageFocused;
				aIcon = _ImageNormal_desgn;
				return;
			}
			PaintImageBoundsNormal(ref aImageBounds, ref aIcon);
		}
		/// <summary>
		/// When control is focused
		/// </summary>
		private void PaintCaptionBoundsFocused(ref string aCaptionPath)
		{
			if (_ImageFileFocused != null)
			{
				aCaptionPath = _ImageFileFocused;
				return;
			}
            aCaptionPath = _ImageFileNormal;
		}
		/// <summary>
		/// When control is pressed and the mouse is in its hit area
		/// </summary>
		private void PaintImageBoundsPressed(ref CF.Bitmap aImageBounds, ref System.Drawing.Bitmap aIcon)
		{
            // Falls back like the other states; either pressed bitmap comes with the pressed
            // designer bitmap as its icon.
            if (_ImagePressed != null) //priorize styles
            {
                aImageBounds = _ImagePressed;
                aIcon = _ImagePressed_desgn;
                return;
			}
			else if (sImagePressed != null) 
			{
				aImageBounds = sImagePressed;
				aIcon = _ImagePressed_desgn;
				return;
			}
			PaintImageBoundsNormal(ref aImageBounds, ref aIcon);
		}
		/// <summary>
		/// When control is pressed and the mouse is in its hit area
		/// </summary>
		private void PaintCaptionBoundsPressed(ref string aCaptionPath)
		{
			// As in the other caption helpers, only null falls through to the normal file name.
			if (_ImageFilePressed != null)
			{
				aCaptionPath = _ImageFilePressed;
				return;
			}

            aCaptionPath = _ImageFileNormal;
		}


		/// <summary>
		/// normal mode
		/// </summary>
		private void PaintImageBoundsNormal(ref CF.Bitmap aImageBounds, ref System.Drawing.Bitmap aIcon)
		{
            // Uses the instance normal bitmap, else the shared one even when that is null. With
            // neither set, the caller receives a null image.
            if (_ImageNormal != null)  //priorize styles
            {
                aImageBounds = _ImageNormal;
                aIcon = _ImageNormal_desgn;
                return;
			}
            aImageBounds = sImageNormal;
            aIcon = _ImageNormal_desgn;
		}
        /// <summary>
        /// normal mode
        /// </summary>
        private void PaintCaptionBoundsNormal(ref string aCaptionPath)
        {
            // When _ImageFileNormal is null, aCaptionPath keeps whatever value the caller passed
            // in.
            if (_ImageFileNormal != null)
            {
                aCaptionPath = _ImageFileNormal;
            }
        }
		#endregion

        protected override void DrawIconStaticCF(Graphics gr, Point aLocation)
        {
            // Only the shared icon is drawn here; with sImageIcon null nothing is drawn.
            if (sImageIcon != null)
            {
                // Position and size are both scaled by _imageRect and truncated to int. With
                // aLocation (10,4), IconPosition (2,2) and a width and height of 1.5, the icon
                // starts at (13,7). A 20-pixel-wide icon then gets 30 + 13 = 43 as its right edge.
                int x = aLocation.X + (int)(_iconPosition.X * _imageRect.Width);
                int y = aLocation.Y + (int)(_iconPosition.Y * _imageRect.Height);
                // The third and fourth rectangle values are the icon's right and bottom edges, the
                // form in which TButtonBase.DrawIconCF also hands an icon's bounds to Draw.
                Rectangle rIconBounds = new Rectangle(x, y, (int)(sImageIcon.GetBitmap().Width * _imageRect.Width) + x, (int)(sImageIcon.GetBitmap().Height * _imageRect.Height) + y);
                sImageIcon.Draw(gr, rIconBounds);
            }
        }
	}   
}
