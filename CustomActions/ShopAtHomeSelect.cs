using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// ShopAtHome Select
    /// </summary>
    public sealed class ShopAtHomeSelect : FileHashAction
    {
        #region Constants

        private const long File1Length =  204288;
        private const long File2Length =  30720;
        private const long File3Length =  73728;
        private const long File4Length =  30720;
        private const long File5Length =  245248;
        private const long File6Length =  204288;
        private const long File7Length =  81920;
        private const long File8Length =  73728;
        private const long File9Length =  50176;
        #endregion


        #region FileHashAction Members

        protected override string[] SearchPaths
        {
            [DebuggerStepThrough]
            get
            {
                return new string[] { FSHelper.SystemDirectory, FSHelper.Windows};
            }
        }
        

        protected override string[] Filters
        {
            [DebuggerStepThrough]
            get
            {
                return new string[] { "*.exe", "*.dll" };
            }
        }
        

        protected override long[] FileLengths
        {
            [DebuggerStepThrough]
            get
            {
                return new long[] { File1Length, File2Length, File3Length, File4Length, File5Length, File6Length, File7Length, File8Length, File9Length };
            }
        }
        

        protected override byte[][] FileHashs
        {
            [DebuggerStepThrough]
            get
            {
                return new byte[][] { File1Hash, File2Hash, File3Hash, File4Hash, File5Hash, File6Hash, File7Hash, File8Hash, File9Hash, File10Hash };
            }
        }

        #endregion

        #region Scan
        /// <summary>
        /// Extends the base hash scan: every matched .exe also has any same-named .ini beside it
        /// listed for removal.
        /// </summary>
        public override IActionCollection Scan()
        {
            IActionCollection actions = base.Scan();
            if (actions != null && !actions.IsEmpty)
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    IFileSystemAction fsAction = actions[i] as IFileSystemAction;
                    if (fsAction != null && !fsAction.FileEntries.IsEmpty)
                    {
                        // Walks backwards from the last entry to the first, so entries added
                        // during the loop are not visited as the loop goes on.
                        for (int j = fsAction.FileEntries.Count - 1; j > -1; j--)
                        {
                            string file = Path.Combine(fsAction.Path, fsAction.FileEntries[j].Name);
                            // Only executables have a companion settings file looked up; matched
                            // .dll files are skipped.
                            if (StringHelper.IsEqual(Path.GetExtension(file), ".exe"))
                            {
                                // Example: "C:\Windows\foo.exe" becomes "C:\Windows\foo.ini", in
                                // the same folder as the match.
                                string ini = Path.ChangeExtension(file, ".ini");
                                if (FSHelper.FileExists(ini))
                                {
                                    // Added under the same folder path as the matched file, with
                                    // just the .ini file name.
                                    AddFileSystemAction(ref actions, fsAction.Path, Path.GetFileName(ini));
                                }
                            }
                        }
                    }
                }
            }
            return actions;
        }
        #endregion

        #region Hash Values

        private static readonly byte[] File1Hash = new byte[] { 0x07, 0xee, 0x4D, 0x73, 0xFF, 0x5F, 0x90, 0x05, 0xfb, 0xe4, 0xfa, 0x0f, 0x1d, 0x38, 0x6c, 0x97 };
        private static readonly byte[] File2Hash = new byte[] { 0x6C, 0x1D, 0x1C, 0x05, 0xBC, 0x46, 0x4C, 0x08, 0x33, 0xBA, 0x5D, 0x64, 0xC7, 0x7D, 0xC4, 0xA8 };
        private static readonly byte[] File3Hash = new byte[] { 0xC7, 0x6F, 0x4C, 0xC4, 0x90, 0x32, 0xDD, 0xD6, 0xCD, 0xE4, 0xF2, 0x22, 0x24, 0x2F, 0x3E, 0x68 };
        private static readonly byte[] File4Hash = new byte[] { 0x9C, 0x1C, 0xC6, 0x3A, 0x82, 0x00, 0x80, 0x16, 0xbc, 0x58, 0x73, 0x35, 0xa9, 0xa1, 0x4d, 0xaa };
        private static readonly byte[] File5Hash = new byte[] { 0xDC, 0xCA, 0xC6, 0xAC, 0xDF, 0x45, 0xa3, 0x22, 0x4e, 0x44, 0x18, 0x82, 0x1a, 0x47, 0x02, 0xFF };
        private static readonly byte[] File6Hash = new byte[] { 0x6C, 0x1D, 0x1C, 0x05, 0xBC, 0x46, 0x4C, 0x08, 0x33, 0xBA, 0x5D, 0x64, 0xC7, 0x7D, 0xC4, 0xA8 };
        private static readonly byte[] File7Hash = new byte[] { 0x07, 0xee, 0x4D, 0x73, 0xFF, 0x5F, 0x90, 0x05, 0xfb, 0xe4, 0xfa, 0x0f, 0x1d, 0x38, 0x6c, 0x97 };
        private static readonly byte[] File8Hash = new byte[] { 0xfa, 0x07, 0x3c, 0x51, 0x46, 0x69, 0x47, 0x31, 0x83, 0xf1, 0xf1, 0x8d, 0x32, 0xb6, 0x14, 0x59 };
        private static readonly byte[] File9Hash = new byte[] { 0xc7, 0x6f, 0x4c, 0xc4, 0x90, 0x32, 0xdd, 0xd6, 0xcd, 0xe4, 0xf2, 0x22, 0x24, 0x2f, 0x3e, 0x68 };
        private static readonly byte[] File10Hash = new byte[] { 0xe6, 0x94, 0xCC, 0xD7, 0xAA, 0x23, 0x1C, 0x40, 0xCB, 0x35, 0x1A, 0x6A, 0xE2, 0x63, 0x8A, 0x60 };

        #endregion
    }
}
