using System.IO;
using Microsoft.Win32;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Finds the assistant's executables in three possible install folders and the Windows folder,
	/// then flags registry keys named after each file found.
	/// </summary>
	public sealed class OneEightZeroSearchAssistant : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]
		{ 0xCF, 0x9F, 0xA3, 0x03, 0x5A, 0x79, 0xA3, 0x10,
		  0x09, 0x05, 0x02, 0xB9, 0x36, 0x65, 0x0F, 0x84 };

		private static readonly byte[] File2Hash = new byte[]
		{ 0x84, 0x7F, 0x42, 0xF7, 0x80, 0x1F, 0xA1, 0x93,
		  0x87, 0xED, 0x67, 0x22, 0xC6, 0x01, 0x17, 0x98 };

		private const long File1Length = 111104;
		private const long File2Length = 50176;

		protected override string[] SearchPaths
		{
            get
			{
                // Every folder name is tried because the product is installed under more than one
                // spelling.
                string[] paths = new string[4];

                paths[0] = Path.Combine(FSHelper.ProgramFiles, "180search Assistant");
                paths[1] = Path.Combine(FSHelper.ProgramFiles, "180searchAssistant");
                paths[2] = Path.Combine(FSHelper.ProgramFiles, "180solutions");
                paths[3] = FSHelper.Windows;

                return paths;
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

		protected override string[] Keywords
		{
			get
			{
				return new string[] { "180solution" };
			}
		}

		public OneEightZeroSearchAssistant()
			: base()
		{
		}

		public override IActionCollection Scan()
		{
			IActionCollection actions = base.Scan();

			// Registry keys are looked up only for files the base scan found, so no file match
			// means no key is flagged.
			if (actions != null && !actions.IsEmpty)
			{
				// Count is read again on each pass while actions keeps growing, so each registry
				// action added is also visited; only file actions go on to the inner loop.
				for (int actionIndex = 0; actionIndex < actions.Count; actionIndex++)
				{
					IFileSystemAction action = actions[actionIndex] as IFileSystemAction;

					if (action != null && !action.FileEntries.IsEmpty)
					{
						for (int fileIndex = 0; fileIndex < action.FileEntries.Count; fileIndex++)
						{
							IFileEntry file = action.FileEntries[fileIndex];

							// Keys are named after the file without its extension, so a match on
							// one.exe flags SOFTWARE\one.
							string fileName = Path.GetFileNameWithoutExtension(file.Name);
							string pathOfFileKey = @"SOFTWARE\" + fileName;

							// check for existance of key

							using (RegistryKey aKey = Registry.CurrentUser.OpenSubKey(pathOfFileKey))
							{
								if (aKey != null)
								{
									// A null value name flags the whole key rather than one value.
									CustomAction.AddRegistryAction(ref actions, RegistryHive.CurrentUser, pathOfFileKey, null);
								}
							}

							using (RegistryKey aKey = Registry.LocalMachine.OpenSubKey(pathOfFileKey))
							{
								if (aKey != null)
								{
									CustomAction.AddRegistryAction(ref actions, RegistryHive.LocalMachine, pathOfFileKey, null);
								}
							}

							// check for existance of ARP cache

							pathOfFileKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Management\ARPCache\" + fileName;

							using (RegistryKey aKey = Registry.LocalMachine.OpenSubKey(pathOfFileKey))
							{
								if (aKey != null)
								{
									CustomAction.AddRegistryAction(ref actions, RegistryHive.LocalMachine, pathOfFileKey, null);
								}
							}

							// check for existance of uninstaller

							pathOfFileKey = @"SOFTWARE\Microsoft\Windows\Currentversion\Uninstall\" + fileName;

							using (RegistryKey aKey = Registry.LocalMachine.OpenSubKey(pathOfFileKey))
							{
								if (aKey != null)
								{
									CustomAction.AddRegistryAction(ref actions, RegistryHive.LocalMachine, pathOfFileKey, null);
								}
							}

							// check under HKEY_USERS

							string[] userKeys = Registry.Users.GetSubKeyNames();

							if (userKeys != null && userKeys.Length > 0)
							{
								// Each user hive is checked as well, covering profiles other than
								// the current user's.
								for (int j = 0; j < userKeys.Length; j++)
								{
									pathOfFileKey = userKeys[j] + @"\SOFTWARE\" + fileName;

									using (RegistryKey aKey = Registry.Users.OpenSubKey(pathOfFileKey))
									{
										if (aKey != null)
										{
											CustomAction.AddRegistryAction(ref actions, RegistryHive.Users, pathOfFileKey, null);
										}
									}
								}
							}
						}
					}
				}
			}

			return actions;
		}
	}
}
