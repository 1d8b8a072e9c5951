using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// Checks the system folder for two known files, with a 151552-byte file and a 76800-byte file
    /// as the candidate sizes.
    /// </summary>
    public sealed class BeginToSearch : FileHashAction
    {
        private const long File1Length = 151552L;
        private const long File2Length = 76800L;

        private static readonly byte[] File1Hash = new byte[]{127, 24, 177, 85, 172, 68, 100, 27, 25, 80, 151, 80, 95, 48, 192, 45};
        private static readonly byte[] File2Hash = new byte[]{100, 175, 8, 241, 252, 69, 121, 108, 35, 179, 250, 108, 126, 187, 177, 138};

        protected override string[] SearchPaths
        {
            get
            {
                return new string[]{FSHelper.SystemDirectory};
            }
        }

        protected override string[] Filters
        {
            get
            {
                // Only "*.exe" matches cause running processes and registry entries to be
                // reported. For "*.dll" matches only the file is reported.
                return new string[]{"*.dll", "*.exe"};
            }
        }

        protected override long[] FileLengths
        {
            get
            {
                return new long[]{File1Length, File2Length};
            }
        }

        protected override byte[][] FileHashs
        {
            get
            {
                return new byte[][]{File1Hash, File2Hash};
            }
        }

        public BeginToSearch()
        {
        }
    }
}
