using System.Drawing;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	/// <summary>
	/// Shows the logo while the Control Center starts, until the main window has loaded.
	/// </summary>
	internal sealed class SplashHelper
	{
		private static Form _splash;

		private SplashHelper()
		{
		}

		/// <summary>
		/// Shows the splash window in the middle of the screen.
		/// </summary>
		public static void Show()
		{
			Label logo = new Label();
			logo.Dock = DockStyle.Fill;
			logo.Image = ResourceHelper.Resources.GetObject("Logo") as Image;
			logo.Text = "Loading...";
			logo.TextAlign = ContentAlignment.BottomRight;

			_splash = new Form();
			_splash.FormBorderStyle = FormBorderStyle.FixedSingle;
			_splash.ControlBox = false;
			_splash.ShowInTaskbar = false;
			_splash.StartPosition = FormStartPosition.CenterScreen;
			_splash.ClientSize = new Size(300, 80);
			_splash.Controls.Add(logo);
			_splash.Show();
			_splash.Refresh();
		}

		/// <summary>
		/// Closes the splash window; once it is closed, further calls do nothing.
		/// </summary>
		public static void Close()
		{
			if (_splash != null)
			{
				_splash.Close();
				_splash.Dispose();
				_splash = null;
			}
		}
	}
}
