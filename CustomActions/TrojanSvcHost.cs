using System.Diagnostics;
using System.Security.Cryptography;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// Trojan-SvcHost.A
    /// </summary>
    public sealed class TrojanSvcHost : FileHashAction
    {
        #region Constants

        /// <summary>
        /// Only one executable is known, at this exact size.
        /// </summary>
        private const long File1Length = 21088;

        #endregion


        #region FileHashAction Members

        protected override string[] SearchPaths
        {
            [DebuggerStepThrough]
            get
            {
                // The Windows folder and the system directory are both searched.
                return new string[] { FSHelper.Windows, FSHelper.SystemDirectory };
            }
        }
        

        protected override string[] Filters
        {
            [DebuggerStepThrough]
            get
            {
                return new string[] { "*.exe" };
            }
        }
        

        protected override long[] FileLengths
        {
            [DebuggerStepThrough]
            get
            {
                return new long[] { File1Length };
            }
        }
        

        protected override byte[][] FileHashs
        {
            [DebuggerStepThrough]
            get
            {
                // A single hash, matching the single length.
                return new byte[][] { File1Hash };
            }
        }

        #endregion


        #region Hash Values

        private static readonly byte[] File1Hash = new byte[] { 0x25, 0x01, 0xc5, 0xd9, 0x89, 0x22, 0x9A, 0x6A, 0xB0, 0x21, 0x46, 0xF7, 0xD2, 0xC1, 0xF6, 0xD8 };

        #endregion
    }
}
