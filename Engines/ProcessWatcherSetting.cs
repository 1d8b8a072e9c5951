using System.Resources;
using System.Management;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Represents a ProcessWatcher setting.
	/// </summary>
	internal sealed class ProcessWatcherSetting
	{
		/// <summary>
		/// Whether to check at startup.
		/// </summary>
		private bool _checkAtStartup;

		/// <summary>
		/// Interval
		/// </summary>
		private double _interval;


		/// <summary>
		/// Gets whether to check at startup.
		/// </summary>
		public bool CheckAtStartup{ get{ return _checkAtStartup;} }


		/// <summary>
		/// Gets the interval.
		/// </summary>
		public double Interval{ get{ return _interval;} }


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="checkAtStartup">Whether to check at startup.</param>
		/// <param name="interval">The interval to watch.</param>
		public ProcessWatcherSetting(bool checkAtStartup, double interval)
		{
			// Values are stored as given. Setting.ReadSetting throws before constructing this when
			// the interval is missing, unparsable or zero, so an interval of 0 never comes from
			// the configuration file.
			_checkAtStartup = checkAtStartup;
			_interval = interval;
		}
	}
}
