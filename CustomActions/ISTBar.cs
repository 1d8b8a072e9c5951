using Microsoft.Win32;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Searches only the Windows folder itself for two executables.
	/// </summary>
	public sealed class ISTBar : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 0xB1, 0xDC, 0x36, 0x0E, 0x34, 0x5F, 0xD8, 0x03,
		  0x9E, 0x3A, 0x4F, 0xF0, 0x0E, 0x95, 0xA6, 0x5E };
		
		private static readonly byte[] File2Hash = new byte[]
		{ 0xBF, 0x84, 0x89, 0xEF, 0x5E, 0x9B, 0xDF, 0xC2,
		  0x1F, 0xFD, 0x2B, 0x7D, 0xE5, 0xBB, 0x54, 0x6C };


		private const long File1Length = 10240;
		private const long File2Length = 94208;

		protected override string[] SearchPaths
		{
			get
			{
				return new string[] { FSHelper.Windows };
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

		public ISTBar()
			: base()
		{
		}
	}
}
