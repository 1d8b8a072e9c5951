using System.IO;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Only the Temp folder under the Windows directory is searched.
	/// </summary>
	public sealed class IBISToolbar : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 0x6D, 0xCA, 0x61, 0xA5, 0xE3, 0x9F, 0x81, 0x83,
		  0x31, 0x87, 0x88, 0x0C, 0x2B, 0x55, 0x47, 0x94 };

		private const long File1Length = 215040;

		protected override string[] SearchPaths
		{
			get
			{
				// Built from the Windows folder, not the user's temp folder.
				return new string[] { Path.Combine(FSHelper.Windows, "Temp") };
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

		public IBISToolbar()
			: base()
		{
        }
	}
}
