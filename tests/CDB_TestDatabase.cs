/*
 * Supplies the shared database for the tests: the static constructor registers
 * CSqlServerStandInFactory under the providerName of the default connection entry, so CDB_Base
 * connections resolve it through DbProviderFactories. Reset drops and recreates BaseInfo from
 * BaseInfo.sql and TestItems, then seeds them; Scalar runs one query on a fresh instance.
 */
using System;
using System.Configuration;
using System.Data.Common;
using System.IO;
using SqlServerStandIn;
using Telviro.Common.Database.DatabaseLayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telviro.Common.Layers.DataLayer.Base.Tests {
    /// <summary>
    /// The tests' database, started as a program starts it: the SQL Server stand-in registered under
    /// the config entry's providerName. Reset gives each test new BaseInfo and TestItems tables.
    /// </summary>
    internal class CDB_TestDatabase : CDB_Base {
        /// <summary>
        /// Runs before the first Reset or Scalar call, so those calls find the provider registered.
        /// </summary>
        static CDB_TestDatabase() {
            RegisterProvider();
        }

        private CDB_TestDatabase()
            : base(null) {
            StartMethod("TestDatabase");
        }

        public static string p_sProviderName {
            get {
                return ConfigurationManager.ConnectionStrings[CDBConnection.def_sDefaultConnectionName].ProviderName;
            }
        }

        public static void RegisterProvider() {
            DbProviderFactories.RegisterFactory(p_sProviderName, CSqlServerStandInFactory.Instance);
        }

        public static void Reset() {
            var oDatabase = new CDB_TestDatabase();
            // Drops first so each test starts from the seeded rows whatever an earlier test
            // changed.
            oDatabase.ExecuteNonQuery("DROP TABLE IF EXISTS BaseInfo; DROP TABLE IF EXISTS TestItems");
            oDatabase.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BaseInfo.sql")));
            oDatabase.ExecuteNonQuery("INSERT INTO BaseInfo (DBType, Version) VALUES ('Main', '1.0'), ('O''Brien', '0.1')");
            oDatabase.ExecuteNonQuery("CREATE TABLE TestItems (Id int NOT NULL PRIMARY KEY, Name varchar(50) NULL, Amount int NULL);"
                                      + " INSERT INTO TestItems VALUES (1, 'a', 10), (2, 'b', 20), (3, 'c', 30)");
        }

        public static object Scalar(string i_sCommand) {
            return new CDB_TestDatabase().ExecuteScalar(i_sCommand);
        }
    }
}
