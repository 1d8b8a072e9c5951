using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Checks only the system folder for one DLL of one exact size and hash.
	/// </summary>
	public sealed class DesktopTraffic : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 0x9B, 0xA0, 0x24, 0x49, 0x30, 0xDA, 0x4B, 0xCA,
		  0xD5, 0xA8, 0x3C, 0x65, 0xED, 0xD7, 0x9D, 0xC2 };

		private const long File1Length = 146944;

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
				return new string[] { "*.dll" };
			}
		}

		protected override long[] FileLengths
		{
			get
			{
				return new long[] { File1Length };
			}
		}

		protected override byte[][] FileHashs
		{
			get
			{
				return new byte[][] { File1Hash };
			}
		}

		public DesktopTraffic()
			: base()
		{
		}
	}
}
