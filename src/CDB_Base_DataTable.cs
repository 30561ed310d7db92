using System.Data;

namespace Telviro.Common.Layers.DataLayer.Base {
    using Telviro.Common.Base.CoreUtils;
    using Telviro.Common.Database.DatabaseLayer;
    using Telviro.Interfaces.Common.Base.Utils;

    /// <summary>
    /// 	Klasa bazowa operacji na zbiorach wynikowych w postaci DataTable (Data Layer)
    /// </summary>
    public class CDB_Base_DataTable : CDB_BaseDisposable {
        /// <summary>	Zbiór wyników </summary>
        protected DataTable m_oDataTable;

        /// <summary>	Pozycja wiersza wyników do pobrania </summary>
        protected int m_nPos;


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        public CDB_Base_DataTable(IApplicationLogCore i_oApplicationLogCore)
            : base(i_oApplicationLogCore) {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        /// <param name="i_dbcConnection">Opcjonalne połączenie do bazy danych</param>
        public CDB_Base_DataTable(IApplicationLogCore i_oApplicationLogCore, CDBConnection i_dbcConnection)
            : base(i_oApplicationLogCore, i_dbcConnection) {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        /// <param name="i_bLogError">Opcja logowania wyjątków</param>
        public CDB_Base_DataTable(IApplicationLogCore i_oApplicationLogCore, bool i_bLogError)
            : base(i_oApplicationLogCore, i_bLogError) {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        /// <param name="i_dbcConnection">Opcjonalne połączenie do bazy danych</param>
        /// <param name="i_bLogError">Opcja logowania wyjątków</param>
        public CDB_Base_DataTable(IApplicationLogCore i_oApplicationLogCore, CDBConnection i_dbcConnection, bool i_bLogError)
            : base(i_oApplicationLogCore, i_dbcConnection, i_bLogError) {
        }


        /// <summary>
        /// Bazaowa funkcja wyszukująca zadaną komendę w BD
        /// </summary>
        /// <param name="i_sCmd">Zadana komenda SQL</param>
        /// <returns>Succesfuly / unsuccesfuly</returns>
        protected bool Find_Command(string i_sCmd) {
            // Replaces any earlier result; GetRow starts again from its first row.
            m_oDataTable = ExecuteDataTable(i_sCmd);
            m_nPos = 0;
            // Assumes ExecuteDataTable never returns null; an empty table gives false.
            if(m_oDataTable.Rows.Count > 0) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pobranie wiersza z bazy danych i inkrementacja ilości danych
        /// </summary>
        /// <returns>Wiersz zawierający dane (może być również Null w celu sprawdzenia czy był w ogóle wiersz)</returns>
        protected DataRow GetRow() {
            CUfxAssert.IsNotNull(m_oDataTable);
            // GetRow may be called only after a Find_Command that returned true; an empty table is
            // treated as a caller error, not as the end of the data.
            CUfxAssert.Assert(m_oDataTable.Rows.Count > 0, "DataTable jest pusty");

            // Past the last row it returns null, not an exception, so callers can loop until null.
            if(m_nPos >= m_oDataTable.Rows.Count) {
                //no more rows
                return null;
            }
            // Post-increment: returns the current row, then moves on, e.g. with 3 rows the
            // positions 0, 1, 2 are returned, then null.
            return m_oDataTable.Rows[m_nPos++];
        }


        #region CDB_BaseDisposable Members
        /// <summary>
        /// Właściwa funkcja Dispose
        /// </summary>
        /// <param name="i_bDisposing">True jeżeli Dispose()</param>
        protected override void Dispose(bool i_bDisposing) {
            // The table is disposed only on the explicit Dispose path and is not cleared
            // afterwards.
            if(i_bDisposing && (m_oDataTable != null)) {
                m_oDataTable.Dispose();
            }
        }
        #endregion
    }
}
