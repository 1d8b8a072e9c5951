using System;
using System.Collections;
using System.Globalization;
using Microsoft.Win32;

namespace LorroMex.PelveLix.Client.Common
{
	/// <summary>
	/// The user's preferences. Each setter keeps its value at once, so the next start reads it back.
	/// </summary>
	public sealed class UserPreference
	{
		private const string IGNORE_LIST_PATH = AppSetting.REGISTRY_PATH + @"\IgnoreList";

		internal UserPreference()
		{
		}

		/// <summary>Gets or sets whether the protection program starts at logon.</summary>
		public bool AutoStartService
		{
			get{ return ReadFlag("AutoStartService", false);}
			set{ WriteFlag("AutoStartService", value);}
		}

		/// <summary>Gets or sets whether the engines write their log.</summary>
		public bool GenerateLog
		{
			get{ return ReadFlag("GenerateLog", false);}
			set{ WriteFlag("GenerateLog", value);}
		}

		/// <summary>Gets or sets whether the user is asked before a clean.</summary>
		public bool PromptOnClean
		{
			get{ return ReadFlag("PromptOnClean", true);}
			set{ WriteFlag("PromptOnClean", value);}
		}

		/// <summary>Gets or sets whether the user is asked before an item is ignored.</summary>
		public bool PromptOnIgnore
		{
			get{ return ReadFlag("PromptOnIgnore", true);}
			set{ WriteFlag("PromptOnIgnore", value);}
		}

		/// <summary>Gets or sets whether the user is asked before a quarantine file is deleted.</summary>
		public bool PromptOnQuarantineDelete
		{
			get{ return ReadFlag("PromptOnQuarantineDelete", true);}
			set{ WriteFlag("PromptOnQuarantineDelete", value);}
		}

		/// <summary>Gets or sets whether the user is asked before a restore.</summary>
		public bool PromptOnRestore
		{
			get{ return ReadFlag("PromptOnRestore", true);}
			set{ WriteFlag("PromptOnRestore", value);}
		}

		/// <summary>Gets or sets whether the user is asked before a scan report is deleted.</summary>
		public bool PromptOnScanHistoryDelete
		{
			get{ return ReadFlag("PromptOnScanHistoryDelete", true);}
			set{ WriteFlag("PromptOnScanHistoryDelete", value);}
		}

		/// <summary>Gets or sets how online updates are taken.</summary>
		public UpdateType UpdateSetting
		{
			get{ return (UpdateType) Enum.Parse(typeof(UpdateType), AppSetting.ReadValue("UpdateSetting", UpdateType.None.ToString()));}
			set{ AppSetting.WriteValue("UpdateSetting", value.ToString());}
		}

		/// <summary>Gets or sets whether the service is reached through a proxy.</summary>
		public bool UseProxy
		{
			get{ return ReadFlag("UseProxy", false);}
			set{ WriteFlag("UseProxy", value);}
		}

		/// <summary>Gets or sets the proxy's address.</summary>
		public string ProxyServer
		{
			get{ return AppSetting.ReadValue("ProxyServer", String.Empty);}
			set{ AppSetting.WriteValue("ProxyServer", value);}
		}

		/// <summary>Gets or sets the proxy's port.</summary>
		public int ProxyPort
		{
			get{ return Int32.Parse(AppSetting.ReadValue("ProxyPort", "0"), CultureInfo.InvariantCulture);}
			set{ AppSetting.WriteValue("ProxyPort", StringHelper.Convert(value));}
		}

		/// <summary>
		/// Gets the definitions the user chose to ignore: the definition's id to its name.
		/// </summary>
		public IDictionary IgnoreList
		{
			get
			{
				IDictionary list = new SortedList();
				using(RegistryKey key = Registry.CurrentUser.OpenSubKey(IGNORE_LIST_PATH))
				{
					if(key != null)
					{
						foreach(string id in key.GetValueNames())
						{
							list.Add(Int32.Parse(id, CultureInfo.InvariantCulture), key.GetValue(id));
						}
					}
				}
				return list;
			}
		}

		/// <summary>
		/// Adds a definition to the ignore list.
		/// </summary>
		public void AddToIgnoreList(int id, string name)
		{
			using(RegistryKey key = Registry.CurrentUser.CreateSubKey(IGNORE_LIST_PATH))
			{
				key.SetValue(StringHelper.Convert(id), name);
			}
		}

		/// <summary>
		/// Removes a definition from the ignore list.
		/// </summary>
		public void RemoveFromIgnoreList(int id)
		{
			using(RegistryKey key = Registry.CurrentUser.OpenSubKey(IGNORE_LIST_PATH, true))
			{
				if(key != null)
				{
					key.DeleteValue(StringHelper.Convert(id), false);
				}
			}
		}

		private static bool ReadFlag(string name, bool defaultValue)
		{
			return Boolean.Parse(AppSetting.ReadValue(name, defaultValue.ToString()));
		}

		private static void WriteFlag(string name, bool value)
		{
			AppSetting.WriteValue(name, value.ToString());
		}
	}
}
