using System;
using System.Drawing;

namespace EvreRex {
	/// <summary>
	/// Image style for one row item: fills the item background, then draws the item's image from
	/// its TImageList, aligned inside the item's bounds or stretched over them.
	/// </summary>
	public class ItemStyleImage : ItemStyle {

		private bool stretchImage;

		public ItemStyleImage() {
			DataType = RowItemType.RowItemImage;
		}

		public bool StretchImage {
			get {
				return stretchImage;
			}
			set {
				stretchImage = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The designer has no image list to draw from, so only the background is drawn.
		/// </summary>
		public virtual void DrawInDesginer(Graphics gr, int anOffsetY) {
			FillItemBackground(gr, GetContentRect(), anOffsetY);
		}

		/// <summary>
		/// No image list, an index outside it, or an image that did not load draws only the
		/// background.
		/// </summary>
		public virtual void Draw(Graphics gr, RowItemImage aData, int anOffsetY) {
			Rectangle bounds = GetContentRect();
			FillItemBackground(gr, bounds, anOffsetY);
			TImageList imageList = aData.TImageList;
			if ((imageList == null) || (aData.ImageIndex < 0) || (aData.ImageIndex >= imageList.Images.Count)) {
				return;
			}
			SkinImage image = imageList.Images[aData.ImageIndex].GetImageData();
			if (image == null) {
				return;
			}
			Rectangle rect = stretchImage ? bounds : AlignRectangle(bounds, image.GetSize());
			rect.Y = (rect.Y + anOffsetY);
			// SkinImage takes the right and bottom edges in place of the width and height.
			image.Draw(gr, new Rectangle(rect.X, rect.Y, rect.Right, rect.Bottom));
		}
	}
}
