using System;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.Service
{
	/// <summary>
	/// Starts SpyShield, the resident protection.
	/// </summary>
	internal sealed class Program
	{
		private Program()
		{
		}

		[STAThread]
		private static void Main()
		{
			// The window never shows, so the loop runs without a main form: under Mono the timers of
			// a loop whose main form is hidden never fire.
			Shield shield = new Shield();
			shield.Start();
			Application.Run();
		}
	}
}
