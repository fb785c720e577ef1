/*
 * Output block that GdiplusStartup fills with two notification hook pointers.
 */
using System;

namespace EvreRex
{
	internal struct GdiplusStartupOutput
	{
		IntPtr NotificationHook;
		IntPtr NotificationUnhook;
	}
}
