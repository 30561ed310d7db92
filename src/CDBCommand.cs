using System;
using System.Data;

namespace Telviro.Common.Layers.DataLayer.Base {
    using Telviro.Common.Base.CoreUtils;
    using Telviro.Common.Database.DatabaseLayer;

    /// <summary>
    /// Klasa kontener do wykonania komendy SQL
    /// </summary>
    internal class CDBCommand : CDisposableCore {
        /// <summary>	Tekst komendy </summary>
        private readonly string m_sCommand;

        /// <summary>	Komenda SQL </summary>
        private readonly CSQLCommandContainer m_oCommand;

        /// <summary>	Połączenie do BD </summary>
        private CDBConnection m_dbcConnection;

        /// <summary>	True = nasze połączenie </summary>
        private bool m_bOwnConnection;

        /// <summary>
        /// Konstruktor z treścią komendy
        /// </summary>
        /// <param name="i_sCommand"></param>
        public CDBCommand(string i_sCommand) {
            // With a text command m_oCommand stays null; each Execute method checks m_sCommand
            // first to choose the overload.
            m_sCommand = i_sCommand;
        }

        /// <summary>
        /// Konstruktor z komendą
        /// </summary>
        /// <param name="i_oCommand"></param>
        public CDBCommand(CSQLCommandContainer i_oCommand) {
            CUfxAssert.IsNotNull(i_oCommand);
            m_oCommand = i_oCommand;
        }

        /// <summary>
        /// Konstruktor z treścią komendy i definicją połączenia
        /// </summary>
        /// <param name="i_dbcConnection"></param>
        /// <param name="i_sCommand"></param>
        public CDBCommand(CDBConnection i_dbcConnection, string i_sCommand) {
            m_dbcConnection = i_dbcConnection;
            m_sCommand = i_sCommand;
        }

        /// <summary>
        /// Konstruktor z komendą i definicją połączenia
        /// </summary>
        /// <param name="i_dbcConnection"></param>
        /// <param name="i_oCommand"></param>
        public CDBCommand(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand) {
            CUfxAssert.IsNotNull(i_oCommand);
            m_dbcConnection = i_dbcConnection;
            m_oCommand = i_oCommand;
        }

        /// <summary>
        /// Zapewnienie połączenia gdy nie było zdefiniowane w konstruktorze
        /// </summary>
        /// <param name="i_dbcConnection"></param>
        public void AssureConnection(CDBConnection i_dbcConnection) {
            // A connection given to the constructor or set earlier wins; later calls never replace
            // it.
            if(m_dbcConnection != null) {
                return;
            }
            m_dbcConnection = i_dbcConnection;
        }

        /// <summary>
        /// Właściwość: Tekst zapytania (dla logowania)
        /// </summary>
        public string p_sCommandText {
            get {
                if(m_sCommand != null) {
                    return m_sCommand;
                }
                // With no text command, the text comes from the container and the connection; the
                // connection may still be null here when this is used for logging before any
                // execution.
                return CDBConnection.ExtractCommandText(m_dbcConnection, m_oCommand);
            }
        }

        /// <summary>
        /// Właściwość: Tekst z dumpem parametróœ
        /// </summary>
        public string p_sParametersText {
            get {
                if(m_oCommand == null) {
                    return null;
                }
                return m_oCommand.ParametersLogDump();
            }
        }


        /// <summary>
        /// Funkcja wykonuje zadaną komendę w postaci tekstowej i zwraca obiekt IDataReader
        /// </summary>
        /// <param name="i_bLogError">True jeżeli błędy mają być logowane do main loga</param>
        /// <returns>Wykonania wyniku</returns>
        public IDataReader ExecuteReader(bool i_bLogError) {
            var da = new CDataAccess();
            da.p_bLogException = i_bLogError;
            if(m_dbcConnection == null) {
                // Readers need a caller-supplied connection: an own connection would be disposed
                // together with this object while the reader is still being read.
                CUfxAssert.Impossible("Operacje na DateReader muszą mieć zdefiniowane połączenie");
                return null;
            }

            if(m_sCommand != null) {
                return da.ExecuteReader(m_sCommand, m_dbcConnection);
            }
            return da.ExecuteReader(m_oCommand, m_dbcConnection);
        }

