using Microsoft.Win32;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Detects the files through the folder search and filters the base class supplies, then also
	/// flags a RegSvr32 entry in the machine-wide Run key.
	/// </summary>
	public sealed class CommonName : ProgramFilesRandomFolder
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 0x78, 0x94, 0xA2, 0x06, 0xF2, 0x66, 0x6C, 0xB4, 0xB7, 0x7F, 0xB0, 0x97, 0x33, 0x98, 0x57, 0x12 };

		private static readonly byte[] File2Hash = new byte[]
		{ 0x1F, 0xEC, 0x9E, 0xCF, 0x76, 0x73, 0xEE, 0x78, 0x62, 0x6F, 0x03, 0x1F, 0xDD, 0x62, 0x64, 0xA9 };

		private static readonly byte[] File3Hash = new byte[]
		{ 0xD0, 0x18, 0xAF, 0x9D, 0x84, 0x60, 0xE4, 0x0D, 0xBA, 0xE5, 0x78, 0x8F, 0xD6, 0x8B, 0x29, 0x18 };

		private static readonly byte[] File4Hash = new byte[]
		{ 0x2F, 0x00, 0x42, 0x21, 0xE4, 0x29, 0x95, 0xD3, 0x45, 0xC1, 0xAE, 0x2E, 0x19, 0x1B, 0x57, 0x44 };

		private static readonly byte[] File5Hash = new byte[]
		{ 0xD0, 0xCB, 0x69, 0xAB, 0xC8, 0xB5, 0x78, 0x8C, 0xA1, 0x37, 0xD9, 0x5B, 0x78, 0xB1, 0x10, 0x46 };

		private static readonly byte[] File6Hash = new byte[]
		{ 0x80, 0x45, 0xEF, 0x8B, 0x58, 0x56, 0x52, 0x22, 0x1F, 0x79, 0x6F, 0xE4, 0x7A, 0xB1, 0xD0, 0x0C };

		private static readonly byte[] File7Hash = new byte[]
		{ 0x27, 0x67, 0x2D, 0x34, 0xA8, 0xBC, 0xFB, 0x29, 0x3D, 0x85, 0x19, 0x4B, 0x72, 0x6D, 0x1C, 0xBA };

		private const long File1Length = 20480;
		private const long File2Length = 53248;
		private const long File3Length = 102400;
		private const long File4Length = 73728;
		private const long File6Length = 143360;
		private const long File7Length = 57344;

		protected override long[] FileLengths
		{
			get
			{
				// Six lengths against seven hashes: File5 has no length constant, so these arrays
				// are not paired by index.
				return new long[] { File1Length, File2Length, File3Length, File4Length, File6Length, File7Length };
			}
		}

		protected override byte[][] FileHashs
		{
			get
			{
				// Holds seven hashes while FileLengths holds six, so a hash cannot be located by
				// the index of its length.
				return new byte[][] { File1Hash, File2Hash, File3Hash, File4Hash, File5Hash, File6Hash, File7Hash };
			}
		}

		protected override string[] Filters
		{
			get
			{
				return new string[] { "*.dll", "*.exe" };
			}
		}

		public CommonName()
			: base()
		{
		}

		public override IActionCollection Scan()
		{
			// The registry check adds to whatever the base scan returned, so the file results are
			// kept even when the Run key is missing.
			IActionCollection actions = base.Scan();

			// Opened read-only; a null key means the Run key is absent and nothing more is added.
			using (RegistryKey aKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run"))
			{
				if (aKey != null)
				{
					string aValue = aKey.GetValue("RegSvr32", null) as string;

					// Only a non-blank string value is flagged; a missing value comes back null
					// and a non-string value becomes null through the as cast.
					if (!StringHelper.IsBlank(aValue))
					{
						CustomAction.AddRegistryAction(ref actions, RegistryHive.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "RegSvr32");
					}
				}
			}

			return actions;
		}
	}
}
