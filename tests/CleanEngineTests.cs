using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Microsoft.Win32;
using Xunit;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>
    /// Cleans made-up spyware (files and folders under the made-up Windows install, a key in the test host's own
    /// registry, a running program) through the clean engine, and restores it from the quarantine.
    /// </summary>
    [Collection("Environment")]
    public class CleanEngineTests
    {
        private const string SpyKey = @"Software\CleanEngineTests";

        private readonly string root = Path.Combine(TestEnvironment.ProgramFiles, "spy-" + Guid.NewGuid().ToString("N"));
        private readonly ICleanEngine engine = ObjectFactory.CreateCleanEngine();

        public CleanEngineTests()
        {
            Directory.CreateDirectory(root);
            Registry.CurrentUser.DeleteSubKeyTree(SpyKey, false);
        }

        /// <summary>What a clean reported.</summary>
        private sealed class CleanRun
        {
            public readonly List<IDefinition> Completed = new List<IDefinition>();
            public IDefinitionCollection RestartNeeded;
            public string QuarantineFile;
        }

        private string[] QuarantineNames()
        {
            return engine.GetQuarantineFiles().Select(f => f.Name).ToArray();
        }

        private CleanRun Clean(IDefinition definition)
        {
            string[] before = QuarantineNames();
            CleanRun run = new CleanRun();
            ManualResetEvent completed = new ManualResetEvent(false);
            engine.ActionCompleted += (sender, e) => run.Completed.Add(e.Definition);
            engine.CleanCompleted += (sender, e) => { run.RestartNeeded = e.Definitions; completed.Set(); };
            IDefinitionCollection definitions = ObjectFactory.CreateDefinitionCollection();
            definitions.Add(definition);
            engine.Init(definitions);
            engine.Start();
            Assert.True(completed.WaitOne(30000), "the clean did not complete");
            run.QuarantineFile = Assert.Single(QuarantineNames().Except(before));
            return run;
        }

        private static IDefinition Definition(params IAction[] actions)
        {
            IDefinition definition = ObjectFactory.CreateDefinition();
            definition.Name = "Test Spy";
            foreach (IAction action in actions)
            {
                definition.Actions.Add(action);
            }
            return definition;
        }

        private static IFileSystemAction FileAction(int sequence, string path, params string[] files)
        {
            IFileSystemAction action = ObjectFactory.CreateFileSystemAction();
            action.ExecutionSequence = sequence;
            action.Path = path;
            foreach (string file in files)
            {
                IFileEntry entry = ObjectFactory.CreateFileEntry();
                entry.Name = file;
                action.FileEntries.Add(entry);
            }
            return action;
        }

        private static IRegistryAction RegistryAction(int sequence, string path, params string[] values)
        {
            IRegistryAction action = ObjectFactory.CreateRegistryAction();
            action.ExecutionSequence = sequence;
            action.Hive = RegistryHive.CurrentUser;
            action.Path = path;
            foreach (string value in values)
            {
                IRegistryKey key = ObjectFactory.CreateRegistryKey();
                key.Key = value;
                action.Keys.Add(key);
            }
            return action;
        }

        [Fact]
        public void CleanQuarantinesWhatItRemovesRestoreBringsItBackDeleteRemovesTheFile()
        {
            string folder = Path.Combine(root, "spyware");
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllBytes(Path.Combine(folder, "spy.dll"), new byte[] { 0, 1, 2, 255 });
            File.WriteAllText(Path.Combine(folder, "sub", "readme.txt"), "spy");
            string program = Path.Combine(folder, "spy");
            File.Copy("/bin/sleep", program);
            string hook = Path.Combine(TestEnvironment.SystemDirectory, "spyhook.dll");
            File.WriteAllText(hook, "hook");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SpyKey))
            {
                key.SetValue("Name", "spy");
                key.SetValue("Count", 7);
                key.SetValue("Data", new byte[] { 1, 2 });
                key.SetValue("List", new[] { "a", "b" });
                key.CreateSubKey("Sub").SetValue("Path", "%TEMP%\\x", RegistryValueKind.ExpandString);
            }
            IProcessAction process = ObjectFactory.CreateProcessAction();
            process.ExecutionSequence = 1;
            process.FileLocation = program;
            IFileSystemAction file = FileAction(4, TestEnvironment.SystemDirectory, "spyhook.dll");
            file.FileEntries[0].ComUnregister = true;
            IDefinition definition = Definition(file, FileAction(3, folder), RegistryAction(2, SpyKey), process);

            Process spy = Process.Start(program, "60");
            try
            {
                CleanRun run = Clean(definition);

                Assert.True(spy.WaitForExit(5000));
                Assert.False(Directory.Exists(folder));
                Assert.False(File.Exists(hook));
                Assert.Null(Registry.CurrentUser.OpenSubKey(SpyKey));
                Assert.Same(definition, Assert.Single(run.Completed));
                Assert.True(definition.Actions.IsEmpty);
                Assert.True(run.RestartNeeded.IsEmpty);

                string restored = null;
                ManualResetEvent completed = new ManualResetEvent(false);
                engine.RestoreCompleted += (sender, e) => { restored = e.QuarantineFile; completed.Set(); };
                engine.RestoreQuarantineFile(run.QuarantineFile);
                Assert.True(completed.WaitOne(30000), "the restore did not complete");

                Assert.Equal(run.QuarantineFile, restored);
                Assert.Equal(new byte[] { 0, 1, 2, 255 }, File.ReadAllBytes(Path.Combine(folder, "spy.dll")));
                Assert.Equal("spy", File.ReadAllText(Path.Combine(folder, "sub", "readme.txt")));
                Assert.Equal("hook", File.ReadAllText(hook));
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SpyKey))
                {
                    Assert.Equal("spy", key.GetValue("Name"));
                    Assert.Equal(7, key.GetValue("Count"));
                    Assert.Equal(new byte[] { 1, 2 }, key.GetValue("Data"));
                    Assert.Equal(new[] { "a", "b" }, key.GetValue("List"));
                    Assert.Equal("%TEMP%\\x", key.OpenSubKey("Sub").GetValue("Path", null, RegistryValueOptions.DoNotExpandEnvironmentNames));
                }
                Assert.DoesNotContain(run.QuarantineFile, QuarantineNames());
            }
            finally
            {
                if (!spy.HasExited)
                {
                    spy.Kill();
                }
                spy.Dispose();
            }

            CleanRun again = Clean(Definition(FileAction(1, folder)));
            engine.DeleteQuarantineFile(again.QuarantineFile);

            Assert.DoesNotContain(again.QuarantineFile, QuarantineNames());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AFileInUseOrGoneFailsItsActionAndTheRestStillGo(bool inUse)
        {
            string held = Path.Combine(root, "held.dll");
            string folder = Path.Combine(root, "other");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "x.dat"), "x");
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SpyKey))
            {
                key.SetValue("Run", "spy");
                key.SetValue("Keep", "mine");
            }
            IFileSystemAction file = FileAction(1, root, "held.dll");
            IDefinition definition = Definition(file, FileAction(2, folder), RegistryAction(3, SpyKey, "run"));
            CleanRun run;
            if (inUse)
            {
                File.WriteAllText(held, "held");
                using (new FileStream(held, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    run = Clean(definition);
                }
            }
            else
            {
                run = Clean(definition);
            }
            engine.DeleteQuarantineFile(run.QuarantineFile);

            Assert.Equal(1, definition.Actions.Count);
            Assert.Same(file, definition.Actions[0]);
            Assert.False(Directory.Exists(folder));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SpyKey))
            {
                Assert.Equal(new[] { "Keep" }, key.GetValueNames());
            }
            // Only a file still there, in use, is finished by a restart.
            Assert.Equal(inUse, !run.RestartNeeded.IsEmpty);
        }

        [Fact]
        public void ActionsRunInExecutionSequenceAndCustomActionsWriteIntoTheQuarantine()
        {
            File.WriteAllText(Path.Combine(root, "first.dll"), "first");
            File.WriteAllText(Path.Combine(root, "last.dll"), "last");
            RecordingAction.Targets = new[] { Path.Combine(root, "first.dll"), Path.Combine(root, "last.dll") };
            RecordingAction.Seen.Clear();
            IDefinition definition = Definition(FileAction(3, root, "last.dll"), Custom(2), FileAction(1, root, "first.dll"));

            CleanRun run = Clean(definition);

            Assert.Equal(new[] { false, true }, RecordingAction.Seen);
            string quarantine = engine.GetQuarantineFiles().Single(f => f.Name == run.QuarantineFile).FullName;
            XmlDocument media = new XmlDocument();
            media.Load(quarantine);
            Assert.Equal(1, media.SelectNodes("//custom/recorded").Count);
            engine.DeleteQuarantineFile(run.QuarantineFile);
        }

        private static ICustomActionInfo Custom(int sequence)
        {
            ICustomActionInfo info = ObjectFactory.CreateCustomActionInfo();
            info.ExecutionSequence = sequence;
            info.TypeName = typeof(RecordingAction).FullName;
            info.Assembly = ObjectFactory.CreateAssemblyInfo();
            info.Assembly.File = typeof(RecordingAction).Assembly.Location;
            return info;
        }

        [Fact]
        public void RestartMachineAsksForAReboot()
        {
            string log = Path.Combine(root, "power.log");
            Environment.SetEnvironmentVariable("SWK_POWER_LOG", log);
            try
            {
                engine.RestartMachine();
            }
            finally
            {
                Environment.SetEnvironmentVariable("SWK_POWER_LOG", null);
            }

            Assert.Equal("ExitWindowsEx 2", File.ReadAllText(log).Trim());
        }
    }

    /// <summary>A custom action that records whether its target files are there when it cleans.</summary>
    public sealed class RecordingAction : ICustomAction
    {
        public static string[] Targets;
        public static readonly List<bool> Seen = new List<bool>();

        public IActionCollection Scan()
        {
            return null;
        }

        public bool Clean(XmlTextWriter media)
        {
            Seen.AddRange(Targets.Select(File.Exists));
            media.WriteElementString("recorded", string.Join(";", Targets));
            return true;
        }
    }
}
