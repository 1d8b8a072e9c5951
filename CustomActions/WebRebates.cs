using System.Diagnostics;
using System.Security.Cryptography;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// WebRebates
    /// </summary>
    public sealed class WebRebates : ProgramFilesRandomFolder
    {
        #region Constants
        /// <summary>
        /// Sizes in bytes of the four known files, one for each hash below.
        /// </summary>
        private const long File1Length = 86016;
        private const long File2Length = 102400;
        private const long File3Length = 135168;
        private const long File4Length = 241664;

        #endregion 

        /// <summary>
        /// The folders to search come from ProgramFilesRandomFolder; this rule only gives lengths
        /// and hashes.
        /// </summary>
        protected override long[] FileLengths
        {
            [DebuggerStepThrough]
            get
            {
                return new long[] { File1Length, File2Length, File3Length, File4Length };
            }
        }

        protected override byte[][] FileHashs
        {
            [DebuggerStepThrough]
            get
            {
                // Four hashes, one for each length.
                return new byte[][] { File1Hash, File2Hash, File3Hash, File4Hash };
            }
        }

        #region Hash Values

        private static readonly byte[] File1Hash = new byte[] { 0x85, 0x05, 0x6D, 0xAD, 0x28, 0x10, 0x72, 0x0F, 0x92, 0xD5, 0xF7, 0xDC, 0x92, 0xB7, 0x33, 0xA2 };
        private static readonly byte[] File2Hash = new byte[] { 0x7B, 0x4E, 0x42, 0x15, 0x44, 0x3A, 0x5F, 0xA2, 0xFA, 0x18, 0xAC, 0xE6, 0x2A, 0x32, 0x28, 0x24 };
        private static readonly byte[] File3Hash = new byte[] { 0xf4, 0x84, 0x38, 0xd1, 0x03, 0xbe, 0xfe, 0x10, 0x29, 0x3e, 0x42, 0x92, 0x49, 0x86, 0x32, 0x98 };
        private static readonly byte[] File4Hash = new byte[] { 0xc9, 0x4a, 0xe0, 0xa7, 0xff, 0xca, 0x4d, 0x9f, 0xe9, 0xd2, 0xe2, 0xb1, 0xb0, 0x68, 0x0e, 0xea };

        #endregion
    }
}
