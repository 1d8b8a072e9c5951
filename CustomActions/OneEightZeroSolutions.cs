using System.IO;
using System.Security.Cryptography;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// 180 Solutions (Keywords)
    /// </summary>
    public sealed class OneEightZeroSolutions : FileHashAction
    {
        #region Constants

        /// <summary>
        /// Sizes in bytes; a file of any other size is not hashed.
        /// </summary>
        private const long File1Length = 51712;
        private const long File2Length = 200704;
        private const long File3Length = 386840;

        #endregion


        #region FileHashAction Members

        protected override string[] SearchPaths
        {
            get
            {
                // The Windows Temp folder is listed as well as the user Temp folder, since they
                // are different locations.
                return new string[] { FSHelper.Windows, FSHelper.Temp, Path.Combine(FSHelper.Windows, "Temp") };
            }
        }

        protected override string[] Filters
        {
            get
            {
                return new string[] { "*.exe" };
            }
        }

        protected override long[] FileLengths
        {
            get
            {
                return new long[] { File1Length, File2Length, File3Length };
            }
        }

        protected override byte[][] FileHashs
        {
            get
            {
                // Three hashes, one for each length in FileLengths.
                return new byte[][] { File1Hash, File2Hash, File3Hash };
            }
        }

        protected override string[] Keywords
        {
            get
            {
                // The keyword list is passed to FileHashAction, which decides how it is used.
                return new string[] { "180solution" };
            }
        }

        #endregion


        #region Hash Values

        private static readonly byte[] File1Hash = new byte[] { 0x6c, 0x60, 0xf3, 0xb2, 0xc8, 0xaf, 0x3f, 0x67, 0x83, 0x6d, 0xad, 0x09, 0x8e, 0x90, 0xa0, 0x44 };
        private static readonly byte[] File2Hash = new byte[] { 0x40, 0x02, 0x2a, 0xf3, 0x85, 0x7c, 0x6e, 0xfd, 0xef, 0xc0, 0xb4, 0x11, 0x7e, 0x6e, 0xf9, 0xe7 };
        private static readonly byte[] File3Hash = new byte[] { 0xf2, 0x50, 0x06, 0xe8, 0x61, 0xb8, 0x6d, 0x6f, 0x7e, 0x89, 0x0a, 0x5e, 0x1b, 0x6f, 0x4e, 0xce };

        #endregion
    }
}
