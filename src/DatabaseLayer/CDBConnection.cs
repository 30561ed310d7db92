using System;
using System.Configuration;
using System.Data.Common;

namespace Telviro.Common.Database.DatabaseLayer {
    /// <summary>
    /// Połączenie do BD: the connectionStrings entry Default of the application's config file, through the
    /// DbProviderFactory that the program registered under the entry's providerName
    /// </summary>
    public class CDBConnection : IDisposable {
        /// <summary>	Name of the default connection's connectionStrings entry </summary>
        public const string def_sDefaultConnectionName = "Default";

        /// <summary>	Fabryka dostawcy BD </summary>
        private readonly DbProviderFactory m_oFactory;

        /// <summary>	Połączenie dostawcy BD </summary>
        private readonly DbConnection m_oConnection;

        /// <summary>
        /// Konstruktor: the default connection of the config file
        /// </summary>
        public CDBConnection() {
            ConnectionStringSettings oSettings = ConfigurationManager.ConnectionStrings[def_sDefaultConnectionName];
            if(oSettings == null) {
                throw new CDatabaseException("CDBConnection", "CDBConnection", CDatabaseException.EErrorCode.eConnectionError,
                                             null, null, "No connectionStrings entry " + def_sDefaultConnectionName + " in the config file", true);
            }
            m_oFactory = DbProviderFactories.GetFactory(oSettings.ProviderName);
            m_oConnection = m_oFactory.CreateConnection();
            m_oConnection.ConnectionString = oSettings.ConnectionString;
        }

        /// <summary>	Fabryka dostawcy BD </summary>
        internal DbProviderFactory p_oFactory {
            get {
                return m_oFactory;
            }
        }

        /// <summary>	Połączenie dostawcy BD </summary>
        internal DbConnection p_oConnection {
            get {
                return m_oConnection;
            }
        }

        /// <summary>
        /// Otwarcie połączenia
        /// </summary>
        public void Open() {
            m_oConnection.Open();
        }

        /// <summary>
        /// Zamknięcie połączenia
        /// </summary>
        public void Dispose() {
            m_oConnection.Dispose();
        }

        /// <summary>
        /// Tekst komendy do wykonania na połączeniu; the connection may be null
        /// </summary>
        /// <param name="i_dbcConnection">Połączenie do BD</param>
        /// <param name="i_oCommand">Komenda SQL</param>
        public static string ExtractCommandText(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand) {
            return i_oCommand.p_sCommandText;
        }
    }
}
