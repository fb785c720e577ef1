// Stand-in for the device's vibrator (Windows CE vibration hardware), which this machine lacks.
// Vibrate does nothing but remember the last period it was asked for.
namespace EvreRex.TransparentControls
{
	public class VibrationHandler
	{
		public static int LastPeriod;

		public void Vibrate(int ms)
		{
			LastPeriod = ms;
		}
	}
}
