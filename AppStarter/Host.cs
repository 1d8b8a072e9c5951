using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace LorroMex.PelveLix.Client.AppStarter {
	/// <summary>
	/// Defines a class that contains the AppStarter's main routine.
	/// The AppStarter.exe will be run after an update has been downloaded
	/// and unpackaged.
	/// </summary>
	internal sealed class Host {
		/// <summary>
		/// The SafeNativeMethods class contains the necessary Win32 API calls.
		/// </summary>
		private sealed class SafeNativeMethods {
			#region Public Constants

			/// <summary>
			/// Activates and displays a window. If the window is minimized or maximized, 
			/// the system restores it to its original size and position. An application 
			/// should specify this flag when displaying the window for the first time.
			/// </summary>
			public const int	SW_SHOWNORMAL = 1;

			#endregion

			#region P/Invoke

			/// <summary>
			/// The ShellExecute method performs an operation on a specified file.
			/// </summary>
			[DllImport("Shell32.dll", CharSet=CharSet.Auto)]
			public static extern int ShellExecute(IntPtr hWnd, string lpOperation,
				string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

			#endregion

			#region Constructor(s)

			/// <summary>
			/// Initializes a new instance of the <see cref="SafeNativeMethods"/> class.
			/// </summary>
			private SafeNativeMethods() {
			}

			#endregion
		}

		#region Private Constants

		/// <summary>
		/// Defines a new line.
		/// </summary>
		private const string	NEW_LINE = "\r\n";

		/// <summary>
		/// Defines an item separator.
		/// </summary>
		private const string	ITEM_SEPARATOR = "***********************************************************";

		/// <summary>
		/// Defines a text separator.
		/// </summary>
		private const string	TEXT_SEPARATOR = "=========================";

		#endregion

		#region Private Static Fields

		/// <summary>
		/// Defines the application path.
		/// </summary>
		private static readonly string	ApplicationPath	= AppDomain.CurrentDomain.BaseDirectory;
		/// <summary>
		/// Defines the temporary path.
		/// </summary>
		private static readonly string	TempDirectory	= Path.Combine(ApplicationPath, "Temp");
		/// <summary>
		/// Defines the path to the custom actions.
		/// </summary>
		private static readonly string	CustomActionDirectory = Path.Combine(ApplicationPath, "CustomActions");

		#endregion

		#region Private Constructors

		/// <summary>
		/// Prevents a default instance of the Host class from being created.
		/// </summary>
		private Host() {
		}

		#endregion

		#region Private Static Methods

		/// <summary>
		/// Checks if the update needs to be completed.
		/// </summary>
		private static void CompleteUpdateIfPending() {
			// Any failure at the top level, such as a missing Temp folder, is swallowed, so the
			// program still goes on to start the target programs.
			try {
				string[]	folders = Directory.GetDirectories(TempDirectory, "*.new");
				if (folders != null && folders.Length > 0) {
					for (int i = 0; i < folders.Length; i++) {
						try {
							// Only folders whose full path contains "definitions", compared
							// without regard to case, may route files to the custom-action folder.
							// All other folders always copy into the application folder.
							if (folders[i].ToLower(CultureInfo.InvariantCulture).IndexOf("definitions") > -1) {
								string[]	updateFileNames = Directory.GetFiles(folders[i], "*.new");
								if (updateFileNames != null && updateFileNames.Length > 0) {
									for (int j = 0; j < updateFileNames.Length; j++) {
										try {
											string	basePath = ApplicationPath;
											// Any file whose path contains ".dll" anywhere, not
											// just at the end, goes to the custom-action folder
											// instead of the application folder.
											if (updateFileNames[j].ToLower(CultureInfo.InvariantCulture).IndexOf(".dll") > -1) {
												basePath = CustomActionDirectory;
											}
											// Strips the trailing ".new" from the full path. For
											// example "...\a.exe.new" becomes "...\a.exe", and
											// only the file name is then kept and joined to the
											// target folder.
											string	targetPath = updateFileNames[j].Substring(0, updateFileNames[j].Length - ".new".Length);
											targetPath = Path.GetFileName(targetPath);
											targetPath = Path.Combine(basePath, targetPath);
											// Overwrites an existing file. A failure on one file
											// is logged and the loop goes on with the next, so one
											// locked file does not stop the rest.
											File.Copy(updateFileNames[j], targetPath, true);
										} catch (Exception ex) {
											WriteException(ex);
										}
									}
								}
							} else {
								string[]	updateFileNames = Directory.GetFiles(folders[i], "*.new");
								if (updateFileNames != null && updateFileNames.Length > 0) {
									for (int j = 0; j < updateFileNames.Length; j++) {
										try {
											string	targetPath = updateFileNames[j].Substring(0, updateFileNames[j].Length - ".new".Length);
											targetPath = Path.GetFileName(targetPath);
											targetPath = Path.Combine(ApplicationPath, targetPath);
											File.Copy(updateFileNames[j], targetPath, true);
										} catch (Exception ex) {
											WriteException(ex);
										}
									}
								}
							}
						} finally {
							// Runs whether or not the copies worked, so a folder is removed even
							// after a partial copy and will not be applied again on the next run.
							try {
								if (Directory.Exists(folders[i])) {
									Directory.Delete(folders[i], true);
								}
							} catch (Exception ex) {
								WriteException(ex);
							}
						}
					}
				}
			} catch {
			}
		}

		/// <summary>
		/// Starts the application.
		/// </summary>
		/// <param name="filePath">The file path.</param>
		private static void StartApplication(string filePath) {
			// The return value of ShellExecute is ignored, so a failed launch raises no exception
			// and shows no message.
			SafeNativeMethods.ShellExecute(IntPtr.Zero, null, filePath, null, ApplicationPath, SafeNativeMethods.SW_SHOWNORMAL);
		}

		/// <summary>
		/// Writes the exception.
		/// </summary>
		/// <param name="e">The exception.</param>
		[DebuggerStepThrough()]
		private static void WriteException(System.Exception e) {
			string	exceptionInfo = GetExceptionInfo(e);
			if (exceptionInfo.Length > 0) {
				try {
					// Append adds new text after the existing log. Logging failures are swallowed so
					// that reporting an error never throws.
					using (StreamWriter sw = new StreamWriter(new FileStream(Path.Combine(ApplicationPath, "OnlineUpdateError.log"), FileMode.Append, FileAccess.Write, FileShare.ReadWrite))) {
						sw.WriteLine(exceptionInfo);
					}
				} catch {
				}
			}
		}

		/// <summary>
		/// Gets the exception info.
		/// </summary>
		/// <param name="e">The exception.</param>
		/// <returns>A <see cref="String"/> containing the exception information.</returns>
		[DebuggerStepThrough()]
		private static string GetExceptionInfo(System.Exception e) {
			System.Text.StringBuilder	sb = new System.Text.StringBuilder();
			try {
				// Each entry starts with a separator line stamped with the local time, so entries
				// can be told apart.
				sb.AppendFormat("{0}{0}{1}  {2}  {1}{0}", NEW_LINE, ITEM_SEPARATOR, DateTime.Now.ToString(CultureInfo.InvariantCulture));
				Exception	ex = e;
				int			recursionLevel = 1;
				// Walks the InnerException chain and numbers each level from 1. If an exception
				// partway through is caught, the text built so far is still returned.
				while (ex != null) {
					sb.AppendFormat("{0}{0}{0}{1}. Exception Information{0}{2}{0}", NEW_LINE, recursionLevel.ToString(CultureInfo.InvariantCulture), TEXT_SEPARATOR);
					sb.AppendFormat("{0}Exception Type: {1}", NEW_LINE, ex.GetType().FullName);
					// Lists every public property through reflection. InnerException is walked by
					// the loop and StackTrace gets its own section, so both are skipped here to
					// avoid repeating them.
					PropertyInfo[]	properties = ex.GetType().GetProperties();
					foreach (PropertyInfo pi in properties) {
						if (pi.Name != "InnerException" && pi.Name != "StackTrace") {
							if (pi.GetValue(ex, null) == null) {
								sb.AppendFormat("{0}{1}: NULL", NEW_LINE, pi.Name);
							} else {
								sb.AppendFormat("{0}{1}: {2}", NEW_LINE, pi.Name, pi.GetValue(ex, null));
							}
						}
					}
					if (ex.StackTrace != null) {
						sb.AppendFormat("{0}{0}{0}StackTrace Information{0}{1}{0}", NEW_LINE, TEXT_SEPARATOR);
						sb.AppendFormat("{0}{1}", NEW_LINE, ex.StackTrace);
					}
					ex = ex.InnerException;
					recursionLevel ++;
				}
			} catch {
			}
			return sb.ToString();
		}

		/// <summary>
		/// Fills the trace info.
		/// </summary>
		/// <param name="traceInfo">The trace info.</param>
		[DebuggerStepThrough()]
		private static void FillTraceInfo(out string traceInfo) {
			try {
				// Skips 2 frames, this method and its caller, so the trace starts at the caller's
				// caller.
				StackTrace				st = new StackTrace(2, true);
				if (st.FrameCount > 0) {
					System.Text.StringBuilder	sb = new System.Text.StringBuilder();
					for (int i = 0; i < st.FrameCount; i ++) {
						StackFrame	sf = st.GetFrame(i);
						sb.AppendFormat("{0}at ", NEW_LINE);
						MethodBase	method = sf.GetMethod();
						sb.Append(method.Name);
						sb.Append("(");
						ParameterInfo[]	parameters = method.GetParameters();
						if (parameters != null && parameters.Length > 0) {
							sb.Append(parameters[0].ParameterType.ToString());
							sb.Append(" ");
							sb.Append(parameters[0].Name);
							if (parameters.Length > 1) {
								for (int j = 1; j < parameters.Length; j ++) {
									sb.Append(", ");
									sb.Append(parameters[j].ParameterType.ToString());
									sb.Append(" ");
									sb.Append(parameters[j].Name);
								}
							}
						}
						sb.Append(")");
						sb.Append(" in ");
						sb.Append(sf.GetFileName());
						sb.Append(":");
						sb.Append("line:");
						sb.Append(sf.GetFileLineNumber().ToString(CultureInfo.InvariantCulture));
					}
					traceInfo = sb.ToString();
					return;
				}
			} catch {
			}
			// Reached when there are no frames or an error occurs, so the out value is always
			// assigned.
			traceInfo = String.Empty;
		}

		/// <summary>
		/// The Main method is the entry point of the application.
		/// </summary>
		/// <param name="args">The command-line arguments.</param>
		[STAThread]
		private static void Main(string[] args) {
			// The program does nothing at all without arguments: no update is applied and nothing
			// is started.
			if (args != null && args.Length > 0) {
				//	Wait 5 seconds before completing an update.
				System.Threading.Thread.Sleep(5000);
				//	Check if update needs to take place.
				CompleteUpdateIfPending();
				//	Try to start the target application(s).
				// The first character of the trimmed first argument is always dropped before
				// splitting. The remainder is a '|'-separated list of paths relative to the
				// application folder, and blank entries are skipped. An argument that is empty
				// after trimming makes Substring(1) throw.
				string	argument = args[0].Trim().Substring(1);
				string[]	names = argument.Split('|');
				if (names != null && names.Length > 0) {
					for (int i = 0; i < names.Length; i ++) {
						if (names[i].Trim().Length > 0) {
							try {
								string	programPath = Path.Combine(ApplicationPath, names[i].Trim());
								// Names that do not resolve to an existing file are skipped
								// silently.
								if (File.Exists(programPath)) {
									StartApplication(programPath);
								}
							} catch {
								// This is reached only when an exception is thrown while building
								// or checking the path.
								MessageBox.Show("An unexpected error has occurred while trying to start the target application(s).", "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
								Application.Exit();
							}
						}
					}
				}
			}
		}

		#endregion
	}
}
