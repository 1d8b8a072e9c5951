using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Provides methods to work with COM compoments.
	/// </summary>
	internal sealed class COMHelper
	{
		/// <summary>
		/// Constructor
		/// </summary>
		private COMHelper()
		{
		}


		/// <summary>
		/// Registers the DLL.
		/// </summary>
		/// <param name="filePath">Path of the dll.</param>
		[DebuggerStepThrough]
		public static void Register(string filePath)
		{
			RegisterOrUnregister(filePath, false);
		}


		/// <summary>
		/// Unregister the DLL.
		/// </summary>
		/// <param name="filePath">Path of the dll.</param>
		[DebuggerStepThrough]
		public static void Unregister(string filePath)
		{
			RegisterOrUnregister(filePath, true);
		}


		/// <summary>
		/// Registers or Unregister the DLL.
		/// </summary>
		/// <param name="filePath">The path to the DLL.</param>
		/// <param name="unregister">Whether to unregister.</param>
		[DebuggerStepThrough]
		private static void RegisterOrUnregister(string filePath, bool unregister)
		{
			int libPointer = 0;
			int previousMode = 0;

			try
			{
				// Suppresses the system critical-error dialog while the library loads. The
				// previous mode is kept to be set again afterwards.
				previousMode = SafeNativeMethods.SetErrorMode(SafeNativeMethods.SEM_FAILCRITICALERRORS);
				libPointer = SafeNativeMethods.LoadLibrary(filePath);
				
				// A path that fails to load, or a library without the export, is skipped without
				// any report to the caller.
				if(libPointer != 0)
				{
					int procAddress = 0;
					if(unregister)
					{
						procAddress = SafeNativeMethods.GetProcAddress(libPointer, "DllUnregisterServer");
					}
					else
					{
						procAddress = SafeNativeMethods.GetProcAddress(libPointer, "DllRegisterServer");
					}
					
					if(procAddress != 0)
					{
						// CallWindowProc is used only to call the export's address. Its return
						// value is discarded, so a failed registration is not detected.
						SafeNativeMethods.CallWindowProc(procAddress, 0, 0, 0, 0);
					}
				}
			}
			catch(Exception e)
			{
				DebugLogger.WriteException(e);
			}
			finally
			{
				// The library is freed only after the export call returns, and also when loading
				// succeeded but the export was missing.
				if(libPointer != 0)
				{
					SafeNativeMethods.FreeLibrary(libPointer);
				}

				// Runs whether or not loading succeeded, so the error mode set above does not stay
				// in effect.
				SafeNativeMethods.SetErrorMode(previousMode);
				SafeNativeMethods.SetErrorMode(0);
			}			
		}


		/// <summary>
		/// Represents a native methods class.
		/// </summary>
		private sealed class SafeNativeMethods
		{
			#region -- Type Definitions --

			public const int SEM_FAILCRITICALERRORS = 0x0001;
			public const int SEM_NOOPENFILEERRORBOX = 0x8000;

			#endregion
			
			#region -- Static Native Interfaces --

			[System.Runtime.InteropServices.DllImport("Kernel32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="SetErrorMode")]
			public static extern int SetErrorMode(int uMode);

			[System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint="LoadLibrary")]
			public static extern int LoadLibrary(string lpLibFileName);

			[System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint="GetProcAddress")]
			public static extern int GetProcAddress(int hModule, string lpProcName);

			[System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint="FreeLibrary")]
			public static extern int FreeLibrary(int hModule);
			
			[System.Runtime.InteropServices.DllImport("User32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, EntryPoint="CallWindowProc")]
			public static extern int CallWindowProc(int lpPrevWndFunc, int hWnd, int Msg, int wParam, int lParam);

			#endregion

			/// <summary>
			/// Constructor
			/// </summary>
			private SafeNativeMethods()
			{
				
			}
		}
	}
}
