/*
 * Declares the COM IStream interface so that a native stream object can be read, written, seeked,
 * copied and locked through a runtime-callable wrapper. A ComImport IUnknown interface maps its
 * methods onto the native vtable in declaration order, so these methods must keep this order.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing.Drawing2D;
namespace EvreRex
{
    [ComImport]
    [Guid("0000000c-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IStream
    {
        /// <summary>
        /// The byte counts come back through raw pointers, so a caller that doesn't need the count
        /// can pass IntPtr.Zero.
        /// </summary>
        void Read([Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] pv, int cb, IntPtr pcbRead);

        void Write([MarshalAs(UnmanagedType.LPArray, SizeConst = 0)] byte[] pv, int cb, IntPtr pcbWritten);

		void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition);

		void SetSize(long libNewSize);

		void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten);

		void Commit(int grfCommitFlags);

		void Revert();

		void LockRegion(long libOffset, long cb, int dwLockType);

		void UnlockRegion(long libOffset, long cb, int dwLockType);

		void Stat(out STATSTG pstatstg, int grfStatFlag);

		void Clone(out IStream ppstm);
    }
}
