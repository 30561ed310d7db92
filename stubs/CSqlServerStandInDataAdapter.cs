// Stand-in for SQL Server, which can't be had here: a data adapter over SQLite commands, which
// Microsoft.Data.Sqlite does not have; System.Data.Common's DbDataAdapter does the work.
using System;
using System.Data.Common;

namespace SqlServerStandIn {
    /// <summary>
    /// Data adapter of the SQL Server stand-in
    /// </summary>
    public class CSqlServerStandInDataAdapter : DbDataAdapter {
        /// <summary>	Raised before each row is sent </summary>
        public event EventHandler<RowUpdatingEventArgs> RowUpdating;

        /// <summary>	Raised after each row is sent </summary>
        public event EventHandler<RowUpdatedEventArgs> RowUpdated;

        protected override void OnRowUpdating(RowUpdatingEventArgs i_oArgs) {
            if(RowUpdating != null) {
                RowUpdating(this, i_oArgs);
            }
        }

        protected override void OnRowUpdated(RowUpdatedEventArgs i_oArgs) {
            if(RowUpdated != null) {
                RowUpdated(this, i_oArgs);
            }
        }
    }
}
