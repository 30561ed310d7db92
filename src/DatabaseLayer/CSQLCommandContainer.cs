using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Telviro.Common.Database.DatabaseLayer {
    /// <summary>
    /// Komenda SQL z nazwanymi parametrami @Name
    /// </summary>
    public class CSQLCommandContainer {
        /// <summary>	Tekst komendy </summary>
        private readonly string m_sCommandText;

        /// <summary>	Parametry komendy, by name as it stands in the text (e.g. @DBType) </summary>
        private readonly Dictionary<string, object> m_oParameters = new Dictionary<string, object>();

        /// <summary>
        /// Konstruktor z treścią komendy
        /// </summary>
        /// <param name="i_sCommandText">Tekst komendy z parametrami @Name</param>
        public CSQLCommandContainer(string i_sCommandText) {
            m_sCommandText = i_sCommandText;
        }

        /// <summary>
        /// Właściwość: Tekst komendy
        /// </summary>
        public string p_sCommandText {
            get {
                return m_sCommandText;
            }
        }

        /// <summary>
        /// Dodanie parametru komendy
        /// </summary>
        /// <param name="i_sName">Nazwa parametru, as in the text (e.g. @DBType)</param>
        /// <param name="i_oValue">Wartość parametru; null is sent as a database NULL</param>
        public void AddParameter(string i_sName, object i_oValue) {
            m_oParameters.Add(i_sName, i_oValue);
        }

        /// <summary>
        /// Names and values of the parameters for the log, e.g. "@DBType=Main, @Version=1.0"
        /// </summary>
        public string ParametersLogDump() {
            return String.Join(", ", m_oParameters.Select(oParameter => oParameter.Key + "=" + oParameter.Value));
        }

        /// <summary>
        /// Adds the parameters to the provider's command
        /// </summary>
        /// <param name="io_oCommand">Komenda dostawcy BD</param>
        internal void AddParametersTo(DbCommand io_oCommand) {
            foreach(KeyValuePair<string, object> oParameter in m_oParameters) {
                DbParameter oDbParameter = io_oCommand.CreateParameter();
                oDbParameter.ParameterName = oParameter.Key;
                oDbParameter.Value = oParameter.Value ?? DBNull.Value;
                io_oCommand.Parameters.Add(oDbParameter);
            }
        }
    }
}
