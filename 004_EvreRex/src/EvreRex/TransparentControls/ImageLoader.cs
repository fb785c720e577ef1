using System.IO;
using System.Reflection;

namespace EvreRex.TransparentControls
{
	/// <summary>
	/// Loads the buttons' icons as SkinImage.
	/// </summary>
	internal static class ImageLoader
	{
		internal static SkinImage LoadFromFile(string fileName)
		{
			return SkinImage.FromFile(fileName);
		}

		internal static SkinImage LoadFromResource(Assembly assembly, string name)
		{
			return SkinImage.FromResource(assembly, name);
		}
	}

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
