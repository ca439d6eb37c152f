using System.Windows.Forms;

namespace RalraRia
{
	/// <summary>
	/// Launcher of the Reversi App
	/// </summary>
	public class Launcher
	{

		static void Main()
		{
			// Any exception from Run ends in a restart prompt, and the exception itself is not
			// shown.
			try
			{
				MainForm.Run();
			}
			catch
			{
				MessageBox.Show("Please restart the application!");
			}
		}
	}
}
