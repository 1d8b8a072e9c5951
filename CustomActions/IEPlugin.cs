using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Searches the Windows and system folders for executables.
	/// </summary>
	public sealed class IEPlugin : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]	
		{ 0x1C, 0xC8, 0xA3, 0x43, 0x4B, 0xB3, 0xA5, 0x8E,
		  0x14, 0x19, 0xBE, 0x1B, 0xF1, 0x47, 0x1D, 0x28 };

		private static readonly byte[] File2Hash = new byte[]	
		{ 0xF7, 0x93, 0x3F, 0xEE, 0x69, 0xA0, 0x7F, 0xA4,
		  0xAD, 0x2A, 0xCF, 0x21, 0x12, 0xDD, 0x15, 0xC9 };

		private static readonly byte[] File3Hash = new byte[]	
		{ 0xD1, 0xED, 0x20, 0xD1, 0x43, 0x84, 0x35, 0xB9,
     	  0xBD, 0x8D, 0x28, 0xAB, 0x93, 0xED, 0x47, 0x54 };

		private static readonly byte[] File4Hash = new byte[]	
		{ 0x4C, 0x49, 0x9E, 0x67, 0x1A, 0x86, 0xC0, 0x51,
		  0x76, 0x77, 0x60, 0x8E, 0x93, 0x42, 0x31, 0x1D };


		private const long File1Length = 83456;
		private const long File2Length = 254940;
		private const long File3Length = 78572;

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
				return new string[] { "*.exe" };
			}
		}

		protected override long[] FileLengths
		{
			get
			{
				// Three lengths for four hashes; File4Hash has no length constant.
				return new long[] { File1Length, File2Length, File3Length };
			}
		}

		protected override byte[][] FileHashs
		{
			get
			{
				return new byte[][] { File1Hash, File2Hash, File3Hash, File4Hash };
			}
		}

		public IEPlugin()
			: base()
		{
		}
	}
}
