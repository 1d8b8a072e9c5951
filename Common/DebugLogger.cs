using System;
using System.Diagnostics;
using System.IO;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// Writes diagnostics to the trace listeners; activation and online update errors also go to their
	/// log files in the application folder, which the messages the user sees name.
	/// </summary>
	public sealed class DebugLogger
	{
		private DebugLogger()
		{
		}

		/// <summary>Writes an exception.</summary>
		public static void WriteException(Exception e)
		{
			Trace.WriteLine(e, "Exception");
		}

		/// <summary>Writes a trace message.</summary>
		public static void WriteTrace(string message)
		{
			Trace.WriteLine(message, "Trace");
		}

		/// <summary>Writes a warning.</summary>
		public static void WriteWarning(string message)
		{
			Trace.WriteLine(message, "Warning");
		}

		/// <summary>Writes an error.</summary>
		public static void WriteError(string message)
		{
			Trace.WriteLine(message, "Error");
		}

		/// <summary>Writes an exception of the licence activation, also to ActivationError.log.</summary>
		public static void WriteActivationException(Exception e)
		{
			WriteToFile("ActivationError.log", e);
		}

		/// <summary>Writes an exception of the online update, also to OnlineUpdateError.log.</summary>
		public static void WriteOnlineUpdateException(Exception e)
		{
			WriteToFile("OnlineUpdateError.log", e);
		}

		private static void WriteToFile(string fileName, Exception e)
		{
			WriteException(e);
			try
			{
				File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName),
					"---- " + StringHelper.Convert(DateTime.Now) + Environment.NewLine + e + Environment.NewLine);
			}
			catch (Exception)
			{
				// Reporting an error never throws.
			}
		}
	}
}
