using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LorroMex.SpyWatcher;
using LorroMex.PelveLix.Client.Common;
using LorroMex.PelveLix.Client.Engines;

namespace LorroMex.PelveLix.Client.Service
{
	/// <summary>
	/// SpyShield's main window, never shown. It runs the watchers that setting.config lists, checks
	/// each change against the definitions and shows what it finds in the popup. The installer finds
	/// it by its title to close it.
	/// </summary>
	internal sealed class Shield : Form
	{
		private sealed class SafeNativeMethods
		{
			/// <summary>
			/// Activates and displays a window in its original size and position.
			/// </summary>
			public const int SW_SHOWNORMAL = 1;

			[DllImport("Shell32.dll", CharSet = CharSet.Auto)]
			public static extern int ShellExecute(IntPtr hWnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

			private SafeNativeMethods() {}
		}

		/// <summary>
		/// The title by which the installer finds this window.
		/// </summary>
		private const string TITLE = "SpyShield™";

		private readonly ArrayList _watchers = new ArrayList();
		private readonly ScanEngine _scanEngine = new ScanEngine();
		private IDefinitionCollection _definitions;
		private Notifier _notifier;
		/// <summary>
		/// What the popup shows: the definition with the actions that remove what was found.
		/// </summary>
		private IDefinition _found;

		public Shield()
		{
			Text = TITLE;
			ShowInTaskbar = false;
			FormBorderStyle = FormBorderStyle.None;
		}

		/// <summary>
		/// Gets the popup once it was made, or null.
		/// </summary>
		internal Notifier Notifier
		{
			get{ return _notifier;}
		}

		/// <summary>
		/// Makes the window's handle, through which the watchers' events reach this thread, without
		/// showing it, and starts the watchers.
		/// </summary>
		internal void Start()
		{
			CreateHandle();
			StartWatching();
		}

		/// <summary>
		/// Ends the program's message loop when the window closes.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			Application.ExitThread();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				foreach(IWatcher watcher in _watchers)
				{
					watcher.Dispose();
				}
				_watchers.Clear();
				if(_notifier != null)
				{
					_notifier.Dispose();
				}
				_scanEngine.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Starts each watcher the settings list; one that cannot start is left out.
		/// </summary>
		private void StartWatching()
		{
			Setting setting = Setting.Instance;
			foreach(object item in (setting == null) ? new ArrayList() : setting.WatchSettings)
			{
				try
				{
					IWatcher watcher = CreateWatcher(item);
					watcher.Changed += new ChangedEventHandler(WatcherChanged);
					_watchers.Add(watcher);
					watcher.Start();
				}
				catch(Exception e)
				{
					DebugLogger.WriteException(e);
				}
			}

			// Logged once the watchers run, so a change after this line is seen.
			if(AppSetting.Instance.UserPreference.GenerateLog)
			{
				Logger.StartMonitor();
			}
		}

		private static IWatcher CreateWatcher(object setting)
		{
			if(setting is RegistryWatcherSetting)
			{
				return new RegistryWatcher((RegistryWatcherSetting)setting);
			}
			if(setting is FileSystemWatcherSetting)
			{
				return new FileSystemWatcher((FileSystemWatcherSetting)setting);
			}
			return new ProcessWatcher((ProcessWatcherSetting)setting);
		}

		/// <summary>
		/// Checks a change against the definitions, on this window's thread, and shows what it finds
		/// unless the user ignores that spyware or the popup shows it already. The definitions are
		/// read at the first change; the ignore list is asked at each find, as the user may change it.
		/// </summary>
		internal void WatcherChanged(object sender, ChangeArgs args)
		{
			try
			{
				if(_definitions == null)
				{
					_definitions = DefinitionReader.Read(new Hashtable());
				}
				IDefinition found = _scanEngine.Check(_definitions, args);
				if(found != null && !AppSetting.Instance.UserPreference.IgnoreList.Contains(found.Id)
					&& (_found == null || _found.Id != found.Id))
				{
					Alert(found, args);
				}
			}
			catch(Exception e)
			{
				DebugLogger.WriteException(e);
			}
		}

		private void Alert(IDefinition found, ChangeArgs args)
		{
			string item = args.Type == ChangeType.Registry ? args.Hive + "\\" + args.Path : args.Path;
			if(args.Key != null)
			{
				item += " [" + args.Key + "]";
			}

			if(_notifier == null)
			{
				_notifier = new Notifier();
				_notifier.CleanClick += new EventHandler(CleanClicked);
				_notifier.LaunchClick += new EventHandler(LaunchClicked);
				_notifier.IgnoreClick += new EventHandler(IgnoreClicked);
				_notifier.ContinueClick += new EventHandler(ContinueClicked);
			}
			_found = found;
			_notifier.Show(found.Name, String.Format("SpyShield™ found {0} at:{1}{1}{2}", (found.Category == null) ? "spyware" : found.Category.Name, Environment.NewLine, item));
			// On Windows the popup's form learns from ShowWindow that it shows; Mono's does not, and
			// would neither paint it nor hide it. Mono never takes the X input focus for this.
			_notifier.Visible = true;
		}

		/// <summary>
		/// Takes the popup away.
		/// </summary>
		private void CloseNotifier()
		{
			_notifier.Hide();
			_found = null;
		}

		/// <summary>
		/// Cleans what the popup shows through the clean engine, which works on its own thread.
		/// </summary>
		private void CleanClicked(object sender, EventArgs e)
		{
			IDefinitionCollection definitions = ObjectFactory.CreateDefinitionCollection();
			definitions.Add(_found);
			ICleanEngine engine = ObjectFactory.CreateCleanEngine();
			engine.CleanCompleted += new CompleteEventHandler(CleanCompleted);
			engine.Init(definitions);
			engine.Start();
			CloseNotifier();
		}

		private void CleanCompleted(object sender, CompleteEventArgs e)
		{
			((ICleanEngine)sender).Dispose();
		}

		/// <summary>
		/// Starts the Control Center.
		/// </summary>
		private void LaunchClicked(object sender, EventArgs e)
		{
			SafeNativeMethods.ShellExecute(IntPtr.Zero, null, System.IO.Path.Combine(AppSetting.ApplicationPath, "SWKCC.exe"), null, AppSetting.ApplicationPath, SafeNativeMethods.SW_SHOWNORMAL);
			CloseNotifier();
		}

		private void IgnoreClicked(object sender, EventArgs e)
		{
			AppSetting.Instance.UserPreference.AddToIgnoreList(_found.Id, _found.Name);
			CloseNotifier();
		}

		private void ContinueClicked(object sender, EventArgs e)
		{
			CloseNotifier();
		}
	}
}
