using System;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using LorroMex.Data;
using LorroMex.SpyWatcher;
using LorroMex.PelveLix.Executables;
using LorroMex.Logger;
namespace LorroMex.PelveLix.Client.Engines
{
    /// <summary>
    /// Reports download progress as a running byte count against the expected total.
    /// </summary>
    internal delegate void HttpDownloadProgressHandler(long bytesRead, long totalBytes);
    internal delegate void HttpDownloadCompleteHandler(Byte[] dataDownloaded);
    internal delegate void ChangedEventHandler(object sender, ChangeArgs args);

    /// <summary>
    /// Common contract so any watcher can be started, stopped, queried and disposed alike.
    /// </summary>
    internal interface IWatcher : IDisposable
    {
        bool IsWatching { get; }
        event ChangedEventHandler Changed;
        /// <summary>
        /// Whether the watcher should check once at startup.
        /// </summary>
        bool CheckAtStartup { get; set; }
        void Start();
        void Stop();
    }
}
