using System.Diagnostics;
using System.Security.Cryptography;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// 	WhenUSearch - toolbar
    /// </summary>
    public sealed class WhenUSearch : FileHashAction
    {
        #region Constants

        private const long File1Length = 73728;
        private const long File2Length = 192512;

        #endregion


        #region FileHashAction Members

        /// <summary>
        /// Only the system directory is searched, and only its DLLs.
        /// </summary>
        protected override string[] SearchPaths
        {
            [DebuggerStepThrough]
            get
            {
                return new string[] { FSHelper.SystemDirectory };
            }
        }
        

        protected override string[] Filters
        {
            [DebuggerStepThrough]
            get
            {
                return new string[] { "*.dll" };
            }
        }
        

        protected override long[] FileLengths
        {
            [DebuggerStepThrough]
            get
            {
                // A file must match one of these two lengths before its hash is compared.
                return new long[] { File1Length, File2Length };
            }
        }
        

        protected override byte[][] FileHashs
        {
            [DebuggerStepThrough]
            get
            {
                return new byte[][] { File1Hash, File2Hash };
            }
        }

        #endregion


        #region Hash Values

        private static readonly byte[] File1Hash = new byte[] { 0x00, 0xdc, 0x7c, 0x1f, 0x0d, 0xb5, 0xf7, 0x9f, 0xe6, 0xdc, 0xfe, 0x75, 0xf0, 0x11, 0xb5, 0xec };
        private static readonly byte[] File2Hash = new byte[] { 0x58, 0xd0, 0x87, 0xd8, 0x6f, 0xa5, 0xe9, 0x10, 0xe4, 0x2c, 0x5b, 0xf0, 0x2c, 0x3c, 0x92, 0xe6 };

        #endregion
    }
}
