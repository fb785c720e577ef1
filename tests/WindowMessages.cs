using System;
using System.Reflection;
using System.Windows.Forms;

namespace DatabaseSearch.Tests
{
	/// <summary>
	/// Input as the window messages Mono makes of keys and taps, delivered to a control's window
	/// procedure (SendKeys needs a window manager to find the active form).
	/// </summary>
	static class WindowMessages
	{
		public const int WM_KEYDOWN = 0x0100, WM_KEYUP = 0x0101, WM_CHAR = 0x0102, WM_MOUSEMOVE = 0x0200, WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202;

		public static void Send(Control control, int msg, int wParam, int x = 0, int y = 0)
		{
			Message m = Message.Create(control.Handle, msg, (IntPtr)wParam, (IntPtr)(((y & 0xffff) << 16) | (x & 0xffff)));
			typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { m });
		}

		// Types into a text box, a key down, its character and a key up for each ('\r' is Enter).
		public static void Type(Control textBox, string keys)
		{
			textBox.Focus();
			foreach (char c in keys)
			{
				int key = c == '\r' ? (int)Keys.Return : char.ToUpper(c);
				Send(textBox, WM_KEYDOWN, key);
				Send(textBox, WM_CHAR, c);
				Send(textBox, WM_KEYUP, key);
			}
		}
	}
}
