using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using LorroMex.SpyWatcher;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.Engines;
using LorroMex.PelveLix.Client.Service;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>
    /// SpyShield: a change the watchers report is checked against the shipped definitions and shown in the
    /// popup, whose four links clean it, start the Control Center, ignore it or hide the popup.
    /// </summary>
    [Collection("Environment")]
    public class ProtectionTests : IDisposable
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const int KeyLogPro = 101;

        private readonly string planted = Path.Combine(TestEnvironment.ProgramFiles, "Tools", "klpro.exe");
        private readonly Shield shield = new Shield();

        public ProtectionTests()
        {
            ScanEngineTests.InstallDefinitions();
            AppSetting.Instance.UserPreference.RemoveFromIgnoreList(KeyLogPro);
            Directory.CreateDirectory(Path.GetDirectoryName(planted));
            File.WriteAllText(planted, "key logger");
        }

        public void Dispose()
        {
            shield.Dispose();
            File.Delete(planted);
            AppSetting.Instance.UserPreference.RemoveFromIgnoreList(KeyLogPro);
        }

        /// <summary>Reports the planted file as the folder watcher would; returns the popup if it shows.</summary>
        private Notifier Change()
        {
            shield.WatcherChanged(null, new ChangeArgs(ChangeType.FileSystem, planted));
            return shield.Notifier != null && shield.Notifier.Visible ? shield.Notifier : null;
        }

        private static void Click(Notifier notifier, string link)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(notifier.Controls[link], new object[] { EventArgs.Empty });
        }

        [Fact]
        public void CleanRemovesWhatThePopupShows()
        {
            Notifier notifier = Change();

            Assert.NotNull(notifier);
            Assert.Equal("KeyLogPro", notifier.TitleText);
            Assert.Contains(planted, notifier.MessageText);
            Click(notifier, "cmdClean");
            Assert.False(notifier.Visible);
            Assert.True(AppFolder.WaitFor(() => !File.Exists(planted), 10000));
        }

        [Fact]
        public void IgnoreListsTheSpywareAndTheNextChangeRaisesNoPopup()
        {
            Click(Change(), "cmdIgnore");

            Assert.False(shield.Notifier.Visible);
            Assert.Equal("KeyLogPro", AppSetting.Instance.UserPreference.IgnoreList[KeyLogPro]);
            Assert.Null(Change());
            Assert.True(File.Exists(planted));
        }

        [Fact]
        public void ContinueAndEscapeHideThePopupAndLeaveTheFile()
        {
            Click(Change(), "cmdContinue");
            Assert.False(shield.Notifier.Visible);

            Notifier again = Change();
            Assert.NotNull(again);
            Assert.Same(again, Change());
            typeof(Notifier).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(again, new object[] { Keys.Escape });
            Assert.False(again.Visible);
            Assert.True(File.Exists(planted));
        }

        [Fact]
        public void LaunchStartsTheControlCenter()
        {
            // The Control Center of the test host's application folder; a stand-in when the build put none there.
            string controlCenter = Path.Combine(AppSetting.ApplicationPath, "SWKCC.exe");
            bool made = !File.Exists(controlCenter);
            if (made)
            {
                AppFolder.CompileProgram("class P { static void Main() { System.Threading.Thread.Sleep(60000); } }", controlCenter);
            }

            try
            {
                Click(Change(), "cmdLaunch");

                Assert.False(shield.Notifier.Visible);
                Assert.True(AppFolder.WaitFor(() => { ProcessHelper.TakeSnapshot(); return ProcessHelper.IsRunning(controlCenter); }, 20000));
            }
            finally
            {
                ProcessHelper.EndProcess(controlCenter);
                if (made)
                {
                    File.Delete(controlCenter);
                }
            }
        }

        [Theory]
        [InlineData("FileSystem", @"%ProgramFiles%\Tools\klpro.exe", null, "KeyLogPro")]     // a named file in any folder
        [InlineData("FileSystem", @"%ProgramFiles%\Tools\other.exe", null, null)]
        [InlineData("FileSystem", @"%ProgramFiles%\SearchPal\bar\x.dll", null, "SearchPal")] // under a whole folder
        [InlineData("Registry", RunKey, "KeyLogPro", "KeyLogPro")]                            // a named value
        [InlineData("Registry", RunKey, "Other", null)]
        [InlineData("Process", @"%windir%\explorer.exe", null, null)]                         // a known program
        public void ChangesAreCheckedAgainstTheDefinitions(string kind, string path, string key, string expected)
        {
            ChangeType type = (ChangeType)Enum.Parse(typeof(ChangeType), kind);
            if (type == ChangeType.FileSystem)
            {
                path = ScanEngine.ResolvePath(path);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "x");
            }
            else if (type == ChangeType.Process)
            {
                path = ScanEngine.ResolvePath(path);
            }
            using (RegistryKey run = Registry.LocalMachine.CreateSubKey(RunKey))
            {
                run.SetValue("KeyLogPro", @"c:\windows\system32\klpro.exe");
                run.SetValue("Other", "notepad.exe");
            }

            try
            {
                ChangeArgs change = type == ChangeType.Registry ? new ChangeArgs(RegistryHive.LocalMachine, path, key) : new ChangeArgs(type, path);
                IDefinition found = new ScanEngine().Check(DefinitionReader.Read(new Hashtable()), change);

                Assert.Equal(expected, found == null ? null : found.Name);
            }
            finally
            {
                using (RegistryKey run = Registry.LocalMachine.CreateSubKey(RunKey))
                {
                    run.DeleteValue("KeyLogPro", false);
                    run.DeleteValue("Other", false);
                }
                if (type == ChangeType.FileSystem)
                {
                    File.Delete(path);
                }
            }
        }
    }

    /// <summary>
    /// spyserv_local.exe started as the Control Center starts it, in an installed application folder of its own.
    /// </summary>
    public class ProtectionProgramTests
    {
        [Fact]
        public void ProgramWatchesWhatItsSettingsListAndChecksEachChange()
        {
            string root = AppFolder.NewScratch();
            string app = Path.Combine(root, "app");
            string watched = Directory.CreateDirectory(Path.Combine(root, "program files", "Tools")).FullName;
            ControlCenterTests.Copy(AppFolder.Bin, app);
            File.WriteAllBytes(Path.Combine(app, "setting.config"), Crypto.EncryptByte(System.Text.Encoding.UTF8.GetBytes(
                "<configuration><engineSetting><logging enabled=\"true\" file=\"Engines.log\"/><watches>"
                + "<fileSystem path=\"%ProgramFiles%\" includeChild=\"true\" checkAtStartup=\"false\"/></watches></engineSetting></configuration>")));
            TestEnvironment.EncryptDefinitions(app);
            string log = Path.Combine(app, "Engines.log");
            string preference = Path.Combine(app, "Preference.exe");
            AppFolder.CompileProgram("class P { static void Main() { LorroMex.PelveLix.Client.Common.AppSetting.Instance.UserPreference.GenerateLog = true; } }",
                preference, Path.Combine(app, "LorroMex.PelveLix.Client.Common.dll"));

            ProcessStartInfo info = new ProcessStartInfo("mono") { UseShellExecute = false, WorkingDirectory = app };
            info.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(root, "hklm");
            info.EnvironmentVariables["ProgramFiles"] = Path.Combine(root, "program files");
            info.Arguments = "\"" + preference + "\"";
            using (Process process = Process.Start(info))
            {
                Assert.True(process.WaitForExit(30000));
            }
            info.Arguments = "\"" + Path.Combine(app, "spyserv_local.exe") + "\"";
            using (Process protection = Process.Start(info))
            {
                try
                {
                    Assert.True(AppFolder.WaitFor(() => File.Exists(log) && File.ReadAllText(log).Contains("Monitor Started"), 20000));
                    File.WriteAllText(Path.Combine(watched, "klpro.exe"), "key logger");

                    Assert.True(AppFolder.WaitFor(() => File.ReadAllText(log).Contains("***Found File: " + Path.Combine(watched, "klpro.exe") + "***"), 20000));
                    Assert.False(protection.HasExited);
                }
                finally
                {
                    protection.Kill();
                }
            }
        }
    }
}
