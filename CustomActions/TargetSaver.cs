using System;
using System.IO;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// The search folders and filters come from CommonProgramFilesRandomFolder; this rule only
    /// gives lengths and hashes.
    /// </summary>
    public sealed class TargetSaver : CommonProgramFilesRandomFolder
    {
        #region Constants

        private const long File1Length = 40960;
        private const long File2Length = 24576;
        private const long File3Length = 28672;
        private const long File4Length = 1536;
        private const long File5Length = 16896;
        private const long File6Length = 16384;
        private const long File7Length = 9216;

        #endregion

        #region FileHashAction Members

        protected override long[] FileLengths
        {
            get
            {
                return new long[] { File1Length, File2Length, File3Length, File4Length, File5Length, File6Length, File7Length };
            }
        }

        protected override byte[][] FileHashs
        {
            get
            {
                // Twelve hashes for seven lengths; File13Hash and File14Hash are declared but not
                // listed here.
                return new byte[][] { File1Hash, File2Hash, File3Hash, File4Hash, File5Hash, File6Hash, File7Hash, File8Hash, File9Hash, File10Hash, File11Hash, File12Hash };
            }
        }

        #endregion

        #region Scan

        /// <summary>
        /// For each folder found by the base scan, a folder with the same name directly under
        /// Windows is also listed.
        /// </summary>
        public override IActionCollection Scan()
        {
            IActionCollection actions = base.Scan();
            if (actions != null && !actions.IsEmpty)
            {
                // Actions added inside this loop raise Count, so they are visited too; their name
                // is then the same one again.
                for (int i = 0; i < actions.Count; i++)
                {
                    IFileSystemAction fsAction = actions[i] as IFileSystemAction;
                    if (fsAction != null)
                    {
                        // Takes the text after the last backslash. Example: "C:\Program
                        // Files\Common Files\abc" gives "abc".
                        string folderName = fsAction.Path.Substring(fsAction.Path.LastIndexOf('\\') + 1);
                        string possibleTargetfsPath = Path.Combine(FSHelper.Windows, folderName);
                        try
                        {
                            if (FSHelper.DirectoryExists(possibleTargetfsPath))
                            {
                                AddFileSystemAction(ref actions, possibleTargetfsPath);
                            }
                        }
                        catch (Exception exc)
                        {
                            DebugLogger.WriteException(exc);
                        }
                    }
                }
            }
            return actions;
        }

        #endregion

        #region Hash Values

        private static readonly byte[] File1Hash = new byte[] { 0xb9, 0x72, 0xbc, 0xe4, 0x4a, 0x84, 0xa9, 0x99, 0xcc, 0xd4, 0xa0, 0x86, 0xac, 0x3a, 0x5e, 0xe0 };
        private static readonly byte[] File2Hash = new byte[] { 0x36, 0x7f, 0x39, 0x48, 0xb0, 0x96, 0xb0, 0x5d, 0x5b, 0xa8, 0x2b, 0x60, 0x76, 0x5d, 0x6f, 0xa6 };
        private static readonly byte[] File3Hash = new byte[] { 0x8c, 0x90, 0x40, 0x68, 0x7c, 0x7e, 0xb2, 0x37, 0xaa, 0x45, 0x8d, 0x94, 0xdc, 0x87, 0x84, 0xcf };
        private static readonly byte[] File4Hash = new byte[] { 0xa8, 0xfa, 0xcb, 0x4e, 0x97, 0xfb, 0xe8, 0x94, 0x2b, 0x5e, 0xe3, 0x84, 0x5d, 0x65, 0x0e, 0xe3 };
        private static readonly byte[] File5Hash = new byte[] { 0xd7, 0xb8, 0xd1, 0x6e, 0x9b, 0xe6, 0x88, 0x3b, 0x0e, 0x43, 0xfd, 0x4a, 0xe9, 0x0e, 0xd0, 0x9a };
        private static readonly byte[] File6Hash = new byte[] { 0x34, 0xd5, 0x8a, 0xa9, 0xfc, 0x3e, 0xab, 0x7f, 0xcc, 0x8a, 0x2a, 0x69, 0x08, 0x1f, 0xf3, 0x32 };
        private static readonly byte[] File7Hash = new byte[] { 0x8a, 0x1b, 0x3d, 0xe3, 0x65, 0x9f, 0xbe, 0xe9, 0xe1, 0x14, 0x62, 0x9b, 0xd6, 0x21, 0xbc, 0xff };
        private static readonly byte[] File8Hash = new byte[] { 0x6a, 0x87, 0xb9, 0x4c, 0x50, 0x27, 0xd0, 0x30, 0x7c, 0xab, 0x19, 0x06, 0xa5, 0x9a, 0x70, 0x04 };
        private static readonly byte[] File9Hash = new byte[] { 0x5d, 0x89, 0xc1, 0x02, 0x2e, 0x68, 0x7d, 0x67, 0x93, 0x50, 0x50, 0x54, 0xed, 0xdb, 0xe1, 0xa7 };
        private static readonly byte[] File10Hash = new byte[] { 0x41, 0x74, 0x99, 0xb1, 0xa1, 0x5f, 0x4a, 0xeb, 0xbb, 0x43, 0x26, 0xf4, 0xd2, 0xec, 0xe1, 0x23 };
        private static readonly byte[] File11Hash = new byte[] { 0x05, 0x07, 0x31, 0x18, 0x0c, 0x40, 0x4d, 0xb4, 0x20, 0x28, 0xe8, 0xe0, 0x44, 0xae, 0xa5, 0x58 };
        private static readonly byte[] File12Hash = new byte[] { 0x84, 0x57, 0x9c, 0xe8, 0xdc, 0x4b, 0x5e, 0x1f, 0xc9, 0x5a, 0x4f, 0x6c, 0xeb, 0xe8, 0xc7, 0x9e };
        private static readonly byte[] File13Hash = new byte[] { 0x05, 0xb5, 0xa4, 0xde, 0xa7, 0x31, 0xe2, 0x2d, 0xdb, 0x2e, 0x3e, 0x4e, 0x38, 0x05, 0x47, 0x89 };
        private static readonly byte[] File14Hash = new byte[] { 0xd4, 0x1d, 0x8c, 0xd9, 0x8f, 0x00, 0xb2, 0x04, 0xe9, 0x80, 0x09, 0x98, 0xec, 0xf8, 0x42, 0x7e };

        #endregion
    }
}
