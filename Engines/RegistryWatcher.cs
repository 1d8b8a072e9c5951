using System;
using System.Collections;
using System.Globalization;
using Microsoft.Win32;
using LorroMex.SpyWatcher;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Watches a registry key for changes.
	/// </summary>
	internal sealed class RegistryWatcher : PollingWatcher
	{
		/// <summary>
		/// Milliseconds between two reads of the key: the file registry here sends no notice of a change.
		/// </summary>
		private const int POLL_INTERVAL = 500;

		private readonly RegistryHive _hive;
		private readonly string _path;
		private readonly NotifyFilter _filter;
		private readonly bool _includeChild;

		/// <summary>
		/// The kinds of change to report, as Windows' REG_NOTIFY_CHANGE_* flags.
		/// </summary>
		[Flags]
		public enum NotifyFilter
		{
			/// <summary>No change.</summary>
			None = 0,
			/// <summary>A subkey is added or deleted.</summary>
			Key = 1,
			/// <summary>The key's attributes change.</summary>
			Attribute = 2,
			/// <summary>A value is added, deleted or changed.</summary>
			Value = 4,
			/// <summary>The key's security descriptor changes.</summary>
			Security = 8
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="setting">The key, what to report of it and when to check.</param>
		public RegistryWatcher(RegistryWatcherSetting setting) : base(POLL_INTERVAL)
		{
			_hive = setting.Hive;
			_path = setting.Path;
			_filter = setting.Filter;
			_includeChild = setting.IncludeChild;
			CheckAtStartup = setting.CheckAtStartup;
		}

		/// <summary>
		/// Reads the subkeys (Key) and values (Value) of the key, and of its subtree when the child
		/// tree is included. The file registry keeps no attributes or security to compare.
		/// </summary>
		protected override IDictionary Read()
		{
			Hashtable items = new Hashtable();
			using(RegistryKey hive = RegistryKey.OpenBaseKey(_hive, RegistryView.Default))
			using(RegistryKey key = hive.OpenSubKey(_path))
			{
				if(key != null)
				{
					Read(key, _path, items);
				}
			}
			return items;
		}

		/// <summary>
		/// An item's identity is its key path, with a line break and the value's name for a value.
		/// </summary>
		protected override ChangeArgs Describe(object item)
		{
			string[] parts = ((string)item).Split('\n');
			return new ChangeArgs(_hive, parts[0], parts.Length > 1 ? parts[1] : null);
		}

		private void Read(RegistryKey key, string path, IDictionary items)
		{
			if((_filter & NotifyFilter.Value) != 0)
			{
				foreach(string name in key.GetValueNames())
				{
					object data = key.GetValue(name);
					byte[] bytes = data as byte[];
					items[path + "\n" + name] = (bytes != null) ? BitConverter.ToString(bytes) : Convert.ToString(data, CultureInfo.InvariantCulture);
				}
			}

			foreach(string name in key.GetSubKeyNames())
			{
				string child = path + "\\" + name;
				if((_filter & NotifyFilter.Key) != 0)
				{
					items[child] = null;
				}
				if(_includeChild)
				{
					using(RegistryKey subKey = key.OpenSubKey(name))
					{
						if(subKey != null)
						{
							Read(subKey, child, items);
						}
					}
				}
			}
		}
	}
}
