#region Using Directives
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

using Microsoft.Win32;

using LorroMex.PelveLix.Client.Common;

#endregion

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Depreiated. Use Application licensing
	/// </summary>
	/// <remarks>
	/// Provides methods to trace a trial
	/// </remarks>
	internal sealed class TimeBomb
	{
		#region Public Static Properties
		
		/// <summary>
		/// TimeBomb explodes if trial period is complete
		/// </summary>
		public static bool HasExploded
		{
			get
			{
				// GetRemainingTicks reports every missing or invalid trial state as
				// TimeSpan.MinValue, so that value alone means the trial is over. Reading this
				// property also records the current time as the last use.
				return (GetRemainingTicks() == TimeSpan.MinValue);
			}
		}

		/// <summary>
		/// Gets the number of days remaining from trial period
		/// </summary>
		public static int TickRemaining
		{
			get
			{
				TimeSpan remaining = GetRemainingTicks();
				if(remaining == TimeSpan.MinValue)
				{
					return 0;
				}
				else
				{
					// Convert.ToInt32 rounds to the nearest whole day; for example 2.6 days left
					// shows 3, and 0.4 days shows 0 while the trial has not yet expired.
					return Convert.ToInt32(remaining.TotalDays);
				}
			}
		}
		#endregion

		#region Private Static Fields

		/// <summary>
		/// Windows IN-file path on disk
		/// </summary>
		private static readonly string IniFile
			= Path.Combine(FSHelper.Windows, "Win.ini");

		/// <summary>
		/// Gets the info file path
		/// </summary>
		private static readonly string InfoFile
			= Path.Combine(FSHelper.SystemDirectory, "20041216.dat");
		#endregion
		
		#region Private Constants

		/// <summary>
		/// Registry Path to timer
		/// </summary>
		private const string PATH = @"SOFTWARE\TorreTro LLC\";

		/// <summary>
		/// Section name in file for securing data.
		/// </summary>
		private const string SECTION = "TorreTro";

		/// <summary>
		/// Registry path to TimeBomb's location
		/// </summary>
		private const string REGISTRY_PATH = @"SOFTWARE\TorreTro LLC\TorreTro";
		
		/// <summary>
		/// Install TimeStamp to determine trial Day
		/// </summary>
		private const string INSTALL_TIMESTAMP = "its";

		/// <summary>
		/// Expire Timestamps to determine trial expiration time
		/// </summary>
		private const string EXPIRE_TIMESTAMP = "ets";

		/// <summary>
		/// Last Usage date to determine if clock has been turned back to use more trial period
		/// </summary>
		private const string TICK_COUNT = "tc";

		#endregion

		#region Private Constructor
		
		/// <summary>
		/// Initializes a new instance of the Timer class
		/// </summary>
		private TimeBomb()
		{
		}

		#endregion

		#region Public Static Methods

		/// <summary>
		/// Implant a trial
		/// </summary>
		public static void Implant()
		{
			DateTime installTimeStamp, expireTimeStamp, tickCount;
			installTimeStamp = expireTimeStamp = tickCount = DateTime.MinValue;
			
			ReadTimer(out installTimeStamp, out expireTimeStamp, out tickCount);

			// A new trial is written only when all three values are missing from every store. If
			// any value survives, nothing is written, so removing only some copies does not start
			// a new trial.
			if(installTimeStamp == DateTime.MinValue && expireTimeStamp == DateTime.MinValue 
				&& tickCount == DateTime.MinValue)
			{
				installTimeStamp = tickCount = DateTime.Now;
				// The expiry is seven days after install; for example an install at noon on day 0
				// expires at noon on day 7.
				expireTimeStamp = installTimeStamp.AddDays(7D);
				
				WriteTimer(installTimeStamp, expireTimeStamp, tickCount);
			}	
		}

		#endregion

		#region Private Static Methods

		/// <summary>
		/// Gets the number of days remaining for the trial
		/// period to end 
		/// </summary>
		/// <returns>Number of days remaining for the trial
		/// period to end at current day</returns>
		[DebuggerStepThrough]
		private static TimeSpan GetRemainingTicks()
		{
			DateTime installTimeStamp, expireTimeStamp, tickCount;
			installTimeStamp = expireTimeStamp = tickCount = DateTime.MinValue;

			// TimeSpan.MinValue is the sentinel for "no time left" and is what every failed check
			// returns.
			TimeSpan remaining = TimeSpan.MinValue;
			
			ReadTimer(out installTimeStamp, out expireTimeStamp, out tickCount);

			// Missing data counts as expired, so HasExploded is true until Implant has run.
			if(installTimeStamp == DateTime.MinValue || expireTimeStamp == DateTime.MinValue 
								|| tickCount == DateTime.MinValue)
			{
				DebugLogger.WriteTrace("Did not find any previous trial information");
				return remaining;
			}
			
			DateTime current = DateTime.Now;
			try
			{
				
				DebugLogger.WriteTrace(string.Format(
					CultureInfo.InvariantCulture, "InstallTimestamp: {0}\r\n" +
					"ExpireTimestamp: {1}\r\nTickCount: {2}", installTimeStamp,
					expireTimeStamp, tickCount));
				
				if(installTimeStamp > expireTimeStamp)
				{
					DebugLogger.WriteWarning("Install timestamp is greater than expire timestamp.");
					return remaining;
				}

				// A current time earlier than the install time or the last recorded use means the
				// clock was set back.
				if(current < installTimeStamp || current < tickCount)
				{
					DebugLogger.WriteWarning("Current Time is smaller than Install timestamp or "
						+ "the last tick count.");
					return remaining;
				}

				if(current > expireTimeStamp)
				{
					DebugLogger.WriteWarning("Current time is greater than expire timestamp.");
					return remaining;
				}

				if(tickCount > expireTimeStamp)
				{
					DebugLogger.WriteWarning("TickCount is greater than expire date.");
					return remaining;
				}

				// This rejects an expiry date pushed out beyond the seven-day period. Because the
				// day count is rounded, 7.4 days passes and 7.5 days fails.
				if(Convert.ToInt32((expireTimeStamp 
					- installTimeStamp).TotalDays) > 7)
				{
					DebugLogger.WriteWarning("Difference between Expire and install timestamp exceeds trial period.");
					return remaining;
				}
				
				remaining = expireTimeStamp - current;
			
				DebugLogger.WriteWarning(string.Format(CultureInfo.InvariantCulture, 
					"Difference: {0}", remaining));
			}
			finally
			{
				// Every path after the missing-data check records the current time as the last
				// use, including failed checks, so each call moves the set-back threshold forward.
				WriteValue(TICK_COUNT, current);
			}
			return remaining;
		}

		/// <summary>
		/// Reads installation timestamp
		/// </summary>
		/// <param name="installTimeStamp">Install timestamp for expirty calculation</param>
		/// <param name="expireTimeStamp">Expire date timestamp for expiry calculation</param>
		/// <param name="tickCount">Tick count timestamp for expiry calculation</param>
		[DebuggerStepThrough]
		private static void ReadTimer(out DateTime installTimeStamp, out DateTime expireTimeStamp,
										out DateTime tickCount)
		{
			// Out parameters must be assigned before the reads; each read returns MinValue when
			// the value is not found.
			installTimeStamp = expireTimeStamp = tickCount = DateTime.MinValue;
			installTimeStamp = ReadValue(INSTALL_TIMESTAMP);
			expireTimeStamp = ReadValue(EXPIRE_TIMESTAMP);
			tickCount = ReadValue(TICK_COUNT);
		}

		/// <summary>
		/// Writes timestamps to registry, ini file 
		/// </summary>
		/// <param name="installTimeStamp">Install Timestamp</param>
		/// <param name="expireTimeStamp">Expiry timestamp</param>
		/// <param name="tickCount">Tick count timestamp</param>
		[DebuggerStepThrough]
		private static void WriteTimer(DateTime installTimeStamp,
										DateTime expireTimeStamp, DateTime tickCount)
		{
			WriteValue(INSTALL_TIMESTAMP, installTimeStamp);
			WriteValue(EXPIRE_TIMESTAMP, expireTimeStamp);
			WriteValue(TICK_COUNT, tickCount);
		}

		/// <summary>
		/// Reads timestamo from file, registry or ini file
		/// </summary>
		/// <param name="key">Key name of the timestamp</param>
		/// <returns>Date timestamp</returns>
		[DebuggerStepThrough]
		private static DateTime ReadValue(string key)
		{
			// The data file is checked first, then the registry, then the ini file. The first
			// value that decrypts and parses wins, and a value found in a later store is copied
			// back into the data file.
			DateTime timestamp = DateTime.MinValue;
			IDictionary info = GetFromInfoFile();
			if(info.Contains(key))
			{
				string fromFile = info[key] as string;
				if(!StringHelper.IsBlank(fromFile))
				{
					try
					{
						timestamp = DateTime.Parse(GetDecryptedText(fromFile) , 
							CultureInfo.InvariantCulture);
					}
					catch
					{
						DebugLogger.WriteError(string.Format(
							CultureInfo.InvariantCulture,
							"Error reading {0} value from trial info file.",
							key));
					}
				}
			}
			
			if(timestamp == DateTime.MinValue)
			{
				RegistryKey timerKey = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH);
				try
				{
					if(timerKey != null)
					{
						string fromRegistry = timerKey.GetValue(
							key, null) as string;
						if(!StringHelper.IsBlank(fromRegistry))
						{
							try
							{
								timestamp = DateTime.Parse(GetDecryptedText(
									fromRegistry), CultureInfo.InvariantCulture);
								
								// The value found in the registry is re-encrypted into the data
								// file so the next read finds it there first.
								info[key] = GetEncryptedText(StringHelper.Convert(
									timestamp));
								SetToInfoFile(info);																
							}
							catch
							{
								DebugLogger.WriteError(string.Format(
									CultureInfo.InvariantCulture,
									"Error reading {0} value from registry.",
									key));
							}
						}
					}
				}
				finally
				{
					if(timerKey != null)
					{
						timerKey.Close();
					}
				}
			}

			if(timestamp == DateTime.MinValue)
			{
				StringBuilder sb = new StringBuilder(512);

				// A missing entry gives the empty default; any decrypt or parse failure is caught
				// below and leaves MinValue.
				SafeNativeMethods.GetPrivateProfileString(SECTION, key, 
										string.Empty, sb, sb.Capacity, IniFile);
				
				try
				{
					timestamp = DateTime.Parse(GetDecryptedText(
						sb.ToString()), CultureInfo.InvariantCulture);
					info[key] = GetEncryptedText(StringHelper.Convert(
						timestamp));
					SetToInfoFile(info);
				}
				catch
				{
					DebugLogger.WriteError(string.Format(
						CultureInfo.InvariantCulture,
						"Error reading {0} value from ini file.",
						key));
				}
			}
			return timestamp;
		}

		/// <summary>
		/// Writes timestamo to file, registry and ini file
		/// </summary>
		/// <param name="key">Key name of the timestamp</param>
		/// <param name="value">Date timestamp</param>
		[DebuggerStepThrough]
		private static void WriteValue(string key, DateTime value)
		{
			// The same ciphertext goes to all three stores, so any one of them can restore the
			// others through ReadValue.
			string encrypted = GetEncryptedText(StringHelper.Convert(value));
			IDictionary info = GetFromInfoFile();
			info[key] = encrypted;
			SetToInfoFile(info);

			RegistryKey timerKey = null;
			try
			{
				timerKey = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH, true);
				if(timerKey == null)
				{
					// If the key does not exist it is created under HKLM, which needs write access
					// there. Errors from this step are not caught here and propagate to the
					// caller.
					timerKey = Registry.LocalMachine.CreateSubKey(REGISTRY_PATH);
				}

				timerKey.SetValue(key, encrypted);
			}
			finally
			{
				if(timerKey != null)
				{
					timerKey.Close();
				}
			}

			// The return value of the ini write is ignored.
			SafeNativeMethods.WritePrivateProfileString(
				SECTION, key, encrypted, IniFile);
		}

		#region Helper Methods

		/// <summary>
		/// Gets the encrypted form of the plain text
		/// </summary>
		/// <param name="plain">Plain text</param>
		/// <returns>Encrypted text</returns>
		[DebuggerStepThrough]
		private static string GetEncryptedText(string plain)
		{
			return Crypto.EncryptString(plain);
		}

		/// <summary>
		/// Gets the decrypted form of the cipher text
		/// </summary>
		/// <param name="cipher">Encrypted text</param>
		/// <returns>Decrypted text</returns>
		[DebuggerStepThrough]
		private static string GetDecryptedText(string cipher)
		{
			return Crypto.DecryptString(cipher);
		}

		/// <summary>
		/// Reads the info file for trial.
		/// </summary>
		/// <returns>Dictionary of timestamps</returns>
		[DebuggerStepThrough]
		private static IDictionary GetFromInfoFile()
		{
			IDictionary info = null;

			byte[] data = null;
            // Read errors are swallowed and leave an empty dictionary, so the registry and ini
            // copies are used instead.
            if(File.Exists(InfoFile))
            {			
				try
                {
					using(FileStream fs = new FileStream(InfoFile, FileMode.Open, FileAccess.Read,
						FileShare.None))
					{
						data = new byte[fs.Length];
						fs.Read(data, 0, data.Length);
					}
				}
				catch(IOException)
				{
					// ignore
				}
				catch(UnauthorizedAccessException)
				{
					// ignore
				}
				catch(System.Security.SecurityException)
				{
					// ignore
				}
			}
			
			if(data != null && data.Length > 0)
			{
				// A result that is not an IDictionary becomes null through the "as" cast and is
				// replaced by an empty table below.
				info = Crypto.DecryptObject(data) as IDictionary;
			}

			if(info == null)
			{
				// A missing, empty or unreadable file yields an empty table with room for the
				// three keys.
				info = new Hashtable(3);
			}
			return info;
		}

		/// <summary>
		/// Writes timestamps to file
		/// </summary>
		[DebuggerStepThrough]
		private static void SetToInfoFile(IDictionary info)
		{
			if(info.GetType().IsSerializable)
			{
				DebugLogger.WriteWarning("Can Serialize");
			}

			byte[] data = Crypto.EncryptObject(info);
            if(data != null && data.Length > 0)
            {
                try
                {
					// FileMode.Create replaces the whole file. Write errors are swallowed so that
					// WriteValue still updates the registry and the ini file.
					using(FileStream fs = new FileStream(InfoFile, FileMode.Create, FileAccess.Write,
						FileShare.None))
					{
						fs.Write(data, 0, data.Length);
					}
				}
				catch(IOException)
				{
					// ignore
				}
				catch(UnauthorizedAccessException)
				{
					// ignore
				}
				catch(System.Security.SecurityException)
				{
					// ignore
				}
			}
		}

		#endregion


		#endregion

		#region SafeNativeMethods class

		/// <summary>
		/// Suppress FxCop Warning CA2101 because the string parameters are not user provided
		/// and they only take ASCII parameters
		/// </summary>
		private sealed class SafeNativeMethods		
		{
			/// <summary>
			/// Initializes a new instance of the SafeNativeMethods class
			/// </summary>
			private SafeNativeMethods()
			{
			}

			/// <summary>
			/// The GetPrivateProfileString function retrieves a string from the specified key
			/// under specified section from specified initialization file or from registry 
			/// database if the ini file is not found.
			/// </summary>
			/// <param name="lpApplicationName">Section name</param>
			/// <param name="lpKeyName">Key name</param>
			/// <param name="lpDefault">Default value if value could not be read</param>
			/// <param name="lpReturnedString">Stringbuilder for storing read value</param>
			/// <param name="nSize">Size of stringbuilder buffer</param>
			/// <param name="lpFileName">INI file Pathname</param>
			/// <returns>Number of chracters put in the string buffer</returns>
			[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
			public static extern int GetPrivateProfileString(
				string lpApplicationName,
				string lpKeyName,
				string lpDefault,
				StringBuilder lpReturnedString,
				int nSize,
				string lpFileName);
			
			/// <summary>
			/// The WritePrivateProfileString function copies a string into the specified 
			/// section of an initialization file or in the registry if the ini file could
			/// not be located. 
			/// </summary>
			/// <param name="lpApplicationName">Name of Section</param>
			/// <param name="lpKeyName">Name of Key</param>
			/// <param name="lpString">Value for the key name to be written</param>
			/// <param name="lpFileName">INI file Pathname</param>
			/// <returns>True if successful and false if not</returns>
			[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
			public static extern int WritePrivateProfileString (
				string lpApplicationName,
				string lpKeyName,
				string lpString,
				string lpFileName);
		}

		#endregion
	}
}
