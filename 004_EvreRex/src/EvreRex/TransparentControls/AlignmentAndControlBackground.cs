/*
 * Alignment numbers a 3×3 grid row by row as row·3 + column, so MiddleRight is 1·3 + 2 = 5.
 * IControlBackground exposes a background bitmap and an offscreen bitmap, both read-only.
 */
using System.Drawing;

namespace EvreRex.TransparentControls
{
    public enum Alignment : int
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
    }

    public interface IControlBackground
    {
        Bitmap BackgroundImage
        {
            get;
        }
        Bitmap OffscreenImage
        {
            get;
        }
    }
}
