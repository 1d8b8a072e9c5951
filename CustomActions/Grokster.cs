using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Uses the base class search and filters with a single length and hash.
	/// </summary>
	public sealed class Grokster : CommonProgramFilesRandomFolder
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 
			0x75, 0xA3, 0x8E, 0x6C, 0x92, 0xAA, 0xB3, 0x1A,
			0xDE, 0x5D, 0x0D, 0x12, 0xA0, 0x49, 0xC9, 0x83 
		};

		private const long File1Length = 122880;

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

		public Grokster()
			: base()
		{
		}
	}
}
