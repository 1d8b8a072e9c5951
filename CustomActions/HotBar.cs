using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Scans the system folder for executables of four sizes.
	/// </summary>
	public sealed class HotBar : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 0x70, 0xE2, 0xD9, 0x85, 0x2E, 0x2C, 0xED, 0x01,
		  0xC8, 0xB6, 0x26, 0xE9, 0xC7, 0x07, 0x77, 0xD3 };

		private static readonly byte[] File2Hash = new byte[]
		{ 0xCB, 0x2F, 0x0F, 0x3D, 0x88, 0x83, 0xFA, 0xFA,
		  0x4A, 0x41, 0xA3, 0xA3, 0x8F, 0x4B, 0x01, 0x09 };

		private static readonly byte[] File3Hash = new byte[]
		{ 0x87, 0x03, 0x8B, 0xAC, 0xD4, 0x46, 0xAA, 0xD5,
		  0x21, 0xA4, 0x4C, 0x22, 0x5F, 0xE6, 0xB7, 0x6B };

		/// <summary>
		/// Same bytes as File2Hash, and File4Length equals File2Length, so this entry repeats the
		/// second one.
		/// </summary>
		private static readonly byte[] File4Hash = new byte[]
		{ 0xCB, 0x2F, 0x0F, 0x3D, 0x88, 0x83, 0xFA, 0xFA,
		  0x4A, 0x41, 0xA3, 0xA3, 0x8F, 0x4B, 0x01, 0x09 };

		private const long File1Length = 241664;
		private const long File2Length = 253952;
		private const long File3Length = 1444488;
		private const long File4Length = 253952;

		protected override string[] SearchPaths
		{
			get
			{
				return new string[] { FSHelper.SystemDirectory };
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
				return new long[] { File1Length, File2Length, File3Length, File4Length }; 
			}
		}

		protected override byte[][] FileHashs
		{
			get
			{
				return new byte[][] { File1Hash, File2Hash, File3Hash, File4Hash };
			}
		}

		public HotBar()
			: base()
		{
        }
	}
}
