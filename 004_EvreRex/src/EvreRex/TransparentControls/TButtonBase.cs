/*
 * Draws a skinned button control with a see-through look, and is meant to be subclassed. On
 * Windows NT hosts each paint draws the current image, icon and text straight onto the screen. On
 * other platforms the button draws itself once into a private bitmap and then copies that bitmap
 * onto the screen on each paint. Property setters, resizing, icon swaps, enabled changes and
 * parent PropertyChanged notifications discard that bitmap or flag it for a rebuild. A rebuild
 * draws the parent's offscreen image first, then a skin chosen from the enabled, focus and pressed
 * state, then the icon, the word-wrapped text and any Painted handlers.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Summary description for TButtonBase.
	/// </summary>
	public abstract class TButtonBase: UserControl, IDisposable
	{
		/// <summary>
		/// Used by Vibrate, which passes TouchMessageShowTimeOut as the duration.
		/// </summary>
		private VibrationHandler vibrateHandler = new VibrationHandler();

		/// <summary>
		/// Vibrate does nothing unless this is greater than zero.
		/// </summary>
		internal int TouchMessageShowTimeOut = 0;
		/// <summary>
		/// MyDispose disposes this stream and sets it to null.
		/// </summary>
		internal System.IO.Stream TouchMessageSound;
		/// <summary>
		/// Plain bitmaps for the up, pressed and disabled states. GetCurrentImg and DrawSkinDesktop
		/// use them on NT hosts; on other platforms DrawSkin uses them only when GetIconAndImage
		/// finds no SkinImage.
		/// </summary>
		internal Bitmap imgUp;
		internal Bitmap imgDown;
		internal Bitmap imgDisabled;
		internal Bitmap imgIcon;
		/// <summary>
		/// Skin images for each state. The Set* methods and MyDispose dispose them, so a SkinImage
		/// handed to this control is owned by it from then on.
		/// </summary>
		internal SkinImage iconUp;
		internal SkinImage iconDown;
		internal SkinImage iconIcon;
		internal SkinImage iconDisabled;
		internal SkinImage iconFocusedUp;
		internal SkinImage iconFocusedDown;
		/// <summary>
		/// Manifest resource name of the sound that the parameterless PlaySound plays; an empty
		/// string turns that sound off.
		/// </summary>
		internal string touchMessageID = string.Empty;
		internal string imageUpFileName = string.Empty;
		internal string imageDownFileName = string.Empty;
		internal string imageDisabledFileName = string.Empty;
		internal string iconFileName = string.Empty;
		internal string focusedImageUpFileName = string.Empty;
		internal string focusedImageDownFileName = string.Empty;
		/// <summary>
		/// Skin file names, looked up under the skins folder beside the assembly when
		/// WinCESettings.UsePngLibrary is set. An empty string means no file is set for that state.
		/// </summary>
		internal string skinFileNameUp = string.Empty;
		internal string skinFileNameDown = string.Empty;
		internal string skinFileNameIcon = string.Empty;
		internal string skinFileNameDisable = string.Empty;
		internal string focusedSkinFileNameUp = string.Empty;
		internal string focusedSkinFileNameDown = string.Empty;

		/// <summary>
		/// Every skin draw sets this to false.
		/// </summary>
		internal bool useIconMouseDown = true;
		/// <summary>
		/// When true, an ExternalCall press selects the pressed images, and focus can select the
		/// focused-down image.
		/// </summary>
		internal bool HasFocusEvents = false;
		
		/// <summary>
		/// Its Alignment sets where each line sits horizontally. DrawText works out the vertical
		/// position itself from LineAlignment.
		/// </summary>
		internal StringFormat TextFormat;
		
		internal bool boolAutoScaleMode = true;
		internal bool boolStretchImage = false;
		internal Alignment enumAlignment = Alignment.TopLeft;
		/// <summary>
		/// Multiplies icon sizes, icon offsets and text margins. ScaleControl sets it only while
		/// AutoScale is on, and DrawSkin resets it to 1 x 1 when AutoScale is off.
		/// </summary>
		internal SizeF scaleFactor = new SizeF(1f, 1f);
		/// <summary>
		/// Offset of the icon from the drawing origin before scaling; the default (2, 2) becomes
		/// (3, 3) at a 1.5 factor.
		/// </summary>
		internal Point iconALocation = new Point(2, 2);
		internal int iconWidth;
		internal int iconHeight;
		
		//text alignment properties
		private int intTextAlignLeftOuterMargin = 2;
		/// <summary>
		/// All four margins are stored unscaled; the TextMargin* getters multiply them by
		/// scaleFactor.
		/// </summary>
		private int intTextAlignRightOuterMargin = 2;
		private int intTextAlignTopOuterMargin = 2;
		private int intTextAlignBottomOuterMargin = 2;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.PaintEventHandler paintedHandler;
		// The parent whose PropertyChanged this button listens to, and the handler added there.
		private INotifyPropertyChanged notifyingParent;
		private PropertyChangedEventHandler parentPropertyChanged;

		//Use double-buffering instead of normal paint.
		private Graphics gdiBmpGraphic = null;
		/// <summary>
		/// Cached rendering of the whole button, drawn through gdiBmpGraphic. Setting repaintBuffer
		/// makes the next OnPaintBackground throw both away and draw them again.
		/// </summary>
		private Bitmap gdiBmpBmp = null;
		private bool repaintBuffer = false;

		#region WinCE Methods
		
		/// <summary>
		/// Native renderer that draws a PNG file, given as a BSTR path, onto a device context at x,
		/// y. A result of zero means success.
		/// </summary>
		[DllImport("PNGNative.dll", EntryPoint = "DrawPNG", SetLastError = true)]
		static extern int DrawPNG(IntPtr pImage, IntPtr hdcGraphics, int x, int y);
		#endregion		
		/// <summary>
		/// True while OnPaintBackground runs. The parent PropertyChanged handler checks it so that
		/// notifications raised during painting don't start another Refresh.
		/// </summary>
		internal bool onPaintEntered = false;
		private bool disposed = false;
		/// <summary>
		/// Marks the button as pressed from outside. Together with HasFocusEvents it selects the
		/// pressed images.
		/// </summary>
		internal bool ExternalCall = false;
		
		public TButtonBase()
		{
			// Only off the device, where the designer runs, is InitializeComponent called and the
			// components container created.
			if(System.Environment.OSVersion.Platform != PlatformID.WinCE)
			{
				// Required for Windows.Forms Class Composition Designer support
				InitializeComponent();
			}
			// Transparent back color plus the parent-image copy in DrawBackground give the
			// see-through look.
			BackColor = System.Drawing.Color.Transparent;
			base.Text = "TButton";
			
			// Text is centred both ways by default; the ShouldSerializeTextAlign* methods treat
			// Center as the value left out of serialization.
			TextFormat = new StringFormat();
			TextFormat.Alignment = StringAlignment.Center;
			TextFormat.LineAlignment = StringAlignment.Center;

			// Hooks the new parent's PropertyChanged so that any change on the parent rebuilds and
			// repaints this button's cached bitmap. The handler moves from the old parent to the
			// new one each time the parent changes.
			this.ParentChanged += new EventHandler(delegate(object sender, EventArgs e)
			{
				// Unhooking the old parent first keeps an earlier parent from holding a handler on
				// this button and repainting it after it has moved.
				if (notifyingParent != null)
				{
					notifyingParent.PropertyChanged -= parentPropertyChanged;
				}
				notifyingParent = this.Parent as INotifyPropertyChanged;
				if (this.Parent != null)
				{
					INotifyPropertyChanged parent = notifyingParent;
					if (parent != null)
					{
						// The handler is kept in parentPropertyChanged so that the next
						// ParentChanged can remove exactly this delegate.
						parent.PropertyChanged += parentPropertyChanged = new PropertyChangedEventHandler(delegate(object s, PropertyChangedEventArgs ev)
						{
							if (onPaintEntered)
							{
								return;
							}
							repaintBuffer = true;
							Refresh();
						});
					}//end of if
				}
			});

			//set semi-skin events handler
			this.EnabledChanged += new EventHandler(EnableStateChanged);
		}//end of constructor
		/// <summary>
		/// The disposed flag makes a second call a no-op. MyDispose runs only on an explicit
		/// Dispose, not from the finalizer, because the objects it releases are managed.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (!disposed)
			{
				if( disposing )
				{
					MyDispose();
				}//end of if (disposing)
				if( disposing && components != null )
				{
					components.Dispose();
				}//end of if (disposing)
				base.Dispose( disposing );
			}
			disposed = true;
		}

		#region Windows.Forms Class Composition Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		}
		
		#endregion

		/// <summary>
		/// The accessors are synchronized on the instance, so adding and removing handlers from
		/// different threads don't interleave.
		/// </summary>
		public event System.Windows.Forms.PaintEventHandler Painted 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add 
			{
				paintedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove 
			{
				paintedHandler -= value;
			}
		}

		/// <summary>
		/// Clips to a control-sized rectangle at aLocation before calling the handlers, so they
		/// can't draw past the button. ResetClip leaves the Graphics with no clip afterwards.
		/// </summary>
		protected void OnPainted(Graphics gr, Point aLocation)
		{
			if(paintedHandler != null)
			{
				Rectangle rc = new Rectangle(aLocation.X, aLocation.Y, this.Width, this.Height);
				using(Region rg = new Region(rc))
				{
					gr.Clip = rg;
					paintedHandler(this, new PaintEventArgs(gr, rc));
					gr.ResetClip();
				}
			}
		}
		/// <summary>
		/// Used by the desktop draw path. A disabled button returns imgDisabled even when that is
		/// null, and then no image is drawn.
		/// </summary>
		internal virtual Bitmap GetCurrentImg()
		{
			if (!this.Enabled)
            {
				return imgDisabled;
			}
			else if (this.HasFocusEvents && this.ExternalCall)
            {
				return imgDown;
			}
			else
            {
				return imgUp;
			}
		}
		internal virtual SkinImage GetIconUp()
		{
			return iconUp;
		}
		/// <summary>
		/// Disposes the current icon before storing the new one. Re_Paint drops the cached bitmap
		/// so the next paint redraws it with the new icon. The other Set* methods follow the same
		/// pattern.
		/// </summary>
		internal virtual void SetIconUp(SkinImage e)
		{
			if (iconUp != null)
			{
				iconUp.Dispose();
				iconUp = null;
			}
			iconUp = e;
			Re_Paint();
			Invalidate();
		}
		internal virtual SkinImage GetIconDown()
		{
			return iconDown;
		}
		internal virtual void SetIconDown(SkinImage e)
		{
			if (iconDown != null)
			{
				iconDown.Dispose();
				iconDown = null;
			}
			iconDown = e;
			Re_Paint();
			Invalidate();
		}
		internal virtual SkinImage GetIconIcon()
		{
			return iconIcon;
		}
		internal virtual void SetIconIcon(SkinImage e)
		{
			if (iconIcon != null)
			{
				iconIcon.Dispose();
				iconIcon = null;
			}
			iconIcon = e;
			Re_Paint();
			Invalidate();
		}

		internal virtual SkinImage GetIconDisable()
		{
			return iconDisabled;
		}
		internal virtual void SetIconDisable(SkinImage e)
		{
			if (iconDisabled != null)
			{
				iconDisabled.Dispose();
				iconDisabled = null;
			}
			iconDisabled = e;
			Re_Paint();
			Invalidate();
		}
		internal virtual SkinImage GetIconFocusedUp()
		{
			return iconFocusedUp;
		}
		internal virtual void SetIconFocusedUp(SkinImage e)
		{
			if (iconFocusedUp != null)
			{
				iconFocusedUp.Dispose();
				iconFocusedUp = null;
			}
			iconFocusedUp = e;
			Re_Paint();
			Invalidate();
		}
		internal virtual SkinImage GetIconFocusedDown()
		{
			return iconFocusedDown;
		}
		internal virtual void SetIconFocusedDown(SkinImage e)
		{
			if (iconFocusedDown != null)
			{
				iconFocusedDown.Dispose();
				iconFocusedDown = null;
			}
			iconFocusedDown = e;
			Re_Paint();
			Invalidate();
		}

		/// <summary>
		/// Returns true on any Win32NT host, whether or not a designer is running.
		/// </summary>
		protected bool IsDesignMode
		{
			get
			{
				// bug fix for mono
				return (System.Environment.OSVersion.Platform == PlatformID.Win32NT);
			}
		}
		/// <summary>
		/// For example, a stored margin of 2 at a width factor of 1.5 returns 3. The setter
		/// compares against the unscaled value, so setting the same number does not repaint.
		/// </summary>
		public int TextMarginLeft
		{
			get
			{
				return (int)(intTextAlignLeftOuterMargin * scaleFactor.Width);
			}
			set
			{
				if(intTextAlignLeftOuterMargin != value)
				{
					intTextAlignLeftOuterMargin = value;
					Re_Paint();
					Invalidate();
				}
			}
		}
		public int TextMarginRight
		{
			get
			{
				return (int)(intTextAlignRightOuterMargin * scaleFactor.Width);
			}
			set
			{
				if(intTextAlignRightOuterMargin != value)
				{
					intTextAlignRightOuterMargin = value;
					Re_Paint();
					Invalidate();
				}
			}
		}
		
		public int TextMarginTop
		{
			get
			{
				return (int)(intTextAlignTopOuterMargin * scaleFactor.Height);
			}
			set
			{
				if(intTextAlignTopOuterMargin != value)
				{
					intTextAlignTopOuterMargin = value;
					Re_Paint();
					Invalidate();
				}
			}
		}

		public int TextMarginBottom
		{
			get
			{
				return (int)(intTextAlignBottomOuterMargin * scaleFactor.Height);
			}
			set
			{
				if(intTextAlignBottomOuterMargin != value)
				{
					intTextAlignBottomOuterMargin = value;
					Re_Paint();
					Invalidate();
				}
			}
		}

		//Image alignment properties
		public Alignment ImageAlignment
		{
			get
			{
				return enumAlignment;
			}
			set
			{
				if(enumAlignment != value)
				{
					enumAlignment = value;
					Re_Paint();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Designer convention: the property is written out only when it differs from its default,
		/// here TopLeft.
		/// </summary>
		protected virtual bool ShouldSerializeImageAlignment()
		{
			return ImageAlignment != Alignment.TopLeft;
		}

		/// <summary>
		/// Changing this doesn't repaint by itself. It only affects later ScaleControl calls and
		/// the next DrawSkin.
		/// </summary>
		public bool AutoScale
		{
			get
			{
				return boolAutoScaleMode;
			}
			set
			{
				boolAutoScaleMode = value;
			}
		}

		protected virtual bool ShouldSerializeAutoScale()
		{
			return !boolAutoScaleMode;
		}
		
		//StrecthImage properties
		public bool StretchImage
		{
			get
			{
				return boolStretchImage;
			}
			// Repaints on every assignment, even when the value is unchanged.
			set
			{
				boolStretchImage = value;
				Re_Paint();
				Invalidate();
			}
		}
		
		protected virtual bool ShouldSerializeStretchImage()
		{
			return boolStretchImage;
		}

		//Text alignment properties
		public override System.Drawing.Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				Re_Paint();
				Invalidate();
			}
		}

		public System.Drawing.StringAlignment TextAlignHorizontal
		{
			get
			{
				return TextFormat.Alignment;
			}
			set
			{
				TextFormat.Alignment = value;
				Re_Paint();
				Invalidate();
			}
		}

		protected virtual bool ShouldSerializeTextAlignHorizontal()
		{
			return TextFormat.Alignment != StringAlignment.Center;
		}

		public System.Drawing.StringAlignment TextAlignVertical
		{
			get
			{
				return TextFormat.LineAlignment;
			}
			set
			{
				TextFormat.LineAlignment = value;
				Re_Paint();
				Invalidate();
			}
		}

		protected virtual bool ShouldSerializeTextAlignVertical()
		{
			return TextFormat.LineAlignment != StringAlignment.Center;
		}

		//Text
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				if (base.Text != value)
				{
					base.Text = value;
					Re_Paint();
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Always true, so Text is serialized even when it equals the constructor's default.
		/// </summary>
		protected virtual bool ShouldSerializeText()
		{
			return true;
		}
		/// <summary>
		/// Only sets the flag; the stale bitmap is discarded at the next OnPaintBackground.
		/// </summary>
		private void EnableStateChanged(object sender, EventArgs e)
		{
			repaintBuffer = true;
			Invalidate();
		}


		#region IDisposable Members
		~TButtonBase()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
		/// <summary>
		/// Releases the sound, the skin images, the bitmaps and the double buffer, setting each to
		/// null. A second call therefore finds nothing left to release.
		/// </summary>
		public virtual void MyDispose()
		{
			if (TouchMessageSound != null)
			{
				TouchMessageSound.Dispose();
				TouchMessageSound = null;
			}
			if (iconUp != null)
			{
				iconUp.Dispose();
				iconUp = null;
			}
			if (iconDown != null)
			{
				iconDown.Dispose();
				iconDown = null;
			}
			if (iconDisabled != null)
			{
				iconDisabled.Dispose();
				iconDisabled = null;
			}
			if (iconIcon != null)
			{
				iconIcon.Dispose();
				iconIcon = null;
			}
			if (iconFocusedUp != null)
			{
				iconFocusedUp.Dispose();
				iconFocusedUp = null;
			}
			if (iconFocusedDown != null)
			{
				iconFocusedDown.Dispose();
				iconFocusedDown = null;
			}

			//Dispose desktop's data
			if (imgUp != null)
			{
				imgUp.Dispose();
				imgUp = null;
			}
			if (imgDown != null)
			{
				imgDown.Dispose();
				imgDown = null;
			}
			if (imgDisabled != null)
			{
				imgDisabled.Dispose();
				imgDisabled = null;
			}
			if (imgIcon != null)
			{
				imgIcon.Dispose();
				imgIcon = null;
			}
			//double-buffering:
			if (gdiBmpBmp != null)
			{
				gdiBmpBmp.Dispose();
				gdiBmpBmp = null;
			}
			if (gdiBmpGraphic != null)
			{
				gdiBmpGraphic.Dispose();
				gdiBmpGraphic = null;
			}
		}

		/// <summary>
		/// Opens the manifest resource named touchMessageID in this assembly for each call, and
		/// plays it.
		/// </summary>
		protected void PlaySound()
		{			
			if (touchMessageID != null && touchMessageID.Length > 0)
			{
				System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(touchMessageID);
				new Sound(stream).Play();
			}
		}

		protected void PlaySound(System.IO.Stream aStream)
		{
			if(aStream != null)
			{
				new Sound(aStream).Play();
			}
		}

		protected void Vibrate()
		{
			if (TouchMessageShowTimeOut > 0)
			{
				vibrateHandler.Vibrate(TouchMessageShowTimeOut);
			}
		}

		/// <summary>
		/// Dropping the cache makes CreateIfNeeded build a bitmap at the new size on the next
		/// paint.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			Re_Paint();
		}

		/// <summary>
		/// Disposes and clears the cached Graphics and bitmap. Nothing is drawn here;
		/// CreateIfNeeded and DrawSkin build them again on the next OnPaintBackground.
		/// </summary>
		internal virtual void Re_Paint()
		{
			if (gdiBmpGraphic != null)
			{
				gdiBmpGraphic.Dispose();
				gdiBmpGraphic = null;
			}
			if (gdiBmpBmp != null)
			{
				gdiBmpBmp.Dispose();
				gdiBmpBmp = null;
			}
		}

		/// <summary>
		/// Tests client coordinates; any exception from the bounds check gives false.
		/// </summary>
		internal bool IsValidPoint(int x, int y)
		{
			bool b = false;
			try
			{
				b = ClientRectangle.Contains(x, y);
			}
			catch (Exception)
			{

			}
			return b;
		}

		/// <summary>
		/// All drawing happens here, which is why OnPaint is empty. Off NT, the rebuild flag is
		/// handled first, the skin is drawn only when a new cache bitmap was just created, and the
		/// cache is then copied onto the screen. On NT the skin is drawn directly on every paint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			onPaintEntered = true;
			// bug fix for mono
			if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				if (this.repaintBuffer)
				{
					this.Re_Paint();
					this.repaintBuffer = false;
				}
				
				//the first time will be generated base gdiBmpGraphic
				//after that we just use the existing value. 
				//to re_paint the base graphic we set baseGraphic  = null by call Repaint();
				if (this.CreateIfNeeded())
				{
					DrawSkin(gdiBmpGraphic, new Point(0, 0));
				}
				//draw the base image
				e.Graphics.DrawImage(gdiBmpBmp, 0, 0);
			}
			else
			{
				base.OnPaintBackground(e);
				DrawSkinDesktop(e.Graphics, new Point(0, 0));
			}
			onPaintEntered = false;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Returns true only when it has just created a blank control-sized bitmap. That tells the
		/// caller the bitmap still has to be drawn.
		/// </summary>
		private bool CreateIfNeeded()
		{
			if (gdiBmpBmp == null)
			{
				//create baseGraphic.
				gdiBmpBmp = new Bitmap(this.Width, this.Height);
				gdiBmpGraphic = System.Drawing.Graphics.FromImage(gdiBmpBmp);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Drawing order matters: the background goes first, then the skin image, the icon, the
		/// text and the Painted handlers, so each layer covers the one before. With UsePngLibrary
		/// the skin comes from a PNG file through the native renderer. Otherwise it comes from a
		/// SkinImage, or from a bitmap with its corner colour keyed out.
		/// </summary>
		internal virtual void DrawSkin(Graphics gr, Point ALocation)
		{
			useIconMouseDown = false;
			if (!boolAutoScaleMode)
			{
				scaleFactor = new SizeF(1f, 1f);
			}

			DrawBackground(gr, ALocation);

			//Only for CF
			if (WinCESettings.UsePngLibrary)
			{
				string fileName = string.Empty;
				GetFileImageName(ref fileName);
				// The file name from GetFileImageName is resolved under a skins folder in the
				// assembly's directory.
				string path = GetAppPath() + @"\skins\" + fileName;
				if (System.IO.Path.GetExtension(path).ToLower().EndsWith(@".png") && System.IO.File.Exists(path))
				{
					IntPtr pPng = Marshal.StringToBSTR(path);
					// The device context must be released before the Graphics is used again. The
					// BSTR is freed only after the native call returns.
					IntPtr hdc = gr.GetHdc();
					int res = DrawPNG(pPng, hdc, ALocation.X, ALocation.Y);
					gr.ReleaseHdc(hdc);
					Marshal.FreeBSTR(pPng);
					if (res != 0)
					{
						MessageBox.Show("Error loading accelorator .png file: " + res.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}
				else
				{
					// An empty file name means no skin is set for this state, so no error is
					// shown.
					if (fileName != string.Empty)
					{
						MessageBox.Show("Error loading .png file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				}
			}//end of if
			else
			{
				SkinImage aIconX = null;
				Bitmap aImgX = null;
				GetIconAndImage(ref aIconX, ref aImgX);
				if (aIconX != null)
				{ 
					int iWidth, iHeight;
					// Stretch fills the control's bounds; otherwise the icon's own size is
					// multiplied by scaleFactor, so a 40 x 20 icon at 1.5 x 1.5 becomes 60 x 30.
					if (boolStretchImage)
					{//Stretch
						iWidth = Bounds.Width;
						iHeight = Bounds.Height;
					}
					else
					{//Scaled
						iWidth = (int)(aIconX.GetSize().Width * scaleFactor.Width);
						iHeight = (int)(aIconX.GetSize().Height * scaleFactor.Height);
					}
					Rectangle r2 = GetDrawingRect(ALocation, iWidth, iHeight);
					aIconX.Draw(gr, r2);
				}
				else if (aImgX != null)
				{
					// GetDrawingRect returns the right and bottom edges in Width and Height; the
					// next two lines subtract X and Y to get back a real size.
					Rectangle r1 = GetDrawingRect(ALocation, aImgX.Size.Width, aImgX.Size.Height);
					r1.Width = r1.Width - r1.X;
					r1.Height = r1.Height - r1.Y;
					Rectangle r2 = new Rectangle(0, 0, aImgX.Width, aImgX.Height);
					ImageAttributes IA = new ImageAttributes();
					// The top-left pixel's colour becomes transparent throughout the bitmap.
					Color firstPixel = GetFirstPixelColor(aImgX);
					IA.SetColorKey(firstPixel, firstPixel);
					gr.DrawImage(aImgX, r1, r2.X, r2.Y, r2.Width, r2.Height, GraphicsUnit.Pixel, IA);
					IA.Dispose();
				}
				//End of if
			}//End of iF

			DrawIconCF(gr, ALocation);
			DrawText(gr, ALocation);
			OnPainted(gr, ALocation);
		}

		/// <summary>
		/// Chooses in priority order. A disabled button uses the disabled pair, but only if a
		/// disabled icon exists. Otherwise an external press uses the focused-down icon when
		/// focused, else the down icon, falling back to up when no down icon exists. Otherwise
		/// focus with a focused-up icon selects the focused-down icon when HasFocusEvents is set
		/// and one exists, else the focused-up icon. Anything else uses the up pair.
		/// </summary>
		internal virtual void GetIconAndImage(ref SkinImage oIcon, ref Bitmap oImg)
		{
			if (!this.Enabled && (iconDisabled != null))
			{
				oIcon = iconDisabled;
				oImg = imgDisabled;
			}
			else if (this.HasFocusEvents && this.ExternalCall)
			{
				if (this.Focused && this.iconFocusedDown != null)
				{
					oIcon = iconFocusedDown;
					oImg = imgDown;
				}
				else
				{
					if (this.iconDown == null)
					{
						oIcon = iconUp;
						oImg = imgUp;
					}
					else
					{
						oIcon = iconDown;
						oImg = imgDown;
					}
				}
			}
			else
			{
				if (this.Focused && this.iconFocusedUp != null)
				{
					if (this.HasFocusEvents && this.iconFocusedDown != null)
					{
						oIcon = iconFocusedDown;
						oImg = imgDown;
					}
					else
					{
						if (this.iconFocusedUp != null)
						{
							oIcon = this.iconFocusedUp;
							oImg = imgUp;
						}
						else
						{
							oIcon = iconUp;
							oImg = imgUp;
						}
					}
				}
				else
				{
					oIcon = iconUp;
					oImg = imgUp;
				}
			}
		}

		/// <summary>
		/// Follows the same priority as GetIconAndImage, with file names instead of images and an
		/// empty string meaning not set. For example, a focused, enabled button with only
		/// focusedSkinFileNameUp set gets that name.
		/// </summary>
		internal virtual void GetFileImageName(ref string fileName)
		{
			if (!this.Enabled && skinFileNameDisable != string.Empty)
			{
				fileName = this.skinFileNameDisable;
			}
			else if (this.HasFocusEvents && this.ExternalCall)
			{
				if (this.Focused && this.focusedSkinFileNameDown != string.Empty)
				{
					fileName = this.focusedSkinFileNameDown;
				}
				else
				{
					if (this.skinFileNameDown == string.Empty)
					{
						fileName = this.skinFileNameUp;
					}
					else
					{
						fileName = this.skinFileNameDown;
					}
				}
			}
			else
			{
				if (this.Focused && this.focusedSkinFileNameUp != string.Empty)
				{
					if (this.HasFocusEvents && this.focusedSkinFileNameDown != string.Empty)
					{
						fileName = this.focusedSkinFileNameDown;
					}
					else
					{
						if (this.focusedSkinFileNameUp != string.Empty)
						{
							fileName = this.focusedSkinFileNameUp;
						}
						else
						{
							fileName = this.skinFileNameUp;
						}
					}
				}
				else
				{
					fileName = this.skinFileNameUp;
				}
			}
		}

		/// <summary>
		/// Only the X and Y of the aligned rectangle are used. Stretching fills the whole control;
		/// otherwise the image is drawn at its own pixel size.
		/// </summary>
		internal virtual void DrawSkinDesktop(Graphics gr, Point aLocation)
		{
			useIconMouseDown = false;
			Bitmap img = GetCurrentImg();
			if (img != null)
			{
				Rectangle rect = GetDrawingRect(aLocation, img.Width, img.Height);
				Rectangle destRect;
				if (boolStretchImage)
				{
					destRect = new Rectangle(0, 0, this.Width, this.Height);
				}
				else
				{
					destRect = new Rectangle(rect.X, rect.Y, img.Width, img.Height);
				}
				Rectangle srcRect = new Rectangle(0, 0, img.Width, img.Height);
				gr.DrawImage(img, destRect, srcRect, GraphicsUnit.Pixel);
			}
			DrawIconDesktop(gr, aLocation);
			DrawText(gr, aLocation);
		}

		/// <summary>
		/// A loaded iconIcon takes precedence and returns early. The rectangle's width and height
		/// slots hold right and bottom edges, the same form that GetDrawingRect returns. Next comes
		/// the native PNG path when the icon file exists, and otherwise the DrawIconStaticCF hook.
		/// </summary>
		protected virtual void DrawIconCF(Graphics gr, Point aLocation)
		{
			int left, top;
			if (iconIcon != null)
			{
				left = aLocation.X + (int)(iconALocation.X * scaleFactor.Width);
				top = aLocation.Y + (int)(iconALocation.Y * scaleFactor.Height);
				Rectangle rect = new Rectangle(left, top, (int)(iconIcon.GetSize().Width * scaleFactor.Width) + left, (int)(iconIcon.GetSize().Height * scaleFactor.Height) + top);
				iconIcon.Draw(gr, rect);
				return;
			}
			if (WinCESettings.UsePngLibrary && System.IO.File.Exists(GetAppPath() + @"\skins\" + skinFileNameIcon))
			{
				left = aLocation.X + (int)(iconALocation.X * scaleFactor.Width);
				top = aLocation.Y + (int)(iconALocation.Y * scaleFactor.Height);
				if (skinFileNameIcon != null && skinFileNameIcon != string.Empty)
				{
					string path = GetAppPath() + @"\skins\" + skinFileNameIcon;
					IntPtr pPng = Marshal.StringToBSTR(path);
					IntPtr hdc = gr.GetHdc();
					int res = DrawPNG(pPng, hdc, left, top);
					gr.ReleaseHdc(hdc);
					Marshal.FreeBSTR(pPng);
					if (res != 0)
					{
						MessageBox.Show("Error loading icon .png file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
						return;
					}
				}
			}
			else
			{
				DrawIconStaticCF(gr, aLocation);
			}
		}

		/// <summary>
		/// Does nothing here; subclasses can draw a fixed icon.
		/// </summary>
		protected virtual void DrawIconStaticCF(Graphics gr, Point aLocation)
		{
		}

		/// <summary>
		/// Draws imgIcon at its own pixel size. Only the offset is scaled, not the size.
		/// </summary>
		protected virtual void DrawIconDesktop(Graphics gr, Point aLocation)
		{
			int left, top;
			if (imgIcon != null)
			{
				left = aLocation.X + (int)(iconALocation.X * scaleFactor.Width);
				top = aLocation.Y + (int)(iconALocation.Y * scaleFactor.Height);
				Rectangle rc = new Rectangle(0, 0, imgIcon.Width, imgIcon.Height);
				Rectangle rect = new Rectangle(left, top, rc.Width, rc.Height);
				gr.DrawImage(imgIcon, rect, rc, GraphicsUnit.Pixel);
			}
		}
		/// <summary>
		/// The text box is the control's area minus the scaled margins, shifted by aLocation.
		/// </summary>
		internal virtual void DrawText(Graphics gr, Point aLocation)
		{
			if (!(string.IsNullOrEmpty(Text)))
			{
				Rectangle rc = GetTextBounds(aLocation);
				DrawText(gr, rc);
			}
		}
		internal virtual void DrawText(Graphics gr, Rectangle aRect)
		{
			if (this.Text == null || this.Text.Length == 0 || aRect.Width <= 0)
			{
				return;
			}
			SolidBrush textBrush = new SolidBrush(this.ForeColor);
			string[] lines = BreakText(gr, this.Font, this.Text, aRect.Width);
			SizeF proposedSize = new SizeF(0f, 0f);
			float maxRectangleWidth = 0f;
			float maxRectangleHeight = 0f;
			for (int i = 0; i < lines.Length; i++)
			{
				proposedSize = gr.MeasureString(lines[i], this.Font);
				if (maxRectangleWidth < proposedSize.Width)
				{
					maxRectangleWidth = proposedSize.Width;
				}
				if (maxRectangleHeight < proposedSize.Height)
				{
					maxRectangleHeight = proposedSize.Height;
				}
			}
			SizeF TextSize = new SizeF(maxRectangleWidth, maxRectangleHeight * lines.Length);
			Rectangle rect;
			float left = aRect.X;
			float top = aRect.Y;
			if (this.TextFormat.LineAlignment != StringAlignment.Near)
			{
				if (TextFormat.LineAlignment == StringAlignment.Center)
				{
					top = top + (int)((aRect.Height - TextSize.Height) / 2f);
				}
				else
				{
					top = top + (int)(aRect.Height - TextSize.Height);
				}
			}
			// TextFormat still applies inside each one-line rectangle, which sets the horizontal
			// position.
			rect = new Rectangle((int)left, (int)top, aRect.Width, (int)maxRectangleHeight);
			//prepair the clipping region
			Region r = new Region(aRect);
			gr.Clip = r;
			//draw the text
			rect.Height = (int)maxRectangleHeight;
			for (int i = 0; i < lines.Length; i++)
			{
				gr.DrawString(lines[i], this.Font, textBrush, rect, TextFormat);
				rect.Y += (int)maxRectangleHeight;
			}
			//reset the clip
			gr.ResetClip();
			r.Dispose();
			r = null;
			textBrush.Dispose();
			textBrush = null;
		}//end of DrawText

		/// <summary>
		/// Splits on a literal separator string, keeping empty pieces: "a\nb\n" gives "a", "b" and
		/// "". Text with no separator comes back as a single element.
		/// </summary>
		internal static string[] Split(string text, string separator)
		{
			List<string> output = new List<string>();
			string str = text;

			int index = str.IndexOf(separator);
			while (index > -1)
			{

				output.Add(str.Substring(0, index));
				str = str.Remove(0, index + separator.Length);
				index = str.IndexOf(separator);

			}
			output.Add(str);
			return output.ToArray();
		}//end of Split

		/// <summary>
		/// Splits hard breaks first, at "\n" and then at "\r", and word-wraps each resulting piece
		/// separately.
		/// </summary>
		internal static string[] BreakText(Graphics g, Font f, string aText, int maxWidth)
		{
			List<string> Lines = new List<string>();
			foreach (string line in Split(aText, "\n"))
			{
				Lines.AddRange(BreakTextLine(g, f, line, maxWidth));
			}
			return Lines.ToArray();
		}
		internal static string[] BreakTextLine(Graphics g, Font f, string aText, int maxWidth)
		{
            List<string> Lines = new List<string>();
            foreach (string line in Split(aText, "\r"))
            {
                Lines.AddRange(BreakText1Line(g, f, line, maxWidth));
            }
            return Lines.ToArray();
		}
        /// <summary>
        /// Text that already measures narrower than maxWidth comes back unchanged. Otherwise words
        /// are added greedily while the line stays narrower than maxWidth. A word that does not fit
        /// on an empty line, or that is wider than maxWidth on its own, is cut character by
        /// character and the leftover starts the next line. If not even one character fits, the
        /// whole text is returned as a single line.
        /// </summary>
        private static string[] BreakText1Line(Graphics g, Font f, string aText, int maxWidth)
        {
            string stringLine;
            string longString;
            string output;

            SizeF maxSize = g.MeasureString(aText, f);
            if (maxSize.Width < maxWidth)
            {
                return new string[] { aText };
            }
            aText = aText.Replace("\r", " ");
            aText = aText.Replace("\n", " ");
            aText = aText.Replace("╖", "Y");
            aText = aText.Replace("\t", " ");
            aText = aText.Replace("─", "y");
            aText = aText.Replace("╯", "í");

            //the array contains all words in the string
            string[] words = aText.Split(' ');
            // Initial capacity only; the list grows as lines are added.
            List<string> Lines = new List<string>(aText.Length / maxWidth);
            // the variable is a string store in a line.
            string sLine = string.Empty;
            //loop in all words.
            foreach (string word in words)
            {
                if (word.Length > 0)
                {   //tempWidth is the size of the current line with the word appended.
                    SizeF tempWidth = g.MeasureString(sLine + " " + word, f);
                    if (tempWidth.Width < maxWidth)
                    {
                        //continue adding to 1 line.
                        if (Lines.Count == 0 && sLine.Length == 0)
                        {
                            sLine = word;
                        }
                        else
                        {
                            sLine = sLine + " " + word;
                        }
                    }
                    else if (sLine == string.Empty || g.MeasureString(word, f).Width > maxWidth)
                    {   //word is too long, must split it
                        if (sLine != string.Empty)
                        {
                            Lines.Add(sLine);
                        }
                        longString = word;
                        do
                        {
                            stringLine = string.Empty;
                            // Builds the longest prefix of longString whose measured width does
                            // not exceed maxWidth.
                            for (// search in longString, we need to search for a substring fit in 1 line.
                                // int i is the number of the character , starting with first character in the longString, if the maxWidth is larger than 
                                // break, else we accumulate the builder.
                                int i = 0;
                                i < longString.Length;
                                i++)
                            {
                                if (g.MeasureString(stringLine + longString[i], f).Width > maxWidth) break;
                                stringLine += longString[i];
                            }
                            if (stringLine.Length == 0) // the word is too long we return it
                            {
                                return new string[] { aText };
                            }

                            //add string into line
                            Lines.Add(stringLine);
                            // The pieces repeat until the rest of the word fits; that remainder
                            // becomes the current line, so later words can follow it.
                            longString = longString.Remove(0, stringLine.Length);

                        } while (g.MeasureString(longString, f).Width > maxWidth);
                        sLine = longString;
                    }
                    else
                    {
                        Lines.Add(sLine);
                        sLine = word;
                    }
                }
            }
            if (sLine != string.Empty)
            {
                Lines.Add(sLine);
            }
            return Lines.ToArray();
        }
		/// <summary>
		/// For a 100 x 30 control at scale 1 with all margins 2, this gives (x + 2, y + 2, 96, 26).
		/// </summary>
		internal virtual Rectangle GetTextBounds(Point aLocation)
		{
			int left, top;
			int width, height;

			left = aLocation.X + TextMarginLeft;
			top = aLocation.Y + TextMarginTop;

			width = this.Width - TextMarginLeft - TextMarginRight;
			height = this.Height - TextMarginTop - TextMarginBottom;

			return new Rectangle(left, top, width, height);
		}

		/// <summary>
		/// The returned rectangle's Width and Height hold the right and bottom edges, not a size.
		/// For a 100-wide control, a 40-wide image and MiddleCenter, offsetX is 30, X is 30 and the
		/// Width field is 70. Stretching skips alignment. An image larger than the control gives
		/// negative offsets.
		/// </summary>
		internal virtual Rectangle GetDrawingRect(Point aLocation, int Width, int Height)
		{
			Rectangle rect;
			int offsetX = 0, offsetY = 0;
			if (this.boolStretchImage)
			{
				rect = new Rectangle(aLocation.X + offsetX, aLocation.Y + offsetY, aLocation.X + offsetX + Width, aLocation.Y + offsetY + Height);
				return rect;
			}
			switch (this.enumAlignment)
			{
				case Alignment.TopLeft:
					break;
				case Alignment.TopCenter:
					offsetX = (this.Width - Width) / 2;
					break;
				case Alignment.TopRight:
					offsetX = this.Width - Width;
					break;
				case Alignment.MiddleLeft:
					offsetY = (this.Height - Height) / 2;
					break;
				case Alignment.MiddleCenter:
					offsetX = (this.Width - Width) / 2;
					offsetY = (this.Height - Height) / 2;
					break;
				case Alignment.MiddleRight:
					offsetX = this.Width - Width;
					offsetY = (this.Height - Height) / 2;
					break;
				case Alignment.BottomLeft:
					offsetY = this.Height - Height;
					break;
				case Alignment.BottomCenter:
					offsetX = (this.Width - Width) / 2;
					offsetY = this.Height - Height;
					break;
				case Alignment.BottomRight:
					offsetX = this.Width - Width;
					offsetY = this.Height - Height;
					break;
				default:
					break;
			}
			rect = new Rectangle(aLocation.X + offsetX, aLocation.Y + offsetY, aLocation.X + offsetX + Width, aLocation.Y + offsetY + Height);
			return rect;
		}

		/// <summary>
		/// When the parent offers an offscreen image, the part of it under this control's bounds is
		/// copied in at aLocation, so the parent's picture shows through. Otherwise the surface is
		/// filled with the parent's back color, or with the button's own when it has no parent.
		/// </summary>
		internal virtual void DrawBackground(Graphics gr, Point aLocation)
		{

			IControlBackground parInterface = this.Parent as IControlBackground;

			if (parInterface == null || parInterface.OffscreenImage == null)
			{
				//default
				if (this.Parent != null)
				{
					gr.Clear(this.Parent.BackColor);
					return;
				}
				gr.Clear(this.BackColor);
				return;
			}
			else
			{
				//Draw parent background first (inorder to draw Picture)
				Rectangle r1;
				//Update to TControl bounding box 
				r1 = new Rectangle(this.Bounds.X, this.Bounds.Y, this.Bounds.Width, this.Bounds.Height);

				if (gr != null)
				{
					gr.DrawImage(parInterface.OffscreenImage, aLocation.X, aLocation.Y, r1, GraphicsUnit.Pixel);
				}
				return;
			}
		}//end of DrawBackground
		/// <summary>
		/// Stores the latest factor, replacing rather than multiplying the previous one, and only
		/// while AutoScale is on. The base class scales the bounds either way.
		/// </summary>
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			if (this.boolAutoScaleMode)
			{
				this.scaleFactor = factor;
			}
			base.ScaleControl (factor, specified);
		}
		/// <summary>
		/// DrawSkin uses this colour as the transparent key.
		/// </summary>
		private Color GetFirstPixelColor(Bitmap img)
		{
			return img.GetPixel(0,0);
		}

		/// <summary>
		/// The caller's icon is disposed and replaced by the one loaded here (null if it fails).
		/// </summary>
		internal static void CreateIcon(ref SkinImage icon, System.Reflection.Assembly assembly, string name, string errorMessage)
		{
			// A missing assembly or name leaves the caller's icon untouched.
			if (assembly == null || name == null || name.Length == 0)
			{
				return;
			}

			//release icon object
			if (icon != null)
			{
				icon.Dispose();
				icon = null;
			}

			//WinCE (bug fix for mono)
			if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
                try
                {
                    icon = SkinImage.FromResource(assembly, name);
                }
                catch (Exception)
                {
                    MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
			}
		}

		/// <summary>
		/// The directory part of the executing assembly's CodeBase. The skin and icon PNG paths are
		/// built from it.
		/// </summary>
		public string GetAppPath()
		{
			return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
		}
	}//end of TButtonBase
}//end of namespace
