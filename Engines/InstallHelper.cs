using System;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using System.Text;
using System.IO;

using System.Runtime.InteropServices;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Used by the installer.
	/// </summary>
	[RunInstaller(true)]
	public sealed class InstallHelper : Installer
	{
		#region - Constructors -
		public InstallHelper()
		{
		}
		#endregion

		#region - Methods -
		public override void Install(IDictionary stateSaver)
		{
			// Base install runs first so the files exist before they are changed.
			base.Install (stateSaver);

			// Implant time bomb during install so it will be available in Demo version.
			TimeBomb.Implant();

			// Get deleted existing definition file.
			DataHelper.DeleteDefinitionFile();

			// Encrypt Definitions.dat and setting file if install location is specified.
			string dir = this.Context.Parameters["TargetDir"];
			// Encryption is skipped when no install location was passed to the installer.
			if (!StringHelper.IsBlank(dir))
			{
				// Encrypt Definitions.dat file.
				EncryptFile( Path.Combine(dir, "Definitions.dat") );
				// Encrypt setting file.
				EncryptFile( Path.Combine(dir, "setting.config") );
			}
		}

		public override void Uninstall(IDictionary savedState)
		{
			// Obtain install location.
			string dir = this.Context.Parameters["TargetDir"];

			// Close running SpyShield unit during uninstall.
			Kill("SpyShield™", "SpyShield");
			Kill("SpywareKill™", "SpywareKill");
			// Uninstall startup services.
			RemoveRegistryKeys(dir);
			// Get deleted existing definition file.
			DataHelper.DeleteDefinitionFile();

			// Uninstall.
			base.Uninstall (savedState);

			// Delete installation directory.
			if (!StringHelper.IsBlank(dir))
			{
				if (dir.EndsWith(StringHelper.Convert(Path.DirectorySeparatorChar)))
				{
					// A trailing separator is trimmed before the existence check and delete, e.g.
					// "C:\App\" becomes "C:\App".
					dir = dir.Substring(0, dir.Length - 1);
				}

				try
				{
					if (FSHelper.DirectoryExists(dir))
					{
						// Recursive delete of whatever is left. Errors are ignored so leftover or
						// locked files cannot fail the uninstall.
						Directory.Delete(dir, true);
					}
				}
				catch
				{
				}
			}
		}

		private static void EncryptFile(string file)
		{
			try
			{
				// The file is encrypted in place and locked against other access meanwhile. Any
				// failure is swallowed, so a missing or locked file never stops the install.
				using(FileStream stream = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				{
					byte[] data = new byte[stream.Length];
					stream.Read(data, 0, data.Length);
					byte[] newData = Crypto.EncryptByte(data);
					// Truncating before the write keeps old bytes from trailing the output when it
					// is shorter than the input. The position drops to zero with the length, so
					// the write starts at the file's beginning.
					stream.SetLength(0);
					stream.Write(newData, 0, newData.Length);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Nothing happens if no matching window is found.
		/// </summary>
		private static void Kill(string exactTitle, string partialTitle)
		{
			IntPtr hWnd = GetWindowHandle(exactTitle, partialTitle);

			if ( !hWnd.Equals(IntPtr.Zero) )
			{
				// The messages are only posted, not sent, so this returns without waiting for the
				// window to close.
				SafeNativeMethods.PostMessage( hWnd, SafeNativeMethods.WM_SYSCOMMAND, SafeNativeMethods.SC_CLOSE, 0 );
				SafeNativeMethods.PostMessage( hWnd, SafeNativeMethods.WM_CLOSE, 0, 0 );
				SafeNativeMethods.PostMessage( hWnd, SafeNativeMethods.WM_DESTROY, 0, 0 );
			}
		}

		private static IntPtr GetWindowHandle(string exactTitle, string partialTitle)
		{
			// First try with .NET solution.
			IntPtr hWnd = SafeNativeMethods.FindWindow("WindowsForms10.Window.8.app3", exactTitle);
			if (hWnd.Equals(IntPtr.Zero))
			{
				// Second, try with the alternative class name.
				hWnd = SafeNativeMethods.FindWindow("WindowsForms10.Window.8.appf", exactTitle);
			}

			// Finaly try with long and tedious looping thru all the top and child windows.
			if ( hWnd.Equals(IntPtr.Zero) )
			{
				IntPtr hDesktop = SafeNativeMethods.GetDesktopWindow();
				if ( !hDesktop.Equals(IntPtr.Zero) )
				{
					IntPtr hChild = SafeNativeMethods.GetWindow(hDesktop, SafeNativeMethods.GW_CHILD);
					if ( !hChild.Equals(IntPtr.Zero) )
					{
						while ( !hChild.Equals(IntPtr.Zero) )
						{
							// Obtain window title. We want to exclude windows with no title.
							int len = SafeNativeMethods.GetWindowTextLength(hChild);
							if (len > 0)
							{
								StringBuilder win_title = new StringBuilder(len);
								// The extra character is room for the terminating null the API
								// writes.
								SafeNativeMethods.GetWindowText(hChild.ToInt32(), win_title, len + 1);

								// Check if window is the one we're looking for.
								if (win_title.ToString().IndexOf(partialTitle) > -1)
								{
									// Next, check its class type.
									StringBuilder class_title = new StringBuilder(SafeNativeMethods.MAX_PATH);
									if (SafeNativeMethods.GetClassName(hChild, class_title, class_title.Capacity + 1) > 0)
									{
										// Class names are compared in lowercase so any Windows
										// Forms window class matches, whatever its suffix or
										// casing.
										if (StringHelper.ToLower(class_title.ToString()).IndexOf("windowsforms10.window") > -1)
										{
											hWnd = hChild;
											break;
										}
									}
								}
							}

							// Walks the siblings of the desktop's first child, which covers every
							// top-level window in Z-order.
							hChild = SafeNativeMethods.GetWindow(hChild, SafeNativeMethods.GW_HWNDNEXT);
						}
					}
				}
			}

			// Returns IntPtr.Zero when no window matched.
			return hWnd;
		}

		/// <summary>
		/// Removes the service reference from the registry.
		/// </summary>
		private static void RemoveRegistryKeys(string location)
		{
			RegistryKey rKey = null;
			try
			{
				// Windows NT/2000/XP/2003/Vista.
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon", true);
					if (rKey != null)
					{
						// Retreive current value.
						string s = (string)rKey.GetValue("Userinit", null);
						if (!StringHelper.IsBlank(s))
						{
							// Set path to the task executable.
							string task = StringHelper.ToLower(System.IO.Path.Combine(location, "SWKCC.exe") + " -s,");
							// Remove previous setting.
							s = StringHelper.ToLower(s).Replace(task, string.Empty);
							// Save it.
							rKey.SetValue("Userinit", s);
						}
					}
				}
				// Other platforms.
				else
				{
					rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\RunServicesOnce", true);
					if (rKey != null)
					{
						// Delete entry name.
						rKey.DeleteValue("SWKCC", false);
					}
				}
			}
			finally
			{
				// The key is closed on every path, including when opening or writing throws.
				if (rKey != null) rKey.Close();
			}
		}
		#endregion

		#region - SafeNativeMethods -
		private sealed class SafeNativeMethods
		{
			#region - Constant variables -
			public const int MAX_PATH = 260;

			// Retrieves a handle to a window that has the specified relationship (Z-Order or owner) to the specified window.
			public const int GW_HWNDNEXT = 2;
			public const int GW_CHILD = 5;
			// Used for closing window.
			public const int WM_SYSCOMMAND = 274;
			public const int SC_CLOSE = 61536;
			public const int WM_CLOSE = 16;
			public const int WM_DESTROY = 2;
			#endregion
			#region - DllImports -
			[DllImport("User32.dll", CharSet=CharSet.Auto)]
			public static extern IntPtr FindWindow(string className, string windowText);

			[DllImport("User32.dll", CharSet=CharSet.Auto)]
			public static extern IntPtr GetDesktopWindow();

			[DllImport("User32.dll", CharSet=CharSet.Auto)]
			public static extern IntPtr GetWindow(IntPtr hWnd, int cmd);

			[DllImport("User32.dll", CharSet=CharSet.Auto)]
			public static extern int GetWindowTextLength(IntPtr hWnd);

			[DllImport("User32.dll", CharSet=CharSet.Auto)]
			public static extern void GetWindowText(int hWnd, StringBuilder buffer, int nMaxCount);

			[DllImport("User32.dll", CharSet=CharSet.Auto)]
			public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

			[DllImport("User32.dll", CharSet=CharSet.Auto)]
			public static extern int PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);
			#endregion

			private SafeNativeMethods() {}
		}
		#endregion
	}
}
