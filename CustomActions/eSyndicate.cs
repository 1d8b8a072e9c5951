using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Matches two files in the system folder by size and hash, whether executable or DLL.
	/// </summary>
	public sealed class eSyndicate : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]	
		{ 
			0x32, 0xD7, 0xE8, 0x23, 0xF6, 0x84, 0xA2, 0x90,
			0x58, 0x83, 0x26, 0x62, 0x71, 0x0B, 0x65, 0x7F
		};

		private static readonly byte[] File2Hash = new byte[]	
		{
			0xD4, 0x56, 0x50, 0x52, 0x6E, 0xB9, 0xD3, 0xA7,
			0x28, 0x2F, 0x17, 0x8C, 0x8C, 0x5D, 0xC1, 0xD5
		};


		/// <summary>
		/// A 106-byte file, which is small for either extension, so the filter gives no hint which
		/// pattern matches it.
		/// </summary>
		private const long File1Length = 106;
		private const long File2Length = 233596;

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
				return new string[] { "*.exe", "*.dll" };
			}
		}

		protected override long[] FileLengths
		{
			get
			{
				return new long[] { File1Length, File2Length };
			}
		}

		protected override byte[][] FileHashs
		{
			get
			{
				return new byte[][] { File1Hash, File2Hash };
			}
		}

		public eSyndicate()
			: base()
		{
		}
	}
}
