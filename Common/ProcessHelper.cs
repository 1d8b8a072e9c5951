using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// Tells whether a file is running, from a snapshot of the running processes.
	/// </summary>
	public sealed class ProcessHelper
	{
		private static HashSet<string> _snapshot;

		private ProcessHelper()
		{
		}

		/// <summary>
		/// Records the files of the running processes. Under Mono a managed program runs as the mono binary,
		/// so the full paths on its command line count as well.
		/// </summary>
		public static void TakeSnapshot()
		{
			HashSet<string> files = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (Process process in Process.GetProcesses())
			{
				try
				{
					files.Add(process.MainModule.FileName);
					string cmdline = "/proc/" + process.Id + "/cmdline";
					if (File.Exists(cmdline))
					{
						foreach (string argument in File.ReadAllText(cmdline).Split('\0'))
						{
							if (argument.Length > 0 && Path.IsPathRooted(argument))
							{
								files.Add(argument);
							}
						}
					}
				}
				catch (Exception)
				{
					// A process that ended or is not ours to read is left out.
				}
				finally
				{
					process.Dispose();
				}
			}
			_snapshot = files;
		}

		/// <summary>True if the file (full path, any case) was running at the last snapshot; takes one if none was taken.</summary>
		public static bool IsRunning(string path)
		{
			return !StringHelper.IsBlank(path) && RunningFiles.Contains(path);
		}

		/// <summary>The files (full paths) running at the last snapshot; takes one if none was taken.</summary>
		public static ICollection<string> RunningFiles
		{
			get
			{
				if (_snapshot == null)
				{
					TakeSnapshot();
				}
				return _snapshot;
			}
		}
	}
}
