using System.IO;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// A wave sound held in a stream, played without waiting for it to end.
	/// </summary>
	internal class Sound
	{
		private Stream stream;

		internal Sound(Stream aStream)
		{
			stream = aStream;
		}

		internal void Play()
		{
			new System.Media.SoundPlayer(stream).Play();
		}
	}
}
