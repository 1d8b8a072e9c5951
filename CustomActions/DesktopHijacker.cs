using System;
using System.IO;
using System.Xml;
using Microsoft.Win32;

using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
	/// <summary>
	/// Finds the hijacker's files in the Windows and system folders, flags the wallpaper it set,
	/// and on Clean restores the wallpaper and unlocks the display settings it locked.
	/// </summary>
	public sealed class DesktopHijacker : FileHashAction
	{
		private static readonly byte[] File1Hash = new byte[]	
		{
			0xE2, 0x10, 0x25, 0x97, 0xC1, 0x5F, 0x0C, 0xCD,
			0xE8, 0x17, 0x34, 0x16, 0xC8, 0x78, 0x4E, 0xC9
		};

		private static readonly byte[] File2Hash = new byte[]	
		{
			0x6A, 0x62, 0x34, 0x8C, 0xAF, 0xFE, 0x57, 0xC5,
			0x04, 0x3D, 0xEB, 0x92, 0x04, 0x9C, 0xDF, 0x97
		};

		private static readonly byte[] File3Hash = new byte[]	
		{
			0x3A, 0xE8, 0x03, 0xBB, 0xB3, 0x58, 0x74, 0x6F,
			0x99, 0xB7, 0x00, 0xA1, 0xBE, 0x04, 0xC3, 0x49
		};


		private const long File1Length = 14336;
		private const long File2Length = 6144;
		private const long File3Length = 7168;

		protected override string[] SearchPaths
		{
			get
			{
				return new string[] { FSHelper.Windows, FSHelper.SystemDirectory };
			}
		}

		protected override string[] Filters
		{
			get
			{
				// Name patterns narrow the hash check to files starting with "q" as DLLs or
				// "intel" as executables.
				return new string[] { "q*.dll", "intel*.exe" };
			}
		}

		protected override long[] FileLengths
		{
			get
			{
				return new long[] { File1Length, File2Length, File3Length };
			}
		}

		protected override byte[][] FileHashs
		{
			get
			{
				return new byte[][] { File1Hash, File2Hash, File3Hash };
			}
		}

		public DesktopHijacker()
			: base()
		{
		}

		public override IActionCollection Scan()
		{
			IActionCollection actions = base.Scan();

			using (RegistryKey aKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\Desktop\General"))
			{
				if (aKey != null)
				{
					// Defaults to empty so a missing value reaches the blank check rather than a
					// null lowercase call.
					string aValue = aKey.GetValue("wallpaper", string.Empty) as string;

					// Matching is case-insensitive and on a substring, so any wallpaper path that
					// contains wppp.html is flagged.
					if (!StringHelper.IsBlank(aValue) && StringHelper.ToLower(aValue).IndexOf("wppp.html") > -1)
					{
						CustomAction.AddRegistryAction(ref actions, RegistryHive.CurrentUser, @"Software\Microsoft\Internet Explorer\Desktop\General"
							, "wallpaper");

						// The flagged file is the wallpaper page itself; an empty formatted path
						// adds no file action.
						string path = FSHelper.FormatPath(aValue);

						if (!StringHelper.IsBlank(path))
						{
							string directory = Path.GetDirectoryName(path);
							string file = Path.GetFileName(path);
							CustomAction.AddFileSystemAction(ref actions, directory, file);
						}
					}
				}
			}

			return actions;
		}

		public override bool Clean(XmlTextWriter media)
		{
			// A failure restoring the wallpaper is logged and does not stop the policy reset
			// below.
			try
			{
				using (RegistryKey aKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\Desktop\General", true))
				{
					if (aKey != null)
					{
						string backupOfOldSettings = aKey.GetValue("BackupWallpaper", string.Empty) as string;

						// The wallpaper is rewritten only when a non-blank backup exists;
						// otherwise it is left as is.
						if (!StringHelper.IsBlank(backupOfOldSettings))
						{
							aKey.SetValue("wallpaper", backupOfOldSettings);
						}
					}
				}
			}
			catch (Exception ex)
			{
				DebugLogger.WriteException(ex);
			}

			// Each loaded user hive is reset, not just the current user's, so every profile loses
			// the locks.
			string[] userSids = Registry.Users.GetSubKeyNames();

			if (userSids != null && userSids.Length > 0)
			{
				string keyName = null;

				for (int i = 0; i < userSids.Length; i++)
				{
					keyName = userSids[i] + @"\Software\Microsoft\Windows\CurrentVersion\Policies\System";

					try
					{
						using (RegistryKey aKey = Registry.Users.OpenSubKey(keyName, true))
						{
							if (aKey != null)
							{

								// FIX BACKGROUND TAB
								
								try
								{
									// A missing value reads as -1 and is left alone; only a
									// present nonzero value is set to 0.
									int bgPage = (int)aKey.GetValue("NoDispBackgroundPage", -1);

									if (bgPage != -1 && bgPage != 0)
									{
										bgPage = 0;
										aKey.SetValue("NoDispBackgroundPage", bgPage);
									}
								}
								catch(FormatException)
								{
								}
								catch(InvalidCastException)
								{
								}


								// ENABLE APPEARANCE TAB
								
								try
								{
									int appearance = (int)aKey.GetValue("NoDispAppearancePage", -1);

									if (appearance != -1 && appearance != 0)
									{
										appearance = 0;
										aKey.SetValue("NoDispAppearancePage", appearance);
									}
								}
								catch(FormatException)
								{
								}
								catch(InvalidCastException)
								{
								}
							}
						}
					}
					catch (Exception ex)
					{
						DebugLogger.WriteException(ex);
					}

					// Explorer policies live under a separate key, opened in its own try so a
					// failure on System does not skip this one.
					keyName = userSids[i] + @"\Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";

					try
					{
						using (RegistryKey aKey = Registry.Users.OpenSubKey(keyName, true))
						{
							if (aKey != null)
							{
								try
								{
									int desktopHTML = (int)aKey.GetValue("NoActiveDesktopChanges", -1);

									if (desktopHTML != -1 && desktopHTML != 0)
									{
										desktopHTML = 0;
										aKey.SetValue("NoActiveDesktopChanges", desktopHTML);
									}
								}
								catch(FormatException)
								{
								}
								catch(InvalidCastException)
								{
								}
							}
						}
					}
					catch (Exception ex)
					{
						DebugLogger.WriteException(ex);
					}
				}
			}

			// Always reports success; failures along the way are only logged.
			return true;
		}
	}
}
