using System;
using System.IO;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// Base for detection rules that find files by size, then content hash, or by version-info
    /// keywords, and collect process, file and registry cleanup actions for each match.
    /// </summary>
    public abstract class FileHashAction : CustomAction
    {
        /// <summary>
        /// Folders searched non-recursively; a null or empty array makes Scan return null.
        /// </summary>
        protected abstract string[] SearchPaths
        {
            get;
        }

        /// <summary>
        /// Wildcard patterns passed to Directory.GetFiles. A pattern containing ".exe" also turns
        /// on the running-process check and the registry scans after a hash match.
        /// </summary>
        protected abstract string[] Filters
        {
            get;
        }

        /// <summary>
        /// Expected file sizes in bytes. Null or empty skips both the size and the hash steps,
        /// because hashes are only checked on files whose size matched.
        /// </summary>
        protected virtual long[] FileLengths
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Expected content hashes, compared through FSHelper.IsHashMatched. Any hash can match a
        /// file of any listed size, since sizes and hashes are not paired by index.
        /// </summary>
        protected virtual byte[][] FileHashs
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Version-info substrings, lowercased and compared with lowercased fields, so any casing
        /// matches.
        /// </summary>
        protected virtual string[] Keywords
        {
            get
            {
                return null;
            }
        }

        protected FileHashAction()
        {
        }

        /// <summary>
        /// Returns null when nothing matched or when an exception escapes, so callers must treat
        /// null as "no actions" rather than as an empty collection.
        /// </summary>
        public override IActionCollection Scan()
        {
            try
            {
                if(SearchPaths == null || SearchPaths.Length == 0)
                {
                    return null;
                }
                if(Filters == null || Filters.Length == 0)
                {
                    return null;
                }
                // The later locals are reused across iterations and overwritten before each use.
                // No value is carried from one file to the next.
                IActionCollection actions = ObjectFactory.CreateActionCollection();
                string[] files = null;
                string file = null;
                string shortName = null;
                string keyword = null;
                string[] names = null;
                string path = null;
                for(int i=0; i<this.SearchPaths.Length; i++)
                {
                    if(FSHelper.DirectoryExists(this.SearchPaths[i]))
                    {
                        for(int n=0; n<this.Filters.Length; n++)
                        {
                            // The filter is lowercased so that the ".exe" IndexOf tests below
                            // match regardless of how a rule spells its patterns.
                            string filter = StringHelper.ToLower(this.Filters[n]);
                            // to find files from directory by filter
                            files = Directory.GetFiles(this.SearchPaths[i], filter);
                            if(files != null && files.Length > 0)
                            {
                                try
                                {
                                    // Refreshed once per filter batch so that
                                    // ProcessHelper.IsRunning sees processes started since the
                                    // previous batch.
                                    ProcessHelper.TakeSnapshot();

                                    for(int j=0; j<files.Length; j++)
                                    {
                                        // Lowercased so the substring tests against lowercased
                                        // registry values match. The short name covers Run entries
                                        // that use the 8.3 form of the path.
                                        file = StringHelper.ToLower(files[j]);
                                        shortName = FSHelper.ConvertToShortName(file);
                                        //
                                        // Step 1 to compare by file lengths
                                        //
                                        if(this.FileLengths != null && this.FileLengths.Length > 0)
                                        {
                                            // A FileInfo failure leaves info null, which skips the
                                            // size step for that file instead of aborting the
                                            // whole batch.
                                            FileInfo info = null;
                                            try
                                            {
                                                info = new FileInfo(file);
                                            }
                                            catch
                                            {
                                            }
                                            if(info != null)
                                            {
                                                for(int k=0; k<this.FileLengths.Length; k++)
                                                {
                                                    if(info.Length == this.FileLengths[k])
                                                    {
                                                        // The check uses the filter, not the file's own
                                                        // extension. Under "*.*" no file is ever treated as
                                                        // an executable.
                                                        bool isExe = (filter.IndexOf(".exe") >  -1);
                                                        bool isRunning = false;
                                                        if(isExe)
                                                        {
                                                            isRunning = ProcessHelper.IsRunning(file);
                                                            DebugLogger.WriteTrace("IsRunning: " + isRunning.ToString() + " filePath: " + file);
                                                        }
                                                        //
                                                        // Step 2 to compare by file hashs
                                                        //
                                                        if(this.FileHashs != null && this.FileHashs.Length > 0)
                                                        {
                                                            // Stops at the first matching hash, so each file is
                                                            // reported at most once per matching size.
                                                            for(int i1=0; i1<this.FileHashs.Length; i1++)
                                                            {
                                                                if(FSHelper.IsHashMatched(file, this.FileHashs[i1]))
                                                                {
                                                                    if(isRunning)
                                                                    {
                                                                        AddProcessAction(ref actions, file);
                                                                    }
                                                                    AddFileSystemAction(ref actions, Path.GetDirectoryName(file), Path.GetFileName(file));
                                                                    
                                                                    // For non-executables only the file itself is
                                                                    // queued. Registry entries are looked up only for
                                                                    // executables.
                                                                    if(!isExe)
                                                                    {
                                                                        break;
                                                                    }
                                                                            
                                                                    #region HKEY_CURRENT_USER - Run
                                                                    try
                                                                    {
                                                                        using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"))
                                                                        {
                                                                            // Run values are command lines, so a substring test
                                                                            // also catches entries that add quotes or arguments
                                                                            // around the path.
                                                                            if(rk != null && rk.ValueCount > 0)
                                                                            {
                                                                                names = rk.GetValueNames();
                                                                                if(names != null && names.Length > 0)
                                                                                {
                                                                                    for(int n1=0; n1<names.Length; n1++)
                                                                                    {
                                                                                        path = rk.GetValue(names[n1], null) as string;
                                                                                        if(path != null)
                                                                                        {
                                                                                            path = StringHelper.ToLower(path);
                                                                                            // A substring match is enough, because the IndexOf
                                                                                            // test also covers exact equality.
                                                                                            if(StringHelper.IsEqual(path, file) || StringHelper.IsEqual(path, shortName)
                                                                                                || path.IndexOf(file) > -1 || path.IndexOf(shortName) > -1)
                                                                                            {
                                                                                                AddRegistryAction(ref actions, Microsoft.Win32.RegistryHive.CurrentUser, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", names[n1]);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    catch(Exception e)
                                                                    {
                                                                        DebugLogger.WriteException(e);
                                                                    }
                                                                    #endregion
                        
                                                                    #region HKEY_CURRENT_USER - ShellNoRoam MuiCache
                                                                    try
                                                                    {
                                                                        // For MUICache the executable path is the value
                                                                        // name, not the value data, so the names themselves
                                                                        // are compared.
                                                                        using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\ShellNoRoam\\MUICache"))
                                                                        {
                                                                            if(rk != null)
                                                                            {
                                                                                names = rk.GetValueNames();
                                                                                if(names != null && names.Length > 0)
                                                                                {
                                                                                    for(int n1=0; n1<names.Length; n1++)
                                                                                    {
                                                                                        path = StringHelper.ToLower(names[n1]);
                                                                                        if(StringHelper.IsEqual(path, file) || StringHelper.IsEqual(path, shortName)
                                                                                            || path.IndexOf(file) > -1 || path.IndexOf(shortName) > -1)
                                                                                        {
                                                                                            // The lowercased name is passed on, not the
                                                                                            // original. This relies on registry value names
                                                                                            // being compared without regard to case.
                                                                                            AddRegistryAction(ref actions, Microsoft.Win32.RegistryHive.CurrentUser, "SOFTWARE\\Microsoft\\Windows\\ShellNoRoam\\MUICache", path);
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    catch(Exception e)
                                                                    {
                                                                        DebugLogger.WriteException(e);
                                                                    }
                                                                    #endregion
                                                                    
                                                                    #region HKEY_LOCAL_MACHINE - Run
                                                                    try
                                                                    {
                                                                        using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"))
                                                                        {
                                                                            if(rk != null && rk.ValueCount > 0)
                                                                            {
                                                                                names = rk.GetValueNames();
                                                                                if(names != null && names.Length > 0)
                                                                                {
                                                                                    for(int n1=0; n1<names.Length; n1++)
                                                                                    {
                                                                                        path = rk.GetValue(names[n1], null) as string;
                                                                                        if(path != null)
                                                                                        {
                                                                                            path = StringHelper.ToLower(path);
                                                                                            if(StringHelper.IsEqual(path, file) || StringHelper.IsEqual(path, shortName)
                                                                                                || path.IndexOf(file) > -1 || path.IndexOf(shortName) > -1)
                                                                                            {
                                                                                                AddRegistryAction(ref actions, Microsoft.Win32.RegistryHive.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", names[n1]);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    catch(Exception e)
                                                                    {
                                                                        DebugLogger.WriteException(e);
                                                                    }
                                                                    #endregion
                                                                    
                                                                    #region HKEY_USERS - ShellNoRoam MuiCache
                                                                    try
                                                                    {
                                                                        // Covers the MUICache of every loaded user hive, not
                                                                        // only the current user's.
                                                                        string[] userSids = Microsoft.Win32.Registry.Users.GetSubKeyNames();
                                                                        if(userSids != null && userSids.Length > 0)
                                                                        {
                                                                            for(int s=0; s<userSids.Length; s++)
                                                                            {
                                                                                string snr = userSids[s] + "\\SOFTWARE\\Microsoft\\Windows\\ShellNoRoam\\MUICache";
                                                                                // Each hive is opened in its own try block, so one
                                                                                // unreadable user key does not stop the scan of the
                                                                                // others.
                                                                                try
                                                                                {
                                                                                    using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.Users.OpenSubKey(snr))
                                                                                    {
                                                                                        if(rk != null)
                                                                                        {
                                                                                            names = rk.GetValueNames();
                                                                                            if(names != null && names.Length > 0)
                                                                                            {
                                                                                                for(int n1=0; n1<names.Length; n1++)
                                                                                                {
                                                                                                    path = StringHelper.ToLower(names[n1]);
                                                                                                    if(StringHelper.IsEqual(path, file) || StringHelper.IsEqual(path, shortName)
                                                                                                        || path.IndexOf(file) > -1 || path.IndexOf(shortName) > -1)
                                                                                                    {
                                                                                                        AddRegistryAction(ref actions, Microsoft.Win32.RegistryHive.Users, snr, path);
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                                catch(Exception e)
                                                                                {
                                                                                    DebugLogger.WriteException(e);
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    catch(Exception e)
                                                                    {
                                                                        DebugLogger.WriteException(e);
                                                                    }
                                                                    #endregion

                                                                    // Leaves the hash loop once an executable has been
                                                                    // reported, so its registry scans run only once.
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                   
                                        //
                                        // Step 3 to compare by keyword
                                        //
                                        if(this.Keywords != null && this.Keywords.Length > 0)
                                        {
                                            // Version info is read again for every keyword. A read
                                            // failure here is caught by the batch catch and ends
                                            // the rest of this filter's files.
                                            for(int i2=0; i2<this.Keywords.Length; i2++)
                                            {
                                                System.Diagnostics.FileVersionInfo fv = System.Diagnostics.FileVersionInfo.GetVersionInfo(file);
                                                if(fv != null)
                                                {
                                                    keyword = StringHelper.ToLower(this.Keywords[i2]);
                                                    // StringHelper.ToLower must accept the null fields
                                                    // that FileVersionInfo returns for missing entries.
                                                    // A match on any one field is enough.
                                                    if(StringHelper.ToLower(fv.CompanyName).IndexOf(keyword)>-1
                                                        || StringHelper.ToLower(fv.FileDescription).IndexOf(keyword)>-1
                                                        || StringHelper.ToLower(fv.Comments).IndexOf(keyword)>-1
                                                        || StringHelper.ToLower(fv.ProductName).IndexOf(keyword)>-1
                                                        || StringHelper.ToLower(fv.LegalCopyright).IndexOf(keyword)>-1
                                                        || StringHelper.ToLower(fv.LegalTrademarks).IndexOf(keyword)>-1)
                                                    {
                                                        #region Keyword matched
                                                        // Keyword matches check for a running process
                                                        // regardless of the filter. The registry scans below
                                                        // still need an ".exe" filter.
                                                        if(ProcessHelper.IsRunning(file))
                                                        {
                                                            AddProcessAction(ref actions, file);
                                                        }
                                                        AddFileSystemAction(ref actions, Path.GetDirectoryName(file), Path.GetFileName(file));

                                                        if(filter.IndexOf(".exe") > -1)
                                                        {
                                                            #region HKEY_CURRENT_USER - Run
                                                            try
                                                            {
                                                                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"))
                                                                {
                                                                    if(rk != null && rk.ValueCount > 0)
                                                                    {
                                                                        names = rk.GetValueNames();
                                                                        if(names != null && names.Length > 0)
                                                                        {
                                                                            for(int n1=0; n1<names.Length; n1++)
                                                                            {
                                                                                path = rk.GetValue(names[n1], null) as string;
                                                                                if(path != null)
                                                                                {
                                                                                    path = StringHelper.ToLower(path);
                                                                                    if(StringHelper.IsEqual(path, file) || StringHelper.IsEqual(path, shortName)
                                                                                        || path.IndexOf(file) > -1 || path.IndexOf(shortName) > -1)
                                                                                    {
                                                                                        AddRegistryAction(ref actions, Microsoft.Win32.RegistryHive.CurrentUser, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", names[n1]);
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch(Exception e)
                                                            {
                                                                DebugLogger.WriteException(e);
                                                            }
                                                            #endregion
                    
                                                            #region HKEY_CURRENT_USER - ShellNoRoam MuiCache
                                                            try
                                                            {
                                                                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\ShellNoRoam\\MUICache"))
                                                                {
                                                                    if(rk != null)
                                                                    {
                                                                        names = rk.GetValueNames();
                                                                        if(names != null && names.Length > 0)
                                                                        {
                                                                            for(int n1=0; n1<names.Length; n1++)
                                                                            {
                                                                                path = StringHelper.ToLower(names[n1]);
                                                                                if(StringHelper.IsEqual(path, file) || StringHelper.IsEqual(path, shortName)
                                                                                    || path.IndexOf(file) > -1 || path.IndexOf(shortName) > -1)
                                                                                {
                                                                                    AddRegistryAction(ref actions, Microsoft.Win32.RegistryHive.CurrentUser, "SOFTWARE\\Microsoft\\Windows\\ShellNoRoam\\MUICache", path);
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch(Exception e)
                                                            {
                                                                DebugLogger.WriteException(e);
                                                            }
                                                            #endregion
                                                            
                                                            #region HKEY_LOCAL_MACHINE - Run
                                                            try
                                                            {
                                                                using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run"))
                                                                {
                                                                    if(rk != null && rk.ValueCount > 0)
                                                                    {
                                                                        names = rk.GetValueNames();
                                                                        if(names != null && names.Length > 0)
                                                                        {
                                                                            for(int n1=0; n1<names.Length; n1++)
                                                                            {
                                                                                path = rk.GetValue(names[n1], null) as string;
                                                                                if(path != null)
                                                                                {
                                                                                    path = StringHelper.ToLower(path);
                                                                                    if(StringHelper.IsEqual(path, file) || StringHelper.IsEqual(path, shortName)
                                                                                        || path.IndexOf(file) > -1 || path.IndexOf(shortName) > -1)
                                                                                    {
                                                                                        AddRegistryAction(ref actions, Microsoft.Win32.RegistryHive.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", names[n1]);
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch(Exception e)
                                                            {
                                                                DebugLogger.WriteException(e);
                                                            }
                                                            #endregion
                    
                                                            #region HKEY_USERS - ShellNoRoam MuiCache
                                                            try
                                                            {
                                                                string[] userSids = Microsoft.Win32.Registry.Users.GetSubKeyNames();
                                                                if(userSids != null && userSids.Length > 0)
                                                                {
                                                                    for(int s=0; s<userSids.Length; s++)
                                                                    {
                                                                        string snr = userSids[s] + "\\SOFTWARE\\Microsoft\\Windows\\ShellNoRoam\\MUICache";
                                                                        try
                                                                        {
                                                                            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.Users.OpenSubKey(snr))
                                                                            {
                                                                                if(rk != null)
                                                                                {
                                                                                    names = rk.GetValueNames();
                                                                                    if(names != null && names.Length > 0)
                                                                                    {
                                                                                        for(int n1=0; n1<names.Length; n1++)
                                                                                        {
                                                                                            path = StringHelper.ToLower(names[n1]);
                                                                                            if(StringHelper.IsEqual(path, file) || StringHelper.IsEqual(path, shortName)
                                                                                                || path.IndexOf(file) > -1 || path.IndexOf(shortName) > -1)
                                                                                            {
                                                                                                AddRegistryAction(ref actions, Microsoft.Win32.RegistryHive.Users, snr, path);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        catch(Exception e)
                                                                        {
                                                                            DebugLogger.WriteException(e);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            catch(Exception e)
                                                            {
                                                                DebugLogger.WriteException(e);
                                                            }
                                                            #endregion
                                                        }
                                                        #endregion
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch(Exception e)
                                {
                                    // One failing file stops the rest of its filter batch, but the
                                    // other filters and search paths still run.
                                    DebugLogger.WriteException(e);
                                }
                            }
                        }
                    }
                }
                // An empty collection is reported as null, the same as a failed scan.
                return actions.Count > 0 ? actions : null;
            }
            catch(Exception e)
            {
                DebugLogger.WriteException(e);
            }
            return null;
        }
  
    }
}
