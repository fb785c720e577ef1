// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the Windows CE device's soft keyboard, which
// this machine lacks. It is a plain component that joins its container and shows nothing.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel : Component
	{
		public InputPanel(IContainer container)
		{
			container.Add(this);
		}
	}
}
