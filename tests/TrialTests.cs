using System;
using System.Collections;
using System.IO;
using System.Reflection;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.Engines;
using Microsoft.Win32;
using Xunit;

namespace LorroMex.PelveLix.Client.Tests
{
    [Collection("Environment")]
    public class TrialTests
    {
        private static readonly string InfoFile = Path.Combine(TestEnvironment.SystemDirectory, "20041216.dat");
        private static readonly string IniFile = Path.Combine(TestEnvironment.Windows, "Win.ini");

        public TrialTests()
        {
            ClearTrial();
        }

        internal static void ClearTrial()
        {
            File.Delete(InfoFile);
            File.Delete(IniFile);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\TorreTro LLC", false);
        }

        private static void WriteTimer(DateTime install, DateTime expire, DateTime lastUse)
        {
            typeof(TimeBomb).GetMethod("WriteTimer", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { install, expire, lastUse });
        }

        [Fact]
        public void InstallEncryptsTheFilesAndStartsTheSevenDayTrial()
        {
            string target = AppFolder.NewScratch();
            File.WriteAllText(Path.Combine(target, "setting.config"), "<configuration/>");
            File.WriteAllText(Path.Combine(target, "Definitions.dat"), "definitions");
            IServiceAgent agent = ObjectFactory.CreateServiceAgent();
            Assert.True(agent.IsTrialPeriodExpired);

            InstallHelper installer = new InstallHelper();
            installer.Context = new System.Configuration.Install.InstallContext(null, new[] { "TargetDir=" + target });
            installer.Install(new Hashtable());

            Assert.Equal("<configuration/>", System.Text.Encoding.UTF8.GetString(Crypto.DecryptByte(File.ReadAllBytes(Path.Combine(target, "setting.config")))));
            Assert.Equal("definitions", System.Text.Encoding.UTF8.GetString(Crypto.DecryptByte(File.ReadAllBytes(Path.Combine(target, "Definitions.dat")))));
            Assert.False(agent.IsTrialPeriodExpired);
            Assert.Equal(7, agent.RemainingTrialPeriod);
            Assert.Null(agent.License);
            Assert.False(agent.HasValidLicense);
        }

        [Theory]
        [InlineData(-240, -72, -72)]   // past the expiry
        [InlineData(-24, 144, 1)]      // the clock was set back behind the last use
        [InlineData(1, 168, 1)]        // the clock was set back behind the install
        [InlineData(-24, 240, -24)]    // the period was stretched past seven days
        [InlineData(24, -24, -24)]     // installed after it expires
        public void TrialIsOverWhenItsTimesDoNotHold(int installHours, int expireHours, int lastUseHours)
        {
            DateTime now = DateTime.Now;
            WriteTimer(now.AddHours(installHours), now.AddHours(expireHours), now.AddHours(lastUseHours));

            Assert.True(ObjectFactory.CreateServiceAgent().IsTrialPeriodExpired);
        }

        [Fact]
        public void OneSurvivingCopyKeepsTheTrialAndIsCopiedBack()
        {
            DateTime now = DateTime.Now;
            WriteTimer(now.AddDays(-2), now.AddDays(5), now.AddDays(-1));
            File.Delete(InfoFile);
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\TorreTro LLC");

            TimeBomb.Implant();

            IServiceAgent agent = ObjectFactory.CreateServiceAgent();
            Assert.False(agent.IsTrialPeriodExpired);
            Assert.Equal(5, agent.RemainingTrialPeriod);
            Assert.True(File.Exists(InfoFile));
        }
    }
}
