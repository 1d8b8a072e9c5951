using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>
    /// Installs a copy of bin/ as a new user would, with a registry, Windows folders and browser of its own, and works
    /// the Control Center in it through ControlCenterRunner (tests/programs) under the test's X display.
    /// </summary>
    public class ControlCenterTests
    {
        private const string Past = "click:optHomeRemind";

        private readonly string root = AppFolder.NewScratch();
        private readonly string app;
        private readonly int port = ProductServiceStandIn.FreePort();

        public ControlCenterTests()
        {
            app = Path.Combine(root, "app");
            Copy(AppFolder.Bin, app);
            foreach (string folder in new[] { "windows/system32", "program files/common files", "temp", "home", "hklm", "path" })
            {
                Directory.CreateDirectory(Path.Combine(root, folder));
            }
            // The browser: it only notes the address it is given.
            File.WriteAllText(Path.Combine(root, "path", "xdg-open"), "#!/bin/sh\necho \"$@\" >> \"" + Path.Combine(root, "browser.txt") + "\"\n");
            Process.Start("chmod", "+x \"" + Path.Combine(root, "path", "xdg-open") + "\"").WaitForExit();
            // The install encrypts the settings, which name the product service stand-in's port.
            string setting = Path.Combine(app, "setting.config");
            File.WriteAllText(setting, File.ReadAllText(setting).Replace(ProductServiceStandIn.Url(8731), ProductServiceStandIn.Url(port)));
            Assert.Equal(0, Run("Install.exe", "install").Item2);
            AppFolder.CompileProgram(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "programs", "ControlCenterRunner.cs")),
                Path.Combine(app, "ControlCenterRunner.exe"), "System.dll", "System.Windows.Forms.dll", Path.Combine(app, "LorroMex.PelveLix.Client.Common.dll"));
            // The runner reads the settings of the program it starts, such as the definitions' database provider.
            File.Copy(Path.Combine(app, "SWKCC.exe.config"), Path.Combine(app, "ControlCenterRunner.exe.config"));
        }

        internal static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }

        /// <summary>Runs a program of the application folder as the test's user; returns its output and exit code.</summary>
        private Tuple<string, int> Run(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(app, program) + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = app,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["HOME"] = Path.Combine(root, "home");
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(root, "hklm");
            info.EnvironmentVariables["windir"] = Path.Combine(root, "windows");
            info.EnvironmentVariables["ProgramFiles"] = Path.Combine(root, "program files");
            info.EnvironmentVariables["CommonProgramFiles"] = Path.Combine(root, "program files", "common files");
            info.EnvironmentVariables["SystemDrive"] = root;
            info.EnvironmentVariables["TEMP"] = Path.Combine(root, "temp");
            info.EnvironmentVariables["PATH"] = Path.Combine(root, "path") + ":" + Environment.GetEnvironmentVariable("PATH");
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), program + " did not end");
                return Tuple.Create(output, process.ExitCode);
            }
        }

        private string[] Steps(params string[] steps)
        {
            Tuple<string, int> result = Run("ControlCenterRunner.exe", "\"" + string.Join("\" \"", steps) + "\"");
            Assert.True(result.Item2 == 0, result.Item1);
            return result.Item1.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void FirstStartShowsTrialLicenseBoxThenHomeAndQuitEnds()
        {
            string[] lines = Steps("start", "print:lblHomeRemaining", Past, "click:cmdNext", "print:Text", "print:lblHomeLicense",
                "print:lblHomeLicenseInfo", "print:lblHomeSpyShield", "print:lblHomeRunSpyShield", "print:lblHomeAutoUpdate", "print:lblHomeRunAutoUpdate",
                "print:lblHomeDefinition", "print:lblHomeDefinitionInfo", "print:lblHomeRunDefinition", "click:taskQuit");

            Assert.Matches(@"^lblHomeDefinitionInfo=Version \d+(\.\d+)+, released on ", lines[9]);
            lines[9] = "lblHomeDefinitionInfo";
            Assert.Equal(new[]
            {
                "lblHomeRemaining=You have 7 days remaining in your free trial period, after that you must activate to use all functionalities. You will be prompted periodically for Activation.",
                "Text=SpywareKill™ - Trial",
                "lblHomeLicense=You are using a trial version.",
                "lblHomeLicenseInfo=7 day(s) remaining in your trial period.",
                "lblHomeSpyShield=You are not protected by SpyShield™.",
                "lblHomeRunSpyShield=Click here to run SpyShield™.",
                // Only a licensed user may turn auto update on.
                "lblHomeAutoUpdate=Auto Update is disabled.",
                "lblHomeRunAutoUpdate=(hidden) Click here to enable Auto Update.",
                "lblHomeDefinition=Definition file is upto date.",
                "lblHomeDefinitionInfo",
                "lblHomeRunDefinition=Click here to download the latest definition.",
                "ended",
            }, lines);
        }

        [Fact]
        public void LicenseBoxRefusesMalformedKeyAndSavesWellFormedOne()
        {
            string[] lines = Steps("start", "click:optHomeKey", "click:cmdNext", "type:txtKey1=ZZZZZZZZ", "type:txtKey2=1111", "type:txtKey3=2222",
                "type:txtKey4=3333", "type:txtKey5=444455556666", "click:cmdSave", "type:txtKey1=0A1B2C3D", "answer:No", "click:cmdSave", "print:optHomeKey",
                "print:optHomeActivate", Past, "click:cmdNext", "click:taskQuit");

            Assert.Equal(new[]
            {
                "disabled",
                "dialog MessageBoxForm [Activate?] No",
                "optHomeKey=Yes, I want to change the Activation &Key.",
                "optHomeActivate=Yes, Let's &activate SpywareKill™ (Requires Internet Connection).",
                "ended",
            }, lines);
        }

        [Fact]
        public void BackForwardHomeAndTaskPaneShowTheirViews()
        {
            string[] lines = Steps("start", Past, "click:cmdNext", "click:taskSetting", "print:cmdSettingSave", "click:tlbbtnBack", "print:lblHomeLicense",
                "click:tlbbtnForward", "print:cmdSettingSave", "click:taskReport", "print:lblReportScan", "click:taskQuarantine", "print:lblBackupText",
                "click:taskUpdate", "print:cmdUpdateCheck", "click:taskScan", "print:cmdScanMethodStart", "click:tlbbtnHome", "print:lblHomeLicense",
                "print:cmdScanMethodStart", "click:taskQuit");

            Assert.Equal(new[]
            {
                "cmdSettingSave=&Save", "lblHomeLicense=You are using a trial version.", "cmdSettingSave=&Save", "lblReportScan=Scan history is empty.",
                "lblBackupText=Quarantine list is empty.", "cmdUpdateCheck=&Check", "cmdScanMethodStart=&Scan", "lblHomeLicense=You are using a trial version.",
                "cmdScanMethodStart=(hidden) &Scan", "ended",
            }, lines);
        }

        [Fact]
        public void SettingsRefuseBadProxyPortSaveGoodOnesAndNewStartReadsThemBack()
        {
            string[] lines = Steps("ignore:7=Alpha", "ignore:9=Beta", "start", Past, "click:cmdNext", "click:taskSetting", "click:chkUseProxy",
                "type:txtProxyAddress=127.0.0.1", "type:txtProxyPort=0", "click:chkPromptClean", "click:cmdSettingSave", "click:tlbbtnHome", "click:taskSetting",
                "print:chkUseProxy", "print:chkPromptClean", "click:chkUseProxy", "type:txtProxyAddress=127.0.0.1", "type:txtProxyPort=8080",
                "click:chkPromptClean", "click:cmdSettingSave", "check:lstIgnore=Alpha", "click:cmdIgnoreListRemove", "click:taskQuit");
            string[] next = Steps("start", Past, "click:cmdNext", "click:taskSetting", "print:chkUseProxy", "print:txtProxyAddress", "print:txtProxyPort",
                "print:chkPromptClean", "print:chkPromptIgnore", "print:lstIgnore", "click:taskQuit");

            Assert.Equal(new[]
            {
                "dialog MessageBoxForm [Proxy Port] OK", "chkUseProxy=Use Http Proxy False", "chkPromptClean=When cleaning True",
                "dialog MessageBoxForm [Setting Saved] OK", "ended",
            }, lines);
            Assert.Equal(new[]
            {
                "chkUseProxy=Use Http Proxy True", "txtProxyAddress=127.0.0.1", "txtProxyPort=8080", "chkPromptClean=When cleaning False",
                "chkPromptIgnore=When adding to ignore list True", "lstIgnore=Beta", "ended",
            }, next);
        }

        [Fact]
        public void HelpMenuAndPurchaseChoiceOpenAboutHelpAndTheBrowser()
        {
            string[] lines = Steps("start", "click:optHomePurchase", "click:cmdNext", "click:mnuHelpAbout", "click:mnuHelpContent", "click:mnuHelpWeb",
                "click:taskQuit");

            Assert.Equal(new[] { "dialog AboutBox [About]", "dialog MessageBoxForm [Help Unavailable] OK", "ended" }, lines);
            string browser = Path.Combine(root, "browser.txt");
            Assert.True(AppFolder.WaitFor(() => File.Exists(browser) && File.ReadAllLines(browser).Length == 2, 10000), "the browser was not given both addresses");
            Assert.Equal(new[] { "https://www.vendor.example/purchase/", "https://www.vendor.example/" }, File.ReadAllLines(browser));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LogonStartRunsProtectionOnlyWhenTheUserAskedForIt(bool autoStart)
        {
            string marker = Path.Combine(root, "protection.txt");
            AppFolder.CompileProgram("class P { static void Main() { System.IO.File.WriteAllText(@\"" + marker + "\", \"ran\"); } }", Path.Combine(app, "spyserv_local.exe"));
            Steps("pref:AutoStartService=" + autoStart);

            Tuple<string, int> result = Run("SWKCC.exe", "-s");

            Assert.Equal(0, result.Item2);
            Assert.Equal(autoStart, AppFolder.WaitFor(() => File.Exists(marker), autoStart ? 15000 : 3000));
        }

        [Fact]
        public void DownloadedUpdateIsPutInPlaceAndTheNewVersionStarts()
        {
            string packages = Path.Combine(root, "packages"), marker = Path.Combine(root, "restarted.txt");
            Directory.CreateDirectory(packages);
            AppFolder.CompileProgram("class P { static void Main() { System.IO.File.WriteAllText(@\"" + marker + "\", \"ran\"); } }", Path.Combine(root, "SWKCC.exe"));
            byte[] controlCenter = File.ReadAllBytes(Path.Combine(root, "SWKCC.exe"));
            // The new starter is the built one with bytes after its end, which the runtime does not read.
            byte[] starter = File.ReadAllBytes(Path.Combine(app, "AppStarter.exe")).Concat(Encoding.UTF8.GetBytes("newer")).ToArray();
            foreach (Tuple<string, byte[]> package in new[] { Tuple.Create("SWKCC.exe_2.0.0.0", controlCenter), Tuple.Create("AppStarter.exe_1.0.0.1", starter) })
            {
                using (ZipOutputStream zip = new ZipOutputStream(File.Create(Path.Combine(packages, package.Item1 + ".zip"))))
                {
                    zip.PutNextEntry(new ZipEntry(package.Item1.Split('_')[0]));
                    zip.Write(package.Item2, 0, package.Item2.Length);
                }
            }

            string[] lines;
            using (new ProductServiceStandIn(packages, port))
            {
                lines = Steps("start", Past, "click:cmdNext", "click:taskUpdate", "click:cmdUpdateCheck", "wait:lvwUpdateUpdate", "print:lvwUpdateUpdate",
                    "answer:Yes", "click:cmdUpdateDownload");
            }

            Assert.Equal(new[] { "lvwUpdateUpdate=AppStarter.exe 1.0.0.1|SWKCC.exe 2.0.0.0", "dialog MessageBoxForm [Update complete] Yes", "ended" }, lines);
            Assert.True(AppFolder.WaitFor(() => File.Exists(marker), 20000), "AppStarter did not start the new version");
            Assert.Equal(controlCenter, File.ReadAllBytes(Path.Combine(app, "SWKCC.exe")));
            Assert.Equal(starter, File.ReadAllBytes(Path.Combine(app, "AppStarter.exe")));
            Assert.Empty(Directory.GetDirectories(Path.Combine(app, "Temp")));
        }

        [Fact]
        public void ActivationWithTheSavedKeyIsRefusedAndTheTrialGoesOn()
        {
            string[] lines;
            using (new ProductServiceStandIn(root, port))
            {
                lines = Steps("start", "click:optHomeKey", "click:cmdNext", "type:txtKey1=0A1B2C3D", "type:txtKey2=1111", "type:txtKey3=2222", "type:txtKey4=3333",
                    "type:txtKey5=444455556666", "answer:Yes", "click:cmdSave", "answer:No", "wait:cmdNext", Past, "click:cmdNext", "print:Text", "click:taskQuit");
            }

            Assert.Equal(new[] { "dialog MessageBoxForm [Activate?] Yes", "dialog MessageBoxForm [Change Key?] No", "Text=SpywareKill™ - Trial", "ended" }, lines);
        }
    }
}
