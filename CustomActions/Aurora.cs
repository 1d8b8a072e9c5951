using System.IO;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// An executable rule for the Windows and system folders, plus a second pass for .ini files of
    /// a fixed size in the Windows folder.
    /// </summary>
    public sealed class Aurora : FileHashAction
    {
        private const long File1Length = 217088L;
        private const long File2Length = 83456L;
        private const long File3Length = 221184L;
        private const long File4Length = 203776L;
        private const long File5Length = 91136L;
        private const long File6Length = 233529L;
        private const long INILength = 45L;

        /// <summary>
        /// Sixteen hashes are listed against six sizes. Because they are not paired, any hash is
        /// accepted for any of the sizes.
        /// </summary>
        private static readonly byte[] File1Hash = new byte[]{101, 72, 129, 218, 136, 74, 114, 132, 73, 39, 92, 118, 163, 124, 215, 233};
        private static readonly byte[] File2Hash = new byte[]{47, 161, 191, 251, 140, 246, 149, 181, 65, 163, 253, 112, 240, 246, 255, 24};
        private static readonly byte[] File3Hash = new byte[]{247, 215, 216, 204, 152, 64, 90, 47, 87, 162, 178, 114, 189, 195, 13, 27};
        private static readonly byte[] File4Hash = new byte[]{142, 255, 226, 215, 30, 11, 78, 239, 82, 30, 164, 43, 93, 244, 225, 47};
        private static readonly byte[] File5Hash = new byte[]{11, 238, 253, 209, 99, 242, 169, 104, 36, 57, 41, 15, 96, 216, 188, 190};
        private static readonly byte[] File6Hash = new byte[]{145, 186, 197, 179, 96, 135, 24, 23, 9, 124, 138, 185, 221, 192, 186, 101};
        private static readonly byte[] File7Hash = new byte[]{91, 151, 221, 224, 237, 48, 222, 54, 150, 252, 209, 170, 72, 192, 32, 245};
        private static readonly byte[] File8Hash = new byte[]{190, 75, 157, 105, 229, 98, 64, 157, 98, 26, 139, 212, 207, 116, 166, 70};
        private static readonly byte[] File9Hash = new byte[]{93, 54, 230, 29, 190, 110, 223, 65, 113, 222, 214, 117, 14, 168, 104, 150};
        private static readonly byte[] File10Hash = new byte[]{162, 52, 166, 240, 228, 39, 114, 198, 217, 200, 223, 167, 201, 146, 17, 51};
        private static readonly byte[] File11Hash = new byte[]{15, 50, 113, 46, 147, 138, 27, 38, 40, 73, 183, 21, 24, 189, 65, 242};
        private static readonly byte[] File12Hash = new byte[]{177, 3, 25, 235, 127, 159, 19, 50, 152, 167, 53, 93, 102, 156, 196, 64};
        private static readonly byte[] File13Hash = new byte[]{246, 89, 53, 4, 63, 93, 11, 65, 69, 228, 18, 143, 146, 186, 198, 229};
        private static readonly byte[] File14Hash = new byte[]{248, 215, 129, 58, 34, 48, 4, 178, 7, 71, 237, 195, 241, 119, 140, 133};
        private static readonly byte[] File15Hash = new byte[]{39, 50, 130, 111, 243, 189, 105, 55, 45, 165, 106, 232, 203, 45, 56, 29};
        private static readonly byte[] File16Hash = new byte[]{81, 116, 239, 212, 201, 37, 31, 109, 87, 213, 144, 11, 22, 28, 61, 156};
        private static readonly byte[] INIHash1 = new byte[]{118, 24, 25, 65, 161, 175, 162, 155, 174, 94, 4, 122, 81, 98, 108, 69};
        private static readonly byte[] INIHash2 = new byte[]{163, 98, 131, 123, 11, 108, 137, 124, 134, 229, 19, 154, 216, 38, 74, 13};

        protected override string[] SearchPaths
        {
            get
            {
                return new string[]{FSHelper.Windows, FSHelper.SystemDirectory};
            }
        }

        protected override string[] Filters
        {
            get
            {
                return new string[]{"*.exe"};
            }
        }

        protected override long[] FileLengths
        {
            get
            {
                return new long[]{File1Length, File2Length, File3Length, File4Length, File5Length, File6Length};
            }
        }

        protected override byte[][] FileHashs
        {
            get
            {
                return new byte[][]{
                    File1Hash,
                    File2Hash,
                    File3Hash,
                    File4Hash,
                    File5Hash,
                    File6Hash,
                    File7Hash,
                    File8Hash,
                    File9Hash,
                    File10Hash,
                    File11Hash,
                    File12Hash,
                    File13Hash,
                    File14Hash,
                    File15Hash,
                    File16Hash
                };
            }
        }

        public Aurora()
        {
        }

        /// <summary>
        /// The .ini pass runs even when base.Scan returns null. AddFileSystemAction is then relied
        /// on to create the collection through its ref argument.
        /// </summary>
        public override IActionCollection Scan()
        {
            IActionCollection actions = base.Scan();
            try
            {
                string[] files = Directory.GetFiles(FSHelper.Windows, "*.ini");
                if(files != null && files.Length > 0)
                {
                    for(int i=0; i<files.Length; i++)
                    {
                        FileInfo info = null;
                        try
                        {
                            info = new FileInfo(files[i]);
                        }
                        catch
                        {
                        }
                        // The size check comes first, so only 45-byte files are hashed.
                        if(info != null && info.Length == INILength)
                        {
                            if(FSHelper.IsHashMatched(files[i], INIHash1))
                            {
                                // Both hashes lead to the same action. The else-if only avoids
                                // hashing the file a second time.
                                AddFileSystemAction(ref actions, FSHelper.Windows, Path.GetFileName(files[i]));
                            }
                            else if(FSHelper.IsHashMatched(files[i], INIHash2))
                            {
                                AddFileSystemAction(ref actions, FSHelper.Windows, Path.GetFileName(files[i]));
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return actions;
        }
    }
}
