using System;
using System.IO;
using System.Threading;
using LorroMex.SpyWatcher;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Watches a folder and reports each file or folder made, written or renamed in it.
	/// </summary>
	internal sealed class FileSystemWatcher : IWatcher
	{
		private readonly string _path;
		private readonly bool _includeChild;
		private bool _checkAtStartup;
		private System.IO.FileSystemWatcher _watcher;

		public event ChangedEventHandler Changed;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="setting">The folder, which may name environment variables such as
		/// %ProgramFiles%, whether to watch its subfolders and whether to check at startup.</param>
		public FileSystemWatcher(FileSystemWatcherSetting setting)
		{
			_path = Environment.ExpandEnvironmentVariables(setting.Path);
			_includeChild = setting.IncludeChild;
			_checkAtStartup = setting.CheckAtStartup;
		}

		/// <summary>
		/// Gets whether the watcher runs.
		/// </summary>
		public bool IsWatching
		{
			get{ return _watcher != null;}
		}

		/// <summary>
		/// Gets or sets whether Start reports what the folder holds.
		/// </summary>
		public bool CheckAtStartup
		{
			get{ return _checkAtStartup;}
			set{ _checkAtStartup = value;}
		}

		public void Start()
		{
			if(_watcher == null)
			{
				_watcher = new System.IO.FileSystemWatcher(_path);
				_watcher.IncludeSubdirectories = _includeChild;
				_watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
				_watcher.Created += new FileSystemEventHandler(OnChanged);
				_watcher.Changed += new FileSystemEventHandler(OnChanged);
				_watcher.Renamed += new RenamedEventHandler(OnChanged);
				_watcher.EnableRaisingEvents = true;

				if(_checkAtStartup)
				{
					Thread thread = new Thread(new ThreadStart(CheckAll));
					thread.IsBackground = true;
					thread.Start();
				}
			}
		}

		public void Stop()
		{
			if(_watcher != null)
			{
				_watcher.Dispose();
				_watcher = null;
			}
		}

		public void Dispose()
		{
			Stop();
		}

		private void OnChanged(object sender, FileSystemEventArgs e)
		{
			EventInvoker.Invoke(Changed, this, new ChangeArgs(ChangeType.FileSystem, e.FullPath));
		}

		private void CheckAll()
		{
			try
			{
				foreach(string entry in Directory.GetFileSystemEntries(_path, "*", _includeChild ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
				{
					EventInvoker.Invoke(Changed, this, new ChangeArgs(ChangeType.FileSystem, entry));
				}
			}
			catch(Exception e)
			{
				DebugLogger.WriteException(e);
			}
		}
	}
}
