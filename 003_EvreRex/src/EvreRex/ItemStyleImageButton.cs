/*
 * Holds the layout and paint settings for an image-button row item: the image list, the normal and
 * pressed indexes, stretch, and alignment inside the content rectangle. The paint methods fill the
 * item background, choose an image index, then draw one of three things: a list entry's own
 * drawable item, its designer bitmap (optionally with the top-left pixel as the transparent key),
 * or, with the PNG setting on and the file present, a file beside the assembly. GetDrawRectangle
 * supplies placement for all paths, and its result carries right and bottom edges in Width and
 * Height, which each caller handles.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using EvreRex;

namespace EvreRex
{
    public class ItemStyleImageButton : ItemStyle
    {
        /// <summary>
        /// Tags the style with the image-button row-item type; DataType is then read from
        /// GetTypeOfData, after that assignment.
        /// </summary>
        public ItemStyleImageButton()
            : base()
        {
            this.AssignDataType(RowItemType.RowItemImageButton);
            this.DataType = this.GetTypeOfData();
        }

        TImageList imageList;
        /// <summary>
        /// Assigning a different list instance triggers a refresh. Assigning the same instance
        /// again does nothing, since only references are compared.
        /// </summary>
        public TImageList TImageList
        {
            get 
            {
                return imageList;
            }
            set
            {
                if (!object.ReferenceEquals(this.imageList, value))
                {
                    this.imageList = value;
                    this.RaisePropertyChanged_Refresh();
                    
                }
            }
        }
        /// <summary>
        /// By the component-model ShouldSerialize convention, the designer saves the list only when
        /// it is set and holds at least one image.
        /// </summary>
        protected virtual bool ShouldSerializeTImageList()
        {
            return (this.imageList != null && this.imageList.Images.Count > 0);
        }

        /// <summary>
        /// Index into TImageList for the unpressed state. A value of -1 means no image, and the
        /// paint methods then return before filling the background.
        /// </summary>
        int imageIndexNormal = 0;
        public int ImageIndexNormal
        {
            get
            {
                return imageIndexNormal;
            }
            set
            {
                if (imageIndexNormal != value)
                {
                    this.imageIndexNormal = value;
                    this.RaisePropertyChanged_Refresh();
                }
            }
        }
        protected virtual bool ShouldSerializeImageIndexNormal()
        {
            return (this.imageIndexNormal != 0);
        }

        /// <summary>
        /// Index used while the row item is pressed. It defaults to 1, and -1 makes Draw fall back
        /// to ImageIndexNormal, shifted by one pixel.
        /// </summary>
        int imageIndex_pressed = 1;
        public int ImageIndexPressed
        {
            get
            {
                return imageIndex_pressed;
            }
            set
            {
                if (imageIndex_pressed != value)
                {
                    this.imageIndex_pressed = value;
                }
            }
        }
        protected virtual bool ShouldSerializeImageIndexPressed()
        {
            return (this.ImageIndexPressed != 1);
        }

        /// <summary>
        /// When true, GetDrawRectangle ignores Alignment and image size and covers the whole
        /// content rectangle. The setter invalidates on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        bool stretch;
        public bool StretchImage
        {
            get
            {
                return stretch;
            }
            set
            {
                stretch = value;
                this.RaisePropertyChanged_Invalidate();
            }
        }

        /// <summary>
        /// Places an image of aWidth by aHeight inside aRect according to Alignment. The result
        /// holds left and top in X and Y, but the right and bottom edges in Width and Height, so
        /// callers subtract X and Y to get a size back. Example: MiddleCenter with aRect
        /// (10,20,100,40) and a 32x16 image gives x=34, y=12 and returns (44,32,76,48), which is 32
        /// by 16 at (44,32). An image larger than aRect gets negative offsets and overhangs the
        /// left or top.
        /// </summary>
        internal virtual Rectangle GetDrawRectangle(Rectangle aRect, int aWidth, int aHeight)
        {
            Rectangle retVal;
            int x = 0;
            int y = 0;

            if (this.stretch == true)
            {
                retVal = new Rectangle(aRect.X, aRect.Y, aRect.X + aRect.Width, aRect.Y + aRect.Height);
                return retVal;
            }

            switch (this.Alignment)
            {
                case Alignment.TopCenter:
                    // Centring uses integer division, so an odd spare pixel lands on the far side:
                    // a width of 101 with a 32-wide image gives x=34, leaving 35 on the right.
                    x = (aRect.Width - aWidth) / 2;
                    break;
                case Alignment.TopRight:
                    x = aRect.Width - aWidth;
                    break;
                case Alignment.MiddleLeft:
                    y = (aRect.Height - aHeight) / 2;
                    break;
                case Alignment.MiddleCenter:
                    x = (aRect.Width - aWidth) / 2;
                    y = (aRect.Height - aHeight) / 2;
                    break;
                case Alignment.MiddleRight:
                    x = aRect.Width - aWidth;
                    y = (aRect.Height - aHeight) / 2;
                    break;
                case Alignment.BottomLeft:
                    y = aRect.Height - aHeight;
                    break;
                case Alignment.BottomCenter:
                    x = (aRect.Width - aWidth) / 2;
                    y = aRect.Height - aHeight;
                    break;
                case Alignment.BottomRight:
                    x = aRect.Width - aWidth;
                    y = aRect.Height - aHeight;
                    break;
                // TopLeft and any unlisted value keep both offsets at zero, at the rectangle's
                // top-left corner.
                case Alignment.TopLeft:
                default:
                    break;
            }

            retVal = new Rectangle(aRect.X + x, aRect.Y + y, aRect.X + x + aWidth, aRect.Y + y + aHeight);

            return retVal;
        }

        /// <summary>
        /// Draws a placeholder designer image instead of the configured list: the small image when
        /// the content is narrower than 32 pixels, otherwise the main one, placed by Alignment.
        /// </summary>
        public virtual void DrawInDesginerOld(Graphics gr, int anOffsetY)
        {
            Rectangle rect = GetContentRect();
            FillItemBackground(gr, rect, anOffsetY);

            Bitmap bmp;
            if (rect.Width < 32)
            {
                bmp = DesignerImages.GetSmallImage();
            }
            else
            {
                bmp = DesignerImages.GetMainImage();
            }

            int w = bmp.Size.Width;
            int h = bmp.Size.Height;

            Rectangle rectDest = GetDrawRectangle(rect, w, h);
            // Converts the right and bottom edges back into a width and height before the row
            // offset is added. Shifting Y first would shrink the computed height by the offset.
            rectDest.Width = rectDest.Width - rectDest.X;
            rectDest.Height = rectDest.Height - rectDest.Y;
            rectDest.Y += anOffsetY;

            Rectangle rectSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);

            gr.DrawImage(bmp, rectDest, rectSrc, GraphicsUnit.Pixel);
        }

		/// <summary>
		/// Designer preview of the unpressed image. Order matters: a -1 index skips even the
		/// background, while a missing list or an out-of-range index paints the background and then
		/// stops.
		/// </summary>
		public virtual void DrawInDesginer(Graphics gr, int anOffsetY)
		{
			int imgIndex = this.ImageIndexNormal;
			if (imgIndex == -1)
			{
				return;	// no image
			}

			FillItemBackground(gr, this.GetContentRect(), anOffsetY);

			if ((this.TImageList == null) || (imgIndex >= this.TImageList.Images.Count))
			{
				return;
			}

			// A non-null item from GetNewItem draws itself. Otherwise the entry's ImageInDesigner
			// bitmap is used, and nothing is drawn if that is null too.
			var item = this.TImageList.Images[imgIndex].GetNewItem();

			if (item == null)
			{
				Bitmap bmp = this.TImageList.Images[imgIndex].ImageInDesigner;
				if (bmp != null)
				{
					int w = bmp.Size.Width;
					int h = bmp.Size.Height;

					Rectangle rectDest = GetDrawRectangle(this.GetContentRect(), w, h);
					rectDest.Width = rectDest.Width - rectDest.X;
					rectDest.Height = rectDest.Height - rectDest.Y;
					rectDest.Y += anOffsetY;

					Rectangle rectSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);

					if (this.TImageList.Images[imgIndex].UseColorKey == false)
					{
						gr.DrawImage(bmp, rectDest, rectSrc, GraphicsUnit.Pixel);
					}
					else
					{
						ImageAttributes attrib = new System.Drawing.Imaging.ImageAttributes();
						// The key is the bitmap's top-left pixel, so the colour to hide must sit
						// at that corner.
						Color color = GetColorKey(bmp);
						attrib.SetColorKey(color, color); //Make this color transparent
						gr.DrawImage(bmp, rectDest, rectSrc.X, rectSrc.Y, rectSrc.Width, rectSrc.Height, GraphicsUnit.Pixel, attrib);
					}
				}
			}
			else
			{
				Rectangle rect = this.GetContentRect();
				int w = item.GetSize().Width;
				int h = item.GetSize().Height;
				// Here the rectangle stays in edge form: Y and Height both move by the offset, so
				// the bottom edge moves with the top and the item receives right and bottom values
				// in Width and Height.
				Rectangle rectDest = GetDrawRectangle(rect, w, h);
				rectDest.Y += anOffsetY;
				rectDest.Height += anOffsetY;

				item.DrawItem(gr, rectDest);
			}
		}

		/// <summary>
		/// Paints the item for the row's current state. While aData.Pressed is true the pressed
		/// index is used; if that index is -1, the normal image is drawn one pixel right and down
		/// instead, so the press still shows.
		/// </summary>
		public virtual void Draw(Graphics gr, RowItemImageButton aData, int anOffsetY)
		{
			// Set when the pressed state is being shown by shifting the normal image rather than
			// by a separate image.
			bool imgIndices = false;

			int imgIndex = aData.Pressed ? this.ImageIndexPressed : this.ImageIndexNormal;

			// No pressed image, use normal
			if (aData.Pressed && (this.ImageIndexPressed == -1))
			{
				imgIndex = this.ImageIndexNormal; // no image
				imgIndices = true;
			}

			if (imgIndex == -1)
			{
				return;	// no image
			}

			FillItemBackground(gr, this.GetContentRect(), anOffsetY);

			if ((this.TImageList == null) || (imgIndex >= this.TImageList.Images.Count))
			{
				return;
			}

			var item = this.TImageList.Images[imgIndex].GetNewItem();
			// The file path is used only when the PNG setting is on, the path is non-empty and the
			// file exists under the assembly folder. Otherwise the same item-or-bitmap logic as
			// DrawInDesginer runs, plus the pressed shift.
			string imgPath = this.TImageList.Images[imgIndex].ImageFromFile;
			// Load image from file
			if (WinCESettings.UsePngLibrary && (imgPath != null) && (imgPath != string.Empty) && System.IO.File.Exists(PathFileUtils.getAssemblyPath() + "/" + imgPath))
			{
				string imgFullPath = PathFileUtils.getAssemblyPath() + "/" + imgPath;
				// Measure
				Rectangle rectDest;
				// The size used for placement comes from the designer bitmap when there is one.
				// Otherwise the file is opened once just to measure it, and the using block
				// disposes that bitmap.
				Bitmap bmp = this.TImageList.Images[imgIndex].ImageInDesigner;
				if (bmp != null)
				{
					rectDest = GetDrawRectangle(this.GetContentRect(), bmp.Width, bmp.Height);
				}
				else
				{
					using (var tempBmp = new Bitmap(imgFullPath))
					{
						rectDest = GetDrawRectangle(this.GetContentRect(), tempBmp.Width, tempBmp.Height);
					}
				}
				rectDest.Width = rectDest.Width - rectDest.X;
				rectDest.Height = rectDest.Height - rectDest.Y;
				rectDest.Y += anOffsetY;

				if (imgIndices)
				{
					rectDest.X += 1;
					rectDest.Y += 1;
				}

				// Placement reaches the PNG utility only through the top-left point; the width and
				// height computed above are not passed.
				PngStreamingImageUtils.GetImageRect(gr, imgFullPath, rectDest.X, rectDest.Y);
			}
			else
			{
			if (item == null)
			{
				Bitmap bmp = this.TImageList.Images[imgIndex].ImageInDesigner;
				if (bmp != null)
				{
					int w = bmp.Size.Width;
					int h = bmp.Size.Height;

					Rectangle rectDest = GetDrawRectangle(this.GetContentRect(), w, h);
					rectDest.Width = rectDest.Width - rectDest.X;
					rectDest.Height = rectDest.Height - rectDest.Y;
					rectDest.Y += anOffsetY;

					Rectangle rectSrc = new Rectangle(0, 0, bmp.Width, bmp.Height);

					if (this.TImageList.Images[imgIndex].UseColorKey == false)
					{
						if (imgIndices)
						{
							rectDest.X += 1;
							rectDest.Y += 1;
						}

						gr.DrawImage(bmp, rectDest, rectSrc, GraphicsUnit.Pixel);
					}
					else
					{
						ImageAttributes attrib = new System.Drawing.Imaging.ImageAttributes();
						Color color = GetColorKey(bmp);
						attrib.SetColorKey(color, color); //Make this color transparent

						if (imgIndices)
						{
							rectDest.X += 1;
							rectDest.Y += 1;
						}

						gr.DrawImage(bmp, rectDest, rectSrc.X, rectSrc.Y, rectSrc.Width, rectSrc.Height, GraphicsUnit.Pixel, attrib);
					}
				}
			}
			else
			{
				Rectangle rect = this.GetContentRect();
				int w = item.GetSize().Width;
				int h = item.GetSize().Height;
				Rectangle rectDest = GetDrawRectangle(rect, w, h);
				rectDest.Y += anOffsetY;
				rectDest.Height += anOffsetY;

				// In edge form, adding 1 to X, Y, Width and Height moves the whole box one pixel
				// right and down without changing its size.
				if (imgIndices)
				{
					rectDest.X += 1;
					rectDest.Y += 1;
					rectDest.Width += 1;
					rectDest.Height += 1;
				}

				item.DrawItem(gr, rectDest);
			}
			}
		}

		/// <summary>
		/// Samples the pixel at (0, 0) as the colour made transparent.
		/// </summary>
		Color GetColorKey(Bitmap bmp)
		{
			return bmp.GetPixel(0, 0);
		}
	}
}
