using System.IO;
using System.Xml;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;
using ProcessHelper=LorroMex.PelveLix.Client.Common.ProcessHelper;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// Base implementation of <see cref="LorroMex.PelveLix.Client.Common.ICustomAction"/> interface.
    /// </summary>
    public abstract class CustomAction : ICustomAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomAction"/> class.
        /// </summary>
        protected CustomAction()
        {
        }

        /// <summary>
        /// Scans the computer and returns the action collection that can remediate malicious files if any detected.
        /// </summary>
        /// <returns>The action collection</returns>
        public abstract IActionCollection Scan();

        /// <summary>
        /// Cleans the malicious files / registry entries that are detected by the latest scan.
        /// </summary>
        /// <param name="media">The xml text.</param>
        /// <returns>True if suceeded; otherwise, false</returns>
        public virtual bool Clean(XmlTextWriter media)
        {
            // The base implementation does nothing and always reports success. A subclass that
            // needs real cleanup must override this method.
            return true;
        }

        /// <summary>
        /// Adds the process action into action collection.
        /// </summary>
        /// <param name="actions">The action collection.</param>
        /// <param name="path">The path.</param>
        protected static void AddProcessAction(ref IActionCollection actions, string path)
        {
            // The collection is passed by ref so a null collection can be created here and the
            // caller sees the new instance.
            if (actions == null)
            {
                actions = ObjectFactory.CreateActionCollection();
            }

            bool found = false;
            // This lookup keeps at most one process action per file location. Adding the same path
            // a second time leaves the collection unchanged.
            for (int i = actions.Count - 1; i > -1; i--)
            {
                IProcessAction action = actions[i] as IProcessAction;
                if (action != null && StringHelper.IsEqual(action.FileLocation, path))
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                IProcessAction action = ObjectFactory.CreateProcessAction();
                action.FileLocation = path;
                actions.Add(action);
            }
        }

        /// <summary>
        /// Adds the file system action into action collection.
        /// </summary>
        /// <param name="actions">The action collection.</param>
        /// <param name="path">The path.</param>
        /// <param name="fileName">Name of the file; none means the whole folder.</param>
        protected static void AddFileSystemAction(ref IActionCollection actions, string path, string fileName = null)
        {
            if (actions == null)
            {
                actions = ObjectFactory.CreateActionCollection();
            }

            // This keeps one file-system action per path. Later calls for the same path add their
            // file names to that action instead of creating a new one.
            bool found = false;
            for (int i = actions.Count - 1; i > -1; i--)
            {
                IFileSystemAction action = actions[i] as IFileSystemAction;
                if (action != null && StringHelper.IsEqual(action.Path, path))
                {
                    // A blank file name adds no entry but still counts as found. A path-only call
                    // after a path-with-file call therefore keeps the existing entries.
                    if (!StringHelper.IsBlank(fileName))
                    {
                        bool same = false;
                        for (int j = action.FileEntries.Count - 1; j > -1; j--)
                        {
                            if (StringHelper.IsEqual(action.FileEntries[j].Name, fileName))
                            {
                                same = true;
                                break;
                            }
                        }

                        if (!same)
                        {
                            IFileEntry entry = ObjectFactory.CreateFileEntry();
                            entry.Name = fileName;
                            action.FileEntries.Add(entry);
                        }
                    }

                    found = true;
                    break;
                }
            }

            if (!found)
            {
                IFileSystemAction action = ObjectFactory.CreateFileSystemAction();
                action.Path = path;
                actions.Add(action);

                // With a blank file name the action has no file entries and refers to the path
                // alone.
                if (!StringHelper.IsBlank(fileName))
                {
                    IFileEntry entry = ObjectFactory.CreateFileEntry();
                    entry.Name = fileName;
                    action.FileEntries.Add(entry);
                }
            }
        }

        /// <summary>
        /// Adds the registry action into action collection.
        /// </summary>
        /// <param name="actions">The action collection.</param>
        /// <param name="hive">The hive.</param>
        /// <param name="path">The path.</param>
        /// <param name="key">The key; none means the whole registry key.</param>
        protected static void AddRegistryAction(ref IActionCollection actions, RegistryHive hive, string path, string key = null)
        {
            if (actions == null)
            {
                actions = ObjectFactory.CreateActionCollection();
            }

            // Registry actions are grouped by both hive and path. The same path under two hives
            // yields two separate actions.
            bool found = false;
            for (int i = actions.Count - 1; i > -1; i--)
            {
                IRegistryAction action = actions[i] as IRegistryAction;
                if (action != null && action.Hive == hive && StringHelper.IsEqual(action.Path, path))
                {
                    // Value names under one hive and path are merged without duplicates. A blank
                    // key adds nothing to an existing action.
                    if (!StringHelper.IsBlank(key))
                    {
                        bool same = false;
                        for (int j = action.Keys.Count - 1; j > -1; j--)
                        {
                            if (StringHelper.IsEqual(action.Keys[j].Key, key))
                            {
                                same = true;
                                break;
                            }
                        }

                        if (!same)
                        {
                            IRegistryKey entry = ObjectFactory.CreateRegistryKey();
                            entry.Key = key;
                            action.Keys.Add(entry);
                        }
                    }

                    found = true;
                    break;
                }
            }

            if (!found)
            {
                IRegistryAction action = ObjectFactory.CreateRegistryAction();
                action.Hive = hive;
                action.Path = path;
                actions.Add(action);

                // With a blank key the action holds no value names and refers to the whole
                // registry key path.
                if (!StringHelper.IsBlank(key))
                {
                    IRegistryKey entry = ObjectFactory.CreateRegistryKey();
                    entry.Key = key;
                    action.Keys.Add(entry);
                }
            }
        }
    }
}
