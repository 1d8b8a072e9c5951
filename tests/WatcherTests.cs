using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;
using LorroMex.SpyWatcher;
using LorroMex.PelveLix.Client.Engines;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>
    /// The protection's watchers: what each reports of the registry, a folder and the running programs.
    /// </summary>
    [Collection("Environment")]
    public class WatcherTests
    {
        private const string Watched = @"Software\SwkWatcherTest";

        private readonly List<ChangeArgs> changes = new List<ChangeArgs>();

        /// <summary>Starts the watcher, acts, and gives the watcher time to see it.</summary>
        private void Watch(IWatcher watcher, Action act, Func<ChangeArgs, bool> awaited)
        {
            watcher.Changed += delegate(object sender, ChangeArgs args) { lock (changes) changes.Add(args); };
            watcher.Start();
            Assert.True(watcher.IsWatching);
            act();
            AppFolder.WaitFor(() => { lock (changes) return changes.Any(awaited); }, 30000);
            watcher.Dispose();
            Assert.False(watcher.IsWatching);
        }

        private bool Saw(Func<ChangeArgs, bool> change)
        {
            lock (changes) return changes.Any(change);
        }

        [Fact]
        public void RegistryValuesThatAreNewOrChangedAreReported()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Watched, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Watched))
            {
                key.SetValue("kept", "a");
                key.SetValue("rewritten", "a");
                Watch(new RegistryWatcher(new RegistryWatcherSetting(RegistryHive.CurrentUser, Watched, RegistryWatcher.NotifyFilter.Value, false, false)),
                    () => { key.SetValue("rewritten", "b"); key.SetValue("added", @"c:\bad.exe"); key.CreateSubKey("child"); },
                    c => c.Key == "added");
            }

            Assert.True(Saw(c => c.Type == ChangeType.Registry && c.Hive == RegistryHive.CurrentUser && c.Path == Watched && c.Key == "added"));
            Assert.True(Saw(c => c.Key == "rewritten"));
            Assert.False(Saw(c => c.Key == "kept" || c.Key == null));
        }

        [Fact]
        public void KeysOfTheChildTreeAreReportedFromStartup()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Watched, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Watched + @"\old"))
            {
                key.SetValue("value", "a");
                Watch(new RegistryWatcher(new RegistryWatcherSetting(RegistryHive.CurrentUser, Watched, RegistryWatcher.NotifyFilter.Key, true, true)),
                    () => key.CreateSubKey(@"new\deeper").Close(),
                    c => c.Path.EndsWith("deeper"));
            }

            Assert.True(Saw(c => StringComparer.OrdinalIgnoreCase.Equals(c.Path, Watched + @"\old") && c.Key == null));
            Assert.True(Saw(c => StringComparer.OrdinalIgnoreCase.Equals(c.Path, Watched + @"\old\new\deeper")));
            Assert.False(Saw(c => c.Key != null));
        }

        [Fact]
        public void FilesInTheExpandedFolderAndItsSubfoldersAreReported()
        {
            string folder = Directory.CreateDirectory(Path.Combine(TestEnvironment.ProgramFiles, "Watched", "Sub")).FullName;
            string existing = Path.Combine(TestEnvironment.ProgramFiles, "Watched", "existing.dll");
            File.WriteAllText(existing, "x");
            string copied = Path.Combine(folder, "copied.exe");
            File.Delete(copied);

            Watch(new LorroMex.PelveLix.Client.Engines.FileSystemWatcher(new FileSystemWatcherSetting("%ProgramFiles%", true, true)),
                () => File.Copy(existing, copied),
                c => c.Path == copied);

            Assert.True(Saw(c => c.Type == ChangeType.FileSystem && c.Path == existing));
            Assert.True(Saw(c => c.Path == copied));
        }

        [Fact]
        public void RunningProgramsAreReportedByTheirFileAtStartup()
        {
            // A snapshot of the processes takes seconds under Mono, so the program runs before the watcher starts.
            string program = Path.Combine(AppFolder.NewScratch(), "started");
            File.Copy("/bin/sleep", program);
            using (Process started = Process.Start(program, "60"))
            {
                try
                {
                    Watch(new ProcessWatcher(new ProcessWatcherSetting(true, 0.2)), () => { }, c => c.Path == program);
                }
                finally
                {
                    started.Kill();
                }
            }

            Assert.True(Saw(c => c.Type == ChangeType.Process && c.Path == program));
        }
    }
}
