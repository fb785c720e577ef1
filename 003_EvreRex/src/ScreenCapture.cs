using System;

using System.Drawing.Imaging;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// Copies a region of a Graphics surface into a new bitmap through native BitBlt.
/// </summary>
internal sealed class ScreenCapture
{
    // GDI32のBitBltは「gdi32.dll」、CoreDll.dllには「coredll.dll」と記述
    [DllImport("coredll.dll", EntryPoint = "BitBlt")]
    internal static extern int BitBltCoreDll(
        IntPtr hdc,                  // 描画先デバイスコンテキスト ハンドル
        int nXDest,                 // 目的の x 座標
        int nYDest,                 // 目的の y 座標
        int nWidth,                 // コピー元矩形の幅
        int nHeight,                // コピー元矩形の高さ
        IntPtr hdcSrc,                  // コピー元デバイスコンテキスト ハンドル
        int nXSrc,                  // コピー元矩形の左上隅の x 座標
        int nYSrc,                  // コピー元矩形の左上隅の y 座標
        uint dwRop                 // ラスタ演算コード(TernaryRasterOperations列挙体)
    );
    /// <summary>
    /// The desktop GDI entry point, used when not running on Windows CE.
    /// </summary>
    [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
    internal static extern int BitBltGdi(
        IntPtr hdc,                  // 描画先デバイスコンテキスト ハンドル
        int nXDest,                 // 目的の x 座標
        int nYDest,                 // 目的の y 座標
        int nWidth,                 // コピー元矩形の幅
        int nHeight,                // コピー元矩形の高さ
        IntPtr hdcSrc,                  // コピー元デバイスコンテキスト ハンドル
        int nXSrc,                  // コピー元矩形の左上隅の x 座標
        int nYSrc,                  // コピー元矩形の左上隅の y 座標
        uint dwRop                 // ラスタ演算コード(TernaryRasterOperations列挙体)
    );

    [DllImport("coredll.dll", EntryPoint = "GetDC")]
    internal static extern System.IntPtr GetDC(IntPtr hWnd);

    internal static int BitBltPlatform(
        IntPtr hdc,                  // 描画先デバイスコンテキスト ハンドル
        int nXDest,                 // 目的の x 座標
        int nYDest,                 // 目的の y 座標
        int nWidth,                 // コピー元矩形の幅
        int nHeight,                // コピー元矩形の高さ
        IntPtr hdcSrc,                  // コピー元デバイスコンテキスト ハンドル
        int nXSrc,                  // コピー元矩形の左上隅の x 座標
        int nYSrc,                  // コピー元矩形の左上隅の y 座標
        uint dwRop                 // ラスタ演算コード(TernaryRasterOperations列挙体)
    )
    {
        // On Windows CE, BitBlt lives in coredll.dll. Elsewhere it lives in gdi32.dll.
        if (Environment.OSVersion.Platform == PlatformID.WinCE)
        {
            return BitBltCoreDll(hdc, nXDest, nYDest, nWidth, nHeight,
                hdcSrc, nXSrc, nYSrc, dwRop);
        }
        else
        {
            return BitBltGdi(hdc, nXDest, nYDest, nWidth, nHeight,
                hdcSrc, nXSrc, nYSrc, dwRop);
        }

    }

    /// <summary>
    /// 与えられたGraphicsから、引数Rectの部分のBitmapを取り出す。
    /// </summary>
    /// <param name="g">コピー元</param>
    /// <param name="r">矩形</param>
    /// <returns>画像</returns>
    public static Bitmap CaptureScreen(Graphics g, Rectangle r)
    {
        // Bitmap throws ArgumentException for a zero or negative width or height, so an empty
        // rectangle cannot be captured. The caller owns and must dispose the returned bitmap.
        Bitmap MyImage = new Bitmap(r.Width, r.Height, PixelFormat.Format24bppRgb);
        using (Graphics temp = Graphics.FromImage(MyImage))
        {
            // Both DCs must be released before either Graphics is used again. A failure between
            // GetHdc and ReleaseHdc leaves them held.
            IntPtr outputHdC = temp.GetHdc();
            IntPtr inputHdc = g.GetHdc();
            // SRCCOPY
            BitBltPlatform(outputHdC, 0, 0, r.Width, r.Height, inputHdc, r.Left, r.Top, 0x00CC0020u);
            temp.ReleaseHdc(outputHdC);
            g.ReleaseHdc(inputHdc);
        }
        return MyImage;
    }
}
