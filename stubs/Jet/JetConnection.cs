// Part of the Jet stand-in (stubs/Jet): the connection, which opens the Jet Data Source as an SQLite file.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace JetStandIn
{
	/// <summary>
	/// A connection that takes a Jet connection string and opens its Data Source as an SQLite file.
	/// </summary>
	public sealed class JetConnection : DbConnection
	{
		private string _connectionString = String.Empty;

		internal readonly SqliteConnection Inner = new SqliteConnection();

		/// <summary>
		/// Gets or sets the Jet connection string; only Data Source and Mode=Read are carried over.
		/// The Jet password is dropped: SQLite here has no encryption, and the file is
		/// protected by the application's own encryption.
		/// </summary>
		public override string ConnectionString
		{
			get { return _connectionString; }
			set
			{
				DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
				jet.ConnectionString = value;
				object source, mode;
				jet.TryGetValue("Data Source", out source);
				jet.TryGetValue("Mode", out mode);

				DbConnectionStringBuilder sqlite = new DbConnectionStringBuilder();
				sqlite["Data Source"] = source;
				// Jet modes combine with '|', e.g. "Read|Share Deny None".
				if(mode != null && Array.Exists(((string) mode).Split('|'), m => m.Trim().Equals("Read", StringComparison.OrdinalIgnoreCase)))
				{
					sqlite["Read Only"] = true;
				}
				Inner.ConnectionString = sqlite.ConnectionString;
				_connectionString = value;
			}
		}

		public override string Database { get { return Inner.Database; } }

		public override string DataSource { get { return Inner.DataSource; } }

		public override string ServerVersion { get { return Inner.ServerVersion; } }

		public override ConnectionState State { get { return Inner.State; } }

		public override void Open()
		{
			Inner.Open();
		}

		public override void Close()
		{
			Inner.Close();
		}

		public override void ChangeDatabase(string databaseName)
		{
			Inner.ChangeDatabase(databaseName);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return Inner.BeginTransaction(isolationLevel);
		}

		protected override DbCommand CreateDbCommand()
		{
			return new JetCommand(this);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				Inner.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
