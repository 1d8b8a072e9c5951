using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// Tells whether a file is running, from a snapshot of the running processes, and ends the processes of a file.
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
					files.UnionWith(FilesOf(process));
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

		/// <summary>
		/// Ends the processes running the file (full path, any case); true when none of them is left running.
		/// </summary>
		public static bool EndProcess(string path)
		{
			bool ended = true;
			foreach (Process process in Process.GetProcesses())
			{
				using (process)
				{
					bool runs = false;
					try
					{
						runs = FilesOf(process).Exists(delegate(string file) { return StringHelper.IsEqual(file, path); });
					}
					catch (Exception)
					{
						// A process that ended or is not ours to read is left out.
					}
					if (runs)
					{
						try
						{
							process.Kill();
							ended &= WaitForExit(process, 5000);
						}
						catch (InvalidOperationException)
						{
							// It ended meanwhile.
						}
						catch (Exception)
						{
							ended = false;
						}
					}
				}
			}
			return ended;
		}

		/// <summary>
		/// Waits for a process to end. Mono's WaitForExit answers false at once for a process it did not start, so on
		/// Unix the process counts as ended once /proc no longer lists it or lists it as a zombie.
		/// </summary>
		private static bool WaitForExit(Process process, int milliseconds)
		{
			if (Environment.OSVersion.Platform != PlatformID.Unix)
			{
				return process.WaitForExit(milliseconds);
			}
			string stat = "/proc/" + process.Id + "/stat";
			for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < milliseconds; Thread.Sleep(50))
			{
				try
				{
					string text = File.ReadAllText(stat);
					if (text[text.LastIndexOf(')') + 2] == 'Z')
					{
						return true;
					}
				}
				catch (IOException)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>The file a process runs and, under Mono, the full paths on its command line.</summary>
		private static List<string> FilesOf(Process process)
		{
			List<string> files = new List<string>();
			// Mono's MainModule is slow across all processes; on Unix the process's file is the link /proc/<pid>/exe.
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
			return files;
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
