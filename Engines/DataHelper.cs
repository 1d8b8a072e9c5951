using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Data;
using System.Data.Common;
using System.IO.IsolatedStorage;
using Microsoft.Win32;
using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.Engines
{
	/// <summary>
	/// Provides methods for the definition file.
	/// </summary>
	internal sealed class DataHelper
	{
		#region -- Type Definitions --

		private const string SHADOW_COPY_DEFINITION_FILE = "Definitions.bin";

		#endregion

		#region -- Member Variables --
		
		/// <summary>
		/// Encrypted definitions shipped beside the application. CopyDefinitionFile decrypts them
		/// into isolated storage.
		/// </summary>
		private readonly static string _datFileLocation = Path.Combine(AppSetting.ApplicationPath, "Definitions.dat");

		private static string _privateFileLocation = null;

		private static Version _definitionVersion = null;

		private static DateTime _definitionReleasedDate = DateTime.MinValue;

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		private DataHelper()
		{

		}
		
		#region -- Public Static Methods --
		
		/// <summary>
		/// Gets the Definition Version.
		/// </summary>
		/// <returns>Version object.</returns>
		public static Version GetDefinitionVersion()
		{
			// Cached after the first successful read. If FillReleaseInfo fails, this stays null
			// and every call reopens the database.
			if(_definitionVersion == null)
			{
				FillReleaseInfo();
			}

			return _definitionVersion;
		}
		
		
		/// <summary>
		/// Gets the Definition Release Date.
		/// </summary>
		/// <returns>The release date.</returns>
		public static DateTime GetDefinitionReleaseDate()
		{
			// MinValue means not loaded yet, with the same retry on every call after a failure.
			if(_definitionReleasedDate == DateTime.MinValue)
			{
				FillReleaseInfo();
			}

			return _definitionReleasedDate;
		}
		
		
		/// <summary>
		/// Creates a new instance of a IDbConnection.
		/// </summary>
		/// <returns>A new instance of a IDbConnection.</returns>
		public static IDbConnection CreateConnection()
		{
			// Throws FileNotFoundException when Definitions.dat is missing. If the copy fails in
			// another way, the location stays null, the data source is empty, and null is
			// returned.
			CopyDefinitionFile();

			// Mode=Read opens the Jet database read-only.
			string connString = "Provider=Microsoft.Jet.OLEDB.4.0;Mode=Read;User ID=Admin;Jet OLEDB:Database Password=DATABASE_PASSWORD;Persist Security Info=False;Data Source=" + _privateFileLocation;

			IDbConnection connection = null;
			try
			{
				// The exe's .config maps this provider name to the provider that opens the file.
				connection = DbProviderFactories.GetFactory("Microsoft.Jet.OLEDB.4.0").CreateConnection();
				connection.ConnectionString = connString;
				connection.Open();
			}
			catch(Exception e)
			{
				connection = null;
				DebugLogger.WriteException(e);
			}

			// Null on failure, so callers must check before use.
			return connection;
		}
		

		/// <summary>
		/// Creates a new instance of a IDataCommand.
		/// </summary>
		/// <returns>A new instance of a IDbCommand.</returns>
		public static IDbCommand CreateCommand(IDbConnection connection, string commandText)
		{
			IDbCommand command = connection.CreateCommand();
			command.CommandText = commandText;
			command.CommandType = CommandType.Text;

			return command;
		}


		/// <summary>
		/// Destroys the connection.
		/// </summary>
		/// <param name="connection">The connection to destroy.</param>
		public static void DestroyConnection(IDbConnection connection)
		{
			try
			{
				if(connection != null)
				{
					if((connection.State & ConnectionState.Open) == ConnectionState.Open)
					{
						connection.Close();
					}

					connection.Dispose();
					// Clears only the local parameter. The caller's variable still refers to the
					// disposed connection.
					connection = null;
				}
			}
			catch(Exception e)
			{
				DebugLogger.WriteException(e);
			}
		}


		/// <summary>
		/// Initializes the shadow copy of the definition file.
		/// </summary>
		public static void CopyDefinitionFile()
		{
			// Runs once per process until DeleteDefinitionFile resets the location.
			if(_privateFileLocation == null)
			{
				lock(typeof(DataHelper))
				{
					if(_privateFileLocation == null)
					{
						if(!FSHelper.FileExists(_datFileLocation))
						{
							throw new FileNotFoundException("Definition file does not exists. Please reinstall the application or contact the technical support.", _datFileLocation);
						}

						try
						{
							using(IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
							{
								// An existing copy is reused without comparing it to
								// Definitions.dat. A new .dat takes effect only after
								// DeleteDefinitionFile removes the copy.
								if(store.GetFileNames(SHADOW_COPY_DEFINITION_FILE).Length < 1)
								{
									byte[] data = null;
									using(FileStream stream = new FileStream(_datFileLocation, FileMode.Open, FileAccess.Read, FileShare.Read))
									{
										data = new byte[stream.Length];
										stream.Read(data, 0, data.Length);
									}

									// If decryption yields nothing, no file is written, yet the
									// location below is still set to a path with no file.
									if(data != null && data.Length > 0)
									{
										byte[] decrypted = Crypto.DecryptByte(data);
										if(decrypted != null && decrypted.Length > 0)
										{
											using(IsolatedStorageFileStream stream = new IsolatedStorageFileStream(SHADOW_COPY_DEFINITION_FILE, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, store))
											{
												stream.Write(decrypted, 0, decrypted.Length);
											}
										}
									}
								}
								
								// Reads the non-public Root property (Mono's) by reflection to get the
								// physical folder, because Jet needs a real file path. If the
								// property is absent, the exception is logged and the location stays
								// null.
								string rootDir = (string) store.GetType().InvokeMember("Root", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, store, null, CultureInfo.InvariantCulture);
								_privateFileLocation = Path.Combine(rootDir, SHADOW_COPY_DEFINITION_FILE);
							}
						}
						catch(Exception e)
						{
							DebugLogger.WriteException(e);
						}
					}
				}
			}
		}


		/// <summary>
		/// Delete the shadow copy of the definition file.
		/// </summary>
		public static void DeleteDefinitionFile()
		{
			lock(typeof(DataHelper))
			{
				try
				{
					using(IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
					{
						// The caches are reset only when a copy existed.
						if(store.GetFileNames(SHADOW_COPY_DEFINITION_FILE).Length > 0)
						{
							store.DeleteFile(SHADOW_COPY_DEFINITION_FILE);
							
							_privateFileLocation = null;
							_definitionVersion = null;
							_definitionReleasedDate = DateTime.MinValue;
						}							
					}
				}
				catch(Exception e)
				{
					DebugLogger.WriteException(e);
				}
			}
		}
		
		#endregion
		
		#region -- Private static methods --
		
		/// <summary>
		/// Fills the Definition release info.
		/// </summary>
		private static void FillReleaseInfo()
		{
			// Same lock object as CopyDefinitionFile, which CreateConnection enters while this
			// lock is held. Monitor locks are re-entrant, so this does not deadlock.
			lock(typeof(DataHelper))
			{
				try
				{
					using(IDbConnection connection = CreateConnection())
					{
						using(IDbCommand command = CreateCommand(connection, "SELECT TOP 1 [Version], [ReleaseDate] FROM [Info]"))
						{
							// Only the first Info row is read. A version text that Version cannot
							// parse throws, is logged, and leaves both caches unset.
							IDataReader ir = command.ExecuteReader(CommandBehavior.SingleRow);
							if(ir.Read())
							{
								_definitionVersion = new Version(ir.GetString(0));
								_definitionReleasedDate = ir.GetDateTime(1);
							}
						}
					}
				}
				catch(Exception e)
				{
					DebugLogger.WriteException(e);
				}
			}
		}

		#endregion
	}
}
