// Stand-in for SQL Server, which can't be had here: a command builder for the stand-in's data
// adapter, which Microsoft.Data.Sqlite does not have; System.Data.Common's DbCommandBuilder does
// the work.
using System.Data;
using System.Data.Common;

namespace SqlServerStandIn {
    /// <summary>
    /// Command builder of the SQL Server stand-in
    /// </summary>
    public class CSqlServerStandInCommandBuilder : DbCommandBuilder {
        /// <summary>
        /// DbCommandBuilder gives parameters Size 0, which Microsoft.Data.Sqlite takes as "truncate
        /// to nothing"; -1 sends the whole value.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter i_oParameter, DataRow i_oRow, StatementType i_eStatementType, bool i_bWhereClause) {
            i_oParameter.Size = -1;
        }

        protected override string GetParameterName(int i_nParameterOrdinal) {
            return "@p" + i_nParameterOrdinal;
        }

        protected override string GetParameterName(string i_sParameterName) {
            return "@" + i_sParameterName;
        }

        protected override string GetParameterPlaceholder(int i_nParameterOrdinal) {
            return GetParameterName(i_nParameterOrdinal);
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter i_oAdapter) {
            var oAdapter = (CSqlServerStandInDataAdapter)i_oAdapter;
            if(i_oAdapter == DataAdapter) {
                oAdapter.RowUpdating -= OnRowUpdating;
            } else {
                oAdapter.RowUpdating += OnRowUpdating;
            }
        }

        private void OnRowUpdating(object i_oSender, RowUpdatingEventArgs i_oArgs) {
            RowUpdatingHandler(i_oArgs);
        }
    }
}
