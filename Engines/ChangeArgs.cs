using System;
using Microsoft.Win32;

namespace LorroMex.SpyWatcher
{
	/// <summary>
	/// What a watcher watches.
	/// </summary>
	internal enum ChangeType
	{
		/// <summary>A registry key or value.</summary>
		Registry,
		/// <summary>A file or folder.</summary>
		FileSystem,
		/// <summary>A running program.</summary>
		Process
	}

	/// <summary>
	/// Describes a change that a watcher saw: the item as it now is, to be checked.
	/// </summary>
	internal sealed class ChangeArgs : EventArgs
	{
		private readonly ChangeType _type;
		private readonly RegistryHive _hive;
		private readonly string _path;
		private readonly string _key;

		/// <summary>
		/// A file or folder that was made or changed, or the file of a program that started.
		/// </summary>
		public ChangeArgs(ChangeType type, string path) : this(type, RegistryHive.CurrentUser, path, null)
		{
		}

		/// <summary>
		/// A registry key that was added or whose value was set.
		/// </summary>
		/// <param name="hive">The hive.</param>
		/// <param name="path">The key's path under the hive.</param>
		/// <param name="key">The value's name, or null for the key itself.</param>
		public ChangeArgs(RegistryHive hive, string path, string key) : this(ChangeType.Registry, hive, path, key)
		{
		}

		private ChangeArgs(ChangeType type, RegistryHive hive, string path, string key)
		{
			_type = type;
			_hive = hive;
			_path = path;
			_key = key;
		}

		/// <summary>Gets what changed: a registry item, a file or folder, or a process.</summary>
		public ChangeType Type{ get{ return _type;} }

		/// <summary>Gets the hive of a registry change.</summary>
		public RegistryHive Hive{ get{ return _hive;} }

		/// <summary>Gets the key path, the file or folder, or the program's file.</summary>
		public string Path{ get{ return _path;} }

		/// <summary>Gets the value name of a registry change, or null.</summary>
		public string Key{ get{ return _key;} }
	}
}

// The other namespaces that ChangeTracking.cs imports; nothing in them is used yet.
namespace LorroMex.Data
{
}

namespace LorroMex.Logger
{
}

namespace LorroMex.PelveLix.Executables
{
}
