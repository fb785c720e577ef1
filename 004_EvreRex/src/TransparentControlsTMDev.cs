using System;
using System.Runtime.InteropServices;

    /// <summary>
    /// Field order, Unicode marshaling and sequential layout must match the native STATSTG
    /// structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct StorageStat
    {

        [MarshalAs(UnmanagedType.LPWStr)]
        public  string Name;
        public int Type;
        public long ByteSize;
        public FileTime ModifiedTime;
        public FileTime CreationTime;
        public FileTime AccessTime;
        public int Mode;
        public int LocksSupported;
        public Guid ClassId;
        public int StateBits;
        public int Reserved;
    }

    /// <summary>
    /// The low 32 bits come first, followed by the high 32 bits.
    /// </summary>
    internal struct FileTime
    {
        public int LowDateTime;
        public int HighDateTime;
    }
