// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the soft keyboard of Windows CE devices.
// It only lets Tools.CustomInputPanel compile; the program creates it on Windows CE alone, so
// off the device nothing makes it and no keyboard appears.
using System.ComponentModel;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel : Component
	{
		private bool enabled = false;

		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
	}
}
