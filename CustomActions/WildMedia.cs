using System.Diagnostics;
using System.Security.Cryptography;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// 	WildMedia - a.k.a. Desktop.exe
    /// </summary>
    public sealed class WildMedia : FileHashAction
    {
        #region Constants

        /// <summary>
        /// Very small length: a match is made by length and hash only, and the filters limit it to
        /// .exe or .dll files.
        /// </summary>
        private const long File1Length = 106;
        private const long File2Length = 233528;
        private const long File3Length = 233529;
        private const long File4Length = 233656;
        private const long File5Length = 233707;
        private const long File6Length = 253983;

        #endregion


        #region FileHashAction Members

        /// <summary>
        /// Two search roots; both executables and DLLs are checked in each.
        /// </summary>
        protected override string[] SearchPaths
        {
            [DebuggerStepThrough]
            get
            {
                return new string[] { FSHelper.SystemDirectory, FSHelper.Temp };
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
                return new long[] { File1Length, File2Length, File3Length, File4Length, File5Length, File6Length };
            }
        }
        

        protected override byte[][] FileHashs
        {
            [DebuggerStepThrough]
            get
            {
                // Eight hashes for six lengths; File7Hash and File8Hash have no matching entry in
                // FileLengths.
                return new byte[][] { File1Hash, File2Hash, File3Hash, File4Hash, File5Hash, File6Hash, File7Hash, File8Hash };
            }
        }

        #endregion


        #region Hash Values

        private static readonly byte[] File1Hash = new byte[] { 0x32, 0xd7, 0xe8, 0x23, 0xf6, 0x84, 0xa2, 0x90, 0x58, 0x83, 0x26, 0x62, 0x71, 0x0b, 0x65, 0x7f };
        private static readonly byte[] File2Hash = new byte[] { 0xb7, 0x60, 0xb4, 0x85, 0x20, 0xef, 0xe2, 0xd9, 0x86, 0xd8, 0x76, 0x24, 0x9f, 0xa3, 0xa1, 0x1d };
        private static readonly byte[] File3Hash = new byte[] { 0x8d, 0x45, 0x61, 0xe7, 0x5e, 0xad, 0xd9, 0x95, 0x67, 0x2f, 0x51, 0xf1, 0xf4, 0x04, 0x31, 0x0d };
        private static readonly byte[] File4Hash = new byte[] { 0xfB, 0x87, 0x7F, 0xFA, 0xE6, 0x1F, 0xFF, 0x55, 0x74, 0x43, 0xCD, 0xEE, 0xD4, 0x6F, 0xC9, 0xF1 };
        private static readonly byte[] File5Hash = new byte[] { 0x8e, 0x8f, 0xbd, 0x2a, 0x1e, 0x15, 0x15, 0x46, 0x2d, 0x21, 0xe0, 0x12, 0x02, 0xce, 0x8d, 0xd5 };
        private static readonly byte[] File6Hash = new byte[] { 0xE8, 0x6F, 0x35, 0x08, 0x9E, 0x12, 0x1D, 0x9D, 0xBB, 0x85, 0x7D, 0xB4, 0xF4, 0x23, 0x74, 0x90};
        private static readonly byte[] File7Hash = new byte[] { 0x0c, 0x49, 0x62, 0x02, 0x0d, 0x7e, 0x55, 0x20, 0xc9, 0x45, 0x75, 0xcf, 0x34, 0xe2, 0x68, 0x6f };
        private static readonly byte[] File8Hash = new byte[] { 0x3B, 0x55, 0x61, 0x87, 0x7C, 0xE9, 0xAE, 0xD2, 0x7B, 0x36, 0xDC, 0x01, 0xD7, 0xFF, 0x7A, 0xAB };

        #endregion
    }
}
