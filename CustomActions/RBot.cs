using System.Diagnostics;
using System.Security.Cryptography;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// 	RBOT
    /// </summary>
    public sealed class RBot : FileHashAction
    {
        #region Constants

        /// <summary>
        /// Lengths in bytes; a file is only hashed when its size is one of these.
        /// </summary>
        private const long File1Length = 10240;
        private const long File2Length = 15872;
        private const long File3Length = 21504;
        private const long File4Length = 49445;
        private const long File5Length = 81408;
        private const long File6Length = 40800;

        #endregion


        #region FileHashAction Members

        protected override string[] SearchPaths
        {
            [DebuggerStepThrough]
            get
            {
                // The literal "C:\" and the system drive root may name the same folder, so that
                // folder can be scanned twice.
                return new string[] { @"C:\", FSHelper.SystemDriveRoot, FSHelper.Windows, FSHelper.SystemDirectory };
            }
        }
        

        protected override string[] Filters
        {
            [DebuggerStepThrough]
            get
            {
                // Both executables and DLLs are checked in every search path.
                return new string[] { "*.exe", "*.dll" };
            }
        }
        

        protected override long[] FileLengths
        {
            [DebuggerStepThrough]
            get
            {
                // Six lengths and six hashes, so each length has exactly one hash.
                return new long[] { File1Length, File2Length, File3Length, File4Length, File5Length, File6Length };
            }
        }
        

        protected override byte[][] FileHashs
        {
            [DebuggerStepThrough]
            get
            {
                return new byte[][] { File1Hash, File2Hash, File3Hash, File4Hash, File5Hash, File6Hash };
            }
        }

        #endregion


        #region Hash Values

        private static readonly byte[] File1Hash = new byte[] { 0x07, 0x7f, 0x79, 0xc8, 0x65, 0x6b, 0x86, 0x4a, 0x1e, 0x12, 0xfd, 0x79, 0x54, 0x9a, 0x07, 0x2f };
        private static readonly byte[] File2Hash = new byte[] { 0x5b, 0xce, 0x56, 0x4b, 0x94, 0xa8, 0x8c, 0x8c, 0x03, 0x12, 0x77, 0x28, 0x27, 0x72, 0x92, 0xe3 };
        private static readonly byte[] File3Hash = new byte[] { 0x66, 0x2b, 0x95, 0xb0, 0xdc, 0xce, 0x83, 0x9b, 0x74, 0xd8, 0x05, 0x3a, 0xea, 0x71, 0x50, 0xbd };
        private static readonly byte[] File4Hash = new byte[] { 0xb3, 0xfd, 0x59, 0x08, 0xf1, 0xa3, 0x9f, 0x24, 0xe5, 0x2a, 0xd0, 0xda, 0x57, 0xe3, 0xc5, 0xbc };
        private static readonly byte[] File5Hash = new byte[] { 0x56, 0x74, 0x4e, 0x5e, 0x16, 0x9c, 0x24, 0xfd, 0xc1, 0x82, 0xcf, 0xc3, 0x0a, 0xc8, 0x00, 0x0b };
        private static readonly byte[] File6Hash = new byte[] { 0xb2, 0x9a, 0x83, 0xdd, 0xb0, 0x3a, 0x51, 0x51, 0x59, 0x62, 0xdf, 0x93, 0x05, 0x8f, 0x13, 0xc7 };

        #endregion
    }
}
