// Stand-in for the Windows CE shell's tap-and-hold recognition (SHRecognizeGesture in
// aygshell.dll), which this machine lacks. IsTapAndHold reads the pointer from the X server (Mono keeps no
// live button state while no messages are pumped) and reports a tap-and-hold when the left button
// stays down near the press point for HoldTime. It takes nothing out of the message queue.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

internal static class ContextMenuHelper
{
	private const int HoldTime = 500;
	private const uint Button1Mask = 0x100;
	private static IntPtr display;

	[DllImport("libX11.so.6")]
	private static extern IntPtr XOpenDisplay(IntPtr name);

	[DllImport("libX11.so.6")]
	private static extern IntPtr XDefaultRootWindow(IntPtr display);

	[DllImport("libX11.so.6")]
	private static extern bool XQueryPointer(IntPtr display, IntPtr window, out IntPtr root, out IntPtr child, out int rootX, out int rootY, out int winX, out int winY, out uint mask);

	internal static bool IsTapAndHold(MouseEventArgs e, IntPtr hwnd)
	{
		if (display == IntPtr.Zero)
		{
			display = XOpenDisplay(IntPtr.Zero);
		}
		IntPtr rootWindow = XDefaultRootWindow(display);
		Point press = Control.FromHandle(hwnd).PointToScreen(e.Location);
		Size tolerance = SystemInformation.DragSize;
		Stopwatch held = Stopwatch.StartNew();
		while (held.ElapsedMilliseconds < HoldTime)
		{
			IntPtr root, child;
			int x, y, winX, winY;
			uint mask;
			XQueryPointer(display, rootWindow, out root, out child, out x, out y, out winX, out winY, out mask);
			if (((mask & Button1Mask) == 0) || (Math.Abs(x - press.X) > tolerance.Width) || (Math.Abs(y - press.Y) > tolerance.Height))
			{
				return false;
			}
			Thread.Sleep(10);
		}
		return true;
	}
}
