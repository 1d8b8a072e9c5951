using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using Microsoft.CSharp;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>Finds the built application folder (bin/) and makes scratch folders and programs for the tests.</summary>
    internal static class AppFolder
    {
        /// <summary>The repository's bin/ folder that the build fills.</summary>
        public static readonly string Bin = FindBin();

        private static string FindBin()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "Security.sln")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return Path.Combine(dir, "bin");
        }

        /// <summary>Makes a new empty folder under the system's temporary folder.</summary>
        public static string NewScratch()
        {
            string path = Path.Combine(Path.GetTempPath(), "swk-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>Compiles a console program from C# source into the given file, with the given references.</summary>
        public static void CompileProgram(string source, string outputPath, params string[] references)
        {
            using (CSharpCodeProvider provider = new CSharpCodeProvider())
            {
                CompilerParameters options = new CompilerParameters(references) { GenerateExecutable = true, OutputAssembly = outputPath };
                CompilerResults results = provider.CompileAssemblyFromSource(options, source);
                if (results.Errors.HasErrors)
                {
                    throw new InvalidOperationException(results.Errors[0].ToString());
                }
            }
        }

        /// <summary>Runs a managed program under mono and waits for it to end.</summary>
        public static int Run(string exePath, string arguments, int timeoutMilliseconds)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exePath + "\" " + arguments)
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(exePath),
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(info))
            {
                if (!process.WaitForExit(timeoutMilliseconds))
                {
                    process.Kill();
                    throw new TimeoutException(exePath + " did not end in time");
                }
                return process.ExitCode;
            }
        }

        /// <summary>Waits until a condition holds or the time runs out.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMilliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMilliseconds)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(100);
            }
            return true;
        }
    }
}
