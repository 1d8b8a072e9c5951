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
    /// Installs a copy of bin/ as a new user would, into a folder whose path has capitals, with a registry, Windows folders and browser of its own, and works
    /// the Control Center in it through ControlCenterRunner (tests/programs) under the test's X display.
    /// </summary>
    public class ControlCenterTests : IDisposable
    {
        private const string Past = "click:optHomeRemind";
        private const string ScanDone = "wait:cmdScanResultCleanAll=Clean &All";
        // The result tree's rows for the planted spyware (see Plant).
        private const string AdPopper = "AdPopper {Directory: ~/program files/common files/AdPopper; Directory: ~/windows {File: adpopper.exe}}";
        private const string Others = @"DialUp Express {Directory: ~/windows/system32 {File: dialexp.exe}; Registry: HKEY_LOCAL_MACHINE\SOFTWARE\DialUp Express}"
            + @" | KeyLogPro {Directory: ~/windows/system32 {File: klhook.dll; File: klpro.exe}; Process: ~/windows/system32/klpro.exe;"
            + @" Registry: HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Run {KeyLogPro: klpro.exe}}"
            + @" | SearchPal {Directory: ~/program files/SearchPal; Registry: HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main"
            + @" {Start Page: http://searchpal.example/}; Registry: HKEY_CURRENT_USER\Software\SearchPal}";

        private readonly string root = AppFolder.NewScratch();
        private readonly string app;
        private readonly int port = ProductServiceStandIn.FreePort();
        private Process spyware;

        public ControlCenterTests()
        {
            app = Path.Combine(root, "App");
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
                Path.Combine(app, "ControlCenterRunner.exe"), "System.dll", "System.Windows.Forms.dll", Path.Combine(app, "LorroMex.PelveLix.Client.Common.dll"),
                Path.Combine(app, "XpControls.dll"));
            // The runner reads the settings of the program it starts, such as the definitions' database provider.
            File.Copy(Path.Combine(app, "SWKCC.exe.config"), Path.Combine(app, "ControlCenterRunner.exe.config"));
        }

        public void Dispose()
        {
            if (spyware != null && !spyware.HasExited)
            {
                spyware.Kill();
            }
        }

        /// <summary>
        /// Plants the made-up spyware of Definitions.sql in the test's Windows folders, KeyLogPro's program running;
        /// returns the runner's steps that plant their registry values.
        /// </summary>
        private string[] Plant()
        {
            foreach (string file in new[] { "windows/system32/klhook.dll", "windows/system32/dialexp.exe", "windows/adpopper.exe",
                "program files/SearchPal/sp.dll", "program files/common files/AdPopper/adpop.exe" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
                File.WriteAllText(Path.Combine(root, file), file);
            }
            string program = Path.Combine(root, "windows", "system32", "klpro.exe");
            AppFolder.CompileProgram("class P { static void Main() { System.Threading.Thread.Sleep(60000); } }", program);
            spyware = Process.Start(new ProcessStartInfo("mono", "\"" + program + "\"") { UseShellExecute = false });
            Assert.True(AppFolder.WaitFor(() => File.ReadAllText("/proc/" + spyware.Id + "/cmdline").Contains(program), 10000));
            return new[]
            {
                @"reg:LocalMachine\SOFTWARE\Microsoft\Windows\CurrentVersion\Run=KeyLogPro=klpro.exe", @"reg:CurrentUser\Software\SearchPal=Home=1",
                @"reg:CurrentUser\Software\Microsoft\Internet Explorer\Main=Start Page=http://searchpal.example/", @"reg:LocalMachine\SOFTWARE\DialUp Express=Number=555",
            };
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
            info.EnvironmentVariables["SWK_POWER_LOG"] = Path.Combine(root, "power.log");
            info.EnvironmentVariables["PATH"] = Path.Combine(root, "path") + ":" + Environment.GetEnvironmentVariable("PATH");
            info.EnvironmentVariables["RUNNER_OUTPUT"] = Path.Combine(root, "runner.txt");
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), program + " did not end");
                return Tuple.Create(output, process.ExitCode);
            }
        }

        /// <summary>Works the Control Center through the runner; returns its lines, the test's folder written as "~".</summary>
        private string[] Steps(params string[] steps)
        {
            Tuple<string, int> result = Run("ControlCenterRunner.exe", "\"" + string.Join("\" \"", steps) + "\"");
            string output = File.ReadAllText(Path.Combine(root, "runner.txt"));
            Assert.True(result.Item2 == 0, output + result.Item1);
            return output.Replace(root, "~").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string[] Concat(string[] first, params string[] second)
        {
            string[] all = new string[first.Length + second.Length];
            first.CopyTo(all, 0);
            second.CopyTo(all, first.Length);
            return all;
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
            Assert.Equal(0, Run("Install.exe", "uninstall").Item2);
            Assert.False(Directory.Exists(app));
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
                lines = Steps("start", Past, "click:cmdNext", "click:taskUpdate", "click:cmdUpdateCheck", "wait:lvwUpdateUpdate", "rows:lvwUpdateUpdate",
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
                    "type:txtKey5=444455556666", "answer:Yes", "click:cmdSave", "answer:No", "wait:cmdNext", Past, "click:cmdNext", "print:Text",
                    "print:lblHomeDefinitionInfo", "click:taskQuit");
            }

            Assert.Equal(new[] { "dialog MessageBoxForm [Activate?] Yes", "dialog MessageBoxForm [Change Key?] No", "Text=SpywareKill™ - Trial" }, lines.Take(3));
            // The definitions stay readable after the service's refusal.
            Assert.Matches(@"^lblHomeDefinitionInfo=Version \d+(\.\d+)+, released on ", lines[3]);
            Assert.Equal("ended", lines[4]);
        }

        [Fact]
        public void ScanListsThePlantedSpywareAndAnIgnoredOneIsLeftOutOfTheNextScan()
        {
            string[] lines = Steps(Concat(Plant(), "start", Past, "click:cmdNext", "click:taskScan", "click:cmdScanMethodStart", ScanDone,
                "print:lvwScanResultList", "answer:Yes", "click:cmdScanResultIgnore", "print:lvwScanResultList", "click:taskScan",
                "click:optScanMethodShallow", "click:cmdScanMethodStart", ScanDone, "print:lvwScanResultList", "click:taskSetting", "print:lstIgnore",
                "click:taskQuit"));

            Assert.Equal(new[]
            {
                "lvwScanResultList=" + AdPopper + " | " + Others,
                "dialog MessageBoxForm [Ignore Selected?] Yes",
                "lvwScanResultList=" + Others,
                // The smart scan
                "lvwScanResultList=" + Others,
                "lstIgnore=AdPopper",
                "ended",
            }, lines);
        }

        [Fact]
        public void CleanQuarantinesWhatItRemovesRestorePutsItBackAndDeleteEmptiesTheList()
        {
            string[] lines = Steps(Concat(Plant(), "start", Past, "click:cmdNext", "click:taskScan", "click:cmdScanMethodStart", ScanDone,
                "answer:Yes", "click:cmdScanResultClean", ScanDone, "print:lvwScanResultList", "answer:Yes", "click:cmdScanResultCleanAll",
                "wait:lblScanResultText=No more spyware left to clean.", "click:taskQuarantine", "print:lvwBackupList", "answer:Yes",
                "click:cmdBackupRestore", "wait:cmdBackupDeleteAll=Delete &All", "print:lvwBackupList", "select:lvwBackupList=0", "answer:Yes",
                "click:cmdBackupDelete", "print:lblBackupText", "print:lvwBackupList", "click:taskQuit"));

            Assert.Equal(new[]
            {
                "dialog MessageBoxForm [Clean Selected?] Yes",
                "lvwScanResultList=" + Others,
                "dialog MessageBoxForm [Clean All?] Yes",
                "lvwBackupList=2 item(s)",
                "dialog MessageBoxForm [Restore Selected?] Yes",
                "lvwBackupList=1 item(s)",
                "dialog MessageBoxForm [Delete Selected?] Yes",
                "lblBackupText=Quarantine list is empty.",
                "lvwBackupList=0 item(s)",
                "ended",
            }, lines);
            Assert.True(spyware.HasExited);
            Assert.True(File.Exists(Path.Combine(root, "windows", "adpopper.exe")));
            Assert.True(File.Exists(Path.Combine(root, "program files", "common files", "AdPopper", "adpop.exe")));
            Assert.False(File.Exists(Path.Combine(root, "windows", "system32", "dialexp.exe")));
            Assert.False(Directory.Exists(Path.Combine(root, "program files", "SearchPal")));
            Assert.Empty(Directory.GetFiles(Path.Combine(app, "Quarantine")));
        }

        [Fact]
        public void CleanThatOnlyARestartCanFinishOffersTheRestart()
        {
            // SearchPal's folder holds a file that cannot be read, as one in use: the folder stays behind.
            Directory.CreateDirectory(Path.Combine(root, "program files", "SearchPal"));
            Process.Start("ln", "-s /nonexistent \"" + Path.Combine(root, "program files", "SearchPal", "busy.dll") + "\"").WaitForExit();

            string[] lines = Steps("start", Past, "click:cmdNext", "click:taskScan", "click:cmdScanMethodStart", ScanDone, "answer:Yes", "answer:Yes",
                "click:cmdScanResultCleanAll");

            Assert.Equal(new[] { "dialog MessageBoxForm [Clean All?] Yes", "dialog MessageBoxForm [Reboot Machine?] Yes", "ended" }, lines);
            Assert.Equal("ExitWindowsEx 2", File.ReadAllText(Path.Combine(root, "power.log")).Trim());
        }

        [Fact]
        public void ScanAndCleanWriteTheLogOnlyWhenTheUserAsksForIt()
        {
            string[] scanAndClean = { "start", Past, "click:cmdNext", "click:taskScan", "click:cmdScanMethodStart", ScanDone, "answer:Yes", "click:cmdScanResultCleanAll",
                "wait:lblScanResultText=No more spyware left to clean." };
            string dialer = Path.Combine(root, "windows", "system32", "dialexp.exe");
            string log = Path.Combine(app, "Engines.log");
            File.WriteAllText(dialer, "dialer");
            Steps(Concat(scanAndClean, "click:taskSetting", "click:chkGeneralLog", "click:cmdSettingSave", "click:taskQuit"));
            Assert.False(File.Exists(log));

            File.WriteAllText(dialer, "dialer");
            Steps(Concat(scanAndClean, "click:taskQuit"));

            string text = File.ReadAllText(log);
            Assert.Contains("Scan Started", text);
            Assert.Contains("Clean Started", text);
        }

        [Fact]
        public void ScanHistoryShowsAReportAndDeleteAndDeleteAllEmptyIt()
        {
            string[] lines = Steps("start", Past, "click:cmdNext", "click:taskScan", "click:cmdScanMethodStart", "wait:lblScanResultText=Did not find any spyware.",
                "click:taskScan", "click:cmdScanMethodStart", "wait:lblScanResultText=Did not find any spyware.", "click:taskReport", "print:lvwReport",
                "select:lvwReport=1", "click:cmdReportView", "print:Text", "print:txtReport", "close", "print:Text", "close", "click:tlbbtnHome",
                "click:taskReport", "answer:Yes", "click:cmdReportDelete", "print:lvwReport", "answer:Yes", "click:cmdReportDeleteAll", "print:lblReportScan",
                "print:lvwReport", "click:taskQuit");

            Assert.Equal("lvwReport=2 item(s)", lines[0]);
            Assert.Matches(@"^Text=Scan Report - Scan\d{17}\.txt$", lines[1]);
            Assert.Equal(new[] { "txtReport=Scan Report", "Scan Type: Full" }, new[] { lines[2], lines[3] });
            Assert.Equal("Spyware Found: 0", lines[8]);
            // With both reports selected, View shows each of them in turn.
            Assert.Matches(@"^Text=Scan Report - Scan\d{17}\.txt$", lines[9]);
            Assert.NotEqual(lines[1], lines[9]);
            Assert.Equal(new[]
            {
                "dialog MessageBoxForm [Delete Selected?] Yes", "lvwReport=1 item(s)", "dialog MessageBoxForm [Delete All?] Yes",
                "lblReportScan=Scan history is empty.", "lvwReport=0 item(s)", "ended",
            }, lines.Skip(10));
            Assert.Empty(Directory.GetFiles(Path.Combine(app, "Reports")));
        }

        [Fact]
        public void CleanAfterTheTrialHasExpiredOffersTheLicenseBoxInstead()
        {
            File.WriteAllText(Path.Combine(root, "windows", "system32", "dialexp.exe"), "dialer");

            string[] lines = Steps("expire", "start", "print:lblHomeRemaining", Past, "click:cmdNext", "click:taskScan", "click:cmdScanMethodStart", ScanDone,
                "answer:No", "click:cmdScanResultClean", "answer:Yes", "click:cmdScanResultCleanAll", "print:lblHomeRemaining", Past, "click:cmdNext",
                "print:lvwScanResultList", "click:taskQuit");

            const string Expired = "lblHomeRemaining=Your trial period has expired. you must activate SpywareKill™ before you can continue to use all functionalities.";
            Assert.Equal(new[]
            {
                Expired, "dialog MessageBoxForm [Trial Expired] No", "dialog MessageBoxForm [Trial Expired] Yes", Expired,
                @"lvwScanResultList=DialUp Express {Directory: ~/windows/system32 {File: dialexp.exe}}", "ended",
            }, lines);
            Assert.True(File.Exists(Path.Combine(root, "windows", "system32", "dialexp.exe")));
        }
    }
}
