using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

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
		/// so the full paths on its command line count as well. On Linux the file is read from /proc/<pid>/exe,
		/// as Mono's MainModule lists every module of the process and takes seconds for a whole snapshot.
		/// </summary>
		public static void TakeSnapshot()
		{
			HashSet<string> files = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			foreach (Process process in Process.GetProcesses())
			{
				try
				{
					string file = Environment.OSVersion.Platform == PlatformID.Unix ? ReadLink("/proc/" + process.Id + "/exe") : process.MainModule.FileName;
					if (file != null)
					{
						files.Add(file);
					}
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
			if (_snapshot == null)
			{
				TakeSnapshot();
			}
			return !StringHelper.IsBlank(path) && _snapshot.Contains(path);
		}

		/// <summary>Gets the target of a symbolic link, or null when it cannot be read.</summary>
		private static string ReadLink(string path)
		{
			byte[] buffer = new byte[4096];
			int length = readlink(path, buffer, buffer.Length);
			return length > 0 ? Encoding.UTF8.GetString(buffer, 0, length) : null;
		}

		[DllImport("libc", SetLastError = true)]
		private static extern int readlink(string path, byte[] buffer, int size);
	}
}
