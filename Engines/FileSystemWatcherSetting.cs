namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Represents a WatcherSetting
	/// </summary>
	internal sealed class FileSystemWatcherSetting
	{
		/// <summary>
		/// Folder to watch.
		/// </summary>
		private string _path;

		/// <summary>
		/// Whether to check sub-folder changes.
		/// </summary>
		private bool _includeChild;

		/// <summary>
		/// Whether to check at startup.
		/// </summary>
		private bool _checkAtStartup;


		/// <summary>
		/// Gets the file to watch.
		/// </summary>
		public string Path{ get{ return _path;} }


		/// <summary>
		/// Gets whether to check the sub-folder.
		/// </summary>
		public bool IncludeChild{ get{ return _includeChild;} }


		/// <summary>
		/// Gets whether to check at startup.
		/// </summary>
		public bool CheckAtStartup{ get{ return _checkAtStartup;} }


		/// <summary>
		/// Constructor.
		/// </summary>
		public FileSystemWatcherSetting(string path, bool includeChild, bool checkAtStartup)
		{
			// Stored unchecked. From the configuration, the path is non-empty, includeChild
			// defaults to false and checkAtStartup defaults to true when their attributes are
			// missing or invalid.
			_path = path;
			_includeChild = includeChild;
			_checkAtStartup = checkAtStartup;
		}
	}
}
