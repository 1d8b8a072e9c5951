using System.Collections;
using LorroMex.SpyWatcher;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Watches the running programs and reports the file of each one that starts.
	/// </summary>
	internal sealed class ProcessWatcher : PollingWatcher
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="setting">The interval, in seconds, and whether to check at startup.</param>
		public ProcessWatcher(ProcessWatcherSetting setting) : base((int)(setting.Interval * 1000))
		{
			CheckAtStartup = setting.CheckAtStartup;
		}

		protected override IDictionary Read()
		{
			ProcessHelper.TakeSnapshot();
			Hashtable files = new Hashtable();
			foreach(string file in ProcessHelper.RunningFiles)
			{
				files[file] = null;
			}
			return files;
		}

		protected override ChangeArgs Describe(object item)
		{
			return new ChangeArgs(ChangeType.Process, (string)item);
		}
	}
}
