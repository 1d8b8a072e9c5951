// Part of the Jet stand-in (stubs/Jet): the command, which runs Jet SQL on SQLite.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace JetStandIn
{
	/// <summary>
	/// A command that turns the Jet SQL the application uses into SQLite's and runs it there.
	/// Positional '?' parameters bind in the order of Parameters, as in OLE DB.
	/// </summary>
	public sealed class JetCommand : DbCommand
	{
		/// <summary>
		/// "SELECT [DISTINCT] TOP n rest" becomes "SELECT [DISTINCT] rest LIMIT n".
		/// </summary>
		private static readonly Regex _top = new Regex(@"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s+(\d+)\s+(.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

		private readonly SqliteCommand _command = new SqliteCommand();
		private JetConnection _connection;
		private string _commandText = String.Empty;

		internal JetCommand(JetConnection connection)
		{
			DbConnection = connection;
		}

		/// <summary>
		/// Gets or sets the command text in Jet SQL.
		/// </summary>
		public override string CommandText
		{
			get { return _commandText; }
			set
			{
				_commandText = value ?? String.Empty;
				_command.CommandText = _top.Replace(_commandText, "$1$3 LIMIT $2");
			}
		}

		public override int CommandTimeout
		{
			get { return _command.CommandTimeout; }
			set { _command.CommandTimeout = value; }
		}

		public override CommandType CommandType
		{
			get { return _command.CommandType; }
			set { _command.CommandType = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return _connection; }
			set
			{
				_connection = (JetConnection) value;
				_command.Connection = _connection == null ? null : _connection.Inner;
			}
		}

		protected override DbParameterCollection DbParameterCollection { get { return _command.Parameters; } }

		protected override DbTransaction DbTransaction
		{
			get { return _command.Transaction; }
			set { _command.Transaction = (SqliteTransaction) value; }
		}

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource
		{
			get { return _command.UpdatedRowSource; }
			set { _command.UpdatedRowSource = value; }
		}

		public override void Cancel()
		{
			_command.Cancel();
		}

		public override void Prepare()
		{
			_command.Prepare();
		}

		protected override DbParameter CreateDbParameter()
		{
			return _command.CreateParameter();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return _command.ExecuteReader(behavior);
		}

		public override int ExecuteNonQuery()
		{
			return _command.ExecuteNonQuery();
		}

		public override object ExecuteScalar()
		{
			return _command.ExecuteScalar();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				_command.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
