using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// Implementation taking files under the given common file folders as examples.
    /// </summary>
    public abstract class CommonProgramFilesRandomFolder : RandomFolderFileHashAction
    {
        /// <summary>
        /// Gets the search paths to look for random generated folders.
        /// </summary>
        /// <value>The search paths.</value>
        protected override string[] SearchPaths
        {
            get
            {
                // Only the direct subfolders of the common program files folder are candidates for
                // flagging.
                return new string[] {
                                        FSHelper.CommonFiles,
                                    };
            }
        }

        /// <summary>
        /// Gets filters to screen files or folders that probably match.
        /// </summary>
        /// <value>The filters.</value>
        protected override string[] Filters
        {
            get
            {
                // "*.*" is used both to list candidate folders and to search the files inside each
                // folder in HasMatch.
                return new string[] {
                                        "*.*",
                                    };
            }
        }

        /// <summary>
        /// Gets paths to ingore in order to get rid of some false alarm.
        /// </summary>
        /// <value>The ignore paths.</value>
        protected override string[] IgnorePaths
        {
            get
            {
                // These names are compared with the bare subfolder names, so shared vendor folders
                // are never flagged even if a file inside them matches.
                return new string[] {
                                        "Adobe",
                                        "Business Objects",
                                        "Crystal Decisions",
                                        "Designer",
                                        "InstallShield",
                                        "Java",
                                        "L&H",
                                        "Merge Modules",
                                        "Microsoft Shared",
                                        "MSSoap",
                                        "Network Associates",
                                        "ODBC",
                                        "Real",
                                        "Services",
                                        "Sony Shared",
                                        "SpeechEngines",
                                        "Symantec Shared",
                                        "SYSTEM",
                                        "Wise Installation Wizard",
                                        "xing shared",
                                    };
            }
        }
    }
}
