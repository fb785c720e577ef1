using System.ComponentModel;
using System.Drawing;

namespace EvreRex
{
	/// <summary>
	/// The four colours of a vertical gradient: Color1 at the top, Color2 at 49 % and Color3 at
	/// 50 % (each left out while Color.Empty), Color4 at the bottom. A change of any colour raises
	/// PropertyChanged, so the controls that paint it can drop their cached faces.
	/// </summary>
	public class InkColor : INotifyPropertyChanged
	{
		private Color color1;
		private Color color2;
		private Color color3;
		private Color color4;

		public event PropertyChangedEventHandler PropertyChanged;

		public InkColor()
		{
		}

		public InkColor(Color aColor1, Color aColor2, Color aColor3, Color aColor4)
		{
			color1 = aColor1;
			color2 = aColor2;
			color3 = aColor3;
			color4 = aColor4;
		}

		public Color Color1
		{
			get { return color1; }
			set { SetColor(ref color1, value, "Color1"); }
		}

		public Color Color2
		{
			get { return color2; }
			set { SetColor(ref color2, value, "Color2"); }
		}

		public Color Color3
		{
			get { return color3; }
			set { SetColor(ref color3, value, "Color3"); }
		}

		public Color Color4
		{
			get { return color4; }
			set { SetColor(ref color4, value, "Color4"); }
		}

		private void SetColor(ref Color field, Color value, string name)
		{
			if (field != value)
			{
				field = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs(name));
				}
			}
		}
	}
}
