using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using LorroMex.SpyWatcher;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Scans the computer against the definitions on a worker thread: the running processes, the
	/// registry, the folders and files, and the custom actions. A smart scan looks at the definitions'
	/// own paths; a full scan also looks for their files by name in every folder of the Windows and
	/// Program Files trees. Each scan ends with a report in the Reports folder of the application.
	/// The log (Logger) is written when the user's GenerateLog preference is on.
	/// </summary>
	public sealed class ScanEngine : IScanEngine
	{
		private const string SEARCHING_PROCESS = "Searching process...";
		private const string SEARCHING_REGISTRY = "Searching registry...";
		private const string SEARCHING_FILE_SYSTEM = "Searching file system...";
		private const string SEARCHING_CUSTOM_ACTION = "Searching custom action...";

		private static readonly string _reportFolder = Path.Combine(AppSetting.ApplicationPath, "Reports");

		private readonly ManualResetEvent _resumed = new ManualResetEvent(true);
		private Thread _workerThread;
		private EngineState _state = EngineState.Ready;
		private volatile bool _stopping;
		private bool _isDisposed;
		private bool _log;
		private ScanType _scanType;
		private int _processCount, _registryCount, _directoryCount, _fileCount;
		private Dictionary<IDefinition, List<IAction>> _found;

		private RunningEventHandler _runningHandler;
		private ScanObjectIdentifiedEventHandler _processHandler, _registryHandler, _directoryHandler, _fileHandler;
		private CompleteEventHandler _completedHandler;

		/// <summary>
		/// Initializes a new instance of ScanEngine.
		/// </summary>
		public ScanEngine()
		{
		}

		#region Events

		/// <summary>Occurs as the scan goes on: what it does and where.</summary>
		public event RunningEventHandler Running
		{
			[MethodImpl(MethodImplOptions.Synchronized)] add { _runningHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { _runningHandler -= value; }
		}

		/// <summary>Occurs when a running process matches a definition.</summary>
		public event ScanObjectIdentifiedEventHandler ProcessIdentified
		{
			[MethodImpl(MethodImplOptions.Synchronized)] add { _processHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { _processHandler -= value; }
		}

		/// <summary>Occurs when a registry key or value matches a definition.</summary>
		public event ScanObjectIdentifiedEventHandler RegistryIdentified
		{
			[MethodImpl(MethodImplOptions.Synchronized)] add { _registryHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { _registryHandler -= value; }
		}

		/// <summary>Occurs when a folder matches a definition.</summary>
		public event ScanObjectIdentifiedEventHandler DirectoryIdentified
		{
			[MethodImpl(MethodImplOptions.Synchronized)] add { _directoryHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { _directoryHandler -= value; }
		}

		/// <summary>Occurs when a file matches a definition.</summary>
		public event ScanObjectIdentifiedEventHandler FileIdentified
		{
			[MethodImpl(MethodImplOptions.Synchronized)] add { _fileHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { _fileHandler -= value; }
		}

		/// <summary>Occurs when the scan ends, with the definitions found.</summary>
		public event CompleteEventHandler Completed
		{
			[MethodImpl(MethodImplOptions.Synchronized)] add { _completedHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)] remove { _completedHandler -= value; }
		}

		#endregion

		#region Properties

		/// <summary>Gets the engine's state.</summary>
		public EngineState State
		{
			get
			{
				EnsureNotDisposed();
				return _state;
			}
		}

		/// <summary>Gets the version of the definitions (the Info table of the definition file).</summary>
		public Version DefinitionVersion
		{
			get
			{
				EnsureNotDisposed();
				return DataHelper.GetDefinitionVersion();
			}
		}

		/// <summary>Gets the release date of the definitions.</summary>
		public DateTime DefinitionReleaseDate
		{
			get
			{
				EnsureNotDisposed();
				return DataHelper.GetDefinitionReleaseDate();
			}
		}

		#endregion

		#region Public Methods

		/// <summary>Starts a smart scan.</summary>
		public void Start()
		{
			Start(ScanType.Smart);
		}

		/// <summary>Starts a scan of the given type on a worker thread.</summary>
		public void Start(ScanType scanType)
		{
			EnsureNotDisposed();
			if(_state == EngineState.Running || _state == EngineState.Paused)
			{
				throw new InvalidOperationException("Start is only supported if scan engine is not currently running or paused.");
			}

			_scanType = scanType;
			_stopping = false;
			_resumed.Set();
			_state = EngineState.Running;
			_workerThread = new Thread(new ThreadStart(Scan));
			_workerThread.IsBackground = true;
			_workerThread.Start();
		}

		/// <summary>Suspends the scan at its next item.</summary>
		public void Pause()
		{
			EnsureNotDisposed();
			lock(this)
			{
				if(_state != EngineState.Running)
				{
					throw new InvalidOperationException("Pause is only supported if scan engine is currently running.");
				}

				_resumed.Reset();
				_state = EngineState.Paused;
			}
		}

		/// <summary>Resumes the paused scan.</summary>
		public void Resume()
		{
			EnsureNotDisposed();
			lock(this)
			{
				if(_state != EngineState.Paused)
				{
					throw new InvalidOperationException("Resume is only supported if scan engine is currently paused.");
				}

				_state = EngineState.Running;
				_resumed.Set();
			}
		}

		/// <summary>
		/// Stops the scan at its next item, without waiting for the worker (its events may be
		/// waiting for the caller's thread); a stopped scan raises no Completed and writes no report.
		/// </summary>
		public void Stop()
		{
			EnsureNotDisposed();
			lock(this)
			{
				if(_state != EngineState.Running && _state != EngineState.Paused)
				{
					throw new InvalidOperationException("Stop is only supported if scan engine is currently running or paused.");
				}

				_stopping = true;
				_state = EngineState.Aborted;
				_resumed.Set();
			}
		}

		/// <summary>Gets the report files of the past scans, the newest first.</summary>
		public FileInfo[] GetReportFiles()
		{
			if(!FSHelper.DirectoryExists(_reportFolder))
			{
				return new FileInfo[0];
			}

			FileInfo[] files = new DirectoryInfo(_reportFolder).GetFiles("Scan*.txt");
			Array.Sort(files, delegate(FileInfo x, FileInfo y) { return String.CompareOrdinal(y.Name, x.Name); });
			return files;
		}

		/// <summary>Deletes the report file of that name.</summary>
		public void DeleteReportFile(string file)
		{
			string path = Path.Combine(_reportFolder, Path.GetFileName(file));
			if(FSHelper.FileExists(path))
			{
				FSHelper.DeleteFile(path);
			}
		}

		/// <summary>Deletes every report file.</summary>
		public void DeleteAllReportFile()
		{
			foreach(FileInfo file in GetReportFiles())
			{
				DeleteReportFile(file.Name);
			}
		}

		/// <summary>Stops a running scan and releases this instance.</summary>
		public void Dispose()
		{
			lock(this)
			{
				if(!_isDisposed && (_state == EngineState.Running || _state == EngineState.Paused))
				{
					Stop();
				}
				_isDisposed = true;
			}
		}

		#endregion

		#region Scan

		/// <summary>
		/// The worker: reads the definitions, searches each kind of action, then reports.
		/// </summary>
		private void Scan()
		{
			DateTime started = DateTime.Now;
			IDefinitionCollection result = ObjectFactory.CreateDefinitionCollection();
			_processCount = _registryCount = _directoryCount = _fileCount = 0;
			_found = new Dictionary<IDefinition, List<IAction>>();
			try
			{
				_log = AppSetting.Instance.UserPreference.GenerateLog;
				if(_log)
				{
					Logger.StartScan();
				}

				IDefinitionCollection definitions = DefinitionReader.Read(AppSetting.Instance.UserPreference.IgnoreList);
				ProcessHelper.TakeSnapshot();
				SearchProcesses(definitions);
				SearchRegistry(definitions);
				SearchFileSystem(definitions, _scanType == ScanType.Full ? IndexFiles(definitions) : null);
				SearchCustomActions(definitions);

				result = Collect(definitions);
				WriteReport(result, started);
				if(_log)
				{
					Logger.DoneScan(result, DateTime.Now - started);
				}
			}
			catch(OperationCanceledException)
			{
				return;
			}
			catch(Exception e)
			{
				DebugLogger.WriteException(e);
			}

			lock(this)
			{
				if(_stopping || Thread.CurrentThread != _workerThread)
				{
					return;
				}
				_state = EngineState.Completed;
			}
			EventInvoker.Invoke(_completedHandler, this, new CompleteEventArgs(result));
		}

		/// <summary>
		/// Gets the found definitions, in the definitions' order: new objects holding only what was
		/// found, in their execution sequence; the UI and the clean engine use these very objects.
		/// </summary>
		private IDefinitionCollection Collect(IDefinitionCollection definitions)
		{
			IDefinitionCollection result = ObjectFactory.CreateDefinitionCollection();
			for(int i = 0; i < definitions.Count; i++)
			{
				List<IAction> actions;
				if(_found.TryGetValue(definitions[i], out actions))
				{
					IDefinition definition = ObjectFactory.CreateDefinition();
					definition.Id = definitions[i].Id;
					definition.Name = definitions[i].Name;
					definition.Category = definitions[i].Category;
					foreach(IAction action in actions.OrderBy(a => a.ExecutionSequence))
					{
						definition.Actions.Add(action);
					}
					result.Add(definition);
				}
			}
			return result;
		}

		private void SearchProcesses(IDefinitionCollection definitions)
		{
			foreach(KeyValuePair<IDefinition, IProcessAction> item in ActionsOf<IProcessAction>(definitions))
			{
				IProcessAction action = item.Value;
				if(action.IsKnown)
				{
					continue;
				}

				string path = ResolvePath(action.FileLocation);
				Searching(SEARCHING_PROCESS, path);
				if(ProcessHelper.IsRunning(path))
				{
					IProcessAction found = ObjectFactory.CreateProcessAction();
					found.ExecutionSequence = action.ExecutionSequence;
					found.FileLocation = path;
					found.Name = action.Name;
					found.IsService = action.IsService;
					Found(item.Key, found);
				}
			}
		}

		private void SearchRegistry(IDefinitionCollection definitions)
		{
			foreach(KeyValuePair<IDefinition, IRegistryAction> item in ActionsOf<IRegistryAction>(definitions))
			{
				IRegistryAction action = item.Value;
				Searching(SEARCHING_REGISTRY, action.Hive + "\\" + action.Path);
				using(RegistryKey key = RegistryKey.OpenBaseKey(action.Hive, RegistryView.Default).OpenSubKey(action.Path))
				{
					if(key == null)
					{
						continue;
					}

					IRegistryAction found = ObjectFactory.CreateRegistryAction();
					found.ExecutionSequence = action.ExecutionSequence;
					found.Hive = action.Hive;
					found.Path = action.Path;
					found.DeleteAll = action.DeleteAll;
					// A value matches when it exists and its data holds the definition's value, if any.
					for(int i = 0; i < action.Keys.Count; i++)
					{
						object data = key.GetValue(action.Keys[i].Key);
						string text = data == null ? null : data.ToString();
						if(text != null && (StringHelper.IsBlank(action.Keys[i].Value) || StringHelper.ToLower(text).IndexOf(StringHelper.ToLower(action.Keys[i].Value)) > -1))
						{
							IRegistryKey value = ObjectFactory.CreateRegistryKey();
							value.Key = action.Keys[i].Key;
							value.Value = text;
							found.Keys.Add(value);
						}
					}

					if(action.Keys.IsEmpty || !found.Keys.IsEmpty)
					{
						Found(item.Key, found);
					}
				}
			}
		}

		/// <param name="index">For a full scan, the files of the walked trees by lower-case name; else null.</param>
		private void SearchFileSystem(IDefinitionCollection definitions, Dictionary<string, List<string>> index)
		{
			foreach(KeyValuePair<IDefinition, IFileSystemAction> item in ActionsOf<IFileSystemAction>(definitions))
			{
				IFileSystemAction action = item.Value;
				string folder = ResolvePath(action.Path);
				Searching(SEARCHING_FILE_SYSTEM, folder);
				if(action.FileEntries.IsEmpty)
				{
					if(FSHelper.DirectoryExists(folder))
					{
						Found(item.Key, NewFileSystemAction(action, folder));
					}
					continue;
				}

				// The files found, by folder: the definition's own folder first.
				Dictionary<string, IFileSystemAction> byFolder = new Dictionary<string, IFileSystemAction>();
				for(int i = 0; i < action.FileEntries.Count; i++)
				{
					IFileEntry entry = action.FileEntries[i];
					List<string> paths = new List<string>();
					if(FSHelper.FileExists(Path.Combine(folder, entry.Name)))
					{
						paths.Add(Path.Combine(folder, entry.Name));
					}
					List<string> indexed;
					if(index != null && index.TryGetValue(StringHelper.ToLower(entry.Name), out indexed))
					{
						paths.AddRange(indexed.Where(p => !paths.Contains(p)));
					}

					foreach(string path in paths)
					{
						IFileSystemAction found;
						if(!byFolder.TryGetValue(Path.GetDirectoryName(path), out found))
						{
							found = NewFileSystemAction(action, Path.GetDirectoryName(path));
							found.DeleteAll = false;
							byFolder.Add(found.Path, found);
						}
						IFileEntry file = ObjectFactory.CreateFileEntry();
						file.Name = Path.GetFileName(path);
						file.ComUnregister = entry.ComUnregister;
						found.FileEntries.Add(file);
					}
				}

				foreach(IFileSystemAction found in byFolder.Values)
				{
					Found(item.Key, found);
				}
			}
		}

		/// <summary>
		/// Walks the Windows and Program Files trees for the files the definitions name.
		/// </summary>
		private Dictionary<string, List<string>> IndexFiles(IDefinitionCollection definitions)
		{
			Dictionary<string, List<string>> index = new Dictionary<string, List<string>>();
			foreach(KeyValuePair<IDefinition, IFileSystemAction> item in ActionsOf<IFileSystemAction>(definitions))
			{
				for(int i = 0; i < item.Value.FileEntries.Count; i++)
				{
					index[StringHelper.ToLower(item.Value.FileEntries[i].Name)] = new List<string>();
				}
			}

			Stack<string> folders = new Stack<string>();
			foreach(string root in new string[] { FSHelper.Windows, FSHelper.ProgramFiles, FSHelper.CommonFiles })
			{
				if(FSHelper.DirectoryExists(root) && !folders.Any(f => (root + Path.DirectorySeparatorChar).StartsWith(f + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)))
				{
					folders.Push(root);
				}
			}

			while(folders.Count > 0)
			{
				string folder = folders.Pop();
				Searching(SEARCHING_FILE_SYSTEM, folder, true);
				try
				{
					foreach(string file in Directory.GetFiles(folder))
					{
						List<string> paths;
						if(index.TryGetValue(StringHelper.ToLower(Path.GetFileName(file)), out paths))
						{
							paths.Add(file);
						}
					}
					foreach(string child in Directory.GetDirectories(folder))
					{
						// Links are not followed, so a link back up the tree cannot loop.
						if((File.GetAttributes(child) & FileAttributes.ReparsePoint) == 0)
						{
							folders.Push(child);
						}
					}
				}
				catch(Exception e)
				{
					// A folder that cannot be read is left out.
					DebugLogger.WriteException(e);
				}
			}
			return index;
		}

		/// <summary>
		/// Creates a definition's custom action from its assembly in the CustomActions folder (a rooted
		/// assembly file is taken as it is).
		/// </summary>
		internal static ICustomAction CreateCustomAction(ICustomActionInfo info)
		{
			Assembly assembly = Assembly.LoadFrom(Path.Combine(Path.Combine(AppSetting.ApplicationPath, "CustomActions"), info.Assembly.File));
			return (ICustomAction) Activator.CreateInstance(assembly.GetType(info.TypeName, true));
		}

		private void SearchCustomActions(IDefinitionCollection definitions)
		{
			foreach(KeyValuePair<IDefinition, ICustomActionInfo> item in ActionsOf<ICustomActionInfo>(definitions))
			{
				ICustomActionInfo info = item.Value;
				Searching(SEARCHING_CUSTOM_ACTION, item.Key.Name);
				IActionCollection actions = null;
				try
				{
					actions = CreateCustomAction(info).Scan();
				}
				catch(Exception e)
				{
					DebugLogger.WriteException(e);
				}

				// Null or empty means nothing was found. Otherwise the definition holds the actions it
				// returned and, after them in the same sequence, the custom action, whose Clean the
				// clean engine calls once they are removed.
				if(actions != null && !actions.IsEmpty)
				{
					for(int i = 0; i < actions.Count; i++)
					{
						actions[i].ExecutionSequence = info.ExecutionSequence;
						Found(item.Key, actions[i]);
					}
					AddFound(item.Key, info);
				}
			}
		}

		/// <summary>
		/// Gets each action of a kind with its definition, in the definitions' order.
		/// </summary>
		private static IEnumerable<KeyValuePair<IDefinition, T>> ActionsOf<T>(IDefinitionCollection definitions) where T : class, IAction
		{
			for(int i = 0; i < definitions.Count; i++)
			{
				for(int j = 0; j < definitions[i].Actions.Count; j++)
				{
					T action = definitions[i].Actions[j] as T;
					if(action != null)
					{
						yield return new KeyValuePair<IDefinition, T>(definitions[i], action);
					}
				}
			}
		}

		private static IFileSystemAction NewFileSystemAction(IFileSystemAction action, string folder)
		{
			IFileSystemAction found = ObjectFactory.CreateFileSystemAction();
			found.ExecutionSequence = action.ExecutionSequence;
			found.Path = folder;
			found.DeleteAll = action.DeleteAll;
			return found;
		}

		/// <summary>
		/// Turns a definition's path into this machine's: a leading Windows folder variable becomes
		/// FSHelper's folder, other variables are expanded, '\' becomes the separator.
		/// </summary>
		internal static string ResolvePath(string path)
		{
			string[][] folders = new string[][] {
				new string[] { "%windir%", FSHelper.Windows }, new string[] { "%ProgramFiles%", FSHelper.ProgramFiles },
				new string[] { "%CommonProgramFiles%", FSHelper.CommonFiles }, new string[] { "%SystemDrive%", FSHelper.SystemDriveRoot.TrimEnd('\\', '/') },
				new string[] { "%TEMP%", FSHelper.Temp } };
			foreach(string[] folder in folders)
			{
				if(path.StartsWith(folder[0], StringComparison.OrdinalIgnoreCase))
				{
					path = folder[1].TrimEnd('\\', '/') + path.Substring(folder[0].Length);
					break;
				}
			}
			return FSHelper.FormatPath(path);
		}

		/// <summary>
		/// Waits while paused, ends the worker when stopped (or replaced by a new scan), and tells
		/// what is searched: a definition's item, or a folder of a full scan's walk.
		/// </summary>
		private void Searching(string activity, string item, bool walking = false)
		{
			_resumed.WaitOne();
			if(_stopping || Thread.CurrentThread != _workerThread)
			{
				throw new OperationCanceledException();
			}

			if(_log && walking)
			{
				Logger.WriteScanning(item);
			}
			else if(_log)
			{
				Logger.WriteSearching(item);
			}
			EventInvoker.Invoke(_runningHandler, this, new RunningEventArgs(activity, item));
		}

		/// <summary>
		/// Adds a found action to its definition, counts what it holds and raises the events.
		/// </summary>
		private void Found(IDefinition definition, IAction action)
		{
			AddFound(definition, action);
			if(_log)
			{
				Logger.WriteFound(Describe(action).Replace(Environment.NewLine, " "));
			}

			IRegistryAction registry = action as IRegistryAction;
			IFileSystemAction folder = action as IFileSystemAction;
			if(action is IProcessAction)
			{
				EventInvoker.Invoke(_processHandler, this, new ScanObjectIdentifiedEventArgs(++_processCount));
			}
			else if(registry != null)
			{
				for(int i = Math.Max(registry.Keys.Count, 1); i > 0; i--)
				{
					EventInvoker.Invoke(_registryHandler, this, new ScanObjectIdentifiedEventArgs(++_registryCount));
				}
			}
			else if(folder != null && folder.FileEntries.IsEmpty)
			{
				EventInvoker.Invoke(_directoryHandler, this, new ScanObjectIdentifiedEventArgs(++_directoryCount));
			}
			else if(folder != null)
			{
				for(int i = folder.FileEntries.Count; i > 0; i--)
				{
					EventInvoker.Invoke(_fileHandler, this, new ScanObjectIdentifiedEventArgs(++_fileCount));
				}
			}
		}

		private void AddFound(IDefinition definition, IAction action)
		{
			List<IAction> actions;
			if(!_found.TryGetValue(definition, out actions))
			{
				actions = new List<IAction>();
				_found.Add(definition, actions);
			}
			actions.Add(action);
		}

		#endregion

		#region Report

		/// <summary>
		/// Writes the scan's report, a text file named after the scan's start, into the report folder.
		/// </summary>
		private void WriteReport(IDefinitionCollection definitions, DateTime started)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("Scan Report");
			sb.AppendLine("Scan Type: " + _scanType);
			sb.AppendLine("Started: " + StringHelper.Convert(started));
			sb.AppendLine("Time Elapsed: " + (DateTime.Now - started));
			sb.AppendLine("Definition Version: " + DataHelper.GetDefinitionVersion() + " (" + StringHelper.Convert(DataHelper.GetDefinitionReleaseDate()) + ")");
			sb.AppendLine(String.Format(CultureInfo.InvariantCulture, "Processes: {0}, Registry: {1}, Directories: {2}, Files: {3}",
				_processCount, _registryCount, _directoryCount, _fileCount));
			sb.AppendLine("Spyware Found: " + StringHelper.Convert(definitions.Count));

			for(int i = 0; i < definitions.Count; i++)
			{
				sb.AppendLine();
				sb.AppendLine(StringHelper.Convert(i + 1) + ". " + definitions[i].Name + " (" + definitions[i].Category.Name + ")");
				for(int j = 0; j < definitions[i].Actions.Count; j++)
				{
					if(!(definitions[i].Actions[j] is ICustomActionInfo))
					{
						sb.AppendLine("   " + Describe(definitions[i].Actions[j]).Replace(Environment.NewLine, Environment.NewLine + "      "));
					}
				}
			}

			Directory.CreateDirectory(_reportFolder);
			File.WriteAllText(Path.Combine(_reportFolder, "Scan" + started.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture) + ".txt"), sb.ToString());
		}

		/// <summary>
		/// Describes a found action in one line, then a line for each of its values or files.
		/// </summary>
		private static string Describe(IAction action)
		{
			IProcessAction process = action as IProcessAction;
			IRegistryAction registry = action as IRegistryAction;
			IFileSystemAction folder = action as IFileSystemAction;
			StringBuilder sb = new StringBuilder();
			if(process != null)
			{
				sb.Append("Process: " + process.FileLocation);
			}
			else if(registry != null)
			{
				sb.Append("Registry: " + registry.Hive + "\\" + registry.Path);
				for(int i = 0; i < registry.Keys.Count; i++)
				{
					sb.Append(Environment.NewLine + registry.Keys[i].Key + ": " + registry.Keys[i].Value);
				}
			}
			else if(folder != null)
			{
				sb.Append("Directory: " + folder.Path);
				for(int i = 0; i < folder.FileEntries.Count; i++)
				{
					sb.Append(Environment.NewLine + "File: " + folder.FileEntries[i].Name);
				}
			}
			return sb.ToString();
		}

		#endregion

		#region Monitor

		/// <summary>
		/// Checks one item that the protection's watchers saw change, on the caller's thread. The
		/// definitions that name the item are searched for its kind as a scan searches them, a changed
		/// file counting as a file that a full scan's walk found. The check and what it finds go to
		/// the log's monitor lines when the user keeps a log.
		/// </summary>
		/// <param name="definitions">The definitions to check against.</param>
		/// <param name="change">The changed item.</param>
		/// <returns>The first definition found, holding what removes the item, or null.</returns>
		internal IDefinition Check(IDefinitionCollection definitions, ChangeArgs change)
		{
			bool log = AppSetting.Instance.UserPreference.GenerateLog;
			_workerThread = Thread.CurrentThread;
			_log = false;
			_found = new Dictionary<IDefinition, List<IAction>>();
			IDefinitionCollection named = ObjectFactory.CreateDefinitionCollection();
			for(int i = 0; i < definitions.Count; i++)
			{
				for(int j = 0; j < definitions[i].Actions.Count; j++)
				{
					if(Names(definitions[i].Actions[j], change))
					{
						named.Add(definitions[i]);
						break;
					}
				}
			}

			if(change.Type == ChangeType.Process)
			{
				if(log)
				{
					Logger.WriteCheckProcess(change.Path);
				}
				SearchProcesses(named);
			}
			else if(change.Type == ChangeType.Registry)
			{
				if(log)
				{
					Logger.WriteCheckRegistry(change.Hive.ToString(), change.Path);
				}
				SearchRegistry(named);
			}
			else
			{
				if(log)
				{
					Logger.WriteCheckFileSystem(change.Path);
				}
				Dictionary<string, List<string>> index = new Dictionary<string, List<string>>();
				index[StringHelper.ToLower(Path.GetFileName(change.Path))] = new List<string>(new string[] { change.Path });
				SearchFileSystem(named, index);
			}

			IDefinitionCollection found = Collect(named);
			if(found.IsEmpty)
			{
				return null;
			}
			if(log)
			{
				WriteFound(found[0]);
			}
			return found[0];
		}

		/// <summary>
		/// Tells whether a definition's action names the changed item: a process by its file, a
		/// registry value by its key and name, a whole key or folder by what lies in or under it, a
		/// file by its name.
		/// </summary>
		private static bool Names(IAction action, ChangeArgs change)
		{
			IProcessAction process = action as IProcessAction;
			IRegistryAction registry = action as IRegistryAction;
			IFileSystemAction folder = action as IFileSystemAction;
			if(process != null && change.Type == ChangeType.Process)
			{
				return StringHelper.IsEqual(ResolvePath(process.FileLocation), change.Path);
			}
			if(registry != null && change.Type == ChangeType.Registry && registry.Hive == change.Hive)
			{
				if(registry.Keys.IsEmpty)
				{
					return IsWithin(change.Path, registry.Path, '\\');
				}
				for(int i = 0; i < registry.Keys.Count; i++)
				{
					if(StringHelper.IsEqual(registry.Path, change.Path) && StringHelper.IsEqual(registry.Keys[i].Key, change.Key))
					{
						return true;
					}
				}
			}
			if(folder != null && change.Type == ChangeType.FileSystem)
			{
				if(folder.FileEntries.IsEmpty)
				{
					return IsWithin(change.Path, ResolvePath(folder.Path), Path.DirectorySeparatorChar);
				}
				for(int i = 0; i < folder.FileEntries.Count; i++)
				{
					if(StringHelper.IsEqual(folder.FileEntries[i].Name, Path.GetFileName(change.Path)))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Tells whether a path is the given folder or key, or lies under it.
		/// </summary>
		private static bool IsWithin(string path, string parent, char separator)
		{
			return StringHelper.IsEqual(path, parent) || StringHelper.ToLower(path).StartsWith(StringHelper.ToLower(parent) + separator, StringComparison.Ordinal);
		}

		/// <summary>
		/// Writes the monitor's lines for what a check found.
		/// </summary>
		private static void WriteFound(IDefinition definition)
		{
			for(int i = 0; i < definition.Actions.Count; i++)
			{
				IProcessAction process = definition.Actions[i] as IProcessAction;
				IRegistryAction registry = definition.Actions[i] as IRegistryAction;
				IFileSystemAction folder = definition.Actions[i] as IFileSystemAction;
				if(process != null)
				{
					Logger.WriteFoundProcess(process.FileLocation);
				}
				else if(registry != null && registry.Keys.IsEmpty)
				{
					Logger.WriteFoundRegistry(registry.Hive.ToString(), registry.Path);
				}
				else if(registry != null)
				{
					for(int j = 0; j < registry.Keys.Count; j++)
					{
						Logger.WriteFoundRegistry(registry.Hive.ToString(), registry.Path, registry.Keys[j].Key);
					}
				}
				else if(folder != null && folder.FileEntries.IsEmpty)
				{
					Logger.WriteFoundDirectory(folder.Path);
				}
				else if(folder != null)
				{
					for(int j = 0; j < folder.FileEntries.Count; j++)
					{
						Logger.WriteFoundFile(Path.Combine(folder.Path, folder.FileEntries[j].Name));
					}
				}
			}
		}

		#endregion

		private void EnsureNotDisposed()
		{
			if(_isDisposed)
			{
				throw new ObjectDisposedException("ScanEngine");
			}
		}
	}
}
