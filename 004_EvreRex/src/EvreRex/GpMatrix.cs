/*
 * Opaque wrapper around a native matrix pointer, holding nothing else.
 */
using System;

namespace EvreRex
{
    internal struct GpMatrix
    {
        private IntPtr ptr;
    }
}
