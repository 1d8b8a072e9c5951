using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// Use a file with specific name hey word and file hash to detect a random generated root folder. You can lock down specific folder using the hash and file name of a file in
    /// the folder to form a 1 : n relationship. If the file match in hash and name, the rest of the files in that folder are the malicious files that need to be removed.
    /// </summary>
    public abstract class RandomFolderFileHashAction : CustomAction
    {
        /// <summary>
        /// This is a relative path, opened below both CurrentUser and LocalMachine. The per-user
        /// branch builds the same path as its own string under each user SID.
        /// </summary>
        private const string REGISTRY_PATH_RUN = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

        /// <summary>
        /// Gets the search paths to look for random generated folders.
        /// </summary>
        /// <value>The search paths.</value>
        protected abstract string[] SearchPaths
        {
            get;
        }

        /// <summary>
        /// Gets filters to screen files or folders that probably match.
        /// </summary>
        /// <value>The filters.</value>
        protected abstract string[] Filters
        {
            get;
        }

        /// <summary>
        /// Gets paths to ingore in order to get rid of some false alarm.
        /// </summary>
        /// <value>The ignore paths.</value>
        protected abstract string[] IgnorePaths
        {
            get;
        }

        /// <summary>
        /// Gets the possible file size of a file that matches.
        /// </summary>
        /// <value>The file lengths.</value>
        protected virtual long[] FileLengths
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the file hashs of target files.
        /// </summary>
        /// <value>The file hashs.</value>
        protected virtual byte[][] FileHashs
        {
            get { return null; }
        }

        /// <summary>
        /// Gets keywords that can be used to verify if this folder is the one under detection.
        /// </summary>
        /// <value>The keywords.</value>
        protected virtual string[] Keywords
        {
            get { return null; }
        }

        /// <summary>
        /// Scans the computer and returns the action collection that can remediate malicious files if any detected.
        /// </summary>
        /// <returns>The action collection</returns>
        public override IActionCollection Scan()
        {
            // The collection is created before any search, so the Add helpers never need to create
            // one during the scan.
            IActionCollection actions = ObjectFactory.CreateActionCollection();

            // With no search paths or filters the scan returns null, the same result as finding
            // nothing.
            if (this.SearchPaths == null || this.SearchPaths.Length == 0)
            {
                return null;
            }

            if (this.Filters == null || this.Filters.Length == 0)
            {
                return null;
            }

            for (int i = 0; i < this.SearchPaths.Length; i++)
            {
                string searchPath = this.SearchPaths[i];
                if (FSHelper.DirectoryExists(searchPath))
                {
                    for (int j = 0; j < this.Filters.Length; j++)
                    {
                        string filter = this.Filters[j];
                        SafeNativeMethods.WIN32_FIND_DATA findData = new SafeNativeMethods.WIN32_FIND_DATA();

                        // INVALID_HANDLE_VALUE means no entry matched. This ends the whole scan
                        // with null, including any actions already gathered from earlier paths or
                        // filters.
                        int h = SafeNativeMethods.FindFirstFile(Path.Combine(searchPath, filter), ref findData);
                        if (h == SafeNativeMethods.INVALID_HANDLE_VALUE)
                        {
                            return null;
                        }

                        string name = findData.cFileName;
                        // An empty name ends the loop. It is set when FindNextFile returns 0.
                        while (name.Length != 0)
                        {
                            // FILE_ATTRIBUTE_DIRECTORY marks a directory. Only real subfolders are
                            // candidates; "." and ".." are skipped.
                            if ((findData.dwFileAttributes & SafeNativeMethods.FILE_ATTRIBUTE_DIRECTORY) == SafeNativeMethods.FILE_ATTRIBUTE_DIRECTORY && name != "." && name != "..")
                            {
                                bool ignored = false;
                                if (this.IgnorePaths != null && this.IgnorePaths.Length > 0)
                                {
                                    for (int k = 0; k < this.IgnorePaths.Length; k++)
                                    {
                                        // Ignore entries are compared against the bare folder
                                        // name, not the full path.
                                        if (StringHelper.IsEqual(name, this.IgnorePaths[k]))
                                        {
                                            ignored = true;
                                            break;
                                        }
                                    }
                                }

                                if (!ignored)
                                {
                                    // The path is lowercased so that it lines up with the
                                    // lowercased registry values it is later searched in.
                                    string childPath = StringHelper.ToLower(Path.Combine(searchPath, name));
                                    // HasMatch may already add process and registry actions for
                                    // the matching file before the folder itself is added here.
                                    if (this.HasMatch(childPath, filter, actions))
                                    {
                                        // the file system
                                        AddFileSystemAction(ref actions, childPath, null);
                                        
                                        // browser helper key
                                        string path = "SOFTWARE\\" + name;
                                        // Each registry probe has its own try block, so a failure
                                        // on one key is logged and the remaining probes still run.
                                        try
                                        {
                                            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                                            {
                                                if (key != null)
                                                {
                                                    AddRegistryAction(ref actions, RegistryHive.CurrentUser, path, null);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        // user autorun
                                        try
                                        {
                                            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRY_PATH_RUN))
                                            {
                                                // The folder name is used as the Run value name.
                                                // Values that are not strings are not collected.
                                                if (key != null && key.ValueCount > 0)
                                                {
                                                    string value = key.GetValue(name, null) as string;
                                                    if (value != null)
                                                    {
                                                        AddRegistryAction(ref actions, RegistryHive.CurrentUser, REGISTRY_PATH_RUN, name);
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        // browser helper key
                                        path = "SOFTWARE\\" + name;
                                        try
                                        {
                                            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                                            {
                                                if (key != null)
                                                {
                                                    AddRegistryAction(ref actions, RegistryHive.LocalMachine, path, null);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        // user autorun
                                        try
                                        {
                                            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH_RUN))
                                            {
                                                if (key != null && key.ValueCount > 0)
                                                {
                                                    string value = key.GetValue(name, null) as string;
                                                    if (value != null)
                                                    {
                                                        AddRegistryAction(ref actions, RegistryHive.LocalMachine, REGISTRY_PATH_RUN, name);
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        try
                                        {
                                            // The subkeys of HKEY_USERS are the loaded user
                                            // profiles. At this point path still holds "SOFTWARE\"
                                            // plus the folder name.
                                            string[] userSIDs = Registry.Users.GetSubKeyNames();
                                            if (userSIDs != null && userSIDs.Length > 0)
                                            {
                                                for (int k = 0; k < userSIDs.Length; k++)
                                                {
                                                    // browser helper key
                                                    string userPath = userSIDs[k] + "\\" + path;
                                                    try
                                                    {
                                                        using (RegistryKey key = Registry.Users.OpenSubKey(userPath))
                                                        {
                                                            if (key != null)
                                                            {
                                                                AddRegistryAction(ref actions, RegistryHive.Users, userPath, null);
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        DebugLogger.WriteException(ex);
                                                    }

                                                    // user autorun
                                                    userPath = userSIDs[k] + "\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
                                                    // This open is outside the inner try block. If it
                                                    // throws, the loop stops and the remaining SIDs are
                                                    // skipped through the outer catch.
                                                    using (RegistryKey key = Registry.Users.OpenSubKey(userPath))
                                                    {
                                                        if (key != null && key.ValueCount > 0)
                                                        {
                                                            string value = key.GetValue(name, null) as string;
                                                            if (value != null)
                                                            {
                                                                AddRegistryAction(ref actions, RegistryHive.Users, userPath, name);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        // install key
                                        // under Win 2000/XP/2003, there are two places to check:
                                        // HKLM: Run, --> software\Microsoft\Windows\CurrentVersion\Run 
                                        // HKLM: uninstall entry: --> software\Microsoft\Windows\CurrentVersion\App Management\ARPCache	
                                        path = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Management\\ARPCache\\" + name;
                                        // The ARPCache subkey is named after the folder itself.
                                        try
                                        {
                                            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                                            {
                                                if (key != null)
                                                {
                                                    AddRegistryAction(ref actions, RegistryHive.LocalMachine, path, null);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        // install entry
                                        path = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + name;
                                        // The Uninstall entry is looked up by the folder name as
                                        // its key name.
                                        try
                                        {
                                            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                                            {
                                                if (key != null)
                                                {
                                                    AddRegistryAction(ref actions, RegistryHive.LocalMachine, path, null);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }
                                    }
                                }
                            }

                            // A return value of 0 means there are no further entries. Setting the
                            // name to empty then ends the loop.
                            if (SafeNativeMethods.FindNextFile(h, ref findData) != 0)
                            {
                                name = findData.cFileName;
                            }
                            else
                            {
                                name = string.Empty;
                            }
                        }

                        SafeNativeMethods.FindClose(h);
                    }
                }
            }

            // Null signals that nothing was found. Callers never receive an empty collection.
            return actions.Count > 0 ? actions : null;
        }

        /// <summary>
        /// This searches the folder tree depth-first with the same filter used for the folders. It
        /// stops at the first file that IsMatch accepts, so only one matching file is needed to
        /// flag the folder.
        /// </summary>
        private bool HasMatch(string searchPath, string filter, IActionCollection actions)
        {
            SafeNativeMethods.WIN32_FIND_DATA findData = new SafeNativeMethods.WIN32_FIND_DATA();

            int h = SafeNativeMethods.FindFirstFile(Path.Combine(searchPath, filter), ref findData);
            if (h == SafeNativeMethods.INVALID_HANDLE_VALUE)
            {
                return false;
            }

            try
            {
                string name = findData.cFileName;
                while (name.Length != 0)
                {
                    string childPath;
                    if ((findData.dwFileAttributes & SafeNativeMethods.FILE_ATTRIBUTE_DIRECTORY) == SafeNativeMethods.FILE_ATTRIBUTE_DIRECTORY)
                    {
                        // Subfolders are searched recursively, and a match anywhere below them
                        // counts as a match for the top folder.
                        if (name != "." && name != ".." &&
                            this.HasMatch(Path.Combine(searchPath, name), filter, actions))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // The full path is lowercased before matching because IsMatch compares it
                        // against lowercased registry text.
                        childPath = StringHelper.ToLower(Path.Combine(searchPath, name));
                        if (this.IsMatch(childPath, actions))
                        {
                            return true;
                        }
                    }

                    if (SafeNativeMethods.FindNextFile(h, ref findData) != 0)
                    {
                        name = findData.cFileName;
                    }
                    else
                    {
                        name = string.Empty;
                    }
                }
            }
            finally
            {
                // The find handle is closed even on the early returns from inside the loop.
                SafeNativeMethods.FindClose(h);
            }

            return false;
        }

        /// <summary>
        /// The long name arrives already lowercased. The short 8.3 form is also tried, because
        /// registry entries may hold either form.
        /// </summary>
        private bool IsMatch(string longName, IActionCollection actions)
        {
            bool match = false;

            // The short name is taken once and reused for every registry comparison below.
            string shortName = FSHelper.ConvertToShortName(longName);

            string[] valueNames = null;
            string val = null;

            // check the file lengths
            if (this.FileLengths != null && this.FileLengths.Length > 0)
            {
                FileInfo fi = null;
                try
                {
                    fi = new FileInfo(longName);
                }
                catch
                {
                }

                if (fi != null)
                {
                    for (int i = 0; i < this.FileLengths.Length; i++)
                    {
                        // The size acts as a cheap filter before hashing. Only the first length
                        // that matches is acted on.
                        if (fi.Length == this.FileLengths[i])
                        {
                            // got the size, but still need to check the hash
                            bool exe = StringHelper.IsEqual(Path.GetExtension(longName), ".exe");
                            // The running state is read once, before hashing, and decides later
                            // whether the process is queued for termination.
                            bool running = ProcessHelper.IsRunning(longName);

                            // check the file hash
                            if (this.FileHashs != null && this.FileHashs.Length > 0)
                            {
                                for (int j = 0; j < this.FileHashs.Length; j++)
                                {
                                    if (FSHelper.IsHashMatched(longName, this.FileHashs[j]))
                                    {
                                        match = true;

                                        // A matching non-exe file flags the folder without any
                                        // search for registry leads.
                                        if (!exe)
                                        {
                                            break;
                                        }

                                        if (running)
                                        {
                                            AddProcessAction(ref actions, longName);
                                        }
                                        // means we found some leads, need to locate the related registry entry
                                        // user autorun
                                        try
                                        {
                                            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRY_PATH_RUN))
                                            {
                                                if (key != null && key.ValueCount > 0)
                                                {
                                                    valueNames = key.GetValueNames();
                                                    if (valueNames != null && valueNames.Length > 0)
                                                    {
                                                        for (int k = 0; k < valueNames.Length; k++)
                                                        {
                                                            val = key.GetValue(valueNames[k], null) as string;
                                                            if (val != null)
                                                            {
                                                                val = StringHelper.ToLower(val);
                                                                // Containment is checked as well as equality so that
                                                                // command lines match too. For example, a value of
                                                                // "\"c:\\dir\\a.exe\" /s" contains the long name
                                                                // "c:\\dir\\a.exe".
                                                                if (StringHelper.IsEqual(val, longName) ||
                                                                    StringHelper.IsEqual(val, shortName) ||
                                                                    val.IndexOf(longName) > -1 ||
                                                                    val.IndexOf(shortName) > -1)
                                                                {
                                                                    AddRegistryAction(ref actions,
                                                                                      RegistryHive.CurrentUser,
                                                                                      REGISTRY_PATH_RUN,
                                                                                      valueNames[k]);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        // browser helper key
                                        try
                                        {
                                            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(
                                                @"SOFTWARE\Microsoft\Windows\ShellNoRoam\MUICache"))
                                            {
                                                if (key != null)
                                                {
                                                    valueNames = key.GetValueNames();
                                                    if (valueNames != null && valueNames.Length > 0)
                                                    {
                                                        for (int k = 0; k < valueNames.Length; k++)
                                                        {
                                                            // MUICache keeps paths in its value names rather
                                                            // than in its data. The lowercased name is stored as
                                                            // the key, and only the first hit is taken.
                                                            val = StringHelper.ToLower(valueNames[k]);
                                                            if (StringHelper.IsEqual(val, longName) ||
                                                                StringHelper.IsEqual(val, shortName) ||
                                                                val.IndexOf(longName) > -1 ||
                                                                val.IndexOf(shortName) > -1)
                                                            {
                                                                AddRegistryAction(ref actions,
                                                                                  RegistryHive.CurrentUser,
                                                                                  @"SOFTWARE\Microsoft\Windows\ShellNoRoam\MUICache",
                                                                                  val);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        // system autorun
                                        try
                                        {
                                            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH_RUN))
                                            {
                                                if (key != null && key.ValueCount > 0)
                                                {
                                                    valueNames = key.GetValueNames();
                                                    if (valueNames != null && valueNames.Length > 0)
                                                    {
                                                        for (int k = 0; k < valueNames.Length; k++)
                                                        {
                                                            val = key.GetValue(valueNames[k], null) as string;
                                                            if (val != null)
                                                            {
                                                                val = StringHelper.ToLower(val);
                                                                if (StringHelper.IsEqual(val, longName) ||
                                                                    StringHelper.IsEqual(val, shortName) ||
                                                                    val.IndexOf(longName) > -1 ||
                                                                    val.IndexOf(shortName) > -1)
                                                                {
                                                                    AddRegistryAction(ref actions,
                                                                                      RegistryHive.LocalMachine,
                                                                                      REGISTRY_PATH_RUN,
                                                                                      valueNames[k]);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        // user autorun
                                        try
                                        {
                                            string[] userSIDs = Registry.Users.GetSubKeyNames();
                                            if (userSIDs != null && userSIDs.Length > 0)
                                            {
                                                for (int k = 0; k < userSIDs.Length; k++)
                                                {
                                                    // browser helper key
                                                    string path = userSIDs[k] +
                                                                  @"\SOFTWARE\Microsoft\Windows\ShellNoRoam\MUICache";
                                                    try
                                                    {
                                                        using (RegistryKey key = Registry.Users.OpenSubKey(path))
                                                        {
                                                            if (key != null)
                                                            {
                                                                valueNames = key.GetValueNames();
                                                                if (valueNames != null && valueNames.Length > 0)
                                                                {
                                                                    for (int m = 0; m < valueNames.Length; m++)
                                                                    {
                                                                        val = StringHelper.ToLower(valueNames[m]);
                                                                        if (StringHelper.IsEqual(val, longName) ||
                                                                            StringHelper.IsEqual(val, shortName) ||
                                                                            val.IndexOf(longName) > -1 ||
                                                                            val.IndexOf(shortName) > -1)
                                                                        {
                                                                            AddRegistryAction(ref actions,
                                                                                              RegistryHive.
                                                                                                 Users,
                                                                                              path,
                                                                                              val);
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        DebugLogger.WriteException(ex);
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            DebugLogger.WriteException(ex);
                                        }

                                        // After the first matching hash, the remaining hashes are
                                        // not tried.
                                        break;
                                    }
                                }
                            }

                            // reaches here that means the file size is match but the hash doesn't,
                            break;
                        }
                    }
                }
            }

            // check keywords
            if (this.Keywords != null && this.Keywords.Length > 0)
            {
                // Keywords are checked even when the hash test already matched. Each matching
                // keyword repeats the registry search, and the Add helpers drop the duplicates.
                for (int i = 0; i < this.Keywords.Length; i++)
                {
                    // The version info is read once for each keyword rather than once for the
                    // file.
                    FileVersionInfo file = FileVersionInfo.GetVersionInfo(longName);
                    if (file != null)
                    {
                        string keyword = StringHelper.ToLower(this.Keywords[i]);
                        // Both sides are lowercased, so a keyword matches as a substring
                        // regardless of case in any of these version fields.
                        if (StringHelper.ToLower(file.CompanyName).IndexOf(keyword) > -1 ||
                            StringHelper.ToLower(file.FileDescription).IndexOf(keyword) > -1 ||
                            StringHelper.ToLower(file.Comments).IndexOf(keyword) > -1 ||
                            StringHelper.ToLower(file.ProductName).IndexOf(keyword) > -1 ||
                            StringHelper.ToLower(file.LegalCopyright).IndexOf(keyword) > -1 ||
                            StringHelper.ToLower(file.LegalTrademarks).IndexOf(keyword) > -1)
                        {
                            match = true;

                            // Only exe files trigger the registry search, and unlike the hash path
                            // no process action is added here.
                            if (StringHelper.IsEqual(Path.GetExtension(longName), ".exe"))
                            {
                                // means we found some leads, need to locate the related registry entry
                                // user autorun
                                try
                                {
                                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRY_PATH_RUN))
                                    {
                                        if (key != null && key.ValueCount > 0)
                                        {
                                            valueNames = key.GetValueNames();
                                            if (valueNames != null && valueNames.Length > 0)
                                            {
                                                for (int j = 0; j < valueNames.Length; j++)
                                                {
                                                    val = key.GetValue(valueNames[j], null) as string;
                                                    if (val != null)
                                                    {
                                                        val = StringHelper.ToLower(val);
                                                        if (StringHelper.IsEqual(val, longName) ||
                                                            StringHelper.IsEqual(val, shortName) ||
                                                            val.IndexOf(longName) > -1 ||
                                                            val.IndexOf(shortName) > -1)
                                                        {
                                                            AddRegistryAction(ref actions,
                                                                              RegistryHive.CurrentUser,
                                                                              REGISTRY_PATH_RUN,
                                                                              valueNames[j]);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    DebugLogger.WriteException(ex);
                                }

                                // browser helper key
                                try
                                {
                                    using (RegistryKey key = Registry.CurrentUser.OpenSubKey(
                                        @"SOFTWARE\Microsoft\Windows\ShellNoRoam\MUICache"))
                                    {
                                        if (key != null)
                                        {
                                            valueNames = key.GetValueNames();
                                            if (valueNames != null && valueNames.Length > 0)
                                            {
                                                for (int j = 0; j < valueNames.Length; j++)
                                                {
                                                    val = StringHelper.ToLower(valueNames[j]);
                                                    if (StringHelper.IsEqual(val, longName) ||
                                                        StringHelper.IsEqual(val, shortName) ||
                                                        val.IndexOf(longName) > -1 ||
                                                        val.IndexOf(shortName) > -1)
                                                    {
                                                        AddRegistryAction(ref actions,
                                                                          RegistryHive.CurrentUser,
                                                                          @"SOFTWARE\Microsoft\Windows\ShellNoRoam\MUICache",
                                                                          val);
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    DebugLogger.WriteException(ex);
                                }


                                // system autorun
                                try
                                {
                                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH_RUN))
                                    {
                                        if (key != null && key.ValueCount > 0)
                                        {
                                            valueNames = key.GetValueNames();
                                            if (valueNames != null && valueNames.Length > 0)
                                            {
                                                for (int j = 0; j < valueNames.Length; j++)
                                                {
                                                    val = key.GetValue(valueNames[j], null) as string;
                                                    if (val != null)
                                                    {
                                                        val = StringHelper.ToLower(val);
                                                        if (StringHelper.IsEqual(val, longName) ||
                                                            StringHelper.IsEqual(val, shortName) ||
                                                            val.IndexOf(longName) > -1 ||
                                                            val.IndexOf(shortName) > -1)
                                                        {
                                                            AddRegistryAction(ref actions,
                                                                              RegistryHive.LocalMachine,
                                                                              REGISTRY_PATH_RUN,
                                                                              valueNames[j]);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    DebugLogger.WriteException(ex);
                                }

                                // user autorun
                                try
                                {
                                    string[] userSIDs = Registry.Users.GetSubKeyNames();
                                    if (userSIDs != null && userSIDs.Length > 0)
                                    {
                                        for (int j = 0; j < userSIDs.Length; j++)
                                        {
                                            // browser helper key
                                            string path = userSIDs[j] +
                                                          @"\SOFTWARE\Microsoft\Windows\ShellNoRoam\MUICache";
                                            try
                                            {
                                                using (RegistryKey key = Registry.Users.OpenSubKey(path))
                                                {
                                                    if (key != null)
                                                    {
                                                        valueNames = key.GetValueNames();
                                                        if (valueNames != null && valueNames.Length > 0)
                                                        {
                                                            for (int m = 0; m < valueNames.Length; m++)
                                                            {
                                                                val = StringHelper.ToLower(valueNames[m]);
                                                                if (StringHelper.IsEqual(val, longName) ||
                                                                    StringHelper.IsEqual(val, shortName) ||
                                                                    val.IndexOf(longName) > -1 ||
                                                                    val.IndexOf(shortName) > -1)
                                                                {
                                                                    AddRegistryAction(ref actions, RegistryHive.Users, path, val);
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                DebugLogger.WriteException(ex);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    DebugLogger.WriteException(ex);
                                }
                            }
                        }
                    }
                }
            }

            // The result is true if either the size-and-hash test or the keyword test matched.
            return match;
        }
    }
}
