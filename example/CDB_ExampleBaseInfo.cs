using System;
using System.IO;

namespace Telviro.Common.Layers.DataLayer.Base.Example {
    using Telviro.Common.Database.DatabaseLayer;

    /// <summary>
    /// BaseInfo of the example: CDB_BaseInfo with the table and the DBType's row made sure of
    /// </summary>
    internal class CDB_ExampleBaseInfo : CDB_BaseInfo {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public CDB_ExampleBaseInfo()
            : base(null) {
        }

        /// <summary>
        /// Creates the BaseInfo table from the schema shipped with the library when it is missing
        /// </summary>
        public void EnsureTable() {
            StartMethod("EnsureTable");
            // On a new database the probe fails; that is not an error for the main log.
            p_bLogError = false;
            try {
                ExecuteScalar("SELECT COUNT(*) FROM BaseInfo");
                return;
            } catch(CDatabaseException) {
            } finally {
                RestoreErrorLogMode();
            }
            ExecuteNonQuery(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "BaseInfo.sql")));
        }

        /// <summary>
        /// Inserts the DBType's row when it is missing
        /// </summary>
        /// <param name="i_sDBType">Typ BD</param>
        /// <param name="i_sVersion">Wersja BD of a new row</param>
        public void EnsureRow(string i_sDBType, string i_sVersion) {
            StartMethod("EnsureRow");
            var oInsert = new CSQLCommandContainer("INSERT INTO BaseInfo (DBType, Version) SELECT @DBType, @Version"
                                                   + " WHERE NOT EXISTS (SELECT 1 FROM BaseInfo WHERE DBType = @DBType)");
            oInsert.AddParameter("@DBType", i_sDBType);
            oInsert.AddParameter("@Version", i_sVersion);
            ExecuteNonQuery_OptionalRow(oInsert);
        }
    }
}
