using System;
using System.Runtime.InteropServices;

namespace EvreRex
{
    /// <summary>
    /// Describes a FILETIME structure (not included in the .NET Compact Framework).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct FILETIME {
        /// <summary>
        /// Specifies the low 32 bits of the file time.
        /// </summary>
        public int dwLowDateTime;
        /// <summary>
        /// Specifies the high 32 bits of the file time.
        /// </summary>
        public int dwHighDateTime;
    }

    /// <summary>
    /// Describes attributes of an open storage, byte array, or stream object. This structure is used by the IStorage.Stat, IStream.Stat, and ILockBytes.Stat methods.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
    internal struct STATSTG {
        /// <summary>
        /// Pointer to a null-terminated string containing the name associated with the object. If STATFLAG_NONAME is specified, will be <b>null</b>.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwcsName;
        /// <summary>
        /// Indicates whether this STATSTG structure is for an IStorage, IStream, or ILockBytes object. Value is taken from the STGTY enumeration. Store (STGTY_STREAM) is the only valid value for STATSTG instances obtained from ILockBytes::Stat.
        /// </summary>
        public int type;
        /// <summary>
        /// Size, in bytes, of a stream or byte array.
        /// </summary>
        public long cbSize;
        /// <summary>
        /// <see cref="FILETIME"/> structure that indicates the last modification date and time for this storage, stream, or byte array.
        /// </summary>
        public FILETIME mtime;
        /// <summary>
        /// <see cref="FILETIME"/> structure that indicates the creation date and time for this storage, stream, or byte array
        /// </summary>
        public FILETIME ctime;
        /// <summary>
        /// <see cref="FILETIME"/> structure that indicates the last access date and time for this storage, stream, or byte array
        /// </summary>
        public FILETIME atime;
        /// <summary>
        /// <para>Access mode (a combination of the STGM constants) specified when the object that this structure refers to was opened. This member is not valid for stat data returned from calls to the stat method of the ILockBytes interface.</para>
        /// </summary>
        public int grfMode;
        /// <summary>
        /// Lock types supported by the object. Value is taken from the LOCKTYPE enumeration.
        /// </summary>
        public int grfLocksSupported;
        /// <summary>
        /// Storage object's <see cref="Guid"/>. CLSID_NULL is valid if no <see cref="Guid"/> has yet been associated with the object. The IStorage::SetClass method can be used to assign a <see cref="Guid"/> to an object.
        /// </summary>
        public Guid clsid;
        /// <summary>
        /// Indicates state bits stored by the IStorage::SetStateBits method. Contains what was saved via SetStateBits in the grfStateBits parameter.
        /// </summary>
        public int grfStateBits;
        /// <summary>
        /// Reserved for future use; must be zero.
        /// </summary>
        public int reserved;
    }
}
