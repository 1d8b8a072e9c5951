using System;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Represents a log setting.
	/// </summary>
	internal sealed class LogSetting
	{
		/// <summary>
		/// Whether logging is enabled
		/// </summary>
		private bool _enabled;

		/// <summary>
		/// Log file.
		/// </summary>
		private string _file;


		/// <summary>
		/// Gets whether logging is enabled.
		/// </summary>
		public bool Enabled{ get{ return _enabled;} }		


		/// <summary>
		/// Gets the log file.
		/// </summary>
		public string File{ get{ return _file;} }


		/// <summary>
		/// Constructor.
		/// </summary>
		public LogSetting()
			: this(false, String.Empty)
		{
		}


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="enabled">Whether to enable logging.</param>
		/// <param name="file">Log file.</param>
		public LogSetting(bool enabled, string file)
		{
			// When logging is enabled through Setting.ReadSetting, the file is never empty. The
			// parameterless form gives logging off with an empty file name.
			_enabled = enabled;
			_file = file;
		}
	}
}
