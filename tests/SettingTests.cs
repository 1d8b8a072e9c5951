using System.IO;
using System.Reflection;
using System.Text;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.Engines;
using Xunit;

namespace LorroMex.PelveLix.Client.Tests
{
    [Collection("Environment")]
    public class SettingTests
    {
        private const string DefaultServiceUrl = "http://www.product-updates.example/services/ProductService.asmx";

        /// <summary>Writes the settings file as the installer leaves it and reads it as the engines do.</summary>
        private static Setting Read(string xml, bool encrypt = true)
        {
            byte[] data = Encoding.UTF8.GetBytes(xml);
            File.WriteAllBytes(AppSetting.ConfigPath, encrypt ? Crypto.EncryptByte(data) : data);
            return (Setting) typeof(Setting).GetMethod("ReadSetting", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        [Fact]
        public void ShippedSettingsReadBackAfterTheInstallEncryptsThem()
        {
            string shipped = Path.Combine(AppFolder.Bin, "..", "Engines", "setting.config");
            Setting setting = Read(File.ReadAllText(shipped));

            Assert.Equal("http://127.0.0.1:8731/services/ProductService.asmx", setting.ServiceUrl);
            Assert.True(setting.LogSetting.Enabled);
            Assert.Equal(4, setting.WatchSettings.Count);
            RegistryWatcherSetting registry = Assert.IsType<RegistryWatcherSetting>(setting.WatchSettings[0]);
            Assert.Equal(RegistryWatcher.NotifyFilter.Value, registry.Filter);
            Assert.IsType<ProcessWatcherSetting>(setting.WatchSettings[3]);
        }

        [Fact]
        public void BlankValuesTakeTheDefaults()
        {
            Setting setting = Read("<root><engineSetting><logging enabled=\"true\" file=\"\"/><service url=\" \"/>"
                + "<watches><registry path=\"Software\\X\" filter=\"Bogus\"/></watches></engineSetting></root>");

            Assert.Equal(DefaultServiceUrl, setting.ServiceUrl);
            Assert.True(setting.LogSetting.Enabled);
            Assert.Equal(Path.Combine(AppSetting.ApplicationPath, "Engines.log"), setting.LogSetting.File);
            RegistryWatcherSetting registry = Assert.IsType<RegistryWatcherSetting>(setting.WatchSettings[0]);
            Assert.Equal(RegistryWatcher.NotifyFilter.Key, registry.Filter);
            Assert.True(registry.CheckAtStartup);
            Assert.False(registry.IncludeChild);

            Assert.Equal("", Read("<root><engineSetting/></root>").ServiceUrl);
        }

        [Theory]
        [InlineData("<root><engineSetting/></root>", false)]      // not encrypted
        [InlineData("<root><other/></root>", true)]               // no engineSetting
        [InlineData("", true)]                                     // empty
        public void UnusableFilesGiveNoSetting(string xml, bool encrypt)
        {
            Assert.Null(Read(xml, encrypt));
        }

        [Theory]
        [InlineData("<watches/>")]
        [InlineData("<watches><registry hive=\"LocalMachine\"/></watches>")]
        [InlineData("<watches><process interval=\"0\"/></watches>")]
        public void BadWatchStopsReadingButKeepsWhatCameBefore(string watches)
        {
            Setting setting = Read("<root><engineSetting><service url=\"http://127.0.0.1:1/x.asmx\"/>" + watches
                + "<logging enabled=\"true\" file=\"late.log\"/></engineSetting></root>");

            Assert.Equal("http://127.0.0.1:1/x.asmx", setting.ServiceUrl);
            Assert.False(setting.LogSetting.Enabled);
            Assert.Empty(setting.WatchSettings);
        }

        [Fact]
        public void CryptoRoundTripsBytesStringsAndObjects()
        {
            byte[] bytes = { 0, 1, 2, 250 };
            Assert.Equal(bytes, Crypto.DecryptByte(Crypto.EncryptByte(bytes)));
            Assert.Equal("2026-12-19T10:00:00", Crypto.DecryptString(Crypto.EncryptString("2026-12-19T10:00:00")));
            System.Collections.Hashtable table = new System.Collections.Hashtable { { "its", "x" } };
            Assert.Equal("x", ((System.Collections.IDictionary) Crypto.DecryptObject(Crypto.EncryptObject(table)))["its"]);
            Assert.Null(Crypto.DecryptByte(Encoding.UTF8.GetBytes("plain text, not encrypted")));
        }
    }
}
