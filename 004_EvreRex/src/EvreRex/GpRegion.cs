/*
 * Opaque wrapper around a native region pointer, holding nothing else.
 */
using System;

namespace EvreRex
{
    internal struct GpRegion
    {
        private IntPtr ptr;
    }
}
