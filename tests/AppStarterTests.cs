using System.IO;
using Xunit;

namespace LorroMex.PelveLix.Client.Tests
{
    public class AppStarterTests
    {
        private const string MarkerProgram =
            "class P { static void Main(string[] a) { System.IO.File.WriteAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, \"marker.txt\"), \"ran\"); } }";

        [Fact]
        public void AppliesPendingUpdateThenStartsNamedPrograms()
        {
            string app = AppFolder.NewScratch();
            File.Copy(Path.Combine(AppFolder.Bin, "AppStarter.exe"), Path.Combine(app, "AppStarter.exe"));
            File.Copy(Path.Combine(AppFolder.Bin, "libShell32.so"), Path.Combine(app, "libShell32.so"));
            Directory.CreateDirectory(Path.Combine(app, "CustomActions"));
            string foo = Directory.CreateDirectory(Path.Combine(app, "Temp", "Foo.new")).FullName;
            string definitions = Directory.CreateDirectory(Path.Combine(app, "Temp", "Definitions.new")).FullName;
            AppFolder.CompileProgram(MarkerProgram, Path.Combine(foo, "Bar.exe.new"));
            File.WriteAllText(Path.Combine(definitions, "Extra.dll.new"), "custom action");
            File.WriteAllText(Path.Combine(definitions, "Definitions.dat.new"), "definitions");

            AppFolder.Run(Path.Combine(app, "AppStarter.exe"), "\"*Bar.exe|Missing.exe\"", 30000);

            Assert.True(File.Exists(Path.Combine(app, "Bar.exe")));
            Assert.Equal("custom action", File.ReadAllText(Path.Combine(app, "CustomActions", "Extra.dll")));
            Assert.Equal("definitions", File.ReadAllText(Path.Combine(app, "Definitions.dat")));
            Assert.Empty(Directory.GetDirectories(Path.Combine(app, "Temp")));
            Assert.True(AppFolder.WaitFor(() => File.Exists(Path.Combine(app, "marker.txt")), 15000), "Bar.exe was not started");
        }
    }
}
