using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.Engines;
using Xunit;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>Online update and activation through the service agent, against the product service stand-in.</summary>
    [Collection("Environment")]
    public class ServiceAgentTests
    {
        private const string Engines = "LorroMex.PelveLix.Client.Engines", Common = "LorroMex.PelveLix.Client.Common";
        private readonly string _packages = AppFolder.NewScratch();
        private readonly IServiceAgent _agent = ObjectFactory.CreateServiceAgent();

        public ServiceAgentTests()
        {
            foreach (string folder in Directory.GetDirectories(AppSetting.Instance.TempPath))
            {
                Directory.Delete(folder, true);
            }
            WritePackage(Engines, "1.0.0.1", "new engines");
            WritePackage(Common, "1.0.0.1", "new common");
            WritePackage("XpControls", "1.0.0.0", "same version");
        }

        /// <summary>Writes the update package of an assembly, holding the assembly's new file.</summary>
        private void WritePackage(string assembly, string version, string content)
        {
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(_packages, assembly + ".dll_" + version + ".zip"))))
            {
                byte[] data = Encoding.UTF8.GetBytes(content);
                zip.PutNextEntry(new ZipEntry(assembly + ".dll"));
                zip.Write(data, 0, data.Length);
            }
        }

        /// <summary>Reads a file unpacked for AppStarter, or null when there is none.</summary>
        private static string Unpacked(string assembly)
        {
            string file = Path.Combine(AppSetting.Instance.TempPath, assembly + ".new", assembly + ".dll.new");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>Points the settings at a free loopback port and, when asked, starts the stand-in there.</summary>
        private Process StartService(bool start)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            string xml = "<root><engineSetting><service url=\"http://127.0.0.1:" + port + "/services/ProductService.asmx\"/></engineSetting></root>";
            File.WriteAllBytes(AppSetting.ConfigPath, Crypto.EncryptByte(Encoding.UTF8.GetBytes(xml)));
            typeof(Setting).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            if (!start)
            {
                return null;
            }

            string exe = Path.Combine(AppFolder.Bin, "..", "stubs", "ProductService", "bin", "ProductService.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + _packages + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true };
            Process service = Process.Start(info);
            ManualResetEvent listening = new ManualResetEvent(false);
            service.OutputDataReceived += (s, e) => listening.Set();
            service.BeginOutputReadLine();
            if (!listening.WaitOne(30000))
            {
                Stop(service);
                throw new TimeoutException("the product service stand-in did not start");
            }
            return service;
        }

        /// <summary>Stops the stand-in.</summary>
        private static void Stop(Process service)
        {
            service.Kill();
            service.WaitForExit();
            service.Dispose();
        }

        /// <summary>Checks for updates and waits for the answer.</summary>
        private CheckUpdateCompleteEventArgs Check()
        {
            CheckUpdateCompleteEventArgs result = null;
            _agent.CheckUpdateComplete += (s, e) => result = e;
            _agent.CheckUpdates();
            Assert.True(AppFolder.WaitFor(() => result != null, 30000), "no CheckUpdateComplete");
            return result;
        }

        [Fact]
        public void CheckListsTheNewerComponentsAndDownloadUnpacksThemIntoTemp()
        {
            Process service = StartService(true);
            try
            {
                CheckUpdateCompleteEventArgs check = Check();
                Assert.False(check.IsError, check.Message);
                Assert.Equal(2, check.UpdatableComponents.Count);
                for (int index = 0; index < 2; index++)
                {
                    Assert.Contains(check.UpdatableComponents[index].File, new[] { Engines + ".dll", Common + ".dll" });
                    Assert.Equal(new Version(1, 0, 0, 1), check.UpdatableComponents[index].Version);
                }

                UpdateCompleteEventArgs update = null;
                _agent.UpdateComplete += (s, e) => update = e;
                _agent.Download(check.UpdatableComponents);
                Assert.True(AppFolder.WaitFor(() => update != null, 30000), "no UpdateComplete");
                Assert.True(update.IsSuccessful);
                Assert.Equal("new engines", Unpacked(Engines));
                Assert.Equal("new common", Unpacked(Common));
            }
            finally
            {
                Stop(service);
            }
        }

        [Fact]
        public void PackageWithWrongHashIsDownloadedOnceMoreThenTheUpdateFails()
        {
            Process service = StartService(true);
            try
            {
                CheckUpdateCompleteEventArgs check = Check();
                WritePackage(Engines, "1.0.0.1", "changed since the check");
                int downloads = 0, completions = 0;
                bool successful = true;
                _agent.DownloadComplete += (s, e) => downloads++;
                _agent.UpdateComplete += (s, e) => { completions++; successful = e.IsSuccessful; };

                _agent.Download(check.UpdatableComponents);

                Assert.True(AppFolder.WaitFor(() => completions > 0, 30000), "no UpdateComplete");
                Thread.Sleep(500);
                Assert.Equal(3, downloads);
                Assert.Equal(1, completions);
                Assert.False(successful);
                Assert.Null(Unpacked(Engines));
                Assert.Equal("new common", Unpacked(Common));
            }
            finally
            {
                Stop(service);
            }
        }

        [Fact]
        public void CheckWithTheServiceStoppedReportsTheConnectionError()
        {
            StartService(false);

            CheckUpdateCompleteEventArgs check = Check();

            Assert.True(check.IsError);
            Assert.StartsWith("Internet connection not found.", check.Message);
        }

        [Fact]
        public void ActivationIsRefusedWithTheServicesMessageAndNoLicence()
        {
            File.Delete(Path.Combine(AppSetting.ApplicationPath, "license.bin"));
            Guid key = Guid.NewGuid();
            AppSetting.Instance.UnlockKey = key;
            Process service = StartService(true);
            try
            {
                ActivationCompleteEventArgs result = null;
                _agent.ActivationComplete += (s, e) => result = e;

                _agent.Activate();

                Assert.True(AppFolder.WaitFor(() => result != null, 30000), "no ActivationComplete");
                Assert.True(result.IsError);
                Assert.Equal("The activation key " + key + " was not found.", result.Message);
                Assert.True(result.CanChangeKey);
                Assert.Null(_agent.License);
                Assert.Equal(key, AppSetting.Instance.UnlockKey);
            }
            finally
            {
                AppSetting.Instance.UnlockKey = Guid.Empty;
                Stop(service);
            }
        }
    }
}
