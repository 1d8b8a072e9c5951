using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using Xunit;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.CustomActions;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>
    /// Runs the custom actions on a folder tree that stands for a Windows install, with a registry of its own, in a
    /// child process (Mono fixes HKEY_CURRENT_USER from HOME when a process starts).
    /// </summary>
    public class CustomActionTests
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const string WallpaperKey = @"Software\Microsoft\Internet Explorer\Desktop\General";

        private readonly string root = AppFolder.NewScratch();
        private readonly string windows;
        private readonly string system;
        private readonly string programFiles;

        public CustomActionTests()
        {
            windows = Directory.CreateDirectory(Path.Combine(root, "windows")).FullName;
            system = Directory.CreateDirectory(Path.Combine(windows, "system32")).FullName;
            programFiles = Directory.CreateDirectory(Path.Combine(root, "program files")).FullName;
            Directory.CreateDirectory(Path.Combine(root, "temp"));
        }

        private static string Program(string company)
        {
            return "[assembly: System.Reflection.AssemblyCompany(\"" + company + "\")] class P { static void Main() { System.Threading.Thread.Sleep(60000); } }";
        }

        /// <summary>Runs ScanRunner with the custom action and steps; returns its output lines.</summary>
        private string[] Run(string type, Dictionary<string, string> environment, params string[] steps)
        {
            string runner = Path.Combine(root, "ScanRunner.exe");
            if (!File.Exists(runner))
            {
                AppFolder.CompileProgram(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "programs", "ScanRunner.cs")), runner,
                    "System.dll", "System.Xml.dll", Path.Combine(AppFolder.Bin, "LorroMex.PelveLix.Client.Common.dll"),
                    Path.Combine(AppFolder.Bin, "CustomActions", "LorroMex.PelveLix.Client.CustomActions.dll"));
            }
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + runner + "\" " + type + " \"" + string.Join("\" \"", steps) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(root, "hklm");
            info.EnvironmentVariables["windir"] = windows;
            info.EnvironmentVariables["ProgramFiles"] = programFiles;
            info.EnvironmentVariables["CommonProgramFiles"] = Path.Combine(programFiles, "common files");
            info.EnvironmentVariables["SystemDrive"] = root;
            info.EnvironmentVariables["TEMP"] = Path.Combine(root, "temp");
            info.EnvironmentVariables["SWK_BIN"] = AppFolder.Bin;
            foreach (KeyValuePair<string, string> pair in environment ?? new Dictionary<string, string>())
            {
                info.EnvironmentVariables[pair.Key] = pair.Value;
            }
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000) && process.ExitCode == 0, output);
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        [Fact]
        public void OneEightZeroSolutionsFindsExeByVersionInfoAndItsRunEntry()
        {
            string file = Path.Combine(windows, "helper.exe");
            AppFolder.CompileProgram(Program("180solutions Inc."), file);
            AppFolder.CompileProgram(Program("Other Software"), Path.Combine(windows, "other.exe"));

            string[] lines = Run("OneEightZeroSolutions", null, "scan", "set:CurrentUser|" + RunKey + "|helper|\"" + file + "\" /silent", "scan");

            Assert.Equal(new[] { "folder " + windows + " : helper.exe", "folder " + windows + " : helper.exe", "registry CurrentUser\\" + RunKey + " : helper" }, lines);
        }

        [Fact]
        public void ExactDownloaderFindsRunningExeOfItsCompanyInAnyCase()
        {
            string file = Path.Combine(system, "exsetup.exe");
            AppFolder.CompileProgram(Program("eXact Advertising"), file);
            AppFolder.CompileProgram(Program("eXact Advertising"), Path.Combine(system, "setup.exe"));
            using (Process running = Process.Start(new ProcessStartInfo("mono", "\"" + file + "\"") { UseShellExecute = false }))
            {
                try
                {
                    string[] lines = Run("ExactDownloader", null, "set:LocalMachine|" + RunKey + "|exact|" + file, "scan");

                    Assert.Equal(new[] { "process " + file, "folder " + system + " : exsetup.exe", "registry LocalMachine\\" + RunKey + " : exact" }, lines);
                }
                finally
                {
                    running.Kill();
                }
            }
        }

        [Fact]
        public void SurfSideKickFindsProgramFolderAndRegistryKeys()
        {
            Assert.Equal(new[] { "none" }, Run("SurfSideKick", null, "scan"));
            string folder = Directory.CreateDirectory(Path.Combine(programFiles, "surfsidekick3")).FullName;

            string[] lines = Run("SurfSideKick", null, @"set:CurrentUser|SOFTWARE\surfsidekick 3", "set:LocalMachine|" + RunKey + "|SurfSideKick|x.exe", "scan");

            Assert.Equal(new[] { "folder " + folder + " :", @"registry CurrentUser\SOFTWARE\surfsidekick 3 :", "registry LocalMachine\\" + RunKey + " : SurfSideKick" }, lines);
        }

        [Fact]
        public void DesktopHijackerFlagsWallpaperPageAndCleanRestoresBackup()
        {
            string backup = Path.Combine(windows, "old.bmp");

            string[] lines = Run("DesktopHijacker", null, "scan", "set:CurrentUser|" + WallpaperKey + "|wallpaper|%windir%\\web\\wppp.html",
                "set:CurrentUser|" + WallpaperKey + "|BackupWallpaper|" + backup, "scan", "clean", "get:CurrentUser|" + WallpaperKey + "|wallpaper");

            Assert.Equal(new[] { "none", "registry CurrentUser\\" + WallpaperKey + " : wallpaper", "folder " + Path.Combine(windows, "web") + " : wppp.html",
                "clean True", "value " + backup }, lines);
        }

        [Fact]
        public void RandomFolderFlagsProgramFolderHoldingKnownFileUnlessIgnored()
        {
            byte[] data = Guid.NewGuid().ToByteArray();
            Dictionary<string, string> known = new Dictionary<string, string>
            {
                { "SWK_LENGTH", data.Length.ToString() },
                { "SWK_HASH", Convert.ToBase64String(MD5.Create().ComputeHash(data)) },
            };
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(programFiles, "google")).FullName, "data.bin"), data);
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(programFiles, "tool")).FullName, "other.bin"), new byte[data.Length]);
            Assert.Equal(new[] { "none" }, Run("HashedFolder", known, "scan"));
            string folder = Directory.CreateDirectory(Path.Combine(programFiles, "randomapp", "bin")).Parent.FullName;
            File.WriteAllBytes(Path.Combine(folder, "bin", "data.bin"), data);

            string[] lines = Run("HashedFolder", known, @"set:CurrentUser|SOFTWARE\randomapp", @"set:LocalMachine|SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\randomapp", "scan");

            Assert.Equal(new[] { "folder " + folder + " :", @"registry CurrentUser\SOFTWARE\randomapp :",
                @"registry LocalMachine\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\randomapp :" }, lines);
        }

        /// <summary>Calls the protected Add* helpers of CustomAction.</summary>
        private sealed class Helpers : CustomAction
        {
            public override IActionCollection Scan()
            {
                return null;
            }

            public static IActionCollection Collect(params Action<Ref>[] adds)
            {
                Ref actions = new Ref();
                foreach (Action<Ref> add in adds)
                {
                    add(actions);
                }
                return actions.Value;
            }

            public static Action<Ref> Process(string path)
            {
                return r => AddProcessAction(ref r.Value, path);
            }

            public static Action<Ref> Folder(string path, string file)
            {
                return r => AddFileSystemAction(ref r.Value, path, file);
            }

            public static Action<Ref> Key(RegistryHive hive, string path, string key)
            {
                return r => AddRegistryAction(ref r.Value, hive, path, key);
            }
        }

        private sealed class Ref
        {
            public IActionCollection Value;
        }

        [Fact]
        public void AddHelpersMergeByTargetIgnoringCase()
        {
            IActionCollection actions = Helpers.Collect(
                Helpers.Process(@"C:\A\x.exe"), Helpers.Process(@"c:\a\X.EXE"),
                Helpers.Folder(@"C:\A", null), Helpers.Folder(@"c:\a", "x.exe"), Helpers.Folder(@"C:\A", "X.EXE"), Helpers.Folder(@"C:\A", "y.dll"),
                Helpers.Folder(@"C:\B", null),
                Helpers.Key(RegistryHive.CurrentUser, @"Software\A", "v"), Helpers.Key(RegistryHive.CurrentUser, @"software\a", "V"),
                Helpers.Key(RegistryHive.CurrentUser, @"Software\A", null), Helpers.Key(RegistryHive.LocalMachine, @"Software\A", "v"));

            Assert.Equal(5, actions.Count);
            Assert.Equal(@"C:\A\x.exe", ((IProcessAction)actions[0]).FileLocation);
            IFileSystemAction folder = (IFileSystemAction)actions[1];
            Assert.Equal(new[] { "x.exe", "y.dll" }, new[] { folder.FileEntries[0].Name, folder.FileEntries[1].Name });
            Assert.Equal(2, folder.FileEntries.Count);
            Assert.True(((IFileSystemAction)actions[2]).FileEntries.IsEmpty);
            IRegistryAction user = (IRegistryAction)actions[3];
            Assert.Equal(new[] { RegistryHive.CurrentUser.ToString(), "v", "1" }, new[] { user.Hive.ToString(), user.Keys[0].Key, user.Keys.Count.ToString() });
            Assert.Equal(RegistryHive.LocalMachine, ((IRegistryAction)actions[4]).Hive);
        }
    }
}
