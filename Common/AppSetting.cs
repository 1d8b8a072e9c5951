using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// The application's folders and files, and the values it keeps for the user between runs.
	/// </summary>
	public sealed class AppSetting
	{
		/// <summary>
		/// The user's registry key under HKEY_CURRENT_USER that holds the kept values.
		/// </summary>
		internal const string REGISTRY_PATH = @"Software\TorreTro LLC\TorreTro";

		private static AppSetting _instance;
		private readonly UserPreference _userPreference = new UserPreference();

		private AppSetting()
		{
		}

		/// <summary>Gets the application folder.</summary>
		public static string ApplicationPath
		{
			get{ return AppDomain.CurrentDomain.BaseDirectory;}
		}

		/// <summary>Gets the path of the settings file.</summary>
		public static string ConfigPath
		{
			get{ return Path.Combine(ApplicationPath, "setting.config");}
		}

		/// <summary>Gets the path of the help file.</summary>
		public static string HelpFilePath
		{
			get{ return Path.Combine(ApplicationPath, "Help.chm");}
		}

		/// <summary>Gets the one instance.</summary>
		public static AppSetting Instance
		{
			get
			{
				lock(typeof(AppSetting))
				{
					if(_instance == null)
					{
						_instance = new AppSetting();
					}
					return _instance;
				}
			}
		}

		/// <summary>Gets the folder that downloaded updates are unpacked into; it is made when missing.</summary>
		public string TempPath
		{
			get{ return Directory.CreateDirectory(Path.Combine(ApplicationPath, "Temp")).FullName;}
		}

		/// <summary>Gets the user's preferences.</summary>
		public UserPreference UserPreference
		{
			get{ return _userPreference;}
		}

		/// <summary>Gets or sets the unlock key to activate (Guid.Empty when there is none).</summary>
		public Guid UnlockKey
		{
			get{ return new Guid(ReadValue("UnlockKey", Guid.Empty.ToString()));}
			set{ WriteValue("UnlockKey", value.ToString());}
		}

		/// <summary>Gets or sets when the licence was last checked with the service.</summary>
		public DateTime LicenseCheckTimeStamp
		{
			get{ return ReadDate("LicenseCheckTimeStamp");}
			set{ WriteValue("LicenseCheckTimeStamp", StringHelper.Convert(value));}
		}

		/// <summary>Gets or sets when updates were last found.</summary>
		public DateTime UpdateCheckTimeStamp
		{
			get{ return ReadDate("UpdateCheckTimeStamp");}
			set{ WriteValue("UpdateCheckTimeStamp", StringHelper.Convert(value));}
		}

		private static DateTime ReadDate(string name)
		{
			string value = ReadValue(name, null);
			return (value == null) ? DateTime.MinValue : DateTime.Parse(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Reads a kept value of the user's key, or the default when it is missing.
		/// </summary>
		internal static string ReadValue(string name, string defaultValue)
		{
			using(RegistryKey key = Registry.CurrentUser.OpenSubKey(REGISTRY_PATH))
			{
				return (key == null) ? defaultValue : key.GetValue(name, defaultValue) as string;
			}
		}

		/// <summary>
		/// Keeps a value in the user's key.
		/// </summary>
		internal static void WriteValue(string name, string value)
		{
			using(RegistryKey key = Registry.CurrentUser.CreateSubKey(REGISTRY_PATH))
			{
				key.SetValue(name, value);
			}
		}
	}
}
