/*
 * Draws rounded rectangles, ellipses and lines on a Graphics, keeping a GDI+ session open from
 * construction until DeInitialize. FillRoundedRect chooses a path from GdipInitAndDispose.IsWinCE.
 * One path passes the work to DrawingHelperWinCE. The other borrows the device context, wraps it
 * in GraphicsPlus, fills a gradient built from an InkColor and strokes a one-unit border over it.
 */
using System;
using System.Drawing;
using EvreRex;
using System.Drawing.Imaging;
using EvreRex.TransparentControls;

namespace EvreRex.DrawingRoundRect
{
    internal class DrawRoundRectangle
    {
        GdiplusStartupOutput m_GDIPlusOutput;
        private IntPtr m_GDIPlusToken = IntPtr.Zero;

        public DrawRoundRectangle()
        {
            // The token is kept because DeInitialize needs it to end this session.
            GdipInitAndDispose.GdiplusStartup(out m_GDIPlusToken, new GdiplusStartupInput(), out m_GDIPlusOutput);
        }
        public void DeInitialize()
        {
            // Zeroing the token after shutdown makes a second call do nothing instead of shutting
            // down twice.
            if(m_GDIPlusToken != IntPtr.Zero)
                GdipInitAndDispose.GdiplusShutdown(m_GDIPlusToken);
            m_GDIPlusToken = IntPtr.Zero;
        }
        public virtual void FillRoundedRect(Graphics gr, System.Drawing.Rectangle aRect, float aRadius, InkColor aGradientTemplate, Color aBorderColor)
        {
            if(GdipInitAndDispose.IsWinCE)
                FillRoundedRectCE(gr ,aRect ,aRadius, aGradientTemplate, aBorderColor);
            else
                FillRoundedRectWM(gr ,aRect ,aRadius, aGradientTemplate,aBorderColor);
        }
        private void FillRoundedRectCE(Graphics gr, System.Drawing.Rectangle aRect, float aRadius, InkColor aGradientTemplate, Color aBorderColor)
        {
            DrawingHelperWinCE.FillRoundRectangle(gr, aRect, (int)aRadius, aGradientTemplate, aBorderColor);
        }

        private void FillRoundedRectWM(Graphics gr, System.Drawing.Rectangle aRect, float aRadius, InkColor aGradientTemplate, Color aBorderColor)
        {
            float borderWidth = 1;
            RectangleF rct = aRect;
            
            // The HDC stays borrowed until ReleaseHdc below, and GraphicsPlus is disposed first so
            // it stops drawing on it before it is handed back.
            IntPtr hdc = gr.GetHdc();
            using (GraphicsPlus grp = new GraphicsPlus(hdc))
            {
                // On WinCE the fill is drawn without smoothing and the border with anti-aliasing;
                // elsewhere both use the current smoothing mode.
                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    grp.SetSmoothingMode(SmoothingMode.SmoothingModeNone);

                GradientTemplate gradientTemplate = ConvertToGradientTemplate(aGradientTemplate);
                // The fill goes first so the border drawn afterwards lies on top of the gradient's
                // edge.
                grp.GradientFillRoundRectangle(gradientTemplate, rct, aRadius);

                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                    grp.SetSmoothingMode(SmoothingMode.SmoothingModeAntiAlias);

                using (PenPlus p = new PenPlus(aBorderColor, borderWidth))
                {
                    grp.DrawRoundRectangle(p, rct.X, rct.Y, rct.Width, rct.Height, aRadius);
                }
            }
            gr.ReleaseHdc(hdc);
        }

        private GradientTemplate ConvertToGradientTemplate(InkColor aGradientTemplate)
        {
            GradientTemplate GT = new GradientTemplate();
            GT.FillDirection = GradientFillDirection.TopToBottom;
            GT.Add(new InkPosition(0, aGradientTemplate.Color1));
            // Stops sit at 0, 49, 50 and 100, and Color2 and Color3 are skipped when empty. With
            // all four set, Color1 blends to Color2 over the top half, jumps to Color3 at 50, then
            // blends to Color4; with only Color1 and Color4 set, it is one blend from top to
            // bottom.
            if(!aGradientTemplate.Color2.Equals(Color.Empty))
                GT.Add(new InkPosition(49, aGradientTemplate.Color2));
            if(!aGradientTemplate.Color3.Equals(Color.Empty))
                GT.Add(new InkPosition(50, aGradientTemplate.Color3));
            GT.Add(new InkPosition(100, aGradientTemplate.Color4));
            return GT;
        }

        public void DrawEllipse(Graphics gr, Color aColor, Rectangle aRect)
        {
            if(GdipInitAndDispose.IsWinCE)
            {
                using (Pen p = new Pen(aColor))
                {
                    gr.DrawEllipse(p, aRect);
                }
            }
            else
                throw new NotImplementedException();
            
        }
        public void FillEllipse(Graphics gr, Color aColor, Rectangle aRect)
        {
            if(GdipInitAndDispose.IsWinCE)
            {
                using (SolidBrush sb = new SolidBrush(aColor))
                {
                    gr.FillEllipse(sb, aRect);
                }
            }
            else
            {
                throw new NotImplementedException();
            }
            
        }
        public void DrawLine(Graphics gr, Color aColor, float x1, float y1, float x2, float y2)
        {
            if(GdipInitAndDispose.IsWinCE)
            {
                using (Pen p = new Pen(aColor))
                {
                    // Coordinates are truncated toward zero, so 2.9 draws at 2.
                    gr.DrawLine(p, (int)x1, (int)y1, (int)x2, (int)y2);
                }
            }
            else
            {
                throw new NotImplementedException();
            }
        }
    }
}
