using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Searches the Windows and system folders for executables named ex*, with a keyword for the
	/// publisher.
	/// </summary>
	public sealed class ExactDownloader : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 0xB8, 0x71, 0x08, 0x9A, 0x6C, 0xA0, 0x02, 0x91, 0x08, 0x4C,
		  0xCC, 0xD7, 0xB6, 0xB5, 0x50, 0x74 };

		private static readonly byte[] File2Hash = new byte[]
		{ 0x08, 0x16, 0xAB, 0x33, 0xC4, 0xDE, 0xDB, 0x0A,
		  0x19, 0x9B, 0x4A, 0x3D, 0x34, 0xFB, 0x50, 0x50 };

		private static readonly byte[] File3Hash = new byte[]
		{ 0x9B, 0x57, 0x1F, 0x4E, 0xB6, 0x22, 0x09, 0x6D,
		  0x79, 0x89, 0xDF, 0xF2, 0x03, 0xB0, 0xBB, 0xE1 };

		private const long File1Length = 114688;
		private const long File2Length = 36864;

		protected override string[] SearchPaths
		{
			get
			{
				return new string[] { FSHelper.Windows, FSHelper.SystemDirectory };
			}
		}

		protected override string[] Filters
		{
			get
			{
				return new string[] { "ex*.exe" };
			}
		}

		protected override long[] FileLengths
		{
			get
			{
				// Only two lengths for three hashes, so File3Hash has no length beside it.
				return new long[] { File1Length, File2Length };
			}
		}

		protected override byte[][] FileHashs
		{
			get
			{
				return new byte[][] { File1Hash, File2Hash, File3Hash };
			}
		}


		protected override string[] Keywords
		{
			get
			{
				// Keywords are passed as given; the base class lowercases each one before it compares.
				return new string[] { "eXact Advertising" };
			}
		}
		
		public ExactDownloader()
			: base()
		{
		}

    }
}
