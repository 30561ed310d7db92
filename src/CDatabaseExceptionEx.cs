using System;

namespace Telviro.Common.Layers.DataLayer.Base {
    using Telviro.Common.Base.CoreUtils;
    using Telviro.Common.Database.DatabaseLayer;

    /// <summary>
    /// Wyjątek w przypadku błędów bazy danych
    /// </summary>
    /// <remarks>
    /// W obrębie tego pakietu stosującego klasy bazowe dostępu do danych używany może być <b>tylko CDatabaseExceptionEx</b> do definioania błędów.
    /// Żeby bezpotrzednio używać warstwy połączenia do SQLaby uniknąć konieczności tworzenia wyjątków wyścigowych pakiet DB_Base jest pakietem zależnym
    /// od DataAccess i tak z niego korzysta.
    /// </remarks>
    public class CDatabaseExceptionEx : CDatabaseException {
        #region Definicja błedów

        /// <summary>	Rodzaj błędu </summary>
        private readonly EErrorCodeEx m_eErrorCode = EErrorCodeEx.eNone;

        #endregion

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
        public CDatabaseExceptionEx(string i_sClassName, string i_sMethod, CDatabaseException.EErrorCode i_eErrorCode, 
                                    string i_sSQLQuery, string i_sParameters, string i_sComment, bool i_bLogError)
            : base(i_sClassName, i_sMethod, i_eErrorCode, i_sSQLQuery, i_sParameters, i_sComment, i_bLogError) {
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
        public CDatabaseExceptionEx(string i_sClassName, string i_sMethod, CDatabaseException.EErrorCode i_eErrorCode, 
                                    string i_sSQLQuery, string i_sParameters, string i_sComment, Exception i_oException, 
                                    bool i_bLogError)
            : base(i_sClassName, i_sMethod, i_eErrorCode, i_sSQLQuery, i_sParameters, i_sComment, i_oException, i_bLogError) {
        }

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
        public CDatabaseExceptionEx(string i_sClassName, string i_sMethod, EErrorCodeEx i_eErrorCode, 
                                    string i_sSQLQuery, string i_sParameters, string i_sComment, bool i_bLogError)
            : base(i_sClassName, i_sMethod, EErrorCode.eNone, i_sSQLQuery, i_sParameters, i_sComment, false) {
            // The base class gets eNone, so the extended code is kept only here and
            // GetErrorDescription reports it; the error is logged once that code is set.
            m_eErrorCode = i_eErrorCode;
            if(i_bLogError) {
                CExceptionSink.LogException(this);
            }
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
        public CDatabaseExceptionEx(string i_sClassName, string i_sMethod, EErrorCodeEx i_eErrorCode, string i_sSQLQuery, string i_sParameters, string i_sComment, 
                                    Exception i_oException, bool i_bLogError)
            : base(i_sClassName, i_sMethod, EErrorCode.eNone, i_sSQLQuery, i_sParameters, i_sComment, i_oException, false) {
            // As above: the base code stays eNone and the extended code is kept here.
            m_eErrorCode = i_eErrorCode;
            if(i_bLogError) {
                CExceptionSink.LogException(this);
            }
        }


        #region Definicja błedów
        /// <summary>
        /// Typ błędu
        /// </summary>
        public enum EErrorCodeEx {
            /// <summary>	Brak błędu </summary>
            eNone = 0,

            /// <summary>	Invalid query params </summary>
            eInvalidQueryParams = 100,

            /// <summary>	Ogólny niespodziewany wyjątek </summary>
            eExecuteException = 200,

            /// <summary>	DataTable nie został zwrócony </summary>
            eExecuteFailure_DataTableIsNull = 300,

            /// <summary>	DataReader nie został zwrócony </summary>
            eExecuteFailure_DataReaderIsNull = 301,

            /// <summary>	Brak wierszy </summary>
            eIntegrityError_NoRows = 400,

            /// <summary>	Za wiele wierszy </summary>
            eIntegrityError_TooManyRows = 401,

            /// <summary>	Nieprawidłowe dane w tabeli (banalne błędy) </summary>
            eIntegrityError_Data = 402,


            /// <summary>	Wyjątek w DataReader </summary>
            eDataAccessException_DataReader = 500,

            /// <summary>	Wyjątek DataRow w DataTable </summary>
            eDataAccessException_DataRow = 501,

            /// <summary>	Wyjątek DataTable </summary>
            eDataAccessException_DataTable = 502,


            /// <summary>	Brak updatu</summary>
            eUpdateError_NoRows = 600,
        };
        #endregion


        /// <summary>
        /// This name appears in the Message text and separates these errors from plain
        /// CDatabaseException.
        /// </summary>
        private const string def_sExceptionName = "Database Extended Exception";

        #region CExceptionBase Members

        /// <summary>
        /// Nazwa wyjątku
        /// </summary>
        /// <remarks>
        /// Nazwa ta występuje w przypadku błędu w parametrze Message
        /// </remarks>
        public override string GetExceptionName() {
            return def_sExceptionName;
        }

        /// <summary>
        /// Returns the enum member name; with the constructors that take the base error code
        /// m_eErrorCode stays eNone, so the base code is described.
        /// </summary>
        protected override string GetErrorDescription() {
            if(m_eErrorCode == EErrorCodeEx.eNone) {
                return base.GetErrorDescription();
            }
            return m_eErrorCode.ToString();
        }
        #endregion
    }
}
