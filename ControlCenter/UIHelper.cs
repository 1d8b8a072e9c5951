using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.ControlCenter
{
	/// <summary>
	/// What the Control Center's forms do outside themselves: SpyShield, the browser, the start of a
	/// new version, file icons and window order.
	/// </summary>
	internal sealed class UIHelper
	{
		private sealed class SafeNativeMethods
		{
			/// <summary>
			/// Activates and displays a window in its original size and position.
			/// </summary>
			public const int SW_SHOWNORMAL = 1;

			[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
			public static extern int ShellExecute(IntPtr hWnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

			private SafeNativeMethods()
			{
			}
		}

		/// <summary>
		/// SpyShield, the protection program in the application folder.
		/// </summary>
		private const string SERVICE_FILE = "spyserv_local.exe";
		private const string SITE_URL = "https://www.vendor.example/";
		private const string PURCHASE_URL = "https://www.vendor.example/purchase/";

		private UIHelper()
		{
		}

		private static string ServicePath
		{
			get { return Path.Combine(AppSetting.ApplicationPath, SERVICE_FILE); }
		}

		/// <summary>
		/// Returns the 16x16 icon of a file, or null when the file or its icon cannot be read.
		/// </summary>
		public static Icon GetSmallIcon(string path)
		{
			try
			{
				if (FSHelper.FileExists(path))
				{
					using (Icon icon = Icon.ExtractAssociatedIcon(path))
					{
						return new Icon(icon, 16, 16);
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}

			return null;
		}

		/// <summary>
		/// Starts SpyShield.
		/// </summary>
		public static void StartService()
		{
			Execute(ServicePath, null);
		}

		/// <summary>
		/// Indicates whether SpyShield runs.
		/// </summary>
		public static bool IsServiceRunning()
		{
			ProcessHelper.TakeSnapshot();
			return ProcessHelper.IsRunning(ServicePath);
		}

		/// <summary>
		/// Ends every SpyShield process and waits for it to end.
		/// </summary>
		public static void KillService()
		{
			if (!ProcessHelper.EndProcess(ServicePath))
			{
				DebugLogger.WriteWarning("SpyShield did not end.");
			}
		}

		/// <summary>
		/// Starts AppStarter, which puts a downloaded update in place and then starts the Control
		/// Center again, and SpyShield too when it was stopped for the update. A new AppStarter,
		/// which cannot replace itself, is put in place first.
		/// </summary>
		public static void StartNewVersion(bool startService)
		{
			string starter = Path.Combine(AppSetting.Instance.TempPath, "AppStarter.starter");
			try
			{
				if (File.Exists(Path.Combine(starter, "AppStarter.exe.starter")))
				{
					File.Copy(Path.Combine(starter, "AppStarter.exe.starter"), Path.Combine(AppSetting.ApplicationPath, "AppStarter.exe"), true);
					Directory.Delete(starter, true);
				}
			}
			catch (Exception ex)
			{
				DebugLogger.WriteOnlineUpdateException(ex);
			}

			// AppStarter drops the first character of its argument, the marker.
			string programs = "*SWKCC.exe";
			if (startService)
			{
				programs += "|" + SERVICE_FILE;
			}

			Execute(Path.Combine(AppSetting.ApplicationPath, "AppStarter.exe"), programs);
		}

		/// <summary>
		/// Opens the product's web site in the browser.
		/// </summary>
		public static void LaunchSpywareKillSite()
		{
			Execute(SITE_URL, null);
		}

		/// <summary>
		/// Opens the purchase page in the browser.
		/// </summary>
		public static void LaunchPurchasePage()
		{
			Execute(PURCHASE_URL, null);
		}

		/// <summary>
		/// Restores the form if it is minimized and brings it in front of the other windows.
		/// </summary>
		public static void BringToFront(Form form)
		{
			if (form.WindowState == FormWindowState.Minimized)
			{
				form.WindowState = FormWindowState.Normal;
			}

			form.BringToFront();
			form.Activate();
		}

		/// <summary>
		/// Hands a program or an address to the shell, which starts the program or opens the
		/// address in the browser.
		/// </summary>
		private static void Execute(string file, string parameters)
		{
			SafeNativeMethods.ShellExecute(IntPtr.Zero, null, file, parameters, AppSetting.ApplicationPath, SafeNativeMethods.SW_SHOWNORMAL);
		}
	}
}
