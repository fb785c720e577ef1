// Stand-in for the window-long API of coredll.dll (Windows CE): GetWindowLong, SetWindowLong and
// CallWindowProc, with which SubclassTextBox (002_SearchBox) swaps in its own window procedure on
// the device. This machine has no coredll.dll and Mono runs no native window procedure, so nothing
// is swapped or called here: every call returns zero, and SubclassTextBox hands the Enter key to
// its window procedure from OnKeyPress instead.
using System;

internal static class WindowLongInterop
{
    internal static IntPtr GetWindowLong(IntPtr hWnd, int nIndex)
    {
        return IntPtr.Zero;
    }

    internal static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
    {
        return IntPtr.Zero;
    }

    internal static IntPtr CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
    {
        return IntPtr.Zero;
    }
}
