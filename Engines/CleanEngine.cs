using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Removes what a scan found and puts it back again. Each clean keeps what it removes in one
	/// quarantine file, an XML file in the Quarantine folder of the application folder: files as
	/// Base64, folders with all they hold, registry values with their name, kind and data. The
	/// custom actions write into the same file. Clean and restore run on a worker thread.
	/// The log (Logger) is written when the user's GenerateLog preference is on.
	/// </summary>
	public sealed class CleanEngine : ICleanEngine
	{
		private const string QUARANTINE_FOLDER = "Quarantine";

		private IDefinitionCollection _definitions;
		private EngineState _state = EngineState.Ready;
		private volatile bool _stopRequested;
		private bool _log;
		private readonly ManualResetEvent _resumed = new ManualResetEvent(true);

		/// <summary>Raised as the clean or restore goes on: what it does and where.</summary>
		public event RunningEventHandler Running;
		/// <summary>Raised when a definition has been cleaned, with its carried-out actions removed.</summary>
		public event ActionCompleteEventHandler ActionCompleted;
		/// <summary>Raised when the clean ends, with the definitions that only a restart can finish.</summary>
		public event CompleteEventHandler CleanCompleted;
		/// <summary>Raised when a quarantine file has been restored.</summary>
		public event RestoreCompleteEventHandler RestoreCompleted;

		/// <summary>
		/// Initializes a new instance of the <see cref="CleanEngine"/> class.
		/// </summary>
		public CleanEngine()
		{
		}

		/// <summary>Gets the engine's state.</summary>
		public EngineState State
		{
			get { return _state; }
		}

		/// <summary>Sets the definitions the next clean removes.</summary>
		public void Init(IDefinitionCollection definitions)
		{
			EnsureNotBusy();
			_definitions = definitions;
		}

		/// <summary>Starts cleaning the definitions given to <see cref="Init"/>.</summary>
		public void Start()
		{
			if (_definitions == null)
			{
				throw new InvalidOperationException("Init must be called before Start.");
			}
			Run(Clean);
		}

		/// <summary>Suspends the clean or restore before its next item.</summary>
		public void Pause()
		{
			if (_state != EngineState.Running)
			{
				throw new InvalidOperationException("Pause is only supported while the clean engine runs.");
			}
			_resumed.Reset();
			_state = EngineState.Paused;
		}

		/// <summary>Resumes the paused clean or restore.</summary>
		public void Resume()
		{
			if (_state != EngineState.Paused)
			{
				throw new InvalidOperationException("Resume is only supported while the clean engine is paused.");
			}
			_state = EngineState.Running;
			_resumed.Set();
		}

		/// <summary>Stops the clean or restore after the item at hand; a stopped job raises no completion.</summary>
		public void Stop()
		{
			if (_state == EngineState.Running || _state == EngineState.Paused)
			{
				_stopRequested = true;
				_state = EngineState.Aborted;
				_resumed.Set();
			}
		}

		/// <summary>Stops the engine.</summary>
		public void Dispose()
		{
			Stop();
		}

		/// <summary>Gets the quarantine files, oldest first.</summary>
		public FileInfo[] GetQuarantineFiles()
		{
			FileInfo[] files = new DirectoryInfo(QuarantinePath).GetFiles("*.xml");
			Array.Sort(files, delegate(FileInfo x, FileInfo y) { return String.CompareOrdinal(x.Name, y.Name); });
			return files;
		}

		/// <summary>Puts back what a quarantine file (its name, or full path) holds, then deletes it.</summary>
		public void RestoreQuarantineFile(string file)
		{
			Run(delegate { Restore(file); });
		}

		/// <summary>Deletes one quarantine file (its name, or full path).</summary>
		public void DeleteQuarantineFile(string file)
		{
			File.Delete(Path.Combine(QuarantinePath, file));
		}

		/// <summary>Deletes every quarantine file.</summary>
		public void DeleteAllQuarantineFile()
		{
			foreach (FileInfo file in GetQuarantineFiles())
			{
				file.Delete();
			}
		}

		/// <summary>Restarts the machine, to finish a clean that needs it.</summary>
		public void RestartMachine()
		{
			ShutDownHelper.ExitWindows(ShutDownHelper.ShutDownOptions.Reboot, false);
		}

		/// <summary>Gets the quarantine folder; it is made when missing.</summary>
		private static string QuarantinePath
		{
			get { return Directory.CreateDirectory(Path.Combine(AppSetting.ApplicationPath, QUARANTINE_FOLDER)).FullName; }
		}

		private void EnsureNotBusy()
		{
			if (_state == EngineState.Running || _state == EngineState.Paused)
			{
				throw new InvalidOperationException("The clean engine is busy.");
			}
		}

		/// <summary>Runs the job on a background worker thread.</summary>
		private void Run(ThreadStart job)
		{
			EnsureNotBusy();
			_stopRequested = false;
			_resumed.Set();
			_state = EngineState.Running;
			Thread worker = new Thread(job);
			worker.IsBackground = true;
			worker.Start();
		}

		/// <summary>Raises an event; a handler's exception is logged, so that it cannot end the worker thread.</summary>
		private void Raise(Delegate handler, EventArgs e)
		{
			try
			{
				EventInvoker.Invoke(handler, this, e);
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
		}

		/// <summary>Waits while paused; false when the job is to stop.</summary>
		private bool GoOn()
		{
			_resumed.WaitOne();
			return !_stopRequested;
		}

		#region Clean

		private void Clean()
		{
			Stopwatch watch = Stopwatch.StartNew();
			IDefinitionCollection failed = ObjectFactory.CreateDefinitionCollection();
			IDefinitionCollection restartNeeded = ObjectFactory.CreateDefinitionCollection();
			int cleaned = 0;
			_log = AppSetting.Instance.UserPreference.GenerateLog;
			if (_log)
			{
				Logger.StartClean();
			}
			try
			{
				string file = Path.Combine(QuarantinePath, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff", CultureInfo.InvariantCulture) + ".xml");
				using (XmlTextWriter media = new XmlTextWriter(file, new UTF8Encoding(false)))
				{
					media.Formatting = Formatting.Indented;
					media.WriteStartDocument();
					media.WriteStartElement("quarantine");
					for (int i = 0; i < _definitions.Count && GoOn(); i++)
					{
						IDefinition definition = _definitions[i];
						media.WriteStartElement("definition");
						media.WriteAttributeString("name", definition.Name);
						bool restart = CleanDefinition(definition, media);
						media.WriteEndElement();
						if (definition.Actions.IsEmpty)
						{
							cleaned++;
						}
						else
						{
							failed.Add(definition);
							if (restart)
							{
								restartNeeded.Add(definition);
							}
						}
						Raise(ActionCompleted, new ActionCompleteEventArgs(definition));
					}
					media.WriteEndDocument();
				}
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
			if (_log)
			{
				Logger.DoneClean(cleaned, failed, watch.Elapsed);
			}
			if (!_stopRequested)
			{
				_state = EngineState.Completed;
				Raise(CleanCompleted, new CompleteEventArgs(restartNeeded));
			}
		}

		/// <summary>
		/// Carries out the definition's actions in their execution sequence and removes those done from
		/// it; true when a failed one left files behind that are in use, which a restart frees.
		/// </summary>
		private bool CleanDefinition(IDefinition definition, XmlTextWriter media)
		{
			if (_log)
			{
				Logger.WriteSectionStart(definition.Name);
			}
			List<IAction> actions = new List<IAction>();
			for (int i = 0; i < definition.Actions.Count; i++)
			{
				actions.Add(definition.Actions[i]);
			}
			bool restart = false;
			foreach (IAction action in actions.OrderBy(a => a.ExecutionSequence))
			{
				if (!GoOn())
				{
					break;
				}
				string item = Describe(action);
				Raise(Running, new RunningEventArgs("Cleaning", item));
				bool done = false;
				try
				{
					done = CleanAction(action, media);
				}
				catch (Exception ex)
				{
					DebugLogger.WriteException(ex);
				}
				if (done)
				{
					definition.Actions.Remove(action);
					if (_log)
					{
						Logger.WriteSuccess(item);
					}
				}
				else
				{
					if (_log)
					{
						Logger.WriteFail(item);
					}
					restart |= IsLeftBehind(action as IFileSystemAction);
				}
			}
			return restart;
		}

		private static string Describe(IAction action)
		{
			IProcessAction process = action as IProcessAction;
			IRegistryAction registry = action as IRegistryAction;
			IFileSystemAction fileSystem = action as IFileSystemAction;
			ICustomActionInfo custom = action as ICustomActionInfo;
			if (process != null)
			{
				return process.FileLocation;
			}
			if (registry != null)
			{
				return registry.Hive + "\\" + registry.Path;
			}
			if (fileSystem != null)
			{
				return fileSystem.Path;
			}
			return custom != null ? custom.TypeName : action.ToString();
		}

		/// <summary>Carries out one action; true when it is done.</summary>
		private static bool CleanAction(IAction action, XmlTextWriter media)
		{
			IProcessAction process = action as IProcessAction;
			IRegistryAction registry = action as IRegistryAction;
			IFileSystemAction fileSystem = action as IFileSystemAction;
			ICustomActionInfo custom = action as ICustomActionInfo;
			if (process != null)
			{
				// A known process is left alone.
				return process.IsKnown || ProcessHelper.EndProcess(process.FileLocation);
			}
			if (registry != null)
			{
				return CleanRegistry(registry, media);
			}
			if (fileSystem != null)
			{
				return CleanFileSystem(fileSystem, media);
			}
			return custom != null && CleanCustom(custom, media);
		}

		/// <summary>
		/// Writes an item into the quarantine once all of it has been read, so that the quarantine never
		/// holds half an item; the caller deletes the item afterwards.
		/// </summary>
		private static void Keep(XmlTextWriter media, Action<XmlWriter> write)
		{
			StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
			using (XmlTextWriter writer = new XmlTextWriter(text))
			{
				write(writer);
			}
			media.WriteRaw(text.ToString());
			media.Flush();
		}

		/// <summary>Deletes the listed values of the key, or the whole key when none is listed or DeleteAll says so.</summary>
		private static bool CleanRegistry(IRegistryAction action, XmlTextWriter media)
		{
			using (RegistryKey root = RegistryKey.OpenBaseKey(action.Hive, RegistryView.Default))
			{
				using (RegistryKey key = root.OpenSubKey(action.Path, true))
				{
					if (key == null)
					{
						return false;
					}
					if (!action.DeleteAll && !action.Keys.IsEmpty)
					{
						return DeleteValues(action, key, media);
					}
					Keep(media, delegate(XmlWriter writer) { WriteRegistry(writer, action, key, null); });
				}
				root.DeleteSubKeyTree(action.Path);
				return true;
			}
		}

		/// <summary>Deletes the listed values; a missing one fails, and the others still go.</summary>
		private static bool DeleteValues(IRegistryAction action, RegistryKey key, XmlTextWriter media)
		{
			bool done = true;
			for (int i = 0; i < action.Keys.Count; i++)
			{
				// Value names ignore case on Windows.
				string wanted = action.Keys[i].Key;
				string name = Array.Find(key.GetValueNames(), delegate(string n) { return StringHelper.IsEqual(n, wanted); });
				if (name == null)
				{
					done = false;
					continue;
				}
				Keep(media, delegate(XmlWriter writer) { WriteRegistry(writer, action, key, name); });
				key.DeleteValue(name);
			}
			return done;
		}

		/// <summary>Writes a registry element for the key: the one value named, or (name null) all the key holds.</summary>
		private static void WriteRegistry(XmlWriter writer, IRegistryAction action, RegistryKey key, string name)
		{
			writer.WriteStartElement("registry");
			writer.WriteAttributeString("hive", action.Hive.ToString());
			writer.WriteAttributeString("path", action.Path);
			if (name != null)
			{
				WriteValue(writer, key, name);
			}
			else
			{
				WriteKey(writer, key);
			}
			writer.WriteEndElement();
		}

		/// <summary>Writes the key's values and, as key elements, its subkeys.</summary>
		private static void WriteKey(XmlWriter writer, RegistryKey key)
		{
			foreach (string name in key.GetValueNames())
			{
				WriteValue(writer, key, name);
			}
			foreach (string name in key.GetSubKeyNames())
			{
				using (RegistryKey subKey = key.OpenSubKey(name))
				{
					writer.WriteStartElement("key");
					writer.WriteAttributeString("name", name);
					WriteKey(writer, subKey);
					writer.WriteEndElement();
				}
			}
		}

		/// <summary>Writes a value element: strings as text, a multi-string as string elements, bytes as Base64.</summary>
		private static void WriteValue(XmlWriter writer, RegistryKey key, string name)
		{
			object data = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
			writer.WriteStartElement("value");
			writer.WriteAttributeString("name", name);
			writer.WriteAttributeString("kind", key.GetValueKind(name).ToString());
			if (data is string[])
			{
				foreach (string text in (string[]) data)
				{
					writer.WriteElementString("string", text);
				}
			}
			else if (data is byte[])
			{
				writer.WriteString(Convert.ToBase64String((byte[]) data));
			}
			else
			{
				writer.WriteString(Convert.ToString(data, CultureInfo.InvariantCulture));
			}
			writer.WriteEndElement();
		}

		/// <summary>True when a file action takes the whole folder.</summary>
		private static bool IsWhole(IFileSystemAction action)
		{
			return action.DeleteAll || action.FileEntries.IsEmpty;
		}

		/// <summary>
		/// Deletes the listed files of the folder, or the whole folder when none is listed or DeleteAll says
		/// so, COM-unregistering the files that say so first.
		/// </summary>
		private static bool CleanFileSystem(IFileSystemAction action, XmlTextWriter media)
		{
			for (int i = 0; i < action.FileEntries.Count; i++)
			{
				if (action.FileEntries[i].ComUnregister)
				{
					COMHelper.Unregister(Path.Combine(action.Path, action.FileEntries[i].Name));
				}
			}
			if (!IsWhole(action))
			{
				return DeleteFiles(action, media);
			}
			if (!Directory.Exists(action.Path))
			{
				return false;
			}
			Keep(media, delegate(XmlWriter writer) { WriteFolder(writer, action.Path, null); });
			Directory.Delete(action.Path, true);
			return true;
		}

		/// <summary>Deletes the listed files; one that is gone or in use fails, and the others still go.</summary>
		private static bool DeleteFiles(IFileSystemAction action, XmlTextWriter media)
		{
			bool done = true;
			for (int i = 0; i < action.FileEntries.Count; i++)
			{
				string name = action.FileEntries[i].Name;
				string file = Path.Combine(action.Path, name);
				try
				{
					if (!File.Exists(file))
					{
						done = false;
						continue;
					}
					Keep(media, delegate(XmlWriter writer) { WriteFolder(writer, action.Path, name); });
					File.Delete(file);
				}
				catch (Exception ex)
				{
					DebugLogger.WriteException(ex);
					done = false;
				}
			}
			return done;
		}

		/// <summary>True when a failed file action left its folder or one of its files behind.</summary>
		private static bool IsLeftBehind(IFileSystemAction action)
		{
			if (action == null)
			{
				return false;
			}
			if (IsWhole(action))
			{
				return Directory.Exists(action.Path);
			}
			for (int i = 0; i < action.FileEntries.Count; i++)
			{
				if (File.Exists(Path.Combine(action.Path, action.FileEntries[i].Name)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Writes a folder element for the folder: the one file named, or (name null) all the folder holds.</summary>
		private static void WriteFolder(XmlWriter writer, string path, string fileName)
		{
			writer.WriteStartElement("folder");
			writer.WriteAttributeString("path", path);
			if (fileName != null)
			{
				WriteFile(writer, Path.Combine(path, fileName), fileName);
			}
			else
			{
				WriteFolderContents(writer, path);
			}
			writer.WriteEndElement();
		}

		/// <summary>Writes the folder's files and, as folder elements with a name, its subfolders.</summary>
		private static void WriteFolderContents(XmlWriter writer, string path)
		{
			foreach (string file in Directory.GetFiles(path))
			{
				WriteFile(writer, file, Path.GetFileName(file));
			}
			foreach (string folder in Directory.GetDirectories(path))
			{
				writer.WriteStartElement("folder");
				writer.WriteAttributeString("name", Path.GetFileName(folder));
				WriteFolderContents(writer, folder);
				writer.WriteEndElement();
			}
		}

		private static void WriteFile(XmlWriter writer, string file, string name)
		{
			writer.WriteStartElement("file");
			writer.WriteAttributeString("name", name);
			writer.WriteString(Convert.ToBase64String(File.ReadAllBytes(file)));
			writer.WriteEndElement();
		}

		/// <summary>Runs a custom action's Clean, which writes what it removes into the media.</summary>
		private static bool CleanCustom(ICustomActionInfo info, XmlTextWriter media)
		{
			ICustomAction custom = ScanEngine.CreateCustomAction(info);
			media.WriteStartElement("custom");
			media.WriteAttributeString("type", info.TypeName);
			try
			{
				return custom.Clean(media);
			}
			finally
			{
				media.WriteEndElement();
			}
		}

		#endregion

		#region Restore

		/// <summary>
		/// Puts back every registry and folder element of the quarantine file that carries a hive or a
		/// path, the custom actions' own included; the file is deleted once all of it is back.
		/// </summary>
		private void Restore(string file)
		{
			try
			{
				string path = Path.Combine(QuarantinePath, file);
				XmlDocument media = new XmlDocument();
				media.PreserveWhitespace = true;
				media.Load(path);
				bool restored = true;
				foreach (XmlElement item in media.SelectNodes("//registry[@hive] | //folder[@path]"))
				{
					if (!GoOn())
					{
						return;
					}
					string where = item.GetAttribute("path");
					Raise(Running, new RunningEventArgs("Restoring", where));
					try
					{
						if (item.Name == "registry")
						{
							RegistryHive hive = (RegistryHive) Enum.Parse(typeof(RegistryHive), item.GetAttribute("hive"));
							using (RegistryKey root = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
							{
								RestoreKey(root, where, item);
							}
						}
						else
						{
							RestoreFolder(where, item);
						}
					}
					catch (Exception ex)
					{
						DebugLogger.WriteException(ex);
						restored = false;
					}
				}
				if (restored)
				{
					File.Delete(path);
				}
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}
			if (!_stopRequested)
			{
				_state = EngineState.Completed;
				Raise(RestoreCompleted, new RestoreCompleteEventArgs(file));
			}
		}

		private static void RestoreKey(RegistryKey parent, string name, XmlElement element)
		{
			using (RegistryKey key = parent.CreateSubKey(name))
			{
				foreach (XmlElement value in element.SelectNodes("value"))
				{
					RegistryValueKind kind = (RegistryValueKind) Enum.Parse(typeof(RegistryValueKind), value.GetAttribute("kind"));
					key.SetValue(value.GetAttribute("name"), ReadData(value, kind), kind);
				}
				foreach (XmlElement subKey in element.SelectNodes("key"))
				{
					RestoreKey(key, subKey.GetAttribute("name"), subKey);
				}
			}
		}

		private static object ReadData(XmlElement value, RegistryValueKind kind)
		{
			switch (kind)
			{
				case RegistryValueKind.String:
				case RegistryValueKind.ExpandString:
					return value.InnerText;
				case RegistryValueKind.DWord:
					return Int32.Parse(value.InnerText, CultureInfo.InvariantCulture);
				case RegistryValueKind.QWord:
					return Int64.Parse(value.InnerText, CultureInfo.InvariantCulture);
				case RegistryValueKind.MultiString:
					List<string> strings = new List<string>();
					foreach (XmlElement text in value.SelectNodes("string"))
					{
						strings.Add(text.InnerText);
					}
					return strings.ToArray();
				default:
					return Convert.FromBase64String(value.InnerText);
			}
		}

		private static void RestoreFolder(string path, XmlElement element)
		{
			Directory.CreateDirectory(path);
			foreach (XmlElement file in element.SelectNodes("file"))
			{
				File.WriteAllBytes(Path.Combine(path, file.GetAttribute("name")), Convert.FromBase64String(file.InnerText));
			}
			foreach (XmlElement folder in element.SelectNodes("folder"))
			{
				RestoreFolder(Path.Combine(path, folder.GetAttribute("name")), folder);
			}
		}

		#endregion
	}
}
