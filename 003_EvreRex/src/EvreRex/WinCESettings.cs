using EvreRex;

namespace EvreRex
{
    /// <summary>
    /// Global rendering switches; they apply to every list in the process.
    /// </summary>
    public class WinCESettings
    {
        /// <summary>
        /// Use gradient draw managed code replacement, instead of GDI
        /// </summary>
        public static bool UseManagedGradient
        {
            get
            {
                return EvreRex.TouchList.UseManagedGradient;
            }
            set
            {
                EvreRex.TouchList.UseManagedGradient = value;
            }
        }

        public static bool DisableGdiPlus
        {
            get { return EvreRex.Inkring.DisableGdiPlus; }
            set { EvreRex.Inkring.DisableGdiPlus = value; }
        }

        /// <summary>
        /// Use optimized png library to speed up loading .png images
        /// </summary>
        public static bool UsePngLibrary = false;
    }
}
