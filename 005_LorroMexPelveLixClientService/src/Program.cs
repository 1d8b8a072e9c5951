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
			Application.Run(new Shield());
		}
	}
}
