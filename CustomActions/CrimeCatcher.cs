using Microsoft.Win32;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Relies entirely on the base class for where and how to search, giving only one length and
	/// one hash.
	/// </summary>
	public sealed class CrimeCatcher : CommonProgramFilesRandomFolder
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 
			0xED, 0x6A, 0xAB, 0xB9, 0x60, 0x96, 0x88, 0xE2,
			0x57, 0xE5, 0x30, 0x06, 0x10, 0x53, 0x20, 0x9C 
		};

		/// <summary>
		/// An odd byte count, so the size cannot fall on a whole block.
		/// </summary>
		private const long File1Length = 217231;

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

		public CrimeCatcher()
			: base()
		{
        }
	}
}
