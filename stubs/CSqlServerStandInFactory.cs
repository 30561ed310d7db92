// Stand-in for SQL Server, which can't be had here: a DbProviderFactory that hands on to SQLite
// (Microsoft.Data.Sqlite). A program registers it under its config entry's providerName.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn {
    /// <summary>
    /// Provider factory of the SQL Server stand-in
    /// </summary>
    public sealed class CSqlServerStandInFactory : DbProviderFactory {
        /// <summary>	The factory's one instance, as DbProviderFactories expects it </summary>
        public static readonly CSqlServerStandInFactory Instance = new CSqlServerStandInFactory();

        public override DbConnection CreateConnection() {
            return new SqliteConnection();
        }

        public override DbCommand CreateCommand() {
            return new CSqlServerStandInCommand();
        }

        public override DbParameter CreateParameter() {
            return new SqliteParameter();
        }

        public override DbDataAdapter CreateDataAdapter() {
            return new CSqlServerStandInDataAdapter();
        }

        public override DbCommandBuilder CreateCommandBuilder() {
            return new CSqlServerStandInCommandBuilder();
        }
    }
}
