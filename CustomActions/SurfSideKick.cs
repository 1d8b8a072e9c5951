using System;
using System.IO;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// 	SurfSideKick
    /// </summary>
    public sealed class SurfSideKick : CustomAction
    {
        #region Constants

        private const long File1Length = 91136;

        #endregion
        private static readonly byte[] File1Hash = new byte[] { 0xc4, 0xa6, 0x00, 0x30, 0xc5, 0xb5, 0xeb, 0xd4, 0xcc, 0xe8, 0xfc, 0xe0, 0x0a, 0xcd, 0x37, 0xfd };

        #region Scan

        /// <summary>
        /// Finds one executable by size and hash, then collects leftover folders, registry keys and
        /// Run entries whose names contain "surfsidekick".
        /// </summary>
        public override IActionCollection Scan()
        {
            try
            {
                // The last argument, null, is passed through to InternalFileHashAction as given.
                InternalFileHashAction hashAction = new InternalFileHashAction(new string[] { FSHelper.SystemDirectory }, new string[] { "*.exe" }, new long[] { File1Length }, new byte[][] { File1Hash }, null);
                IActionCollection actions = hashAction.Scan();
                // A hash scan with no result still needs a collection, so the folder and registry
                // checks below can add to it.
                if (actions == null)
                    actions = ObjectFactory.CreateActionCollection();
                // The pattern is a prefix match, so "SurfSideKick 3" is found as well as
                // "SurfSideKick".
                string[] pathNames = Directory.GetDirectories(FSHelper.ProgramFiles, "surfsidekick*");
                if (pathNames != null && pathNames.Length > 0)
                {
                    for (int i = 0; i < pathNames.Length; i++)
                    {
                        AddFileSystemAction(ref actions, pathNames[i]);
                    }
                }
                // Key names are lowered before the search, so any casing of "surfsidekick"
                // anywhere in the name is a match.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE");
                // Every opened key is closed in a finally block, so an exception while reading
                // names still frees the handle.
                try
                {
                    if (key != null)
                    {
                        string[] subKeys = key.GetSubKeyNames();
                        if (subKeys != null && subKeys.Length > 0)
                        {
                            for (int i = 0; i < subKeys.Length; i++)
                            {
                                if (StringHelper.ToLower(subKeys[i]).IndexOf("surfsidekick") > -1)
                                {
                                    AddRegistryAction(ref actions, RegistryHive.CurrentUser, @"SOFTWARE\" + subKeys[i]);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (key != null)
                    {
                        key.Close();
                    }
                }
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE");
                try
                {
                    if (key != null)
                    {
                        string[] subKeys = key.GetSubKeyNames();
                        if (subKeys != null && subKeys.Length > 0)
                        {
                            for (int i = 0; i < subKeys.Length; i++)
                            {
                                if (StringHelper.ToLower(subKeys[i]).IndexOf("surfsidekick") > -1)
                                {
                                    AddRegistryAction(ref actions, RegistryHive.LocalMachine, @"SOFTWARE\" + subKeys[i]);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (key != null)
                    {
                        key.Close();
                    }
                }
                // Each user hive under HKEY_USERS is checked; an error here is logged and the
                // Run-entry checks below still go on.
                try
                {
                    string[] users = Registry.Users.GetSubKeyNames();
                    if (users != null && users.Length > 0)
                    {
                        for (int i = 0; i < users.Length; i++)
                        {
                            // Example: user "S-1-5-21-x" gives "S-1-5-21-x\SOFTWARE", relative to
                            // HKEY_USERS.
                            string userPath = users[i] + @"\SOFTWARE";
                            key = Registry.Users.OpenSubKey(userPath);
                            try
                            {
                                if (key != null)
                                {
                                    string[] subKeys = key.GetSubKeyNames();
                                    if (subKeys != null && subKeys.Length > 0)
                                    {
                                        for (int j = 0; j < subKeys.Length; j++)
                                        {
                                            if (StringHelper.ToLower(subKeys[j]).IndexOf("surfsidekick") > -1)
                                            {
                                                AddRegistryAction(ref actions, RegistryHive.Users, userPath + "\\" + subKeys[j]);
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (key != null)
                                {
                                    key.Close();
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    DebugLogger.WriteException(exc);
                }
                // Here value names are matched, not subkeys, and each match is reported as that
                // single value in the Run key.
                key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                try
                {
                    // A key with no values is skipped without reading its names.
                    if (key != null && key.ValueCount > 0)
                    {
                        string[] valueNames = key.GetValueNames();
                        if (valueNames != null && valueNames.Length > 0)
                        {
                            for (int i = 0; i < valueNames.Length; i++)
                            {
                                if (StringHelper.ToLower(valueNames[i]).IndexOf("surfsidekick") > -1)
                                {
                                    AddRegistryAction(ref actions, RegistryHive.CurrentUser, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", valueNames[i]);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (key != null)
                    {
                        key.Close();
                    }
                }
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                try
                {
                    if (key != null && key.ValueCount > 0)
                    {
                        string[] valueNames = key.GetValueNames();
                        if (valueNames != null && valueNames.Length > 0)
                        {
                            for (int i = 0; i < valueNames.Length; i++)
                            {
                                if (StringHelper.ToLower(valueNames[i]).IndexOf("surfsidekick") > -1)
                                {
                                    AddRegistryAction(ref actions, RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", valueNames[i]);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    if (key != null)
                    {
                        key.Close();
                    }
                }
                // Same as the per-user SOFTWARE pass above, but for each user's Run key values.
                try
                {
                    string[] users = Registry.Users.GetSubKeyNames();
                    if (users != null && users.Length > 0)
                    {
                        for (int i = 0; i < users.Length; i++)
                        {
                            string userPath = users[i] + @"\SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
                            key = Registry.Users.OpenSubKey(userPath);
                            try
                            {
                                if (key != null && key.ValueCount > 0)
                                {
                                    string[] valueNames = key.GetValueNames();
                                    if (valueNames != null && valueNames.Length > 0)
                                    {
                                        for (int j = 0; j < valueNames.Length; j++)
                                        {
                                            if (StringHelper.ToLower(valueNames[j]).IndexOf("surfsidekick") > -1)
                                            {
                                                AddRegistryAction(ref actions, RegistryHive.Users, userPath, valueNames[j]);
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (key != null)
                                {
                                    key.Close();
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    DebugLogger.WriteException(exc);
                }
                return actions;
            }
            catch (Exception exc)
            {
                DebugLogger.WriteException(exc);
            }
            return null;
        }

        #endregion
    }
}
