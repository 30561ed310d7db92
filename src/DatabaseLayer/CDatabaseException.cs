using System;

namespace Telviro.Common.Database.DatabaseLayer {
    using Telviro.Common.Base.CoreUtils;

    /// <summary>
    /// Wyjątek w przypadku błędów bazy danych
    /// </summary>
    public class CDatabaseException : CExceptionBase {
        private const string def_sExceptionName = "Database Exception";

        /// <summary>	Klasa w której nastąpił błąd </summary>
        private readonly string m_sClassName;

        /// <summary>	Metoda z klasy w której nastąpił błąd </summary>
        private readonly string m_sMethod;

        /// <summary>	Rodzaj błędu </summary>
        private readonly EErrorCode m_eErrorCode;

        /// <summary>	Query operacji na bazie danych </summary>
        private readonly string m_sSQLQuery;

        /// <summary>	Parametry operacji na bazie danych </summary>
        private readonly string m_sParameters;

        /// <summary>	Opis wyjątku </summary>
        private readonly string m_sComment;

        /// <summary>
        /// Konstruktor wyjątku bez informacji wewnętrznego wyjątku
        /// </summary>
        /// <param name="i_sClassName">Nazwa klasy</param>
        /// <param name="i_sMethod">Nazwa metody</param>
        /// <param name="i_eErrorCode">Typ błędu</param>
        /// <param name="i_sSQLQuery">Query operacji na bazie danych</param>
        /// <param name="i_sParameters">Parametry operacji na bazie danych</param>
        /// <param name="i_sComment">Opis wyjątku</param>
        /// <param name="i_bLogError">True jeżeli błąd ma być dołączly do main loga</param>
        public CDatabaseException(string i_sClassName, string i_sMethod, EErrorCode i_eErrorCode,
                                  string i_sSQLQuery, string i_sParameters, string i_sComment, bool i_bLogError)
            : this(i_sClassName, i_sMethod, i_eErrorCode, i_sSQLQuery, i_sParameters, i_sComment, null, i_bLogError) {
        }

        /// <summary>
        /// Konstruktor wyjątku z wewnętrznym wyjątkiem
        /// </summary>
        /// <param name="i_sClassName">Nazwa klasy</param>
        /// <param name="i_sMethod">Nazwa metody</param>
        /// <param name="i_eErrorCode">Typ błędu</param>
        /// <param name="i_sSQLQuery">Query operacji na bazie danych</param>
        /// <param name="i_sParameters">Parametry operacji na bazie danych</param>
        /// <param name="i_sComment">Opis wyjątku</param>
        /// <param name="i_oException">Wyjątek wewnętrzny</param>
        /// <param name="i_bLogError">True jeżeli błąd ma być dołączly do main loga</param>
        public CDatabaseException(string i_sClassName, string i_sMethod, EErrorCode i_eErrorCode,
                                  string i_sSQLQuery, string i_sParameters, string i_sComment, Exception i_oException,
                                  bool i_bLogError)
            : base(i_oException) {
            m_sClassName = i_sClassName;
            m_sMethod = i_sMethod;
            m_eErrorCode = i_eErrorCode;
            m_sSQLQuery = i_sSQLQuery;
            m_sParameters = i_sParameters;
            m_sComment = i_sComment;
            if(i_bLogError) {
                CExceptionSink.LogException(this);
            }
        }

        /// <summary>
        /// Typ błędu
        /// </summary>
        public enum EErrorCode {
            /// <summary>	Brak błędu </summary>
            eNone = 0,

            /// <summary>	Brak definicji połączenia w pliku konfiguracyjnym </summary>
            eConnectionError = 100,

            /// <summary>	Wyjątek dostawcy BD przy wykonaniu komendy </summary>
            eExecuteError = 200,
        };

        /// <summary>
        /// Kompletny opis wyjątku: class.method, the error and the comment
        /// </summary>
        public override string Message {
            get {
                return String.Format("{0} - {1}.{2} - {3}: {4}", base.Message, m_sClassName, m_sMethod, GetErrorDescription(), m_sComment);
            }
        }

        /// <summary>
        /// Message with the SQL text and its parameters
        /// </summary>
        public override string GetLongMessage() {
            return String.Format("{0} - SQL: {1} - Parameters: {2}", Message, m_sSQLQuery, m_sParameters);
        }

        /// <summary>
        /// Nazwa wyjątku
        /// </summary>
        public override string GetExceptionName() {
            return def_sExceptionName;
        }

        /// <summary>
        /// Opis błędu: the name of the error code
        /// </summary>
        protected virtual string GetErrorDescription() {
            return m_eErrorCode.ToString();
        }
    }
}
