using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LorroMex.PelveLix.Client.Tests
{
    /// <summary>Runs the product service stand-in (stubs/ProductService) on a loopback port for a test.</summary>
    internal sealed class ProductServiceStandIn : IDisposable
    {
        private readonly Process _service;

        /// <summary>Starts the stand-in with a folder of update packages and waits until it listens.</summary>
        public ProductServiceStandIn(string packages, int port)
        {
            string exe = Path.Combine(AppFolder.Bin, "..", "stubs", "ProductService", "bin", "ProductService.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + packages + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true };
            _service = Process.Start(info);
            ManualResetEvent listening = new ManualResetEvent(false);
            _service.OutputDataReceived += (s, e) => listening.Set();
            _service.BeginOutputReadLine();
            if (!listening.WaitOne(30000))
            {
                Dispose();
                throw new TimeoutException("the product service stand-in did not start");
            }
        }

        /// <summary>A loopback port that nothing listens on.</summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>The service address that setting.config names for a port.</summary>
        public static string Url(int port)
        {
            return "http://127.0.0.1:" + port + "/services/ProductService.asmx";
        }

        /// <summary>Stops the stand-in.</summary>
        public void Dispose()
        {
            _service.Kill();
            _service.WaitForExit();
            _service.Dispose();
        }
    }
}
