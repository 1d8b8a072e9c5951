// Stand-in for Windows Installer, which runs the product's installer class on Windows and which
// Mono's installutil cannot replace. It does Windows Installer's part and no more: it creates
// InstallHelper with an InstallContext whose TargetDir is the application folder and calls
// Install or Uninstall. Like Windows Installer, it installs a product only once: the state is
// kept in Install.InstallState beside it until the uninstall.
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using LorroMex.PelveLix.Client.Engines;

namespace Installer
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			string action = (args.Length > 0) ? args[0] : "install";
			string targetDir = (args.Length > 1) ? Path.GetFullPath(args[1]) : AppDomain.CurrentDomain.BaseDirectory;
			string stateFile = Path.Combine(targetDir, "Install.InstallState");

			InstallHelper installer = new InstallHelper();
			// Set as it is: Mono's InstallContext lowercases the values it parses from arguments.
			installer.Context = new InstallContext();
			installer.Context.Parameters["TargetDir"] = targetDir;
			if(action == "install")
			{
				if(File.Exists(stateFile))
				{
					Console.WriteLine("Already installed in " + targetDir);
					return 0;
				}
				installer.Install(new Hashtable());
				File.WriteAllText(stateFile, DateTime.Now.ToString("o"));
			}
			else if(action == "uninstall")
			{
				installer.Uninstall(new Hashtable());
				File.Delete(stateFile);
			}
			else
			{
				Console.Error.WriteLine("usage: Install.exe install|uninstall [application folder]");
				return 2;
			}
			Console.WriteLine(action + " done: " + targetDir);
			return 0;
		}
	}
}
