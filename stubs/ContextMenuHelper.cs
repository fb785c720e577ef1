// Stand-in for the Windows CE shell's tap-and-hold recognition (SHRecognizeGesture in
// aygshell.dll), which this machine lacks. gv reports no tap-and-hold, so a press always goes on
// to the list's gesture handler.
using System;
using System.Windows.Forms;

internal static class ContextMenuHelper
{
	internal static bool gv(MouseEventArgs e, IntPtr hwnd)
	{
		return false;
	}
}
