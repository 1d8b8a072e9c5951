using System;
using System.IO;
using Xunit;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>
    /// A made-up Windows install of the tests' own: the Windows folders that FSHelper reads from the
    /// environment. The registry of the tests' own comes from test.runsettings (HOME, MONO_REGISTRY_PATH),
    /// since Mono fixes HKEY_CURRENT_USER when the process starts.
    /// </summary>
    public sealed class TestEnvironment
    {
        public static readonly string Root = AppFolder.NewScratch();
        public static readonly string Windows = Path.Combine(Root, "Windows");
        public static readonly string SystemDirectory = Path.Combine(Windows, "system32");
        public static readonly string ProgramFiles = Path.Combine(Root, "Program Files");
        public static readonly string CommonFiles = Path.Combine(ProgramFiles, "Common Files");

        public TestEnvironment()
        {
            foreach (string folder in new[] { SystemDirectory, CommonFiles, Path.Combine(Root, "Temp") })
            {
                Directory.CreateDirectory(folder);
            }
            Environment.SetEnvironmentVariable("windir", Windows);
            Environment.SetEnvironmentVariable("ProgramFiles", ProgramFiles);
            Environment.SetEnvironmentVariable("CommonProgramFiles", CommonFiles);
            Environment.SetEnvironmentVariable("SystemDrive", Root);
            Environment.SetEnvironmentVariable("TEMP", Path.Combine(Root, "Temp"));

            // The tests run on an installed application folder.
            EncryptDefinitions(LorroMex.PelveLix.Client.Common.AppSetting.ApplicationPath);
        }

        /// <summary>Encrypts an application folder's Definitions.dat in place, as the install does, unless it already is.</summary>
        internal static void EncryptDefinitions(string folder)
        {
            string definitions = Path.Combine(folder, "Definitions.dat");
            byte[] data = File.ReadAllBytes(definitions);
            if (LorroMex.PelveLix.Client.Common.Crypto.DecryptByte(data) == null)
            {
                File.WriteAllBytes(definitions, LorroMex.PelveLix.Client.Common.Crypto.EncryptByte(data));
            }
        }
    }

    /// <summary>The tests that use the made-up Windows install run one at a time.</summary>
    [CollectionDefinition("Environment")]
    public sealed class EnvironmentCollection : ICollectionFixture<TestEnvironment>
    {
    }
}
