using System;
using System.Data;
using System.Globalization;
using System.Text;

namespace Telviro.Common.Layers.DataLayer.Base {
    using Telviro.Common.Base.CoreUtils;
    using Telviro.Common.Database.DatabaseLayer;
    using Telviro.Interfaces.Common.Base.Utils;

    /// <summary>
    /// Klasa dostępu do danych na temat Bazy Danych (odczyt wersji, itd)
    /// </summary>
    public class CDB_BaseInfo : CDB_Base, IVersioner {
        /// <summary>
        /// Konstruktor klasy CDB_BaseInfo
        /// </summary>
        /// <param name="i_oApplicationLogCore"></param>
        public CDB_BaseInfo(IApplicationLogCore i_oApplicationLogCore)
            : base(i_oApplicationLogCore) {
        }

        /// <summary>
        /// Konstruktor klasy CDB_BaseInfo
        /// </summary>
        /// <param name="i_oApplicationLogCore"></param>
        /// <param name="i_dbcConnection"></param>
        public CDB_BaseInfo(IApplicationLogCore i_oApplicationLogCore, CDBConnection i_dbcConnection)
            : base(i_oApplicationLogCore, i_dbcConnection) {
        }

        #region IVersioner Members

        /// <summary>
        /// Wykonanie pobrania aktualnej wersji BD
        /// </summary>
        /// <param name="i_sDBType">typ produktu</param>
        /// <param name="o_sVersion">informacja o wersji</param>
        /// <remarks>
        /// <para>Wersja BD danego produktu jest pobierany z tabeli BaseInfo. Zależnie od opcji zapobiegawczych projektu wystąpienie błędu dostępu do BD lub
        /// dostepu do wersji skutkuje odpowiednim wyjątkiem. Dla tej operacji brak wersji w tabeli BaseInfo oznacza wyjątek ze wskazaniem, że nie powinno go być. Oznacza, że
        /// GetVersion poprawnie działa tylko dla wersji ze zdefiniowaną wersją BD.
        /// </para>
        /// </remarks>
        /// <exception cref="CDatabaseException">W przypadku nieokreślonei parametrów operacji</exception>
        /// <exception cref="CDBBaseException">W przypadku braku komunikacji z BD</exception>
        /// <exception cref="CInvalidDatabaseValueException">W przypadku nieprawidłowaj wersji BD w tabeli BaseInfo</exception>
        public void GetVersion(string i_sDBType, out string o_sVersion) {
            // The method name given here is the name that appears in log and exception output for
            // this call.
            StartMethod("GetVersion");

            CUfxAssert.StringNotEmpty(i_sDBType);
            o_sVersion = "";

            // The type is put into the SQL as a literal, so quotes are doubled first, e.g. O'X
            // becomes 'O''X'.
            string sCommand = String.Format("SELECT Version FROM BaseInfo WHERE DBType = '{0}'", EscapeSqlLiteral(i_sDBType));

            // A missing row is reported by the helper as an error, so an unknown type never yields
            // an empty version.
            DataTable dtResult = ExecuteDataTable_MandatoryRow(sCommand);
            CUfxAssert.IsNotNull(dtResult);

            try {
                DataRow drRow = dtResult.Rows[0];
                CUfxAssert.IsNotNull(drRow);
                // The cast fails on a NULL or non-string column; that failure is reported below as
                // a data-table access error carrying the SQL text.
                o_sVersion = (string)drRow["Version"];
            } catch(Exception e) {
                Throw_Error(CDatabaseExceptionEx.EErrorCodeEx.eDataAccessException_DataTable, sCommand, null, e);
            }
        }

        /// <summary>
        /// Ustawienie wersji BD w tabeli BaseInfo
        /// </summary>
        /// <param name="i_sDBType">Typ produktu</param>
        /// <param name="i_sNewVersion">Nowa wersja</param>
        public void SetVersion(string i_sDBType, string i_sNewVersion) {
            StartMethod("SetVersion");

            CUfxAssert.StringNotEmpty(i_sDBType);
            CUfxAssert.StringNotEmpty(i_sNewVersion);

            // Both values go in as quoted literals with their quotes doubled; the helper requires
            // at least one updated row.
            string sCommand = String.Format("UPDATE BaseInfo SET Version = '{0}' WHERE DBType = '{1}'", EscapeSqlLiteral(i_sNewVersion), EscapeSqlLiteral(i_sDBType));
            ExecuteNonQuery_MandatoryRow(sCommand);
        }

        /// <summary>
        /// Ustawienie wersji BD w tabeli BaseInfo
        /// </summary>
        /// <param name="i_sDBType">Typ produktu</param>
        /// <param name="i_sNewVersion">Nowa wersja</param>
        /// <param name="i_tmVersionDate">Data potwierdzenia nowej wersji</param>
        public void SetVersionWithDate(string i_sDBType, string i_sNewVersion, DateTime i_tmVersionDate) {
            StartMethod("SetVersionWithDate");

            CUfxAssert.StringNotEmpty(i_sDBType);
            CUfxAssert.StringNotEmpty(i_sNewVersion);

            var oSb = new StringBuilder(200);
            oSb.AppendFormat("UPDATE BaseInfo SET Version = '{0}', ", EscapeSqlLiteral(i_sNewVersion));
            // Style 120 reads yyyy-mm-dd hh:mi:ss (24-hour), matching this format string, e.g.
            // 2020-01-31 14:05:00; no time-zone conversion is done.
            oSb.AppendFormat(" VersionDate = CONVERT(DATETIME, '{0}', 120), ", i_tmVersionDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            // LastUpdateDate uses the local clock of the client, not the server.
            oSb.AppendFormat(" LastUpdateDate = CONVERT(DATETIME, '{0}', 120) ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            oSb.AppendFormat(" WHERE DBType = '{0}' ", EscapeSqlLiteral(i_sDBType));
            string sCommand = oSb.ToString();

            ExecuteNonQuery_MandatoryRow(sCommand);
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Doubles single quotes, which is the escape inside a SQL string literal; null passes
        /// through and String.Format then writes it as empty.
        /// </summary>
        private static string EscapeSqlLiteral(string i_sValue) {
            if(i_sValue == null) {
                return null;
            }
            return i_sValue.Replace("'", "''");
        }
        #endregion
    }
}
