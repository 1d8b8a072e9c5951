using System;
using Microsoft.Win32;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// Answers questions about the operating system the program runs on.
	/// </summary>
	public sealed class OSHelper
	{
		private OSHelper()
		{
		}

		/// <summary>Gets the operating system.</summary>
		public static OperatingSystem OS
		{
			get{ return Environment.OSVersion;}
		}

		/// <summary>Gets whether this is a Windows NT platform.</summary>
		public static bool IsNTPlatform
		{
			get{ return OS.Platform == PlatformID.Win32NT;}
		}

		/// <summary>Gets whether this is Windows NT 4.</summary>
		public static bool IsNT4
		{
			get{ return IsNTPlatform && OS.Version.Major == 4;}
		}

		/// <summary>Gets whether this is Windows 2000.</summary>
		public static bool IsWin2000
		{
			get{ return IsNTPlatform && OS.Version.Major == 5 && OS.Version.Minor == 0;}
		}

		/// <summary>Gets whether this is Windows 2000 or a later NT.</summary>
		public static bool IsWin2000OrHigher
		{
			get{ return IsNTPlatform && OS.Version.Major >= 5;}
		}

		/// <summary>Gets whether this is Windows XP or a later NT.</summary>
		public static bool IsWinXpOrHigher
		{
			get{ return IsNTPlatform && OS.Version >= new Version(5, 1);}
		}

		/// <summary>Gets whether a service pack is installed.</summary>
		public static bool HasServicePack
		{
			get{ return ServicePackVersion.Major > 0;}
		}

		/// <summary>Gets the version of the installed service pack (0.0 when there is none).</summary>
		public static Version ServicePackVersion
		{
			get
			{
				// The service pack's number is the last word of the OS's service pack text, such as "Service Pack 2".
				string servicePack = OS.ServicePack;
				if(!IsNTPlatform || StringHelper.IsBlank(servicePack))
				{
					return new Version(0, 0);
				}
				string[] words = servicePack.Trim().Split(' ');
				try
				{
					string number = words[words.Length - 1];
					return new Version(number.IndexOf('.') < 0 ? number + ".0" : number);
				}
				catch(FormatException)
				{
					return new Version(0, 0);
				}
			}
		}

		/// <summary>Gets whether Internet Explorer 5.5 or later, which brings 128-bit encryption, is installed.</summary>
		public static bool HasRequiredIE
		{
			get
			{
				using(RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
				{
					string version = (key == null) ? null : key.GetValue("Version") as string;
					try
					{
						return !StringHelper.IsBlank(version) && new Version(version) >= new Version(5, 5);
					}
					catch(FormatException)
					{
						return false;
					}
				}
			}
		}
	}
}
