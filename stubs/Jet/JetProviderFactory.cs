// Stand-in for the OLE DB provider with Jet, which Mono lacks: the exes' .config maps the
// invariant name "Microsoft.Jet.OLEDB.4.0" (DataHelper asks for it) to this factory, whose connections hand on to SQLite.
using System;
using System.Data.Common;

namespace JetStandIn
{
	/// <summary>
	/// Creates the Jet stand-in's connections.
	/// </summary>
	public sealed class JetProviderFactory : DbProviderFactory
	{
		/// <summary>
		/// The instance DbProviderFactories hands out.
		/// </summary>
		public static readonly JetProviderFactory Instance = new JetProviderFactory();

		private JetProviderFactory()
		{
		}

		/// <summary>
		/// Creates a new connection.
		/// </summary>
		/// <returns>A JetConnection.</returns>
		public override DbConnection CreateConnection()
		{
			return new JetConnection();
		}
	}
}
