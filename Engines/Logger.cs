/*
 * Writes a plain-text trace of scan, clean and monitor runs to a log file and keeps the text of
 * earlier runs in it. A static constructor decides once, on first use of the class, whether
 * logging is on, and opens one shared writer. Logging is on if the log setting enables it or a /l,
 * -l, /log or -log switch is on the command line. Every public method checks that writer, formats
 * one block of text with CRLF breaks under the invariant culture, and passes it to a private Write
 * that takes a lock and flushes. The regions group methods by run: Start methods print a banner,
 * Write methods add one line per item, and Done methods print a summary of definitions and their
 * actions.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
    /// <summary>
    /// Every member is static, so the class acts as one process-wide log whose on or off state is
    /// fixed when the class is initialized.
    /// </summary>
    internal sealed class Logger
    {
        /// <summary>
        /// A fixed CRLF is used so the file's line breaks don't depend on the platform. Scan and
        /// clean messages put it before their text, while Monitor messages put it after.
        /// </summary>
        private const string NEW_LINE = "\r\n";
        /// <summary>
        /// Frames both sides of the Start banners for scan, clean and monitor runs, so each run is
        /// easy to find in a file that keeps growing.
        /// </summary>
        private const string ITEM_SEPARATOR = "***********************************************************";
        /// <summary>
        /// Underlines headings: the Completed header, each listed definition, each Actions heading
        /// and section names from WriteSectionStart.
        /// </summary>
        private const string TEXT_SEPARATOR = "=========================";

        /// <summary>
        /// The runtime runs this once, before the first access to any static member, so the file is
        /// opened on the first Logger call. Settings or arguments that change later have no effect
        /// on whether logging is on.
        /// </summary>
        static Logger()
        {
            OpenLog();
        }
        
        #region StreamWriter
        /// <summary>
        /// A null value means logging is off, and every method tests for it before formatting
        /// anything. It is set only in OpenLog. The same writer is also registered as a Trace
        /// listener, so Trace output lands in this file too.
        /// </summary>
        private static StreamWriter engineLogWriter;

        private static void OpenLog()
        {
            // Any exception while deciding or opening is swallowed, so class initialization itself
            // doesn't fail. If the exception comes before the writer is assigned, logging simply
            // stays off for the life of the process.
            try
            {
                // Logging starts off, and a null LogSetting leaves the command line as the only
                // way to turn it on.
                bool logEnabled = false;
                if (Setting.Instance.LogSetting != null)
                {
                    logEnabled = Setting.Instance.LogSetting.Enabled;
                }

                if (!logEnabled)
                {
                    // The command line is read only when the setting didn't already enable
                    // logging, so the switch can turn logging on but never off.
                    string[] args = Environment.GetCommandLineArgs();

                    if (args != null && args.Length > 0)
                    {
                        for (int i = 0; i < args.Length; i++)
                        {
                            // Each argument is trimmed before it is compared, and the first of the
                            // four accepted spellings that matches ends the search.
                            string arg = args[i].Trim();
                            if (StringHelper.IsEqual(arg, "/l") || StringHelper.IsEqual(arg, "-l")
                                || StringHelper.IsEqual(arg, "/log") || StringHelper.IsEqual(arg, "-log"))
                            {
                                logEnabled = true;
                                break;
                            }
                        }
                    }
                }

                if (logEnabled)
                {
                    string filePath = null;
                    // The file name also comes from LogSetting. The setting may be null here when
                    // logging was enabled by the command-line switch, so it is checked again.
                    if (Setting.Instance.LogSetting != null)
                    {
                        filePath = Setting.Instance.LogSetting.File;
                    }

                    // A blank configured name falls back to Engines.log.
                    if (StringHelper.IsBlank(filePath))
                    {
                        filePath = "Engines.log";
                    }

                    // A relative name is placed under the application path, for example logs\e.log
                    // becomes ApplicationPath\logs\e.log. A rooted name in the setting is returned
                    // unchanged by Path.Combine.
                    filePath = Path.Combine(AppSetting.ApplicationPath, filePath);

                    // FileMode.Append creates the file if it is missing and starts writing at its
                    // end, so output from earlier runs is kept. FileShare.ReadWrite lets other
                    // processes open the file for reading or writing while this writer holds it.
                    engineLogWriter = new StreamWriter
                    (new FileStream
                    (filePath, 
                    FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
                    
                    // The listener wraps the same writer, so Trace and Debug output share the file
                    // and its position with this class's own messages.
                    Trace.Listeners.Add(new TextWriterTraceListener(engineLogWriter));
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Methods
        #region Scan
        /// <summary>
        /// Writes four line breaks, then a separator, "Scan Started" with the local time formatted
        /// by StringHelper.Convert, the separator again, and a final break.
        /// </summary>
        public static void StartScan()
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(CultureInfo.InvariantCulture,
                "{0}{0}{0}{0}{1}  Scan Started {2}  {1}{0}", 
                NEW_LINE, ITEM_SEPARATOR, StringHelper.Convert(DateTime.Now)));
            }
        }

        /// <summary>
        /// One line per item being searched. The leading break keeps each item on its own line.
        /// </summary>
        public static void WriteSearching(string item)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture, 
                    "{0}Searching {1}", 
                    NEW_LINE, item));
            }
        }

        /// <summary>
        /// One line per item being scanned, in the same one-line-per-call layout as WriteSearching.
        /// </summary>
        public static void WriteScanning(string item)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "{0}Scanning {1}", 
                    NEW_LINE, item));
            }
        }

        /// <summary>
        /// Wraps the item in asterisks so hits stand out among the Searching and Scanning lines.
        /// </summary>
        public static void WriteFound(string item)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "{0}***Found {1}***", 
                    NEW_LINE, item));
            }
        }

        /// <summary>
        /// Builds the whole summary in a StringBuilder and writes it with one Write call, so it
        /// goes out under a single lock and isn't interleaved with other threads' lines. The header
        /// shows the definition count and the elapsed time, and then each definition is listed with
        /// its actions.
        /// </summary>
        public static void DoneScan(IDefinitionCollection definitions, TimeSpan timeElapsed)
        {
            if (engineLogWriter != null)
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(String.Format(CultureInfo.InvariantCulture,
                    "{0}{0}{0} Completed {0}{1}{0}" +
                    "Definition Count: {2}{0}" +
                    "Time Elapsed: {3}",
                    NEW_LINE, TEXT_SEPARATOR,
                    StringHelper.Convert(definitions.Count), timeElapsed.ToString()));

                if (definitions.Count > 0)
                {
                    for (int i = 0; i < definitions.Count; i++)
                    {
                        IDefinition definition = definitions[i];

                        // Definitions are numbered by list position, starting at 1, and their name
                        // is underlined by the separator. A definition with no actions gets only
                        // these two lines.
                        sb.Append(String.Format(CultureInfo.InvariantCulture,
                            "{0}{0} {1}. {2}{0}{3}",
                            NEW_LINE, StringHelper.Convert(i + 1),
                            definition.Name, TEXT_SEPARATOR));

                        if (!definition.Actions.IsEmpty)
                        {
                            // The Actions heading and its lines are indented with a tab, and
                            // nested key or file lines get two tabs.
                            sb.Append(String.Format(CultureInfo.InvariantCulture,
                                "{0}{0}\t Actions{0}\t{1}", NEW_LINE, TEXT_SEPARATOR));

                            for (int j = 0; j < definition.Actions.Count; j++)
                            {
                                IAction action = definition.Actions[j];

                                // The chain below checks process, then registry, then file system,
                                // then custom. An action implementing more than one of these
                                // interfaces is printed as the first match only, and one
                                // implementing none adds no line.
                                IProcessAction processAction = action as IProcessAction;
                                IRegistryAction registryAction = action as IRegistryAction;
                                IFileSystemAction fileSystemAction = action as IFileSystemAction;
                                ICustomActionInfo customAction = action as ICustomActionInfo;

                                if (processAction != null)
                                {
                                    // The number shown is the action's ExecutionSequence, not its
                                    // position in the list. Actions therefore appear in list order
                                    // but may show gaps or repeats in their numbers.
                                    sb.Append(String.Format(CultureInfo.InvariantCulture,
                                        "{0}\t {1}. Process Action Path: {2}" +
                                        " Name: {3} IsKnown: {4} IsService: {5}",
                                        NEW_LINE, processAction.ExecutionSequence,
                                        processAction.FileLocation, processAction.Name,
                                        processAction.IsKnown, processAction.IsService));
                                }
                                else if (registryAction != null)
                                {
                                    // The hive and path are joined with a backslash, for example
                                    // hive HKLM and path Software\X print as HKLM\Software\X.
                                    sb.Append(String.Format(CultureInfo.InvariantCulture,
                                        "{0}\t {1}. Registry Action Path: {2}\\{3}" +
                                        " DeleteAll: {4}",
                                        NEW_LINE, registryAction.ExecutionSequence,
                                        registryAction.Hive, registryAction.Path,
                                        registryAction.DeleteAll));

                                    if (!registryAction.Keys.IsEmpty)
                                    {
                                        // Keys are numbered by position, starting at 1, and
                                        // indented one level deeper than their action.
                                        for (int k = 0; k < registryAction.Keys.Count; k++)
                                        {
                                            sb.Append(String.Format(
                                                CultureInfo.InvariantCulture,
                                                "{0}\t\t {1}. Key: {2}",
                                                NEW_LINE, k + 1, registryAction.Keys[k].Key));
                                        }
                                    }
                                }
                                else if (fileSystemAction != null)
                                {
                                    sb.Append(String.Format(
                                        CultureInfo.InvariantCulture,
                                        "{0}\t {1}. File System Action Path: {2} DeleteAll: {3}",
                                        NEW_LINE, fileSystemAction.ExecutionSequence,
                                        fileSystemAction.Path, fileSystemAction.DeleteAll));

                                    if (!fileSystemAction.FileEntries.IsEmpty)
                                    {
                                        // Each file entry shows its name and ComUnregister flag,
                                        // numbered by position starting at 1.
                                        for (int k = 0; k < fileSystemAction.FileEntries.Count; k++)
                                        {
                                            sb.Append(String.Format(
                                                CultureInfo.InvariantCulture,
                                            "{0}\t\t {1}. File: {2} ComUnregister: {3}",
                                            NEW_LINE, k + 1, fileSystemAction.FileEntries[k].Name,
                                            fileSystemAction.FileEntries[k].ComUnregister));
                                        }
                                    }
                                }
                                else if (customAction != null)
                                {
                                    // Prints the custom type name and the File of its Assembly.
                                    sb.Append(String.Format(CultureInfo.InvariantCulture,
                                    "{0}\t {1}. Custom Action Type: {2} Assembly: {3}",
                                    NEW_LINE, customAction.ExecutionSequence,
                                    customAction.TypeName, customAction.Assembly.File));

                                }
                            }
                        }
                    }
                }

                Write(sb.ToString());
            }
        }
        #endregion

        #region Clean
        /// <summary>
        /// Writes the section name after three line breaks, with the separator on the next line as
        /// an underline.
        /// </summary>
        public static void WriteSectionStart(string section)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(CultureInfo.InvariantCulture,
                    "{0}{0}{0}{1}{0}{2}", NEW_LINE, section, TEXT_SEPARATOR));
            }
        }

        /// <summary>
        /// Uses the same banner layout as StartScan, with "Clean Started".
        /// </summary>
        public static void StartClean()
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(CultureInfo.InvariantCulture,
                "{0}{0}{0}{0}{1}  Clean Started {2}  {1}{0}",
                NEW_LINE, ITEM_SEPARATOR, StringHelper.Convert(DateTime.Now)));
            }
        }

        /// <summary>
        /// Logs an action that succeeded during a clean, one per line.
        /// </summary>
        public static void WriteSuccess(string action)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "{0}Success {1}", 
                    NEW_LINE, action));
            }
        }

        /// <summary>
        /// Wraps failed actions in asterisks so they stand out among the Success lines.
        /// </summary>
        public static void WriteFail(string action)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "{0}***Failed {1}***", 
                    NEW_LINE, action));
            }
        }

        /// <summary>
        /// Uses the same single-write layout as DoneScan. The header shows the cleaned count passed
        /// in by the caller, the failure count and the elapsed time. Only failed definitions are
        /// listed, with their actions in the same format as the scan summary.
        /// </summary>
        public static void DoneClean(int cleaned, IDefinitionCollection definitionsFailed, TimeSpan timeElapsed)
        {
            if (engineLogWriter != null)
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(String.Format(CultureInfo.InvariantCulture,
                    "{0}{0}{0} Completed {0}{1}{0}" +
                    "Cleaned: {2}{0}" +
                    "Failed: {3}{0}" +
                    "Time Elapsed: {4}",
                    NEW_LINE, TEXT_SEPARATOR,
                    StringHelper.Convert(cleaned), StringHelper.Convert(definitionsFailed.Count),
                    StringHelper.Convert(timeElapsed)));

                // The failed-list heading appears only when at least one definition failed;
                // otherwise the output is just the counts header.
                if (definitionsFailed.Count > 0)
                {
                    sb.Append(String.Format(CultureInfo.InvariantCulture,
                        "{0}{0} Failed Definition List: {0}{1}{0}", 
                        NEW_LINE, TEXT_SEPARATOR));

                    for (int i = 0; i < definitionsFailed.Count; i++)
                    {
                        IDefinition definition = definitionsFailed[i];

                        sb.Append(String.Format(CultureInfo.InvariantCulture,
                            "{0}{0} {1}. {2}{0}{3}",
                            NEW_LINE, StringHelper.Convert(i + 1),
                            definition.Name, TEXT_SEPARATOR));

                        if (!definition.Actions.IsEmpty)
                        {
                            sb.Append(String.Format(CultureInfo.InvariantCulture,
                            "{0}{0}\t Actions{0}\t{1}", NEW_LINE, TEXT_SEPARATOR));

                            for (int j = 0; j < definition.Actions.Count; j++)
                            {
                                IAction action = definition.Actions[j];

                                IProcessAction processAction = action as IProcessAction;
                                IRegistryAction registryAction = action as IRegistryAction;
                                IFileSystemAction fileSystemAction = action as IFileSystemAction;
                                ICustomActionInfo customAction = action as ICustomActionInfo;

                                if (processAction != null)
                                {
                                    sb.Append(String.Format(CultureInfo.InvariantCulture,
                                        "{0}\t {1}. Process Action Path: {2} Name: {3}" +
                                        " IsKnown: {4} IsService: {5}",
                                        NEW_LINE, processAction.ExecutionSequence,
                                        processAction.FileLocation, processAction.Name,
                                        processAction.IsKnown, processAction.IsService));
                                }
                                else if (registryAction != null)
                                {
                                    sb.Append(String.Format(CultureInfo.InvariantCulture,
                                        "{0}\t {1}. Registry Action Path: {2}\\{3}" +
                                        " DeleteAll: {4}",
                                        NEW_LINE, registryAction.ExecutionSequence,
                                        registryAction.Hive, registryAction.Path,
                                        registryAction.DeleteAll));

                                    if (!registryAction.Keys.IsEmpty)
                                    {
                                        for (int k = 0; k < registryAction.Keys.Count; k++)
                                        {
                                            sb.Append(String.Format(
                                                CultureInfo.InvariantCulture,
                                                "{0}\t\t {1}. Key: {2}",
                                                NEW_LINE, k + 1, registryAction.Keys[k].Key));
                                        }
                                    }
                                }
                                else if (fileSystemAction != null)
                                {
                                    sb.Append(String.Format(
                                        CultureInfo.InvariantCulture,
                                        "{0}\t {1}. File System Action Path: {2} DeleteAll: {3}",
                                        NEW_LINE, fileSystemAction.ExecutionSequence,
                                        fileSystemAction.Path, fileSystemAction.DeleteAll));

                                    if (!fileSystemAction.FileEntries.IsEmpty)
                                    {
                                        for (int k = 0; k < fileSystemAction.FileEntries.Count; k++)
                                        {
                                            sb.Append(String.Format(
                                                CultureInfo.InvariantCulture,
                                            "{0}\t\t {1}. File: {2} ComUnregister: {3}",
                                            NEW_LINE, k + 1, fileSystemAction.FileEntries[k].Name,
                                            fileSystemAction.FileEntries[k].ComUnregister));
                                        }
                                    }
                                }
                                else if (customAction != null)
                                {
                                    sb.Append(String.Format(CultureInfo.InvariantCulture,
                                    "{0}\t {1}. Custom Action Type: {2} Assembly: {3}",
                                    NEW_LINE, customAction.ExecutionSequence,
                                    customAction.TypeName, customAction.Assembly.File));
                                }
                            }
                        }
                    }
                }

                Write(sb.ToString());
            }
        }
        #endregion

        #region Monitor
        /// <summary>
        /// The banner ends with an extra CRLF. Monitor lines put their break at the end instead of
        /// the start, so without it the first line would follow the banner's last separator
        /// directly.
        /// </summary>
        public static void StartMonitor()
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(CultureInfo.InvariantCulture,
                    "{0}{0}{0}{0}{1}  Monitor Started {2}  {1}{0}\r\n",
                    NEW_LINE, ITEM_SEPARATOR, StringHelper.Convert(DateTime.Now)));
            }
        }

        /// <summary>
        /// Monitor messages end with the line break instead of starting with it, unlike the scan
        /// and clean messages.
        /// </summary>
        public static void WriteCheckProcess(string path)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "Check Process: {0}{1}", 
                    path, NEW_LINE));
            }
        }

        public static void WriteFoundProcess(string path)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "***Found Process: {0}***{1}", 
                    path, NEW_LINE));
            }
        }

        public static void WriteCheckRegistry(string hive, string path)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "Check Registry: {0}\\{1}{2}",
                    hive, path, NEW_LINE));
            }
        }

        /// <summary>
        /// The two-argument form logs a found key path, formatted as hive\path.
        /// </summary>
        public static void WriteFoundRegistry(string hive, string path)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "***Found Registry: {0}\\{1}***{2}",
                    hive, path, NEW_LINE));
            }
        }

        /// <summary>
        /// Adds the value name in brackets. For example, hive HKLM, path Software\X and key Run
        /// give ***Found Registry: HKLM\Software\X\[Run]***.
        /// </summary>
        public static void WriteFoundRegistry(string hive, string path, string key)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "***Found Registry: {0}\\{1}\\[{2}]***{3}",
                    hive, path, key, NEW_LINE));
            }
        }

        public static void WriteCheckFileSystem(string path)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "Check FileSystem: {0}{1}",
                    path, NEW_LINE));
            }
        }

        /// <summary>
        /// A found directory, marked with asterisks like the other Found lines.
        /// </summary>
        public static void WriteFoundDirectory(string directory)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "***Found Directory: {0}***{1}",
                    directory, NEW_LINE));
            }
        }

        public static void WriteFoundFile(string file)
        {
            if (engineLogWriter != null)
            {
                Write(String.Format(
                    CultureInfo.InvariantCulture,
                    "***Found File: {0}***{1}",
                    file, NEW_LINE));
            }
        }
        #endregion

        /// <summary>
        /// Every message goes through here. Locking on the Logger type serializes writers from
        /// several threads so their blocks don't interleave. Flushing after each write puts the
        /// text in the file at once, where other processes sharing it can read it. Any write or
        /// flush error is swallowed, so logging never throws into the caller.
        /// </summary>
        private static void Write(string text)
        {
            if (engineLogWriter != null)
            {
                try
                {
                    lock (typeof(Logger))
                    {
                        engineLogWriter.Write(text);
                        engineLogWriter.Flush();
                    }
                }
                catch { }
            }
        }
        #endregion
    }
}
