using System;

namespace EvreRex
{
    /// <summary>
    /// Holds only a native GDI+ pointer; a default instance holds IntPtr.Zero.
    /// </summary>
    internal struct GpImageAttributes
    {
        /// <summary>Pointer to the internal GDI+ object.</summary>
        private IntPtr ptr;
    }
}
