using System.Data;

namespace Telviro.Common.Layers.DataLayer.Base {
    using Telviro.Common.Database.DatabaseLayer;
    using Telviro.Interfaces.Common.Base.Utils;

    /// <summary>
    /// 	Klasa bazowa operacji na zbiorach wynikowych w postaci IDataRaeder (Data Layer)
    /// </summary>
    public class CDB_Base_DataReader : CDB_BaseDisposable {
        /// <summary>	DataReader </summary>
        protected IDataReader m_oDataReader;


        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        public CDB_Base_DataReader(IApplicationLogCore i_oApplicationLogCore)
            : base(i_oApplicationLogCore) {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        /// <param name="i_dbcConnection">Opcjonalne połączenie do bazy danych</param>
        public CDB_Base_DataReader(IApplicationLogCore i_oApplicationLogCore, CDBConnection i_dbcConnection)
            : base(i_oApplicationLogCore, i_dbcConnection) {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        /// <param name="i_bLogError">Opcja logowania wyjątków</param>
        public CDB_Base_DataReader(IApplicationLogCore i_oApplicationLogCore, bool i_bLogError)
            : base(i_oApplicationLogCore, i_bLogError) {
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        /// <param name="i_dbcConnection">Opcjonalne połączenie do bazy danych</param>
        /// <param name="i_bLogError">Opcja logowania wyjątków</param>
        public CDB_Base_DataReader(IApplicationLogCore i_oApplicationLogCore, CDBConnection i_dbcConnection, bool i_bLogError)
            : base(i_oApplicationLogCore, i_dbcConnection, i_bLogError) {
        }


        #region CDB_BaseDisposable Members
        /// <summary>
        /// Właściwa funkcja Dispose
        /// </summary>
        /// <param name="i_bDisposing">True jeżeli Dispose()</param>
        protected override void Dispose(bool i_bDisposing) {
            // The reader is released only on the explicit Dispose path; from the finalizer it is
            // left alone, because it may already be finalized.
            if(i_bDisposing && (m_oDataReader != null)) {
                // The field is not cleared after disposal, but the base class flag keeps this from
                // running twice.
                m_oDataReader.Dispose();
            }
        }
        #endregion
    }
}
