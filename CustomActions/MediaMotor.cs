using Microsoft.Win32;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Matches one executable in the system folder by exact size and hash.
	/// </summary>
	public sealed class MediaMotor : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 0x2F, 0xE8, 0xA3, 0x03, 0x4E, 0xF4, 0xFF, 0x39,
		  0x6F, 0x7D, 0xF0, 0x62, 0x13, 0x4E, 0xF0, 0xAA };

		private const long File1Length = 78848;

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

		public MediaMotor()
			: base()
		{
		}
	}
}
