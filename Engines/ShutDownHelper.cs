#region Using Directives
using System;
using System.Text;
using System.Runtime.InteropServices;

using LorroMex.PelveLix.Client.Common;

#endregion

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Provides methods to shutdown, reboot or log off a system
	/// </summary>
	internal sealed class ShutDownHelper
	{
		#region Private Constructor
		
		/// <summary>
		/// Initializes a new instance of the ShutDownHelper class
		/// </summary>
		private ShutDownHelper()
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Performs the specified shut down operation
		/// </summary>
		/// <param name="option">Type of shutdown operation</param>
		/// <param name="force">Force applications to close if true else
		/// applications may prompt to save unsaved data</param>
		public static void ExitWindows(ShutDownOptions option, bool force)
		{
			switch(option)
			{
				// Suspend and Hibernate have negative values that mean nothing to ExitWindowsEx,
				// so they go to SetSuspendState instead; every other member is passed through as a
				// raw flag value.
				case ShutDownOptions.Suspend:
					SuspendSystem(false, force);
					break;
				case ShutDownOptions.Hibernate:
					SuspendSystem(true, force);
					break;
				default:
					// LogOff, ShutDown, Reboot and PowerOff (0, 1, 2, 8) are used directly as
					// ExitWindowsEx flags, so these enum numbers must not be renumbered.
					ExitWindows((int)option, force);
					break;
			}
		}

		#endregion

		#region Private Methods
		
		/// <summary>
		/// Performs shutdown operations for shutdown, reboot and power off
		/// </summary>
		/// <param name="option">Type of shutdown operation</param>
		/// <param name="force">Force applications to close if true else
		/// applications may prompt to save unsaved data</param>
		private static void ExitWindows(int option, bool force)
		{
			// Forcing ORs EWX_FORCE (4) into the flags; for example Reboot 2 becomes 6.
			if(force)
			{
				option |= SafeNativeMethods.EWX_FORCE;
			}

			// On NT-based systems the shutdown privilege must be enabled in the process token
			// before ExitWindowsEx is called; on other platforms the token step is skipped.
			if(OSHelper.IsNTPlatform)
			{
				// Failures inside AdjustToken are only logged, so ExitWindowsEx is still attempted
				// and reports its own error if the privilege is missing.
				AdjustToken();
			}

			// A zero return means failure. The error is logged, not thrown, so callers get no
			// signal that the system did not exit.
			if(SafeNativeMethods.ExitWindowsEx(option, 0) == 0)
			{
				// The last error is read straight after the failing call, before any other
				// P/Invoke can overwrite it.
				int error = Marshal.GetLastWin32Error();	
				DebugLogger.WriteError("Failed to exit windows Win32Exception: "
										+ GetLastWin32ErrorMessage(error));
			}
		}
			
		/// <summary>
		/// Gets the privilage to shutdown
		/// </summary>
		private static void AdjustToken()
		{
			// Enables SeShutdownPrivilege on the current process token. Every failure is logged
			// and the method returns without throwing.
			IntPtr hToken = IntPtr.Zero;
			SafeNativeMethods.LUID luid = new SafeNativeMethods.LUID();
			SafeNativeMethods.TOKEN_PRIVILEGES tp = 
				new SafeNativeMethods.TOKEN_PRIVILEGES();
			SafeNativeMethods.TOKEN_PRIVILEGES tpOut =
				new SafeNativeMethods.TOKEN_PRIVILEGES();
			int curPID = SafeNativeMethods.GetCurrentProcessId();
			int lastError = 0;

			// Query access to the own process is the access OpenProcessToken is given here to
			// reach the token.
			int processHandle = SafeNativeMethods.OpenProcess(
				SafeNativeMethods.PROCESS_QUERY_INFORMATION, false, curPID);

			// OpenProcess returns 0 on failure, in which case there is no handle to close.
			if(processHandle != 0)
			{
				try
				{
					int result = SafeNativeMethods.OpenProcessToken(
						processHandle, SafeNativeMethods.TOKEN_ADJUST_PRIVILEGES 
						| SafeNativeMethods.TOKEN_QUERY, ref hToken);

					if(result == 0)
					{
						lastError = Marshal.GetLastWin32Error();	
						DebugLogger.WriteError("Failed to open process token Win32Exception: "
							+ GetLastWin32ErrorMessage(lastError));
						// Returning here still runs the finally block, so the process handle is
						// closed on this path.
						return;
					}

					// An empty system name looks up the privilege on the local computer.
					result = SafeNativeMethods.LookupPrivilegeValue(
						string.Empty, "SeShutdownPrivilege", ref luid);
				
					if(result == 0)
					{
						lastError = Marshal.GetLastWin32Error();
						DebugLogger.WriteError("Failed to lookup shutdown privilege. Win32Exception: "
							+ GetLastWin32ErrorMessage(lastError));
						return;
					}

					// Only one privilege is set, so the single inline LUID_AND_ATTRIBUTES member
					// holds it.
					tp.PrivilegeCount = 1;
					tp.Privileges.Attributes = SafeNativeMethods.SE_PRIVILEGE_ENABLED;
					tp.Privileges.pLuid = luid;
					int retVal = 0x4;
					// The buffer length is 4 bytes for the count plus 12 per entry (8 for the
					// LUID, 4 for the attributes); with one privilege that is 16. Passing 0 as the
					// second argument keeps the token's other privileges as they are.
					result = SafeNativeMethods.AdjustTokenPrivileges(hToken, 0, ref tp,
						4 + 12 * tp.PrivilegeCount, ref tpOut, ref retVal);

					if(result == 0)
					{
						lastError = Marshal.GetLastWin32Error();	
						DebugLogger.WriteError("Failed to adjust shutdown token. Win32Exception: "
							+ GetLastWin32ErrorMessage(lastError));
					}
				}
				catch(Exception ex)
				{
					DebugLogger.WriteException(ex);
				}
				finally
				{
					// The token handle, once opened, and the process handle are closed on every path.
					if(hToken != IntPtr.Zero)
					{
						SafeNativeMethods.CloseHandle(hToken.ToInt32());
					}
					SafeNativeMethods.CloseHandle(processHandle);
				}
			}
			else
			{
				lastError = Marshal.GetLastWin32Error();	
				DebugLogger.WriteError("Failed to open current process. Win32Exception: "
					+ GetLastWin32ErrorMessage(lastError));
			}
		}
		
		/// <summary>
		/// Suspends the system and places in standy by state
		/// </summary>
		/// <param name="hibernate">True to hibernate the system otherwise false</param>
		/// <param name="force">Force applications to close if true else
		/// applications may prompt to save unsaved data</param>
		private static void SuspendSystem(bool hibernate, bool force)
		{
			// The booleans are passed as 1 or 0 integers; the third argument 0 leaves wake events
			// enabled.
			int result = SafeNativeMethods.SetSuspendState((
				hibernate)?1:0, (force)?1:0, 0);
			
			// Like ExitWindowsEx, a zero return is logged and not thrown.
			if(result == 0)
			{
				int error = Marshal.GetLastWin32Error();
				DebugLogger.WriteError("Failed to suspend system Win32Exception: "
										+ GetLastWin32ErrorMessage(error));
			}
		}

		/// <summary>
		/// Gets the message for specified Win32 error
		/// </summary>
		/// <param name="win32Error">Win32 error value</param>
		/// <returns>Message for specified Win32 error</returns>
		private static string GetLastWin32ErrorMessage(int win32Error)
		{
			// The builder's capacity is passed as the buffer size, so a message is limited to 255
			// characters.
			StringBuilder errorMessage = new StringBuilder(255);
			SafeNativeMethods.FormatMessage(SafeNativeMethods
				.FORMAT_MESSAGE_FROM_SYSTEM, IntPtr.Zero, 
				win32Error, 0, errorMessage, errorMessage.Capacity, 0);

			return errorMessage.ToString();
		}

		#endregion
		
		#region ShutDownOptions enumeration

		/// <summary>
		/// Options for shutting down windows
		/// </summary>
		public enum ShutDownOptions
		{
			/// <summary>
			/// Logs off the current user
			/// </summary>
			LogOff = 0,

			/// <summary>
			/// Shuts down the and powers off
			/// </summary>
			PowerOff = 8,

			/// <summary>
			/// Reboots the system
			/// </summary>
			Reboot = 2,
			
			/// <summary>
			/// Shutdown the system
			/// </summary>
			ShutDown = 1,
			
			/// <summary>
			/// Suspends the system
			/// </summary>
			Suspend = -1,

			/// <summary>
			/// Hibernates the system
			/// </summary>
			Hibernate = -2
		}

		#endregion

		#region SafeNativeMethods class

		/// <summary>
		/// Suppress FxCop Warning CA2101 because the strring parameters are not user provided
		/// and they only take ASCII parameters
		/// </summary>
		private sealed class SafeNativeMethods
		{
			/// <summary>
			/// Query privileges after opening a process
			/// </summary>
			public const int TOKEN_QUERY = 0x00000008;

			/// <summary>
			/// Adjust privileges after opening a process
			/// </summary>
			public const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
	
			/// <summary>
			/// Privilea is enabled
			/// </summary>
			public const int SE_PRIVILEGE_ENABLED = 0x00000002;

			/// <summary>
			/// Purge applications that are not closing
			/// </summary>
			public const int EWX_FORCE = 0x00000004;

			/// <summary>
			/// Queries informations about open process
			/// </summary>
			public const int PROCESS_QUERY_INFORMATION = 0x00000400;

			/// <summary>
			/// The FormatMessage function uses the system to
			/// message from a message table definition
			/// </summary>
			public const int FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;

			/// <summary>
			/// Initializes a new instance of the SafeNativeMethods class
			/// </summary>
			private SafeNativeMethods()
			{
			}

			/// <summary>
			/// Suspends the system and places in standby state or hibernate state
			/// </summary>
			/// <param name="Hibernate">true to hibernate the computer. If this parameter is FALSE, the computer is
			/// suspended. If the computer cannot be hibernated, this parameter is ignored. </param>
			/// <param name="ForceCritical">If this parameter is TRUE, the function suspends operation immediately.
			/// If the parameter is FALSE, the system sends a PBT_APMQUERYSUSPEND event to each application.</param>
			/// <param name="DisableWakeEvent">true if the system disables all wake events. If the value is false,
			/// any enabled wake events are allowed to wake the computer.</param>
			/// <returns></returns>
			[DllImport("Powrprof.dll", CharSet=CharSet.Auto, SetLastError=true)]
			public static extern int SetSuspendState(int Hibernate, int ForceCritical, int DisableWakeEvent);

			/// <summary>
			/// Gets the identifier of the current process
			/// </summary>
			/// <returns>Identifier of current process</returns>
			[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
			public static extern int GetCurrentProcessId();

			/// <summary>
			/// Opens a process with specified access for process identifier
			/// </summary>
			/// <param name="dwDesiredAccess">Type of access to process</param>
			/// <param name="bInheritHandle">Should the child process inherit the handle or not</param>
			/// <param name="dwProcessId">Identifier of process to open</param>
			/// <returns>Handle to opened process</returns>
			[DllImport("Kernel32.dll", CharSet=CharSet.Auto, SetLastError=true)]
			public static extern int OpenProcess(int dwDesiredAccess, bool bInheritHandle, 
											int dwProcessId);

			/// <summary>
			/// Closes open handle to the specified object
			/// </summary>
			/// <param name="hPass">Handle to an open object</param>
			/// <returns>true on sucess otherwise false</returns>
			[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
			public static extern int CloseHandle(int hPass);

			/// <summary>
			/// Opens a process token with specifiec access 
			/// </summary>
			/// <param name="processHandle">Handle to a process</param>
			/// <param name="desiredAccess">Desired access to process</param>
			/// <param name="tokenHandle">Handle to the newly open process token</param>
			/// <returns>true on success otherwise false</returns>
			[DllImport("Advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
			public static extern int OpenProcessToken(int processHandle, int desiredAccess,
				ref IntPtr tokenHandle);

			/// <summary>
			/// Gets the locally unique identifier for a privilege
			/// </summary>
			/// <param name="lpSystemName">Specifies name of the system</param>
			/// <param name="lpName">Name of the privilege</param>
			/// <param name="lpLuid">Locally unique identifer</param>
			/// <returns>true on success otherwise false</returns>
			[DllImport("Advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
			public static extern int LookupPrivilegeValue(string lpSystemName,string lpName, 
										ref LUID lpLuid);

			/// <summary>
			/// Adjusts the privileges in the specified access token
			/// </summary>
			/// <param name="TokenHandle">Specifies token handle for modification</param>
			/// <param name="DisableAllPrivileges">Disables all privilges</param>
			/// <param name="NewState">Specifies the new state for the privileges in the structure</param>
			/// <param name="BufferLength">Specifies the size of the buffer</param>
			/// <param name="PreviousState">Specifes a pointer to a buffer that the function
			/// fills with a TOKEN_PRIVILEGES structure avialable </param>
			/// <param name="ReturnLength">Pointer to a variable that receives the number of bytes
			/// required to hold the complete return.</param>
			/// <returns>true on success otherwise false</returns>
			[DllImport("Advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
			public static extern int AdjustTokenPrivileges(IntPtr TokenHandle, int DisableAllPrivileges,
				ref TOKEN_PRIVILEGES NewState, int BufferLength, ref TOKEN_PRIVILEGES
				PreviousState, ref int ReturnLength);
			
			/// <summary>
			/// Logs off the current user, shuts down the system or shuts down and powers off, 
			/// restarts the system
			/// </summary>
			/// <param name="uFlags">Specifies how to shut down</param>
			/// <param name="dwReserved">Reserved value must be set to zero</param>
			/// <returns>true on success otherwise false</returns>
			[DllImport("User32.dll", CharSet=CharSet.Auto, SetLastError=true)]
			public static extern int ExitWindowsEx(int uFlags, int dwReserved);

			/// <summary>
			/// FormatMessage can get Win32 error values
			/// </summary>
			/// <param name="dwFlags">Formatting options</param>
			/// <param name="lpSource">Location of the message definition</param>
			/// <param name="dwMessageId">Message identifier</param>
			/// <param name="dwLanguageId">Language identifier</param>
			/// <param name="lpBuffer">Buffer that receives formatted message</param>
			/// <param name="nSize">Maximum size of message buffer</param>
			/// <param name="Arguments">Pointer to insert values into message</param>
			/// <returns>true on success otherwise false</returns>
			[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
			public static extern int FormatMessage(int dwFlags, IntPtr lpSource, int dwMessageId,
				int dwLanguageId,  StringBuilder lpBuffer, int nSize, int Arguments);

			/// <summary>
			/// Contains the locally unique identifier
			/// </summary>
			[StructLayout(LayoutKind.Sequential,CharSet=CharSet.Auto)]			
			public struct LUID 
			{
				/// <summary>
				/// Low part of the 64-bit value
				/// </summary>
				public int LowPart;

				/// <summary>
				/// High part of the 64-bit value
				/// </summary>
				public int HighPart;
			}

			/// <summary>
			/// IPC structure which defines a locally unique identifier and 
			/// and atrributes for it
			/// </summary>
			[StructLayout(LayoutKind.Sequential,CharSet=CharSet.Auto)]
			public struct LUID_AND_ATTRIBUTES 
			{
				/// <summary>
				/// Locally unique identifier
				/// </summary>
				public LUID pLuid;

				/// <summary>
				/// Attributes for the privilege
				/// </summary>
				public int Attributes;
			}

			/// <summary>
			/// IPC structure which defines the number of locally unique identifier
			/// and atrributes for and contains them in the memory allocated after
			/// the PrivilegeCount member
			/// </summary>
			[StructLayout(LayoutKind.Sequential,CharSet=CharSet.Auto)]
			public struct TOKEN_PRIVILEGES 
			{
				/// <summary>
				/// Number of privilges in the array of LUID_AND_ATTRIBUTES structures
				/// contined in this structure
				/// </summary>
				public int PrivilegeCount;

				/// <summary>
				/// Contains first locally unique identifier. The rest are allocated in 
				/// the memory after PrivilegeCount member
				/// </summary>
				public LUID_AND_ATTRIBUTES Privileges;
			}
		}

		#endregion
	}
}
