using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace LorroMex.PelveLix.Client.XpControls
{
	/// <summary>
	/// Gives memory that the program no longer uses back to the system, called after a form
	/// closes or a long job ends.
	/// </summary>
	public sealed class MemoryOptimizer
	{
		private sealed class SafeNativeMethods
		{
			[DllImport("kernel32.dll")]
			public static extern bool SetProcessWorkingSetSize(IntPtr hProcess, IntPtr dwMinimumWorkingSetSize, IntPtr dwMaximumWorkingSetSize);
			[DllImport("libc")]
			public static extern int malloc_trim(UIntPtr pad);

			private SafeNativeMethods() {}
		}

		private MemoryOptimizer() {}

		/// <summary>
		/// Collects the garbage, runs the pending finalizers, then trims the process: on Windows its
		/// working set, elsewhere the free memory the C heap holds.
		/// </summary>
		public static void Flash()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			try
			{
				if (Environment.OSVersion.Platform == PlatformID.Win32NT)
				{
					using (Process process = Process.GetCurrentProcess())
					{
						SafeNativeMethods.SetProcessWorkingSetSize(process.Handle, (IntPtr)(-1), (IntPtr)(-1));
					}
				}
				else
				{
					SafeNativeMethods.malloc_trim(UIntPtr.Zero);
				}
			}
			catch (DllNotFoundException)
			{
				// Trimming only helps; where the call is missing the collection above is all.
			}
			catch (EntryPointNotFoundException)
			{
				// Trimming only helps; where the call is missing the collection above is all.
			}
		}
	}
}
