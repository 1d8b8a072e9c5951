using System.IO;
using System.Resources;
using System.Management;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Represents a RegistryWatcher setting.
	/// </summary>
	internal sealed class RegistryWatcherSetting
	{
		/// <summary>
		/// Path of the registry.
		/// </summary>
		private string _path;

		/// <summary>
		/// Whether to include the child tree.
		/// </summary>
		private bool _includeChild;

		/// <summary>
		/// Whether to check at startup.
		/// </summary>
		private bool _checkAtStartup;

		/// <summary>
		/// NotifyFilter.
		/// </summary>
		private RegistryWatcher.NotifyFilter _filter;

		/// <summary>
		/// The Hive.
		/// </summary>
		private RegistryHive _hive;


		/// <summary>
		/// Gets the registry hive.
		/// </summary>
		public RegistryHive Hive{ get{ return _hive;} }


		/// <summary>
		/// Gets the path.
		/// </summary>
		public string Path{ get{ return _path;} }


		/// <summary>
		/// Gets the filter.
		/// </summary>
		public RegistryWatcher.NotifyFilter Filter{ get{ return _filter;} }


		/// <summary>
		/// Gets whether to include the child tree.
		/// </summary>
		public bool IncludeChild{ get{ return _includeChild;} }


		/// <summary>
		/// Gets whether to check at startup.
		/// </summary>
		public bool CheckAtStartup{ get{ return _checkAtStartup;} }


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="hive">The registry hive.</param>
		/// <param name="path">Path of the registry.</param>
		/// <param name="filter">The filter for the registry.</param>
		/// <param name="includeChild">Whether to include the child tree.</param>
		/// <param name="checkAtStartup">Whether to check at startup.</param>
		public RegistryWatcherSetting(RegistryHive hive, string path, RegistryWatcher.NotifyFilter filter, bool includeChild, bool checkAtStartup)
		{
			// Values are stored unchecked. When built by Setting.ReadSetting, the path is
			// non-empty and the hive defaults to CurrentUser for a missing or unknown name. The
			// filter is never None because it falls back to Key. IncludeChild defaults to false
			// and checkAtStartup to true when their attributes are missing or not a boolean.
			_hive = hive;
			_path = path;
			_filter = filter;
			_includeChild = includeChild;
			_checkAtStartup = checkAtStartup;
		}
	}
}
