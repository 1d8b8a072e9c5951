using System;
using System.IO;
using System.Globalization;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using System.Configuration;
using System.Collections;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Represents a Setting class.
	/// </summary>
	internal sealed class Setting
	{
		/// <summary>
		/// Service URL.
		/// </summary>
		private string _serviceUrl = String.Empty;

		/// <summary>
		/// Holds RegistryWatcherSetting, FileSystemWatcherSetting and ProcessWatcherSetting objects
		/// mixed, in file order, so consumers must test each item's type.
		/// </summary>
		private IList _watchSettings = new ArrayList();
		private LogSetting _logSetting = new LogSetting();
		private static Setting _instance = null;


		/// <summary>
		/// Gets the instance of a Setting class.
		/// </summary>
		public static Setting Instance
		{
			get
			{
				// The lock is taken only while no instance exists. A null result from ReadSetting
				// is not cached, so each later access retries the read and receives null again
				// while the file stays unusable.
				if(_instance == null)
				{
					lock(typeof(Setting))
					{
						if(_instance == null)
						{
							_instance = ReadSetting();
						}
					}
				}
				return _instance;
			}
		}
		

		/// <summary>
		/// Gets or sets the Service URL.
		/// </summary>
		public string ServiceUrl
		{
			get{ return _serviceUrl;}
			set{ _serviceUrl = value;}
		}


		/// <summary>
		/// Gets the list of WatcherSetting.
		/// </summary>
		public IList WatchSettings
		{
			get{ return _watchSettings;}
		}


		/// <summary>
		/// Gets or sets the LogSetting.
		/// </summary>
		public LogSetting LogSetting
		{
			get{ return _logSetting;}
			set{ _logSetting = value;}
		}


		/// <summary>
		/// Reads the Setting.
		/// </summary>
		/// <returns>A Setting object.</returns>
		private static Setting ReadSetting()
		{
			Setting setting = null;
			try
			{
				byte[] data = null;
				using(FileStream stream = new FileStream(AppSetting.ConfigPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					data = new byte[stream.Length];
					stream.Read(data, 0, data.Length);
				}

				// An empty file yields null without attempting decryption.
				if(data == null || data.Length == 0)
				{
					return null;
				}
				
				// The loop body runs at most once. Break serves as an early exit from the decode
				// steps and leaves setting null.
				for(;;)
				{
					byte[] decrypted = Crypto.DecryptByte(data);
					if(decrypted == null || decrypted.Length == 0)
					{
						break;
					}

					// Decoded with the system ANSI code page, so the encrypted text must use that
					// encoding.
					string xml = Encoding.Default.GetString(decrypted);
					if(StringHelper.IsBlank(xml))
					{
						break;
					}
					
					XmlDocument doc = new XmlDocument();
					doc.LoadXml(xml);

					// engineSetting must be a direct child of the root element. Without it, null
					// is returned.
					XmlNode engineSettingNode = doc.DocumentElement.SelectSingleNode("engineSetting");
					if(engineSettingNode != null)
					{
						setting = new Setting();
					
						foreach(XmlNode node in engineSettingNode.ChildNodes)
						{
							if(StringHelper.IsEqual(node.LocalName, "logging"))
							{
								bool enabled = false;
								string file = String.Empty;
								// With any attribute present, a missing or non-boolean enabled
								// value makes Boolean.Parse throw. The outer catch then stops
								// parsing, and only the elements already read are kept.
								if(node.Attributes.Count > 0)
								{
									enabled = Boolean.Parse(GetAttributeValue(node, "enabled"));
									file = GetAttributeValue(node, "file");
								}
								
								if(enabled)
								{
									string appPath = AppSetting.ApplicationPath;
									// An empty name falls back to Engines.log in the application
									// folder. A named file that does not exist keeps only its file
									// name, so C:\Logs\x.log becomes <appPath>\x.log.
									if(file.Length == 0)
									{
										file = Path.Combine(appPath, "Engines.log");
									}
									else if(!FSHelper.FileExists(file))
									{
										file = Path.Combine(appPath, Path.GetFileName(file));
									}
								}

								setting.LogSetting = new LogSetting(enabled, file);
							}
							else if(StringHelper.IsEqual(node.LocalName, "service"))
							{
								string url = String.Empty;
								if(node.Attributes.Count > 0)
								{
									url = GetAttributeValue(node, "url");
								}

								// A missing or blank url attribute selects the built-in service
								// address.
								if(url.Length == 0)
								{
									url = "http://www.product-updates.example/services/ProductService.asmx";
								}
								setting.ServiceUrl = url;
							}
							else if(StringHelper.IsEqual(node.LocalName, "watches"))
							{
								// An empty watches element throws. Elements before it stay in the
								// returned object, and those after it are never read. Children
								// with other names are ignored.
								if(node.ChildNodes.Count == 0)
								{
									throw new ConfigurationException("Please specify the watcher setting.", node);
								}

								foreach(XmlNode child in node.ChildNodes)
								{
									string path = String.Empty;
									bool includeChild = false;
									bool checkAtStartup = false;

									if(StringHelper.IsEqual(child.LocalName, "registry"))
									{
										// A missing or unrecognised hive name leaves CurrentUser.
										RegistryHive hive = RegistryHive.CurrentUser;
										string hiveVal = GetAttributeValue(child, "hive");
										if(hiveVal.Length > 0)
										{
											if(StringHelper.IsEqual(hiveVal, "ClassesRoot"))
											{
												hive = RegistryHive.ClassesRoot;
											}
											else if(StringHelper.IsEqual(hiveVal, "CurrentConfig"))
											{
												hive = RegistryHive.CurrentConfig;
											}
											else if(StringHelper.IsEqual(hiveVal, "CurrentUser"))
											{
												hive = RegistryHive.CurrentUser;
											}
											else if(StringHelper.IsEqual(hiveVal, "DynData"))
											{
												hive = RegistryHive.DynData;
											}
											else if(StringHelper.IsEqual(hiveVal, "LocalMachine"))
											{
												hive = RegistryHive.LocalMachine;
											}
											else if(StringHelper.IsEqual(hiveVal, "PerformanceData"))
											{
												hive = RegistryHive.PerformanceData;
											}
											else if(StringHelper.IsEqual(hiveVal, "Users"))
											{
												hive = RegistryHive.Users;
											}
										}

										path = GetAttributeValue(child, "path");

										string filterValue = GetAttributeValue(child, "filter");
										RegistryWatcher.NotifyFilter filter = RegistryWatcher.NotifyFilter.None;
										if(filterValue.Length > 0)
										{
											// Tokens may be separated by commas or semicolons, so
											// "Key;Value" gives Key | Value. Unknown tokens are
											// skipped.
											string[] tokens = filterValue.Split(',', ';');
											if(tokens != null && tokens.Length > 0)
											{
												for(int i = 0; i < tokens.Length; i++)
												{
													if(StringHelper.IsEqual(tokens[i], "Key"))
													{
														filter |= RegistryWatcher.NotifyFilter.Key;
													}
													else if(StringHelper.IsEqual(tokens[i], "Attribute"))
													{
														filter |= RegistryWatcher.NotifyFilter.Attribute;
													}
													else if(StringHelper.IsEqual(tokens[i], "Value"))
													{
														filter |= RegistryWatcher.NotifyFilter.Value;
													}
													else if(StringHelper.IsEqual(tokens[i], "Security"))
													{
														filter |= RegistryWatcher.NotifyFilter.Security;
													}
												}
											}
										}

										// Key is used when no token was recognised.
										if(filter == RegistryWatcher.NotifyFilter.None)
										{
											filter = RegistryWatcher.NotifyFilter.Key;
										}

										// A missing or non-boolean value turns subtree watching
										// off.
										try
										{
											includeChild = Boolean.Parse(GetAttributeValue(child, "includeChild"));
										}
										catch
										{
											includeChild = false;
										}
										
										// A missing or non-boolean value means check at startup.
										try
										{
											checkAtStartup = Boolean.Parse(GetAttributeValue(child, "checkAtStartup"));
										}
										catch
										{
											checkAtStartup = true;
										}

										// The path is checked only after the other attributes are
										// parsed. The exception ends parsing of the whole
										// configuration.
										if(path.Length == 0)
										{
											throw new ConfigurationException("Path must be specified for registry watcher setting.", child);
										}

										RegistryWatcherSetting rgSetting = new RegistryWatcherSetting(hive, path, filter, includeChild, checkAtStartup);
										setting.WatchSettings.Add(rgSetting);
									}
									else if(StringHelper.IsEqual(child.LocalName, "fileSystem"))
									{
										path = GetAttributeValue(child, "path");

										try
										{
											includeChild = Boolean.Parse(GetAttributeValue(child, "includeChild"));
										}
										catch
										{
											includeChild = false;
										}

										try
										{
											checkAtStartup = Boolean.Parse(GetAttributeValue(child, "checkAtStartup"));
										}
										catch
										{
											checkAtStartup = true;
										}
										
										if(path.Length == 0)
										{
											throw new ConfigurationException("Path must be specified for file system watcher setting.", child);
										}

										FileSystemWatcherSetting fsSetting = new FileSystemWatcherSetting(path, includeChild, checkAtStartup);
										setting.WatchSettings.Add(fsSetting);
									}
									else if(StringHelper.IsEqual(child.LocalName, "process"))
									{
										double interval = 0;

										try
										{
											checkAtStartup = Boolean.Parse(GetAttributeValue(child, "checkAtStartup"));
										}
										catch
										{
											checkAtStartup = true;
										}

										try
										{
											// The invariant culture makes "1.5" parse the same
											// under every locale. Negative values are accepted.
											interval = Double.Parse(GetAttributeValue(child, "interval"), CultureInfo.InvariantCulture);
										}
										catch
										{
											interval = 0;
										}
										
										if(interval == 0)
										{
											throw new ConfigurationException("Interval must be specified for process watcher setting.", child);
										}

										ProcessWatcherSetting ps = new ProcessWatcherSetting(checkAtStartup, interval);
										setting.WatchSettings.Add(ps);
									}
								}
							}
						}
					}

					break;
				}
			}
			catch(Exception e)
			{
				// Exceptions are logged and swallowed. If one occurs after the Setting object was
				// created, that partly filled object is still returned.
				DebugLogger.WriteException(e);
			}

			return setting;
		}


		/// <summary>
		/// Gets the attribute value.
		/// </summary>
		/// <param name="node">The node holding the attribute.</param>
		/// <param name="attributeName">Name of the attribute.</param>
		/// <returns>The trimmed value, or an empty string.</returns>
		private static string GetAttributeValue(XmlNode node, string attributeName)
		{
			try
			{
				// A missing attribute gives a null node, and the resulting exception is caught, so
				// callers always get a string, possibly empty.
				return node.Attributes[attributeName].Value.Trim();
			}
			catch
			{
			
			}

			return String.Empty;
		}
	}
}
