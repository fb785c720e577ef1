/*
 * Draws a checkbox from bitmap images and toggles its checked state on left-button presses. One of
 * four pictures is chosen from the checked state and whether the control has focus. Each picture
 * can come from a per-instance file beside the executing assembly, a per-instance embedded
 * resource, or a static image shared by every TCheckBox. UpdateImageSource walks a fallback chain
 * from the most specific picture down to the unchecked one. For a given state, the file and
 * resource setters write the same NativeImage field, so whichever was assigned last decides the
 * picture, and clearing either one frees it. Releasing the left button vibrates and, when a sound
 * stream is held, plays it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace EvreRex.TransparentControls
{
    /// <summary>
    /// Base transparent checkbox image with different image for on or off state, when checked or unchecked, on focused or not.
    /// </summary>
    public class TCheckBox : TButtonBase
    {
        /// <summary>
        /// Fires when the check has changed
        /// </summary>
        public event EventHandler CheckStateChanged;
        
        /// <summary>
        /// If user does not want to supply image filename or resource, this assembly is used
        /// </summary>
        public static Assembly StaticAssemblyForResources;

        /// <summary>
        /// Static checked picture together with the file name and resource name that produced it.
        /// This set and the three below are shared by every TCheckBox, and each is consulted only
        /// when an instance has no picture of its own for that state.
        /// </summary>
        private static string staticImageFileChecked;
        private static string staticImageResxChecked;
        private static NativeImage staticImageChecked;

        private static string staticImageFileUnchecked;
        private static string staticImageResxUnchecked;
        private static NativeImage staticImageUnchecked;

        /// <summary>
        /// The focused pictures are optional: when one is null, the selection methods fall back to
        /// the unfocused pictures of the same check state.
        /// </summary>
        private static string staticImageFileCheckedFocused;
        private static string staticImageResxCheckedFocused;
        private static NativeImage staticImageCheckedFocused;

        /// <summary>
        /// The static unchecked-focused picture falls back to the unchecked pictures, and the
        /// static unchecked picture is the last stop of every chain.
        /// </summary>
        private static string staticImageFileUncheckedFocused;
        private static string staticImageResxUncheckedFocused;
        private static NativeImage staticImageUncheckedFocused;

        public TCheckBox()
        {
            Text = Strings.strCheckBoxText;
        }

        /// <summary>
        /// Init static values for 'on' image
        /// </summary>
        public static string StaticImageFileChecked
        {
            get { return staticImageFileChecked; }
            set
            {
                // Delegates to TImageButton's helper, passing both the shared image and its file
                // name by reference so both can be updated together for all instances.
                TImageButton.StaticImageFileSetter(ref staticImageChecked, ref staticImageFileChecked, value);
            }
        }

        /// <summary>
        /// Init static values for 'on' image, but give an embeded resource path
        /// </summary>
        public static string StaticImageResxChecked
        {
            get { return staticImageResxChecked; }
            set
            {
                // Goes through the private wrapper at the end of the class, which supplies
                // StaticAssemblyForResources. The resource is therefore looked up in whatever that
                // field holds at the moment of assignment, and changing the field later does not
                // reload the image.
                StaticImageResxSetter(ref staticImageChecked, ref staticImageResxChecked, value);
            }
        }
        /// <summary>
        /// Init static values for 'off' image
        /// </summary>
        public static string StaticImageFileUnchecked
        {
            get { return staticImageFileUnchecked; }
            set
            {
                // Same pattern as the checked pair, but it fills the static unchecked picture,
                // which SetOffImageSource returns when an instance has no unchecked image.
                TImageButton.StaticImageFileSetter(ref staticImageUnchecked, ref staticImageFileUnchecked, value);
            }
        }
        /// <summary>
        /// Init static values for 'off' image, but give an embeded resource path
        /// </summary>
        public static string StaticImageResxUnchecked
        {
            get { return staticImageResxUnchecked; }
            set
            {
                StaticImageResxSetter(ref staticImageUnchecked, ref staticImageResxUnchecked, value);
            }
        }


        /// <summary>
        /// Init static values for 'on' focused image
        /// </summary>
        public static string StaticImageFileCheckedFocused
        {
            get { return staticImageFileCheckedFocused; }
            set
            {
                // Used only while a checked box has focus; when it stays null,
                // SetFocusedOnImageSource moves on to the checked pictures.
                TImageButton.StaticImageFileSetter(ref staticImageCheckedFocused, ref staticImageFileCheckedFocused, value);
            }
        }
        /// <summary>
        /// Init static values for 'on' focused image, but give an embeded resource path
        /// </summary>
        public static string StaticImageResxCheckedFocused
        {
            get { return staticImageResxCheckedFocused; }
            set
            {
                StaticImageResxSetter(ref staticImageCheckedFocused, ref staticImageResxCheckedFocused, value);
            }
        }
        /// <summary>
        /// Init static values for 'off' focused image
        /// </summary>
        public static string StaticImageFileUncheckedFocused
        {
            get { return staticImageFileUncheckedFocused; }
            set
            {
                TImageButton.StaticImageFileSetter(ref staticImageUncheckedFocused, ref staticImageFileUncheckedFocused, value);
            }
        }
        /// <summary>
        /// Init static values for 'off' focused image, but give an embeded resource path
        /// </summary>
        public static string StaticImageResxUncheckedFocused
        {
            get { return staticImageResxUncheckedFocused; }
            set
            {
                StaticImageResxSetter(ref staticImageUncheckedFocused, ref staticImageResxUncheckedFocused, value);
            }
        }

        /// <summary>
        /// Sound played when the button is clicked
        /// </summary>
        public string SoundResx
        {
            get { return sound; }
            set
            {
                // The name is stored on every platform, so the getter and serialization reflect it
                // even where no stream is opened.
                sound = value;
                // Only on Windows CE is the resource stream opened here. Elsewhere this setter
                // leaves soundStream untouched, so OnMouseUp plays whatever stream is already
                // held.
                if (Environment.OSVersion.Platform == PlatformID.WinCE) // Compact Framework
                {
                    // The previous stream is disposed before it is replaced, so changing the sound
                    // releases the old resource stream.
                    if (soundStream != null)
                    {
                        soundStream.Dispose();
                        soundStream = null;
                    }
                    // GetCallingAssembly is the assembly whose code assigned this property, so the
                    // name must be embedded there. A name that is not found gives a null stream,
                    // and OnMouseUp then skips playback.
                    soundStream = Assembly.GetCallingAssembly().GetManifestResourceStream(sound);
                }
            }
        }

        protected virtual bool ShouldSerializeSoundResx()
        {
            // The sound name is written by the designer only when one is set, so null and empty
            // names are left out.
            return (sound != null) && (sound.Length > 0);
        }

        /// <summary>
        /// Check state
        /// </summary>
        public bool Checked
        {
            get { return isChecked; }
            set
            {
                // Assigning the current value does nothing: there is no repaint and no
                // CheckStateChanged.
                if (value != isChecked)
                {
                    isChecked = value;
                    // initialIsChecked is kept equal to isChecked on every change made here and in
                    // OnMouseDown.
                    initialIsChecked = isChecked;
                    // The picture is reselected and a repaint is queued before CheckStateChanged
                    // fires, so handlers run with the new image already chosen.
                    UpdateBackgroundImage();
                    Invalidate();
                    if (CheckStateChanged != null)
                        CheckStateChanged(this, EventArgs.Empty);
                }
            }
        }

        protected virtual bool ShouldSerializeChecked()
        {
            // Only a checked state is serialized; unchecked is treated as the default.
            return isChecked;
        }

        public int VibratePeriod
        {
            get { return vibrateTime; }
            // Stored in an inherited field that is read by the inherited vibration code run from
            // OnMouseUp.
            set { vibrateTime = value; }
        }

        protected virtual bool ShouldSerializeVibratePeriod()
        {
            // Zero is treated as the default and is not serialized.
            return vibrateTime != 0;
        }

        /// <summary>
        /// Image used when checkbox is unchecked
        /// </summary>
        public string ImageFileUnchecked
        {
            get { return imageFileUnchecked; }
            set
            {
                // The name is stored before any check, so the getter returns it even when the load
                // below fails or is skipped.
                imageFileUnchecked = value;
                // A null or empty name clears the picture. Because ImageResxUnchecked writes the
                // same imageUnchecked field, clearing here also frees an image that was loaded
                // from a resource.
                if ((value == null) || (value.Length == 0))
                {
                    if (imageUnchecked != null)
                    {
                        imageUnchecked.Dispose();
                        this.imageUnchecked = null;
                    }
                    return;
                }
                // In design mode only the name is kept, and no file is read.
                if ((imageFileUnchecked != null) && !IsDesignMode)
                {
                    // The file is looked up in the directory of the executing assembly, joined
                    // with a backslash, so value must be a path relative to that directory.
                    string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    string imageName = assemblyPath + @"\" + value;
                    // A missing file shows a warning and leaves the current picture in place.
                    if (!File.Exists(imageName))
                    {
                        MessageBox.Show(Strings.strImageNotFound, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    // The file is loaded only on this branch. Here, any extension other than
                    // Strings.strBmpFileExt is rejected with a warning and the old picture is
                    // kept.
                    if (!WinCESettings.UsePngLibrary)
                    {
                        try
                        {
                            if (Path.GetExtension(imageName).ToLower() != Strings.strBmpFileExt)
                            {
                                MessageBox.Show(Strings.strUsePNGwhileNoPNGLibrary, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            // The old image is kept until the new one has loaded. If FromFile
                            // throws, the catch shows a warning and the previous picture stays in
                            // use without being disposed.
                            NativeImage oldImage = this.imageUnchecked;
                            this.imageUnchecked = NativeImage.FromFile(imageName);
                            if (oldImage != null)
                                oldImage.Dispose();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(Strings.strCannotLoadImageFile, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeImageFileUnchecked()
        {
            // Both null and empty names are kept out of designer output.
            return (imageFileUnchecked != null) && !string.Empty.Equals(imageFileUnchecked);
        }

        /// <summary>
        /// Image used when focus has been given to the checkbox and it is unchecked
        /// </summary>
        public string ImageFileUncheckedFocused
        {
            get { return imageFileUncheckedFocused; }
            set
            {
                // Same loading steps as ImageFileUnchecked, filling the focused unchecked picture,
                // which SetFocusedOffImageSource prefers over every unfocused one.
                imageFileUncheckedFocused = value;
                if ((value == null) || (value.Length == 0))
                {
                    if (imageUncheckedFocused != null)
                    {
                        imageUncheckedFocused.Dispose();
                        this.imageUncheckedFocused = null;
                    }
                    return;
                }
                if ((imageFileUncheckedFocused != null) && !IsDesignMode)
                {
                    string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    string imageName = assemblyPath + @"\" + value;
                    if (!File.Exists(imageName))
                    {
                        MessageBox.Show(Strings.strImageNotFound, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    if (!WinCESettings.UsePngLibrary)
                    {
                        try
                        {
                            if (Path.GetExtension(imageName).ToLower() != Strings.strBmpFileExt)
                            {
                                MessageBox.Show(Strings.strUsePNGwhileNoPNGLibrary, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            NativeImage oldImage = this.imageUncheckedFocused;
                            this.imageUncheckedFocused = NativeImage.FromFile(imageName);
                            if (oldImage != null)
                                oldImage.Dispose();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(Strings.strCannotLoadImageFile, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeImageFileUncheckedFocused()
        {
            return (imageFileUncheckedFocused != null) && !string.Empty.Equals(imageFileUncheckedFocused);
        }

        /// <summary>
        /// Image used when checkbox is checked
        /// </summary>
        public string ImageFileChecked
        {
            get { return imageFileChecked; }
            set
            {
                // Same loading steps, filling the checked picture. The stored name is also what
                // SetOnFileOrResourceSource hands out through UpdateImageResx.
                imageFileChecked = value;
                if ((value == null) || (value.Length == 0))
                {
                    if (imageChecked != null)
                    {
                        imageChecked.Dispose();
                        this.imageChecked = null;
                    }
                    return;
                }
                if ((imageFileChecked != null) && !IsDesignMode)
                {
                    string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    string imageName = assemblyPath + @"\" + value;
                    if (!File.Exists(imageName))
                    {
                        MessageBox.Show(Strings.strImageNotFound, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    if (!WinCESettings.UsePngLibrary)
                    {
                        try
                        {
                            if (Path.GetExtension(imageName).ToLower() != Strings.strBmpFileExt)
                            {
                                MessageBox.Show(Strings.strUsePNGwhileNoPNGLibrary, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            NativeImage oldImage = this.imageChecked;
                            this.imageChecked = NativeImage.FromFile(imageName);
                            if (oldImage != null)
                                oldImage.Dispose();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(Strings.strCannotLoadImageFile, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeImageFileChecked()
        {
            return (imageFileChecked != null) && !string.Empty.Equals(imageFileChecked);
        }

        /// <summary>
        /// Image used when focus has been given to the checkbox and it is checked
        /// </summary>
        public string ImageFileCheckedFocused
        {
            get { return imageFileCheckedFocused; }
            set
            {
                // Same loading steps, filling the picture used only while a checked box has focus.
                imageFileCheckedFocused = value;
                if ((value == null) || (value.Length == 0))
                {
                    if (imageCheckedFocused != null)
                    {
                        imageCheckedFocused.Dispose();
                        this.imageCheckedFocused = null;
                    }
                    return;
                }
                if ((imageFileCheckedFocused != null) && !IsDesignMode)
                {
                    string assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    string imageName = assemblyPath + @"\" + value;
                    if (!File.Exists(imageName))
                    {
                        MessageBox.Show(Strings.strImageNotFound, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        return;
                    }
                    if (!WinCESettings.UsePngLibrary)
                    {
                        try
                        {
                            if (Path.GetExtension(imageName).ToLower() != Strings.strBmpFileExt)
                            {
                                MessageBox.Show(Strings.strUsePNGwhileCF, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            NativeImage oldImage = this.imageCheckedFocused;
                            this.imageCheckedFocused = NativeImage.FromFile(imageName);
                            if (oldImage != null)
                                oldImage.Dispose();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show(Strings.strCannotLoadImageFile, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        }
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeImageFileCheckedFocused()
        {
            return (imageFileCheckedFocused != null) && !string.Empty.Equals(imageFileCheckedFocused);
        }


        /// <summary>
        /// Image used when checkbox is unchecked given as an embeded resource relative path
        /// </summary>
        public string ImageResxUnchecked
        {
            get { return imageResxUnchecked; }
            set
            {
                // Stored first, like the file setters. It shares imageUnchecked with
                // ImageFileUnchecked, so whichever of the two was assigned last decides the
                // picture.
                imageResxUnchecked = value;
                if ((value == null) || (value.Length == 0))
                {
                    if (imageUnchecked != null)
                    {
                        imageUnchecked.Dispose();
                        this.imageUnchecked = null;
                    }
                    return;
                }
                if (!IsDesignMode && (value != null))
                {
                    try
                    {
                        // A resource name must carry the Strings.strBmpFileExt extension whatever
                        // WinCESettings.UsePngLibrary says; any other extension is rejected with a
                        // warning and the old picture is kept.
                        if (Path.GetExtension(imageResxUnchecked).ToLower() != Strings.strBmpFileExt)
                        {
                            MessageBox.Show(Strings.strUsePNGwhileNoPNGLibrary, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        // GetCallingAssembly is the assembly of the code that set this property,
                        // so the embedded name is searched for there and not in this library.
                        Assembly assembly = Assembly.GetCallingAssembly();
                        NativeImage oldImage = this.imageUnchecked;
                        // If FromResource throws, the catch shows a warning and the previous image
                        // is neither replaced nor disposed.
                        this.imageUnchecked = NativeImage.FromResource(assembly, imageResxUnchecked);
                        if (oldImage != null)
                            oldImage.Dispose();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(Strings.strCannotLoadImageResource, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeImageResxUnchecked()
        {
            // Both null and empty resource names are left out of designer output.
            return (imageResxUnchecked != null) && !string.Empty.Equals(imageResxUnchecked);
        }

        /// <summary>
        /// Loads from an explicitly given assembly instead of the caller's, through the inherited
        /// LoadImageSource with Strings.strBmpFileExt as the expected extension. It does not touch
        /// imageResxUnchecked, so the name shown in the designer and its serialization stay as they
        /// were.
        /// </summary>
        public void LoadImageResxUncheckedFromAssembly(Assembly anAssembly, string aResourceName)
        {
            string fileExtension = Strings.strBmpFileExt;
            LoadImageSource(ref imageUnchecked, anAssembly, aResourceName, fileExtension);
        }
        
        /// <summary>
        /// Image used when focus has been given to the checkbox and it is unchecked given as an embeded resource relative pat
        /// </summary>
        public string ImageResxUncheckedFocused 
        {
            get { return imageResxUncheckedFocused;}
            set
            {
                // Same steps as ImageResxUnchecked, filling the focused unchecked picture that is
                // shared with ImageFileUncheckedFocused.
                imageResxUncheckedFocused = value;
                if ((value == null) || (value.Length == 0))
                {
                    if (imageUncheckedFocused != null)
                    {
                        imageUncheckedFocused.Dispose();
                        this.imageUncheckedFocused = null;
                    }
                    return;
                }
                if (!IsDesignMode && (value != null))
                {
                    try
                    {
                        if (Path.GetExtension(imageResxUncheckedFocused).ToLower() != Strings.strBmpFileExt)
                        {
                            MessageBox.Show(Strings.strUsePNGwhileNoPNGLibrary, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        Assembly assembly = Assembly.GetCallingAssembly();
                        NativeImage oldImage = this.imageUncheckedFocused;
                        this.imageUncheckedFocused = NativeImage.FromResource(assembly, imageResxUncheckedFocused);
                        if (oldImage != null)
                            oldImage.Dispose();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(Strings.strCannotLoadImageResource, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeImageResxUncheckedFocused()
        {
            return (imageResxUncheckedFocused != null) && !string.Empty.Equals(imageResxUncheckedFocused);
        }

        /// <summary>
        /// Like LoadImageResxUncheckedFromAssembly, but for the focused unchecked picture.
        /// </summary>
        public void LoadImageResxUncheckedFocusedFromAssembly(Assembly anAssembly, string aResourceName)
        {
            string fileExtension = Strings.strBmpFileExt;
            LoadImageSource(ref imageUncheckedFocused, anAssembly, aResourceName, fileExtension);
        }

        /// <summary>
        /// Image used when checkbox is checked given as an embeded resource relative path
        /// </summary>
        public string ImageResxChecked
        {
            get { return imageResxChecked; }
            set
            {
                // Same steps as ImageResxUnchecked, filling the checked picture that is shared
                // with ImageFileChecked.
                imageResxChecked = value;
                if ((value == null) || (value.Length == 0))
                {
                    if (imageChecked != null)
                    {
                        imageChecked.Dispose();
                        this.imageChecked = null;
                    }
                    return;
                }
                if (!IsDesignMode && (value != null))
                {
                    try
                    {
                        if (Path.GetExtension(imageResxChecked).ToLower() != Strings.strBmpFileExt)
                        {
                            MessageBox.Show(Strings.strUsePNGwhileNoPNGLibrary, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        Assembly assembly = Assembly.GetCallingAssembly();
                        NativeImage oldImage = this.imageChecked;
                        this.imageChecked = NativeImage.FromResource(assembly, imageResxChecked);
                        if (oldImage != null)
                            oldImage.Dispose();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(Strings.strCannotLoadImageResource, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeImageResxChecked()
        {
            return (imageResxChecked != null) && !string.Empty.Equals(imageResxChecked);
        }

        /// <summary>
        /// Like LoadImageResxUncheckedFromAssembly, but for the checked picture, which also serves
        /// a focused checked box that has no focused picture.
        /// </summary>
        public void LoadImageResxCheckedFromAssembly(Assembly anAssembly, string aResourceName)
        {
            string fileExtension = Strings.strBmpFileExt;
            LoadImageSource(ref imageChecked, anAssembly, aResourceName, fileExtension);
        }

        /// <summary>
        /// Image used when focus has been given to the checkbox and it is checked given as an embeded resource relative pat
        /// </summary>
        public string ImageResxCheckedFocused
        {
            get { return imageResxCheckedFocused; }
            set
            {
                // Same steps, filling the focused checked picture that is shared with
                // ImageFileCheckedFocused.
                imageResxCheckedFocused = value;
                if ((value == null) || (value.Length == 0))
                {
                    if (imageCheckedFocused != null)
                    {
                        imageCheckedFocused.Dispose();
                        this.imageCheckedFocused = null;
                    }
                    return;
                }
                if (!IsDesignMode && (value != null))
                {
                    try
                    {
                        if (Path.GetExtension(imageResxCheckedFocused).ToLower() != Strings.strBmpFileExt)
                        {
                            MessageBox.Show(Strings.strUsePNGwhileCF, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            return;
                        }

                        Assembly assembly = Assembly.GetCallingAssembly();
                        NativeImage oldImage = this.imageCheckedFocused;
                        this.imageCheckedFocused = NativeImage.FromResource(assembly, imageResxCheckedFocused);
                        if (oldImage != null)
                            oldImage.Dispose();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(Strings.strCannotLoadImageResource, Strings.strError, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    }
                }
            }
        }

        protected virtual bool ShouldSerializeImageResxCheckedFocused()
        {
            return (imageResxCheckedFocused != null) && !string.Empty.Equals(imageResxCheckedFocused);
        }

        /// <summary>
        /// Like the other assembly loaders, but for the focused checked picture; the stored
        /// resource name is left unchanged.
        /// </summary>
        public void LoadImageResxCheckedFocusedFromAssembly(Assembly anAssembly, string aResourceName)
        {
            string fileExtension = Strings.strBmpFileExt;
            LoadImageSource(ref imageCheckedFocused, anAssembly, aResourceName, fileExtension);
        }

        /// <summary>
        /// Image used when checkbox is unchecked
        /// </summary>
        public Bitmap ImageUnchecked
        {
            // This bitmap is handed out as the offscreen companion of both unchecked pictures,
            // focused and unfocused.
            get { return offscreenUnchecked; }
            set
            {
                offscreenUnchecked = value;
                // At run time no repaint is requested here; the bitmap is used from the next time
                // UpdateImageSource picks an unchecked source. Only the designer repaints at once.
                if (!IsDesignMode)
                    return;
                Invalidate();
            }
        }

        protected virtual bool ShouldSerializeImageUnchecked()
        {
            return (offscreenUnchecked != null);
        }

        /// <summary>
        /// Image used when checkbox is checked
        /// </summary>
        public Bitmap ImageChecked
        {
            // The checked bitmap is also paired with the focused checked pictures, since there is
            // no separate focused bitmap.
            get { return offscreenChecked; }
            set
            {
                offscreenChecked = value;
                if (!IsDesignMode)
                    return;
                Invalidate();
            }
        }

        protected virtual bool ShouldSerializeImageChecked()
        {
            return (offscreenChecked != null);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button toggles. Other buttons return before the base handler is
            // called, so base mouse-down handling never sees them.
            if (e.Button != MouseButtons.Left) return;
            // Unlike the Checked setter, a press always toggles, and it raises CheckStateChanged
            // before the picture is reselected.
            isChecked = !isChecked;
            initialIsChecked = isChecked;
            if (CheckStateChanged != null)
                CheckStateChanged(this, EventArgs.Empty);
            UpdateBackgroundImage();
            Invalidate();            
            // If the control was not focused, taking focus runs OnGotFocus, which reselects the
            // image, now as a focused picture.
            Focus();
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves without the left button are dropped before the base handler.
            if (e.Button != MouseButtons.Left) return;
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // Feedback comes on release rather than on press: vibration first, then the sound.
            Vibrate();
            if (soundStream != null)
            {
                PlaySound(soundStream);
                // The stream is reused rather than reopened, so it is rewound for the next click
                // to play from the start.
                soundStream.Position = 0;
            }
            base.OnMouseUp(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus decides between focused and unfocused pictures, so gaining or losing it
            // reselects the image and repaints.
            UpdateBackgroundImage();
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            UpdateBackgroundImage();
            Invalidate();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Chooses the NativeImage and its offscreen bitmap from focus and check state, falling
        /// back from focused to unfocused to unchecked. Example: a focused, checked box with only
        /// staticImageUnchecked set goes through SetFocusedOnImageSource, SetOnImageSource and
        /// SetOffImageSource, and ends with staticImageUnchecked and offscreenUnchecked.
        /// </summary>
        internal override void UpdateImageSource(ref NativeImage imageSource, ref Bitmap offscreenImageBmp)
        {
            if (Focused)
            {
                if (isChecked)
                    SetFocusedOnImageSource(ref imageSource, ref offscreenImageBmp);
                else
                    SetFocusedOffImageSource(ref imageSource, ref offscreenImageBmp);
            }
            else
            {
                if (isChecked)
                    SetOnImageSource(ref imageSource, ref offscreenImageBmp);
                else
                    SetOffImageSource(ref imageSource, ref offscreenImageBmp);
            }
        }

        /// <summary>
        /// Makes the same choice for per-instance file names only; resource names and static names
        /// are never returned. If no name on the chain is set, the reference is left as the caller
        /// passed it.
        /// </summary>
        internal override void UpdateImageResx(ref string imageResourceRelativePath)
        {
            if (Focused)
            {
                if (isChecked)
                    SetFocusedOnFileOrResourceSource(ref imageResourceRelativePath);
                else
                    SetFocusedOffFileOrResourceSource(ref imageResourceRelativePath);
            }
            else
            {
                if (isChecked)
                    SetOnFileOrResourceSource(ref imageResourceRelativePath);
                else
                    SetOffFileOrResourceSource(ref imageResourceRelativePath);
            }
        }

        /// <summary>
        /// The instance picture comes first, then the static one. Both are paired with
        /// offscreenChecked.
        /// </summary>
        private void SetFocusedOnImageSource(ref NativeImage imageSource, ref Bitmap offscreenImageBmp)
        {
            if (this.imageCheckedFocused != null)
            {
                imageSource = this.imageCheckedFocused;
                offscreenImageBmp = this.offscreenChecked;
                return;
            }

            if (staticImageCheckedFocused != null)
            {
                imageSource = staticImageCheckedFocused;
                offscreenImageBmp = this.offscreenChecked;
            }
            else
                SetOnImageSource(ref imageSource, ref offscreenImageBmp);
        }

        private void SetFocusedOnFileOrResourceSource(ref string imageResourceRelativePath)
        {
            if (imageFileCheckedFocused != null)
            {
                imageResourceRelativePath = imageFileCheckedFocused;
                return;
            }
            SetOnFileOrResourceSource(ref imageResourceRelativePath);
        }

        /// <summary>
        /// If neither checked picture exists, the unchecked chain decides, so a box with no checked
        /// pictures draws its unchecked one even while checked.
        /// </summary>
        private void SetOnImageSource(ref NativeImage imageSource, ref Bitmap offscreenImageBmp)
        {
            if (this.imageChecked != null)
            {
                imageSource = this.imageChecked;
                offscreenImageBmp = this.offscreenChecked;
                return;
            }

            if (staticImageChecked != null)
            {
                imageSource = staticImageChecked;
                offscreenImageBmp = this.offscreenChecked;
            }
            else
                SetOffImageSource(ref imageSource, ref offscreenImageBmp);
        }

        /// <summary>
        /// Falls back to the unchecked file name when no checked file name is set.
        /// </summary>
        private void SetOnFileOrResourceSource(ref string imageResourceRelativePath)
        {
            if (imageFileChecked != null)
            {
                imageResourceRelativePath = imageFileChecked;
                return;
            }
            SetOffFileOrResourceSource(ref imageResourceRelativePath);
        }

        private void SetFocusedOffImageSource(ref NativeImage imageSource, ref Bitmap offscreenImageBmp)
        {
            if (this.imageUncheckedFocused != null)
            {
                imageSource = this.imageUncheckedFocused;
                offscreenImageBmp = this.offscreenUnchecked;
                return;
            }

            if (staticImageUncheckedFocused != null)
            {
                imageSource = staticImageUncheckedFocused;
                offscreenImageBmp = this.offscreenUnchecked;
            }
            else
                SetOffImageSource(ref imageSource, ref offscreenImageBmp);
        }

        private void SetFocusedOffFileOrResourceSource(ref string imageResourceRelativePath)
        {
            if (imageFileUncheckedFocused != null)
            {
                imageResourceRelativePath = imageFileUncheckedFocused;
                return;
            }
            SetOffFileOrResourceSource(ref imageResourceRelativePath);
        }

        /// <summary>
        /// This is the end of every chain. With no instance picture it returns staticImageUnchecked
        /// even when that is null, so callers can receive a null image.
        /// </summary>
        private void SetOffImageSource(ref NativeImage imageSource, ref Bitmap offscreenImageBmp)
        {
            if (this.imageUnchecked != null)
            {
                imageSource = this.imageUnchecked;
                offscreenImageBmp = this.offscreenUnchecked;
                return;
            }
            imageSource = staticImageUnchecked;
            offscreenImageBmp = this.offscreenUnchecked;
        }

        /// <summary>
        /// Leaves the reference untouched when no unchecked file name is set.
        /// </summary>
        private void SetOffFileOrResourceSource(ref string imageResourceRelativePath)
        {
            if (imageFileUnchecked != null)
                imageResourceRelativePath = imageFileUnchecked;
        }

        /// <summary>
        /// Wrapper that supplies StaticAssemblyForResources as the assembly for the four static
        /// resource setters.
        /// </summary>
        private static bool StaticImageResxSetter(ref NativeImage imageSource, ref string imageResourceRelativePath, string value)
        {
            return TImageButton.StaticImageResxSetter(StaticAssemblyForResources, ref imageSource, ref imageResourceRelativePath, value);
        }

    }
}
