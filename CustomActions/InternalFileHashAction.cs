namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// A rule built entirely from constructor data, with no fixed definitions of its own.
    /// </summary>
    internal class InternalFileHashAction : FileHashAction
    {
        private string[]    _searchPaths = null;
        private string[]    _filters = null;
        private long[]      _fileLengths = null;
        private byte[][]    _fileHashs = null;
        private string[]    _keywords = null;

        protected override string[] SearchPaths
        {
            get
            {
                return _searchPaths;
            }
        }

        protected override string[] Filters
        {
            get
            {
                return _filters;
            }
        }

        protected override long[] FileLengths
        {
            get
            {
                return _fileLengths;
            }
        }

        protected override byte[][] FileHashs
        {
            get
            {
                return _fileHashs;
            }
        }

        protected override string[] Keywords
        {
            get
            {
                return _keywords;
            }
        }

        /// <summary>
        /// The arrays are stored without copying, so a caller that changes them later changes what
        /// Scan searches.
        /// </summary>
        public InternalFileHashAction(string[] searchPaths, string[] filters, long[] fileLengths, byte[][] fileHashs, string[] keywords)
        {
            _searchPaths = searchPaths;
            _filters = filters;
            _fileLengths = fileLengths;
            _fileHashs = fileHashs;
            _keywords = keywords;
        }
    }
}
