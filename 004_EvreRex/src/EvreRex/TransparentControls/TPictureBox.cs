/*
 * A picture control built on TButtonBase that loads its Picture from one of three sources: a PNG
 * file next to the executing assembly, a PNG embedded resource in the calling assembly, or a byte
 * array, all through ImageLoader. Load problems are shown in message boxes instead of being
 * thrown. An empty file or resource name disposes the current Picture. At design time no loading
 * happens, and ImageInDesignTime supplies the image to show. The obsolete properties forward to or
 * duplicate the current ones.
 */
namespace EvreRex.TransparentControls
{
    using System;
    using System.IO;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Reflection;

    /// <summary>
    /// Custom control that shows an image and manages click events.
    /// </summary>
    public class TPictureBox : TButtonBase
    {
        public TPictureBox()
        {
            // Clears the text inherited from TButtonBase, so only the image shows.
            Text = string.Empty;
        }

        public string ImageFile
        {
            get { return base.myImageFile; }
            set
            {
                // The name is stored before it is checked, so a name that fails to load is still
                // kept and serialized.
                myImageFile = value;

                // Null or empty releases the loaded image and stops there.
                if (value == null || value.Length == 0)
                {
                    if (this.Picture != null)
                    {
                        this.Picture.Dispose();
                        this.Picture = null;
                    }

                    return;
                }

                if (this.myImageFile != null && !IsDesignMode)
                {
                    // Prepare file name
                    string appPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    // The value is appended to the assembly's directory with a backslash;
                    // "img\\a.png" resolves to that directory's img\a.png.
                    string imageFileCompletePath = appPath + "\\" + value;

                    // Carica le immagini
                    if (System.IO.File.Exists(imageFileCompletePath) == false)
                    {

                        MessageBox.Show("The specified button image doesn't exists, please specify an existing file.", "Control error!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                    else
                    {
                        // The file is loaded here only when WinCESettings.UsePngLibrary is false;
                        // when it is true, this setter loads nothing.
                        if (!WinCESettings.UsePngLibrary)
                        {
                            // Carica le immagini
                            try
                            {
                                // Compares in lower case, so "A.PNG" is accepted.
                                if (System.IO.Path.GetExtension(imageFileCompletePath).ToLower() != ".png")
                                {
                                    MessageBox.Show("The specified button image isn't a .png file, please select a valid button image.", "Control error!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                }
                                else
                                {
                                    this.Picture = ImageLoader.Load(imageFileCompletePath);
                                }
                            }
                            catch (System.Exception)
                            {
                                MessageBox.Show("The specified button image can't be loaded, please specify a valid PNG RGBA file name or change the WinCESettings.UsePngLibrary property", "Control error!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the name only when it is non-empty.
        /// </summary>
        protected virtual bool ShouldSerializeImageFile()
        {
            return this.myImageFile != null && !string.Empty.Equals(this.myImageFile);
        }

        [Obsolete("Please use ImageFile property.")]
        public string RelativeImageFilePath
        {
            get
            {
                return this.ImageFile;
            }
            set
            {
                // Null is ignored, and an unchanged name is skipped. An empty string clears the
                // image through ImageFile. Any other name must end in .png before it is forwarded.
                if ((value != null))
                {
                    if (value == string.Empty)
                    {
                        this.ImageFile = value;
                    }
                    else
                    {
                        if ((value != this.ImageFile))
                        {
                            // Carica le immagini
                            if (System.IO.Path.GetExtension(value).ToLower() != ".png")
                            {
                                MessageBox.Show("The specified RelativeImageFilePath isn't a .png file, please select a valid button image.", "Control error!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                this.ImageFile = value;
                            }
                        }
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeRelativeImageFilePath()
        {
            return this.myImageFile != null && !string.Empty.Equals(this.myImageFile);
        }

        /// <summary>
        /// Names a PNG embedded resource. Like ImageFile, it stores the name first and clears the
        /// Picture when the name is empty.
        /// </summary>
        public string ImageResx
        {
            get
            {
                return myImageResX;
            }
            set
            {
                myImageResX = value;

                if (value == null || value.Length == 0)
                {
                    if (this.Picture != null)
                    {
                        this.Picture.Dispose();
                        this.Picture = null;
                    }

                    return;
                }

                if (!this.IsDesignMode && value != null)
                {
                    // Image resources MUST have .png file extension
                    try
                    {
                        // The extension is checked on the stored name, so a rejected name still
                        // stays in myImageResX.
                        if (System.IO.Path.GetExtension(this.myImageResX).ToLower() != ".png")
                        {
                            MessageBox.Show("The specified  ImageResx isn't a .png file, please select a valid button image.", "Control error!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        }
                        else
                        {
                            // Get the calling assembly
                            System.Reflection.Assembly asmExe = System.Reflection.Assembly.GetCallingAssembly();

                            // Load the image: the stream must remains open
                            this.Picture = ImageLoader.Load(asmExe, this.myImageResX);
                        }
                    }
                    catch (System.Exception)
                    {
                        MessageBox.Show("The specified ImageResx can't be loaded, please specify a valid PNG RGBA resource name.", "Control error!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeImageResx()
        {
            return this.myImageResX != null && !string.Empty.Equals(this.myImageResX);
        }

        // Load a .PNG image resource from the app code
        public void LoadImageResxFromAssembly(Assembly anAssembly, string aResourceName)
        {
            // Help text passed on to TButtonBase.LoadImageResx along with the current Picture and
            // the given assembly and resource name.
            string loadedResourcesNotes = "You can load image from CF2 project or CF3, the code is interpreted by the same code:" + Environment.NewLine + Environment.NewLine + "        Dim myStream As System.IO.Stream = cAccessory.vExeAssembly.GetManifestResourceStream(\"My_Program_Name.My_Image_Name.png\")" + Environment.NewLine + "        Me.TransparentButton1.Image = cTransparentImageGraphics.Load(myStream)" + Environment.NewLine + Environment.NewLine + "The image names is case sensitive.";

            TButtonBase.LoadImageResx(this.Picture, anAssembly, aResourceName, loadedResourcesNotes);
        }

        [Obsolete("Please use ImageResx property.")]
        public string TransparentImageResourceName
        {
            get
            {
                return myImageResX;
            }
            set
            {
                // Unlike ImageResx, there is no extension check and no clearing on an empty name;
                // null only skips loading.
                myImageResX = value;

                if (!this.IsDesignMode && value != null)
                {
                    try
                    {
                        System.Reflection.Assembly asmExe = System.Reflection.Assembly.GetCallingAssembly();
                        this.Picture = ImageLoader.Load(asmExe, this.myImageResX);
                    }
                    catch (System.Exception)
                    {
                        MessageBox.Show("The specified image can't be loaded, please specify a valid PNG RGBA file name.", "Control error!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        /// <summary>
        /// Never serialized; ImageResx already persists the same field.
        /// </summary>
        protected virtual bool ShouldSerializeTransparentImageResourceName()
        {
            return false;
        }

        /// <summary>
        /// Reports (0, 0) when no Picture is loaded.
        /// </summary>
        public System.Drawing.Size LoadedImageSize
        {
            get
            {
                if (this.Picture == null)
                {
                    return new System.Drawing.Size(0, 0);
                }
                else
                {
                    return this.Picture.GetSize();
                }
            }
        }

        public Bitmap ImageInDesignTime
        {
            get
            {
                return mImageDesign;
            }
            // Stored at any time, but a repaint is requested only in the designer.
            set
            {
                mImageDesign = value;

                if (!this.IsDesignMode)
                {
                    return;
                }

                // There isn't normal Image property in TPictureBox, so you must redraw it!
                this.Invalidate();
            }
        }

        /// <summary>
        /// Serialized only while a design-time image is set.
        /// </summary>
        protected virtual bool ShouldSerializeImageInDesignTime()
        {
            return (this.mImageDesign != null);
        }

        /// <summary>
        /// Load an image from array.
        /// </summary>
        /// <param name="aData">Your array of image as byte().</param>
        public void LoadImageFromArray(byte[] aData)
        {
            // Null input is ignored. Otherwise mImage is disposed first, then a new Picture is
            // decoded, at runtime only.
            if (aData == null)
            {
                return;
            }

            if (this.mImage != null)
            {
                this.mImage.Dispose();
                this.mImage = null;
            }

            // Load .PNG transparent images
            if (!this.IsDesignMode)
            {
                try
                {
                    this.Picture = ImageLoader.Load(aData);
                }
                catch (System.Exception errOp)
                {
                    // Decoding errors are shown with the exception message instead of being
                    // rethrown.
                    MessageBox.Show("Error: " + errOp.Message, "Control error!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }
        }

        /// <summary>
        /// Defers to TButtonBase.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Defers to TButtonBase.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Defers to TButtonBase.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }
    }
}
