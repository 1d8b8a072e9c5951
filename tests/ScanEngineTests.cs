using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using Xunit;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.CustomActions;
using LorroMex.PelveLix.Client.Engines;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>
    /// Runs the scan engine on the definitions the build ships (Definitions.sql), encrypted as the install leaves
    /// them, against spyware planted in the made-up Windows install and the test host's registry.
    /// </summary>
    [Collection("Environment")]
    public class ScanEngineTests : IDisposable
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        private const string WallpaperKey = @"Software\Microsoft\Internet Explorer\Desktop\General";

        private readonly List<Process> running = new List<Process>();
        private readonly Dictionary<string, List<int>> counts = new Dictionary<string, List<int>>();

        public ScanEngineTests()
        {
            string customActions = Directory.CreateDirectory(Path.Combine(AppSetting.ApplicationPath, "CustomActions")).FullName;
            foreach (string file in Directory.GetFiles(Path.Combine(AppFolder.Bin, "CustomActions")))
            {
                File.Copy(file, Path.Combine(customActions, Path.GetFileName(file)), true);
            }
            RemovePlanted();
        }

        public void Dispose()
        {
            foreach (Process process in running)
            {
                process.Kill();
                process.Dispose();
            }
            RemovePlanted();
        }

        private static void RemovePlanted()
        {
            foreach (string path in new[] { Path.Combine(TestEnvironment.SystemDirectory, "klpro.exe"), Path.Combine(TestEnvironment.Windows, "explorer.exe") })
            {
                File.Delete(path);
            }
            foreach (string folder in new[] { "SearchPal", "surfsidekick3", "Downloads", Path.Combine("Common Files", "AdPopper") })
            {
                if (Directory.Exists(Path.Combine(TestEnvironment.ProgramFiles, folder)))
                {
                    Directory.Delete(Path.Combine(TestEnvironment.ProgramFiles, folder), true);
                }
            }
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\SearchPal", false);
            Registry.CurrentUser.DeleteSubKeyTree(WallpaperKey, false);
            using (RegistryKey run = Registry.LocalMachine.CreateSubKey(RunKey))
            {
                run.DeleteValue("KeyLogPro", false);
            }
            AppSetting.Instance.UserPreference.RemoveFromIgnoreList(103);
        }

        /// <summary>Builds Definitions.dat from the shipped script (plus extra SQL) and installs it encrypted.</summary>
        internal static void InstallDefinitions(string extraSql = "")
        {
            string dat = Path.Combine(AppFolder.NewScratch(), "Definitions.dat");
            ProcessStartInfo info = new ProcessStartInfo("sqlite3", "-bail \"" + dat + "\"") { UseShellExecute = false, RedirectStandardInput = true };
            using (Process sqlite = Process.Start(info))
            {
                sqlite.StandardInput.Write(File.ReadAllText(Path.Combine(AppFolder.Bin, "..", "Engines", "Definitions.sql")) + extraSql);
                sqlite.StandardInput.Close();
                Assert.True(sqlite.WaitForExit(10000) && sqlite.ExitCode == 0);
            }
            File.WriteAllBytes(Path.Combine(AppSetting.ApplicationPath, "Definitions.dat"), Crypto.EncryptByte(File.ReadAllBytes(dat)));
            DataHelper.DeleteDefinitionFile();
        }

        private void StartProgram(string path)
        {
            AppFolder.CompileProgram("class P { static void Main() { System.Threading.Thread.Sleep(60000); } }", path);
            Process process = Process.Start(new ProcessStartInfo("mono", "\"" + path + "\"") { UseShellExecute = false });
            running.Add(process);
            Assert.True(AppFolder.WaitFor(() => File.ReadAllText("/proc/" + process.Id + "/cmdline").Contains(path), 10000));
        }

        /// <summary>Runs a scan through ObjectFactory and returns the definitions it completes with.</summary>
        private IDefinitionCollection Scan(ScanType type)
        {
            using (IScanEngine engine = ObjectFactory.CreateScanEngine())
            {
                IDefinitionCollection result = null;
                ManualResetEvent completed = new ManualResetEvent(false);
                engine.ProcessIdentified += delegate(object s, ScanObjectIdentifiedEventArgs e) { Count("process", e.Count); };
                engine.RegistryIdentified += delegate(object s, ScanObjectIdentifiedEventArgs e) { Count("registry", e.Count); };
                engine.DirectoryIdentified += delegate(object s, ScanObjectIdentifiedEventArgs e) { Count("directory", e.Count); };
                engine.FileIdentified += delegate(object s, ScanObjectIdentifiedEventArgs e) { Count("file", e.Count); };
                engine.Completed += delegate(object s, CompleteEventArgs e) { result = e.Definitions; completed.Set(); };
                engine.Start(type);
                Assert.True(completed.WaitOne(60000));
                Assert.Equal(EngineState.Completed, engine.State);
                return result;
            }
        }

        private void Count(string kind, int count)
        {
            lock (counts)
            {
                if (!counts.ContainsKey(kind))
                {
                    counts[kind] = new List<int>();
                }
                counts[kind].Add(count);
            }
        }

        private static string Describe(IDefinition definition)
        {
            return definition.Name + ": " + string.Join(", ", Enumerable.Range(0, definition.Actions.Count).Select(i =>
            {
                IAction action = definition.Actions[i];
                IProcessAction process = action as IProcessAction;
                IRegistryAction registry = action as IRegistryAction;
                IFileSystemAction folder = action as IFileSystemAction;
                if (process != null)
                {
                    return "process " + process.FileLocation;
                }
                if (registry != null)
                {
                    return "registry " + registry.Hive + "\\" + registry.Path + string.Concat(Enumerable.Range(0, registry.Keys.Count).Select(k => " [" + registry.Keys[k].Key + "=" + registry.Keys[k].Value + "]"));
                }
                if (folder != null)
                {
                    return "folder " + folder.Path + string.Concat(Enumerable.Range(0, folder.FileEntries.Count).Select(k => " " + folder.FileEntries[k].Name));
                }
                return "custom " + ((ICustomActionInfo)action).TypeName;
            }));
        }

        [Theory]
        [InlineData(ScanType.Full)]
        [InlineData(ScanType.Smart)]
        public void ScanFindsPlantedSpywareSkipsIgnoredAndWritesReport(ScanType type)
        {
            InstallDefinitions();
            string klpro = Path.Combine(TestEnvironment.SystemDirectory, "klpro.exe");
            StartProgram(klpro);
            File.Copy(klpro, Path.Combine(TestEnvironment.Windows, "explorer.exe"));
            StartProgram(Path.Combine(TestEnvironment.Windows, "explorer.exe"));    // a known process: left alone
            Registry.CurrentUser.CreateSubKey(@"Software\SearchPal").Close();
            using (RegistryKey run = Registry.LocalMachine.CreateSubKey(RunKey))
            {
                run.SetValue("KeyLogPro", @"C:\WINDOWS\system32\KLPRO.EXE /hide");
            }
            string searchPal = Directory.CreateDirectory(Path.Combine(TestEnvironment.ProgramFiles, "SearchPal")).FullName;
            string surfSideKick = Directory.CreateDirectory(Path.Combine(TestEnvironment.ProgramFiles, "surfsidekick3")).FullName;
            string downloads = Directory.CreateDirectory(Path.Combine(TestEnvironment.ProgramFiles, "Downloads")).FullName;
            File.WriteAllText(Path.Combine(downloads, "DialExp.exe"), "");
            Directory.CreateDirectory(Path.Combine(TestEnvironment.CommonFiles, "AdPopper"));
            AppSetting.Instance.UserPreference.AddToIgnoreList(103, "AdPopper");
            IScanEngine reports = ObjectFactory.CreateScanEngine();
            reports.DeleteAllReportFile();

            IDefinitionCollection found = Scan(type);

            List<string> expected = new List<string>
            {
                "SurfSideKick: folder " + surfSideKick + ", custom LorroMex.PelveLix.Client.CustomActions.SurfSideKick",
                "KeyLogPro: process " + klpro + ", registry LocalMachine\\" + RunKey + " [KeyLogPro=C:\\WINDOWS\\system32\\KLPRO.EXE /hide], folder " + TestEnvironment.SystemDirectory + " klpro.exe",
                "SearchPal: registry CurrentUser\\Software\\SearchPal, folder " + searchPal,
            };
            if (type == ScanType.Full)
            {
                expected.Add("DialUp Express: folder " + downloads + " DialExp.exe");
            }
            Assert.Equal(expected, Enumerable.Range(0, found.Count).Select(i => Describe(found[i])));
            Assert.Equal(new[] { 1 }, counts["process"]);
            Assert.Equal(new[] { 1, 2 }, counts["registry"]);
            Assert.Equal(new[] { 1, 2 }, counts["directory"]);
            Assert.Equal(type == ScanType.Full ? new[] { 1, 2 } : new[] { 1 }, counts["file"]);

            FileInfo report = Assert.Single(reports.GetReportFiles());
            string text = File.ReadAllText(report.FullName);
            Assert.Contains("Spyware Found: " + found.Count, text);
            Assert.Contains("Process: " + klpro, text);
            Assert.DoesNotContain("AdPopper", text);
        }

        [Fact]
        public void CleanOfAFoundCustomActionRemovesWhatItsScanFoundBeforeItsOwnRemedy()
        {
            InstallDefinitions();
            string page = Path.Combine(Directory.CreateDirectory(Path.Combine(TestEnvironment.Windows, "web")).FullName, "wppp.html");
            File.WriteAllText(page, "page");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(WallpaperKey))
            {
                key.SetValue("wallpaper", @"%windir%\web\wppp.html");
                key.SetValue("BackupWallpaper", "old.bmp");
            }
            ICleanEngine cleaner = ObjectFactory.CreateCleanEngine();
            ManualResetEvent completed = new ManualResetEvent(false);
            cleaner.CleanCompleted += delegate { completed.Set(); };

            cleaner.Init(Scan(ScanType.Smart));
            cleaner.Start();

            Assert.True(completed.WaitOne(30000));
            Assert.False(File.Exists(page));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(WallpaperKey))
            {
                Assert.Equal("old.bmp", key.GetValue("wallpaper"));
            }
        }

        [Fact]
        public void CleanTreeGivesEmptyResultDespiteABrokenCustomAction()
        {
            InstallDefinitions("INSERT INTO [Definition] VALUES (900, 'Broken', 1);"
                + "INSERT INTO [CustomAction] VALUES (900, 1, 'LorroMex.PelveLix.Client.CustomActions.Missing', 'LorroMex.PelveLix.Client.CustomActions.dll');");

            IDefinitionCollection found = Scan(ScanType.Full);

            Assert.True(found.IsEmpty);
            Assert.Empty(counts);
        }

        [Fact]
        public void PausedScanWaitsForResumeAndStoppedScanNeitherCompletesNorReports()
        {
            InstallDefinitions();
            using (IScanEngine engine = ObjectFactory.CreateScanEngine())
            {
                engine.DeleteAllReportFile();
                int steps = 0;
                AutoResetEvent paused = new AutoResetEvent(false), completed = new AutoResetEvent(false);
                engine.Running += delegate { if (Interlocked.Increment(ref steps) == 1) { engine.Pause(); paused.Set(); } };
                engine.Completed += delegate { completed.Set(); };

                engine.Start(ScanType.Smart);
                Assert.True(paused.WaitOne(10000));
                Assert.False(completed.WaitOne(500));
                Assert.Equal(EngineState.Paused, engine.State);
                Assert.Equal(1, steps);
                engine.Resume();
                Assert.True(completed.WaitOne(60000));
                Assert.True(steps > 1);

                steps = 0;
                engine.Start(ScanType.Smart);
                Assert.True(paused.WaitOne(10000));
                engine.Stop();
                Assert.False(completed.WaitOne(1000));
                Assert.Equal(EngineState.Aborted, engine.State);
                Assert.Single(engine.GetReportFiles());
            }
        }

        [Fact]
        public void DefinitionVersionAndReleaseDateComeFromTheInfoTable()
        {
            InstallDefinitions("UPDATE [Info] SET [Version] = '2.3.4.5', [ReleaseDate] = '2026-11-30 08:15:00';");

            using (IScanEngine engine = ObjectFactory.CreateScanEngine())
            {
                Assert.Equal(new Version(2, 3, 4, 5), engine.DefinitionVersion);
                Assert.Equal(new DateTime(2026, 11, 30, 8, 15, 0), engine.DefinitionReleaseDate);
            }
        }

        [Fact]
        public void ShippedDefinitionsLoadWithTheirActionsAndOneForEachCustomAction()
        {
            InstallDefinitions();

            IDefinitionCollection definitions = DefinitionReader.Read(new Hashtable { { 102, "SearchPal" } });

            List<IDefinition> all = Enumerable.Range(0, definitions.Count).Select(i => definitions[i]).ToList();
            Assert.DoesNotContain(all, d => d.Id == 102);
            IDefinition keyLogger = all.Single(d => d.Id == 101);
            Assert.Equal("Spyware", keyLogger.Category.Name);
            Assert.Equal(new[] { 1, 2, 3, 4 }, Enumerable.Range(0, keyLogger.Actions.Count).Select(i => keyLogger.Actions[i].ExecutionSequence));
            Assert.True(((IProcessAction)keyLogger.Actions[0]).IsKnown);
            Assert.False(((IProcessAction)keyLogger.Actions[1]).IsKnown);
            Assert.Equal(RegistryHive.LocalMachine, ((IRegistryAction)keyLogger.Actions[2]).Hive);
            Assert.Equal("klpro.exe", ((IRegistryAction)keyLogger.Actions[2]).Keys[0].Value);
            IFileSystemAction files = (IFileSystemAction)keyLogger.Actions[3];
            Assert.Equal(@"%windir%\system32", files.Path);
            Assert.Equal(new[] { false, true }, new[] { files.FileEntries[0].ComUnregister, files.FileEntries[1].ComUnregister });

            IEnumerable<string> shipped = all.SelectMany(d => Enumerable.Range(0, d.Actions.Count).Select(i => d.Actions[i]).OfType<ICustomActionInfo>())
                .Select(c => c.TypeName + ", " + c.Assembly.File);
            IEnumerable<string> classes = typeof(CustomAction).Assembly.GetExportedTypes().Where(t => !t.IsAbstract && typeof(CustomAction).IsAssignableFrom(t))
                .Select(t => t.FullName + ", " + Path.GetFileName(t.Assembly.Location));
            Assert.Equal(classes.OrderBy(n => n), shipped.OrderBy(n => n));
        }
    }
}
