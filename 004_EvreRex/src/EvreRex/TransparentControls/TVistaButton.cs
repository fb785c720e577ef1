/*
 * A push button with rounded corners that picks a gradient and a border colour from its state:
 * disabled, pressed with the pointer inside, focused, or idle. Off Win32NT, each state's drawing
 * is cached in its own bitmap and blended at the control's Opacity. On Win32NT it is drawn
 * straight to the target each time. Setters and the resize and focus handlers dispose the cached
 * bitmaps through Re_Paint, so the next paint rebuilds them. The mouse handlers raise Pressed when
 * the left button goes down and raise Click only when it is released inside the control.
 * WinCESettings holds process-wide flags that decide how icons are loaded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EvreRex;

namespace EvreRex.TransparentControls
{
	public partial class TVistaButton : TButtonBase
	{
		#region Events
		/// <summary>
		/// Backing delegate for the Pressed event; the add and remove accessors combine handlers
		/// into it and remove them from it.
		/// </summary>
		private EventHandler mPressed;
		#endregion


		#region Internal
		private Color mBorderColor=Color.DarkSlateGray;
		private Color mBorderColorFocused=Color.White;
		private Color mBorderColorPressed=Color.DarkSlateGray;
		private Color mBorderColorDisabled=Color.DimGray;
		/// <summary>
		/// Corner radius passed to the renderer; 8 is the default that ShouldSerializeRadius
		/// compares against.
		/// </summary>
		private float mRadius = 8;
		private InkColor mGradientBackground = null;
		private InkColor mGradientBackgroundPressed=null;
		private InkColor mGradientBackgroundDisabled=null;
		private InkColor mGradientBackgroundFocused=null;
		/// <summary>
		/// Blend level from 0 to 255 for the cached bitmap; CEImageGradient draws values of 250 and
		/// above fully opaque.
		/// </summary>
		private byte mOpacity = 100;


		/// <summary>
		/// Per-state render cache: imgIdle is idle, imgDown is pressed, imgDisabled is disabled and
		/// imgUp is focused. Null means DrawSkin rebuilds that state on its next paint.
		/// </summary>
		System.Drawing.Bitmap imgIdle=null;
		System.Drawing.Bitmap imgDown=null;
		System.Drawing.Bitmap imgDisabled=null;
		System.Drawing.Bitmap imgUp=null;

		/// <summary>
		/// All four defaults share one colour. The ShouldSerialize methods compare against them,
		/// and LoadDefaultColors copies them over the field initializers above.
		/// </summary>
		private readonly Color DefaultBorderColor = Color.FromArgb(28,81,157);
		private readonly Color DefaultBorderColorFocus = Color.FromArgb(28, 81, 157);
		private readonly Color DefaultBorderColorPressed = Color.FromArgb(28, 81, 157);
		private readonly Color DefaultBorderColorDisabled = Color.FromArgb(28, 81, 157);

		private ButtonRenderer mGDIP;

		/// <summary>
		/// Set by OnGotFocus and OnLostFocus; DrawSkin also checks Focused, so either one selects
		/// the focused look.
		/// </summary>
		private bool mFocused=false;

		private Size mIconSize = new Size();
		/// <summary>
		/// Gate that lets OnClick pass a click through to the base only while OnMouseUp is raising
		/// it.
		/// </summary>
		protected bool ShouldClick=false;

		private string mSoundResource;
		private string mImageFileIcon;
		private string mImageResxIcon;
		private int mTextMarginTopBottom;
		private int mTextMarginLeftRight;
		/// <summary>
		/// mMouseDown is true from a left-button press until its release. mIsInsideBounds records
		/// whether the pointer is over the control during that press. Together they select the
		/// pressed look.
		/// </summary>
		private bool mMouseDown=false;
		private bool mIsInsideBounds=false;
		/// <summary>
		/// When true, OnColor_PropertyChanged ignores gradient changes and does not repaint.
		/// </summary>
		private bool IsAllowInvalidate=false;

		#endregion
		
		/// <summary>
		/// The Size assignment goes through this class's Size setter, which calls Re_Paint.
		/// LoadDefaultColors runs last, so its colours replace the field initializers.
		/// </summary>
		public TVistaButton()
		{
			//Set default size
			Size = new Size(120,30);
			//Set default alignment
			TextAlignHorizontal = StringAlignment.Center;
			//Set default text
			this.Text="Text";

			//Initialize
			mGDIP = new ButtonRenderer();

			LoadDefaultColors();
		}

		/// <summary>
		/// Occurs when the button is pressed.
		/// </summary>
		public event EventHandler Pressed
		{
			// Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
			// calls don't lose a handler.
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				mPressed = (EventHandler)System.Delegate.Combine(mPressed, value);
			}
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				mPressed = (EventHandler)System.Delegate.Remove(mPressed, value);
			}
		}

		/// <summary>
		/// Raises the Pressed event.
		/// </summary>        
		private void OnPressed()
		{
			// There is nothing to invoke while no handler is subscribed.
			if (mPressed != null)
				mPressed(this, new EventArgs());
		}
		
		#region Focus
		private bool mFocusIndicationEnabled = true;

		public bool FocusIndicationEnabled
		{
			get{ return mFocusIndicationEnabled; }
			set { mFocusIndicationEnabled = value; }
		}
		/// <summary>
		/// The designer writes the property only when it differs from the default of true.
		/// </summary>
		protected virtual bool ShouldSerializeFocusIndicationEnabled()
		{
			return !mFocusIndicationEnabled;
		}
		#endregion
		
		#region Vibrate
		/// <summary>
		/// Sets the vibrate period in milliseconds
		/// </summary>
		public int VibratePeriod
		{
			// VibratePeriod has no storage of its own; it reads and writes the base class's
			// TouchMessageShowTimeOut.
			get{ return TouchMessageShowTimeOut; }
			set { TouchMessageShowTimeOut = value; }
		}
		protected virtual bool ShouldSerializeVibratePeriod()
		{
			return TouchMessageShowTimeOut!=0;
		}
	#endregion
		
		#region Sounds
		public string SoundResx
		{
			set
			{
				mSoundResource = value;

				// The stream is opened only on Windows CE. On the desktop only the name is stored
				// and TouchMessageSound is left as it was.
				// bug fix for mono
				if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				{
					if (TouchMessageSound!=null)
					{
						// The previous stream is disposed before it is replaced, so each button
						// holds at most one sound stream.
						TouchMessageSound.Dispose();
						TouchMessageSound=null;
					}
					// The resource is looked up in the assembly of the code that called this
					// setter, not in this library.
					TouchMessageSound = Assembly.GetCallingAssembly().GetManifestResourceStream(mSoundResource);
				}
			}
			get
			{
				return mSoundResource;
			}
		}
		protected virtual bool ShouldSerializeSoundResx()
		{
			// Serialized only when a non-empty resource name is set.
			return (mSoundResource!=null && mSoundResource.Length>0);
		}
		#endregion
		
		#region Size
		/// <summary>
		/// Override the Control's Height property and setter
		/// </summary>
		public new int Height 
		{
			get 
			{
				return base.Height;
			}
			set 
			{
				// Drops the cached state bitmaps, because they were drawn at the old size. Refresh
				// repaints at once, but only while the control is visible.
				base.Height = value;
				this.Re_Paint();
				if(this.Visible)
					this.Refresh();
			}
		}

		/// <summary>
		/// Override the Control's Width property and setter
		/// </summary>
		public new int Width 
		{
			get 
			{
				return base.Width;
			}
			set 
			{
				base.Width = value;
				this.Re_Paint();
				if(this.Visible)
					this.Refresh();
			}
		}

		/// <summary>
		/// Override the Control's Size property and setter
		/// </summary>
		public new Size Size 
		{
			get 
			{
				return base.Size;
			}
			set 
			{
				base.Size = value;
				this.Re_Paint();
				if(this.Visible)
					this.Refresh();
			}
		}
		#endregion

		#region Opacity
		public byte Opacity
		{
			set
			{
				// Setting the current value again does no repaint.
				if(mOpacity!=value)
				{
					mOpacity = value;
					this.Re_Paint();
					this.Invalidate();
				}
			}
			get
			{
				return mOpacity;
			}
		}
		public void ResetOpacity()
		{
			// Goes back to 100 without repainting; ShouldSerializeOpacity then returns false.
			mOpacity = System.Byte.Parse("100");
		}
		protected virtual bool ShouldSerializeOpacity()
		{
			return !(mOpacity == (byte)100);
		}
		#endregion
		
		#region Radius
		/// <summary>
		/// Indicates the radius of the border corners
		/// If 0 then no rounding on the corners of the border
		/// </summary>
		public float Radius
		{
			get { return mRadius; }
			set 
			{ 
				// There is no equality check, so every assignment rebuilds the caches and
				// invalidates.
				mRadius = value;
				Re_Paint();
				this.Invalidate();
			}
		}
		protected virtual bool ShouldSerializeRadius()
		{
			return mRadius!=8;
		}
		#endregion

		#region Border Color
		/// <summary>
		/// Sets the border color
		/// </summary>
		public Color BorderColor 
		{
			get{ return mBorderColor; }
			set 
			{ 
				mBorderColor = value; 
				// Only the idle bitmap is drawn with mBorderColor, so only that one is discarded.
				if(imgIdle!=null)
				{
					imgIdle.Dispose();
					imgIdle=null;
				}
				this.Invalidate();
			}
		}
		protected virtual bool ShouldSerializeBorderColor()
		{
			return !DefaultBorderColor.Equals(mBorderColor);
		}
		#endregion
		#region Border Color Focused
		/// <summary>
		/// Sets the border color
		/// </summary>
		public Color BorderColorFocused
		{
			get{ return mBorderColorFocused; }
			set 
			{ 
				mBorderColorFocused = value; 
				if(imgUp!=null)
				{
					imgUp.Dispose();
					imgUp=null;
				}
				this.Invalidate();
			}
		}
		protected virtual bool ShouldSerializeBorderColorFocused()
		{
			return !DefaultBorderColorFocus.Equals(mBorderColorFocused);
		}
		#endregion
		#region Border Color Pressed
		/// <summary>
		/// Sets the border color
		/// </summary>
		public Color BorderColorPressed 
		{
			get{ return mBorderColorPressed; }
			set 
			{ 
				mBorderColorPressed = value; 
				// No Invalidate here, so the new colour shows on the next repaint of the pressed
				// state.
				if(imgDown!=null)
				{
					imgDown.Dispose();
					imgDown=null;
				}
			}
		}
		protected virtual bool ShouldSerializeBorderColorPressed()
		{
			return !DefaultBorderColorPressed.Equals(mBorderColorPressed);
		}
		public void ResetBorderColorPressed()
		{
			// Back to DefaultBorderColorPressed, so the property stops being serialized.
			mBorderColorPressed = DefaultBorderColorPressed;
		}
		#endregion

		#region Border Color Disabled
		/// <summary>
		/// Sets the border color
		/// </summary>
		public Color BorderColorDisabled 
		{
			get{ return mBorderColorDisabled; }
			set 
			{ 
				mBorderColorDisabled = value; 
				if(imgDisabled!=null)
				{
					imgDisabled.Dispose();
					imgDisabled=null;
				}
			}
		}
		protected virtual bool ShouldSerializeBorderColorDisabled()
		{
			return !DefaultBorderColorDisabled.Equals(mBorderColorDisabled);
		}
		#endregion
		
		#region Gradient Background
		/// <summary>
		/// Gradient Background;
		/// </summary>
		public InkColor GradientBackground
		{
			get { return mGradientBackground; }
			set 
			{ 
				// The handler is moved from the old object to the new one, so later edits to the
				// InkColor's own colours still trigger a repaint. Null is accepted and unhooks
				// nothing.
				if(mGradientBackground!=null)
					mGradientBackground.PropertyChanged-=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
				mGradientBackground = value;
				if(mGradientBackground!=null)
					mGradientBackground.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
				if(imgIdle!=null)
				{
					imgIdle.Dispose();
					imgIdle=null;
				}
				Invalidate();
			}
		}
		protected virtual bool ShouldSerializeGradientBackground()
		{
			return (mGradientBackground!=null);
		}

		/// <summary>
		/// Gradient Background;
		/// </summary>
		public InkColor GradientBackgroundPressed
		{
			get { return mGradientBackgroundPressed; }
			set 
			{ 
				if(mGradientBackgroundPressed!=null)
					mGradientBackgroundPressed.PropertyChanged-=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
				mGradientBackgroundPressed = value; 
				if(mGradientBackgroundPressed!=null)
					mGradientBackgroundPressed.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
				if(imgDown!=null)
				{
					imgDown.Dispose();
					imgDown=null;
				}
			}
		}
		protected virtual bool ShouldSerializeGradientBackgroundPressed()
		{
			return (mGradientBackgroundPressed!=null);
		}
		/// <summary>
		/// Gradient Background;
		/// </summary>
		public InkColor GradientBackgroundDisabled
		{
			get { return mGradientBackgroundDisabled; }
			set 
			{ 
				if(mGradientBackgroundDisabled!=null)
					mGradientBackgroundDisabled.PropertyChanged-=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
				mGradientBackgroundDisabled = value; 
				if(mGradientBackgroundDisabled!=null)
					mGradientBackgroundDisabled.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
				if(imgDisabled!=null)
				{
					imgDisabled.Dispose();
					imgDisabled=null;
				}
			}
		}
		protected virtual bool ShouldSerializeGradientBackgroundDisabled()
		{
			// Serialized only when the object exists and at least one of its four colours is set;
			// an all-empty gradient counts as the default.
			if(mGradientBackgroundDisabled==null)
				return false;
			else
			{
				return (mGradientBackgroundDisabled.Color1 != Color.Empty ||
					mGradientBackgroundDisabled.Color2 != Color.Empty ||
					mGradientBackgroundDisabled.Color3 != Color.Empty ||
					mGradientBackgroundDisabled.Color4 != Color.Empty);
			}
		}

		/// <summary>
		/// Gradient Background;
		/// </summary>
		public InkColor GradientBackgroundFocused
		{
			get { return mGradientBackgroundFocused; }
			set 
			{ 
				if(mGradientBackgroundFocused!=null)
					mGradientBackgroundFocused.PropertyChanged-=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
				mGradientBackgroundFocused = value;
				if(mGradientBackgroundFocused!=null)
					mGradientBackgroundFocused.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
				if(imgUp!=null)
				{
					imgUp.Dispose();
					imgUp=null;
				}
			}
		}
		protected virtual bool ShouldSerializeGradientBackgroundFocused()
		{
			if(mGradientBackgroundFocused==null)
				return false;
			else
			{
				return (this.mGradientBackgroundFocused.Color1 != Color.Empty ||
					this.mGradientBackgroundFocused.Color2 != Color.Empty ||
					this.mGradientBackgroundFocused.Color3 != Color.Empty ||
					this.mGradientBackgroundFocused.Color4 != Color.Empty);
			}
		}
		#endregion
		
		#region Image Icon

		/// <summary>
		/// Set this propertie to the required image files for Non-Win CE
		/// </summary>
		public virtual string ImageFileIcon
		{
			get{ return mImageFileIcon; }
			set 
			{ 
				mImageFileIcon = value; 
				
				// Clearing the name disposes the current icon, if there is one, and returns.
				if((null==value)||(value.Length==0))
				{
					if(GetIconIcon()!=null)
					{
						GetIconIcon().Dispose();
						SetIconIcon(null);
					}
					return;
				}
				
				// At design time only the name is stored. At run time the file is resolved and
				// loaded.
				if((mImageFileIcon!=null) && !(IsDesignMode))
				{
					string path = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
					string filename = System.IO.Path.Combine(path, value);
					if(!System.IO.File.Exists(filename))
					{
						System.Windows.Forms.MessageBox.Show("File not found!","Control",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
					}
					else
					{

						// The icon is loaded through SkinImage only when UsePngLibrary is false
						// and the extension is .png in any case. Any other extension, or a load
						// failure, shows a warning box instead of throwing.
						if(!WinCESettings.UsePngLibrary)
						{
							try
							{
								if(System.IO.Path.GetExtension(filename).ToLower() != ".png")
								{
									System.Windows.Forms.MessageBox.Show("This is not the implemented PNG library.  Please set WinCESettings.UsePngLibrary = true.","Control",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
								}
								else
								{
									SetIconIcon(SkinImage.FromFile(filename));
								}
							}
							catch(Exception)
							{
								System.Windows.Forms.MessageBox.Show("Error loading icon","Control",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
							}
						}
						// The icon size is read from the file whenever it exists, whatever the PNG
						// setting. This constructor is outside the try, so its exceptions reach
						// the caller.
						using (Bitmap temp = new Bitmap(filename)) 
						{
							mIconSize = new Size(temp.Width, temp.Height);
						}
					}
				}
			}
		}

		protected virtual bool ShouldSerializeImageFileIcon()
		{
			return ((mImageFileIcon!=null) && (!string.Empty.Equals(mImageFileIcon)));
		}

		/// <summary>
		/// Set this propertie to the required image files for WinCE
		/// </summary>
		public virtual string ImageResxIcon
		{
			set 
			{ 
				// This mirrors ImageFileIcon, but it loads from an embedded resource of the
				// calling assembly and takes mIconSize from the loaded image.
				mImageResxIcon=value;
				
				if((null==value)||(value.Length==0))
				{
					if(GetIconIcon()!=null)
					{
						GetIconIcon().Dispose();
						SetIconIcon(null);
					}
					return;
				}
				

				if(!IsDesignMode)
				{
					if(value!=null)
					{
						if(!WinCESettings.UsePngLibrary)
						{
							try
							{
								if(System.IO.Path.GetExtension(mImageResxIcon).ToLower() != ".png")
								{
									System.Windows.Forms.MessageBox.Show("This is not the implemented PNG library.  Please slidemOGDI.UseManagedGradient=0.","Control",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
								}
								else
								{
									Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
									SetIconIcon(SkinImage.FromResource(assembly,mImageResxIcon));	
									mIconSize = new Size( GetIconIcon().GetSize().Width , GetIconIcon().GetSize().Height);
								}
							}
							catch(Exception)
							{
								System.Windows.Forms.MessageBox.Show("Error loading icon","Control",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
							}
						}
					}
				}

			}
			get
			{
				return mImageResxIcon;
			}
		}

		protected virtual bool ShouldSerializeImageResxIcon()
		{
			return ((mImageResxIcon!=null) && (!string.Empty.Equals(mImageResxIcon)));
		}

		/// <summary>
		/// Loads straight into the base class's iconIcon from an assembly the caller chooses. It
		/// leaves mImageResxIcon and mIconSize unchanged.
		/// </summary>
		public void LoadImageResxIconFromAssembly(Assembly anAssembly, string aResourceName)
		{
			string tFunctionName = "LoadImageResxIconFromAssembly";
			TButtonBase.CreateIcon(ref iconIcon, anAssembly, aResourceName, tFunctionName);		
			Re_Paint();
			Invalidate();
		}

		/// <summary>
		/// Stays at 0×0 until ImageFileIcon or ImageResxIcon loads an icon.
		/// </summary>
		public Size IconSize
		{
			get
			{
				return mIconSize;
			}
		}
	

		/// <summary>
		/// Set this propertie to the required image in a Non-Win CE system
		/// </summary>
		public virtual System.Drawing.Bitmap ImageDesignerIcon
		{
			get{ return imgIcon; }
			set 
			{ 
				// At run time the bitmap is only stored; the repaint happens only in design mode.
				imgIcon = value; 
				if(!IsDesignMode)
					return;
				Invalidate();
			}
		}

		protected virtual bool ShouldSerializeImageDesignerIcon()
		{
			return (imgIcon!=null);
		}

		#endregion
		
		public Point IconPosition
		{
			get { return iconALocation; }
			// Default is (2,2), which ShouldSerializeIconPosition treats as unchanged.
			set { iconALocation = value;
				Re_Paint();
				Invalidate(); }
		}

		protected virtual bool ShouldSerializeIconPosition()
		{
			Point p = new Point(2,2);
			return (iconALocation.X!=p.X || iconALocation.Y!=p.Y);
		}

		public int TextMarginTopBottom
		{
			get { return mTextMarginTopBottom;}
			// Margins repaint only when the value actually changes; 0 is the default.
			set { if(mTextMarginTopBottom!=value) { mTextMarginTopBottom=value;
					Re_Paint();
					Invalidate();}
			}
		}
		protected virtual bool ShouldSerializeTextMarginTopBottom()
		{
			return (mTextMarginTopBottom!=0);
		}

		public int TextMarginLeftRight
		{
			get {return mTextMarginLeftRight;}
			set {if(mTextMarginLeftRight !=value) { mTextMarginLeftRight=value;
					Re_Paint();
					Invalidate(); }
			}
		}
		protected virtual bool ShouldSerializeTextMarginLeftRight()
		{
			return (mTextMarginLeftRight!=0);
		}

		/// <summary>
		/// Builds the four default gradients and hooks each one's PropertyChanged. Pressed is the
		/// idle sequence shifted by one step (mid, dark, mid, light instead of light, mid, dark,
		/// mid). Focused starts equal to idle.
		/// </summary>
		private void LoadDefaultColors()
		{
			mBorderColor=DefaultBorderColor;
			mBorderColorFocused = DefaultBorderColorFocus;
			mBorderColorPressed = DefaultBorderColorPressed;
			mBorderColorDisabled = DefaultBorderColorDisabled;

			this.mGradientBackground = new InkColor();
			this.mGradientBackground.Color1 = Color.FromArgb(177,216,233);
			this.mGradientBackground.Color2 = Color.FromArgb(57,99,175);
			this.mGradientBackground.Color3 = Color.FromArgb(0,64,128);
			this.mGradientBackground.Color4 = Color.FromArgb(57,99,175);
			this.mGradientBackground.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
			

			this.mGradientBackgroundPressed = new InkColor();
			this.mGradientBackgroundPressed.Color1 = Color.FromArgb(57,99,175);
			this.mGradientBackgroundPressed.Color2 = Color.FromArgb(0,64,128);
			this.mGradientBackgroundPressed.Color3 = Color.FromArgb(57,99,175);
			this.mGradientBackgroundPressed.Color4 = Color.FromArgb(177,216,233);
			this.mGradientBackgroundPressed.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);

			this.mGradientBackgroundDisabled = new InkColor();
			this.mGradientBackgroundDisabled.Color1 = Color.FromArgb(200,200,200);
			this.mGradientBackgroundDisabled.Color2 = Color.FromArgb(150,150,150);
			this.mGradientBackgroundDisabled.Color3 = Color.FromArgb(100,100,100);
			this.mGradientBackgroundDisabled.Color4 = Color.FromArgb(150,150,150);
			this.mGradientBackgroundDisabled.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
			
			this.mGradientBackgroundFocused = new InkColor();
			this.mGradientBackgroundFocused.Color1 = Color.FromArgb(177,216,233);
			this.mGradientBackgroundFocused.Color2 = Color.FromArgb(57,99,175);
			this.mGradientBackgroundFocused.Color3 = Color.FromArgb(0,64,128);
			this.mGradientBackgroundFocused.Color4 = Color.FromArgb(57,99,175);
			this.mGradientBackgroundFocused.PropertyChanged+=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
			

		}
		/// <summary>
		/// Bound to PropertyChangedEventHandler through delegate contravariance. It repaints only
		/// while the control is visible, since a hidden control rebuilds its caches on the next
		/// paint anyway.
		/// </summary>
		private void OnColor_PropertyChanged(object sender, EventArgs e)
		{
			if(IsAllowInvalidate)
				return;

			if(this.Visible)
			{
				Re_Paint();
				Invalidate();
			}
		}
		



		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Buttons other than the left one are ignored entirely, and the base handler is not
			// called for them.
			if(e.Button != System.Windows.Forms.MouseButtons.Left)
			{
				return;
			}

			// Capture keeps move and up events coming after the pointer leaves the control, so the
			// inside and outside state stays tracked.
			base.Capture=true;
			mMouseDown=true;
			// Pressed fires on button-down, so it is raised even if the press later ends outside
			// the control and no Click follows.
			this.OnPressed();


			this.mIsInsideBounds = true;


			this.Focus();
			// Calls the base Re_Paint directly, so the per-state bitmaps stay cached and the
			// pressed look can come from imgDown. Refresh paints it at once.
			base.Re_Paint();
			
			this.Refresh();


			base.OnMouseDown (e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			
			if(e.Button != System.Windows.Forms.MouseButtons.Left)
			{
				return;
			}

			if(!mMouseDown)
			{
				return;
			}
			
			bool currentState ;
			currentState =IsValidPoint(e.X,e.Y);
			// Repaints only when the pointer crosses the edge. As a result, the base MouseMove is
			// raised during a left drag only on these crossings.
			if(currentState == mIsInsideBounds)
			{
				return;
			}

			mIsInsideBounds = currentState;
			base.Re_Paint();
			Invalidate();

			base.OnMouseMove (e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if(e.Button != System.Windows.Forms.MouseButtons.Left)
			{
				return;
			}

			if(IsDisposed)
			{
				return;
			}

			// The state is cleared and the normal look repainted before the hit test, so a release
			// outside the control still restores it.
			base.Capture=false;
			mMouseDown=false;
			mIsInsideBounds=false;
			this.Re_Paint();
			this.Refresh();

			if(!IsValidPoint(e.X,e.Y))
			{
				return;
			}

			// Vibration, sound, the base MouseUp and Click happen only for a release inside the
			// control.
			Vibrate();
			if(TouchMessageSound!=null)
			{
				PlaySound(TouchMessageSound);
				// Rewinds the stream so the next release plays the sound from the start.
				TouchMessageSound.Position=0;
			}
		
			base.OnMouseUp (e);
			// ShouldClick wraps the base call so that the OnClick override lets only this click
			// through.
			ShouldClick=true;
			base.OnClick(new EventArgs());
			ShouldClick=false;
		}
		
		protected override void OnClick(EventArgs e)
		{
			// Any click that doesn't come from OnMouseUp is swallowed here.
			if(ShouldClick)
				base.OnClick (e);
		}
		/// <summary>
		/// Disposes of the bitmaps used as the background of this control.
		/// </summary>
		~TVistaButton()
		{
			// The finalizer passes false, so DisposeImpl only marks the object disposed and
			// touches no managed objects.
			this.DisposeImpl(false);
		}

		/// <summary>
		/// Declared with new, so it runs only through a TVistaButton-typed reference. A call
		/// through Control or IDisposable reaches the base Dispose instead.
		/// </summary>
		new public void Dispose()
		{
			this.DisposeImpl(true);
			System.GC.SuppressFinalize(this);
		}

		private bool mDisposed = false;

		private void DisposeImpl(bool disposing)
		{
			// mDisposed makes repeated calls do nothing.
			if(!mDisposed)
			{
				if(disposing)
				{
					if(mGDIP!=null)
					{
						mGDIP.Dispose();
					}
					
					// Unhooks the handler from the gradient objects currently held, so they no
					// longer refer back to this button.
					this.mGradientBackground.PropertyChanged-=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
					this.mGradientBackgroundPressed.PropertyChanged-=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
					this.mGradientBackgroundDisabled.PropertyChanged-=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);
					this.mGradientBackgroundFocused.PropertyChanged-=new System.ComponentModel.PropertyChangedEventHandler(OnColor_PropertyChanged);

					// Re_Paint disposes the four cached bitmaps before the base control is torn
					// down.
					Re_Paint();
					base.Dispose(true);						
				}	

				mDisposed = true;						
			}
		}

		/// <summary>
		/// Disposes and clears every cached state bitmap, then lets the base do its own
		/// invalidation work.
		/// </summary>
		override internal void Re_Paint()
		{
			if(imgIdle!=null)
			{
				imgIdle.Dispose();
				imgIdle=null;
			}
			if(imgDown!=null)
			{
				imgDown.Dispose();
				imgDown=null;
			}
			if(imgDisabled!=null)
			{
				imgDisabled.Dispose();
				imgDisabled=null;
			}
			if(imgUp!=null)
			{
				imgUp.Dispose();
				imgUp=null;
			}
			base.Re_Paint();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// The cached bitmaps were sized to the old bounds and must be rebuilt.
			Re_Paint();
		}

		protected override void OnGotFocus(System.EventArgs e)
		{
			this.mFocused = true;
			// The focused look has its own bitmap, so a focus change rebuilds the caches and
			// repaints.
			Re_Paint();
			Invalidate();
			base.OnGotFocus(e);
		}
		protected override void OnLostFocus(System.EventArgs e)
		{
			this.mFocused = false;
			Re_Paint();
			Invalidate();
			base.OnLostFocus(e);
		}

		override internal void DrawSkin(Graphics g,Point location)
		{
			this.useIconMouseDown=false;

			if(!boolAutoScaleMode)
			{
				// Without auto-scaling, the scale factor is forced to 1:1.
				scaleFactor = new SizeF(1,1);
			}
			DrawBackground(g, location);
			Bitmap bitmap=null;

			InkColor theBrush;
			Color theBorder;
			// State priority is disabled first, then pressed with the pointer inside, then focused
			// (only when focus indication is on), then idle.
			if(!this.Enabled)
			{
				theBrush=this.mGradientBackgroundDisabled;
				theBorder=this.mBorderColorDisabled;
				bitmap = this.imgDisabled;
			}
			else if(this.mMouseDown && this.mIsInsideBounds)
			{
				theBrush=this.mGradientBackgroundPressed;
				theBorder=this.mBorderColorPressed;
				bitmap = this.imgDown;
			}
			else if(this.mFocusIndicationEnabled && (this.mFocused || this.Focused))
			{
				if(this.mGradientBackgroundFocused!=null)
				{
					// A focused gradient whose first and last colours are both empty falls back to
					// the idle gradient. The border still uses mBorderColorFocused.
					if(this.mGradientBackgroundFocused.Color1.Equals(Color.Empty) && this.mGradientBackgroundFocused.Color4.Equals(Color.Empty))
					{
						theBrush=this.mGradientBackground;
					}
					else
					{
						theBrush=this.mGradientBackgroundFocused;
					}
				}
				else
					theBrush=this.mGradientBackgroundFocused;

				theBorder=this.mBorderColorFocused;
				bitmap = this.imgUp;		
			}
			else
			{
				theBrush=this.mGradientBackground;
				theBorder=this.mBorderColor;
				bitmap = this.imgIdle;
			}
	
			// The drawing rectangle starts at the given location and has the control's current
			// size.
			Rectangle r = new Rectangle(location.X,location.Y,this.Bounds.Width,this.Bounds.Height);
			// The desktop draws straight to the target each time with no caching. On Windows CE
			// the cached state bitmap is used, or created when it is null.
			// bug fix for mono
			if(Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				this.DrawGradientRectangle(g,r,theBrush,theBorder);
			}
			else
			{
				this.CEImageGradient(g, ref bitmap, r,theBrush, theBorder);
			}
			
			// The same state test is repeated to store the bitmap back into its slot, because
			// CEImageGradient may have created it. On Win32NT the slot keeps whatever it held
			// before.
			if(!this.Enabled)
			{
				this.imgDisabled = bitmap;
			}
			else if(this.mMouseDown && this.mIsInsideBounds)
			{
				this.imgDown = bitmap;
			}
			else if(this.mFocusIndicationEnabled && (this.mFocused || this.Focused))
			{
				this.imgUp = bitmap;							
			}
			else
			{
				this.imgIdle = bitmap;
			}

			this.DrawIconCF(g, location);
			DrawText(g, location);
			this.OnPainted (g,location);
		}

		override internal void DrawSkinDesktop(Graphics g,Point location)
		{
			// Unlike DrawSkin, this path has no focused state and no cache. Every call renders
			// into a temporary bitmap through CE5ImageGradient.
			this.useIconMouseDown=false;
			Rectangle r = new Rectangle(location.X,location.Y,this.Bounds.Width,this.Bounds.Height);

			InkColor theBrush=this.mGradientBackground;
			Color theBorder = this.mBorderColor;

			if(!this.Enabled)
			{
				theBrush=this.mGradientBackgroundDisabled;
				theBorder= this.mBorderColorDisabled;
			}
			else if(this.mMouseDown && this.mIsInsideBounds)
			{
				theBrush=this.mGradientBackgroundPressed;
				theBorder=this.mBorderColorPressed;
			}			
			this.CE5ImageGradient(g,r,theBrush,theBorder);
			this.DrawIconDesktop(g, location);
			DrawText(g, location);
		}

		
		#region CEImageGradient
		private void CE5ImageGradient(Graphics g, Rectangle rect,InkColor theColors, Color theBorder)
		{
			// Starting from null makes CEImageGradient build a fresh bitmap, which is disposed
			// right after drawing.
			Bitmap tmpBmp=null;
			this.CEImageGradient(g, ref tmpBmp, rect,theColors, theBorder);

			if(tmpBmp!=null)
			{
				tmpBmp.Dispose();
				tmpBmp=null;
			}
		}
		/// <summary>
		/// Draws the gradient on the bitmap and then blends the PREdrawnBmp with the rect area in the graphics e
		/// </summary>
		/// <param name="graphics">The target graphics</param>
		/// <param name="bitmap">The cached bitmap; created and drawn when null</param>
		/// <param name="rect">The target area</param>
		/// <param name="theColors"></param>
		/// <param name="theBorder"></param>
		private void CEImageGradient(Graphics graphics,ref Bitmap bitmap, Rectangle rect,InkColor theColors, Color theBorder)
		{
			if(bitmap==null)
			{
				// The bitmap is built only when the slot is empty. Later paints of the same state
				// reuse it until Re_Paint clears it.
				bitmap = new Bitmap(rect.Width,rect.Height);

				using(Graphics g = Graphics.FromImage(bitmap))
				{
					// The rectangle is one pixel smaller, so the right and bottom border lines
					// fall inside the bitmap. For example, a 120×30 button gives a bitmap of
					// 120×30 and a gradient rectangle of 0,0,119,29.
					Rectangle r = new Rectangle(0,0,rect.Width-1,rect.Height-1);
					
					this.DrawBackground(g, new Point(0,0));

					this.DrawGradientRectangle(g, r, theColors, theBorder);

				}
			}


			// Values from 250 to 255 are drawn without blending. The default of 100 goes through
			// OpacityRenderer at that level.
			if(mOpacity>=250)
			{
				graphics.DrawImage(bitmap,rect.X,rect.Y);
			}
			else
			{
				OpacityRenderer.DrawImageTransparent(graphics, bitmap, mOpacity, rect.X,  rect.Y);
				return;
			}
		}

		internal virtual void DrawGradientRectangle(Graphics g, Rectangle r, InkColor theColors, Color theBorder)
		{
			if(Environment.OSVersion.Platform == PlatformID.WinCE)
			{
				// Anti-aliasing is switched on only on Windows CE, before the rounded rectangle is
				// drawn with mRadius.
				this.mGDIP.SetSmoothingMode(CanvasMode.AntiAlias);
			}
			this.mGDIP.GradientRectangle(g,r,mRadius, theColors, theBorder);
		}

		#endregion
	}
	 
	/// <summary>
	/// Static fields hold process-wide settings, so changing one affects every button.
	/// </summary>
	public class WinCESettings
	{
		public WinCESettings()
		{
		}

		#region UseManagedGradient
		public static bool UseManagedGradient = false;
		#endregion

		#region UsePngLibrary
		/// <summary>
		/// When true, ImageFileIcon and ImageResxIcon skip loading through SkinImage; ImageFileIcon
		/// still reads the icon size.
		/// </summary>
		public static bool UsePngLibrary = false;
		#endregion
	}
}