        /// <summary>
        /// Wykonania komendy w formie tekstowej, zwraca ilość lini
        /// </summary>
        /// <returns>Ilosć lini wykonania</returns>
        /// <param name="i_bLogError">True jeżeli błędy mają być logowane do main loga</param>
        /// <remarks>
        /// Komenda w formie tekstowej musi mieć postać właściwą dla typu użytej bazyDanych
        /// </remarks>
        public int ExecuteNonQuery(bool i_bLogError) {
            // Opens an own connection when none was given; this object then owns it and closes it
            // in Dispose.
            AssureConnectionPrv();
            CUfxAssert.IsNotNull(m_dbcConnection);

            var da = new CDataAccess();
            da.p_bLogException = i_bLogError;
            if(m_sCommand != null) {
                return da.ExecuteNonQuery(m_sCommand, m_dbcConnection);
            }
            return da.ExecuteNonQuery(m_oCommand, m_dbcConnection);
        }

        /// <summary>
        /// Wykonania komendy w formie tekstowej, zwraca pierwszą kolumnę pierwszy rekord
        /// </summary>
        /// <param name="i_bLogError">True jeżeli błędy mają być logowane do main loga</param>
        /// <remarks>
        /// Komenda w formie tekstowej musi mieć postać właściwą dla typu użytej bazyDanych
        /// </remarks>
        /// <returns></returns>
        public Object ExecuteScalar(bool i_bLogError) {
            AssureConnectionPrv();
            CUfxAssert.IsNotNull(m_dbcConnection);

            var da = new CDataAccess();
            da.p_bLogException = i_bLogError;
            Object oObject;
            if(m_sCommand != null) {
                oObject = da.ExecuteScalar(m_sCommand, m_dbcConnection);
            } else {
                oObject = da.ExecuteScalar(m_oCommand, m_dbcConnection);
            }

            // A database NULL is returned as null, so callers test only for null; an empty result
            // set is returned as the data layer gives it.
            if(oObject is DBNull) {
                return null;
            }
            return oObject;
        }

        /// <summary>
        /// Wykonuje komendę w formie tekstowej i zwraca DataTable
        /// </summary>
        /// <returns>Wykonania wyniku</returns>
        /// <param name="i_bLogError">True jeżeli błędy mają być logowane do main loga</param>
        /// <remarks>
        /// Komenda w formie tekstowej musi mieć postać właściwą dla typu użytej bazyDanych
        /// </remarks>
        public DataTable ExecuteDataTable(bool i_bLogError) {
            AssureConnectionPrv();
            CUfxAssert.IsNotNull(m_dbcConnection);

            var da = new CDataAccess();
            da.p_bLogException = i_bLogError;
            if(m_sCommand != null) {
                return da.ExecuteDataTable(m_sCommand, m_dbcConnection);
            }
            return da.ExecuteDataTable(m_oCommand, m_dbcConnection);
        }


        #region CDisposableCore Members

        protected override void Dispose(bool i_bDisposing) {
            // A caller-supplied connection is never disposed here; only one opened by
            // AssureConnectionPrv is.
            if(m_bOwnConnection) {
                if(m_dbcConnection != null) {
                    m_dbcConnection.Dispose();
                    m_dbcConnection = null;
                }
            }
        }

        #endregion

        #region Utilities
        private void AssureConnectionPrv() {
            try {
                if(m_dbcConnection != null) {
                    //connection defined
                    return;
                }

                //Create our connection
                m_bOwnConnection = true;
                m_dbcConnection = new CDBConnection();
                // If Open throws, the catch below disposes the half-made connection and clears the
                // field, so a later call can try again.
                m_dbcConnection.Open();
            } catch {
                if(m_dbcConnection != null) {
                    m_dbcConnection.Dispose();
                }
                m_dbcConnection = null;
                // Rethrows the original exception after cleanup; the object no longer owns a
                // connection, so one given later to AssureConnection is not disposed here.
                m_bOwnConnection = false;
                throw;
            }
        }
        #endregion
    }
}
