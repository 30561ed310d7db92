using System;

namespace Telviro.Common.Layers.DataLayer.Base {
    using Telviro.Common.Base.BasicTypes;
    using Telviro.Common.Base.CoreUtils;

    /// <summary>
    /// Wyjątek klasy dziedziczonej z CExceptionBase zawierającej nieprawidłowe wartości pobrane z BD
    /// </summary>
    public class CInvalidDatabaseValueException : CExceptionBase {
        private const string def_sExceptionName = "Invalid Database Value Exception";

        /// <summary>	Skonstruowany komunikat wyjątku bez informacji o wyjątku wewnętrznym </summary>
        private readonly string m_sMessage;

        /// <summary>	Klasa w której nastąpił błąd </summary>
        private readonly string m_sClassName;

        /// <summary>	Metoda z klasy w której nastąpił błąd </summary>
        private readonly string m_sMethod;


        /// <summary>
        /// Konstruktor wyjątku bez informacji wewnętrznego wyjątku
        /// </summary>
        /// <param name="i_sClassName">Klasa w której nastąpił błąd</param>
        /// <param name="i_sMethod">Metoda w klasie w której nastąpił błąd</param>
        /// <param name="i_sMessage">Opis wyjątku</param>
        public CInvalidDatabaseValueException(string i_sClassName, string i_sMethod, string i_sMessage, params object[] i_oParams) {
            m_sClassName = i_sClassName;
            m_sMethod = i_sMethod;

            // The message is formatted once here, so Message stays the same on every read.
            m_sMessage = FormatMessage(i_sMessage, i_oParams);
        }

        /// <summary>
        /// Konstruktor wyjątku z wewnętrznym wyjątkiem
        /// </summary>
        /// <param name="i_sClassName">Klasa w której nastąpił błąd</param>
        /// <param name="i_sMethod">Metoda w klasie w której nastąpił błąd</param>
        /// <param name="i_oException">Wyjątek będący przyczyną wyjątku CFGException</param>
        /// <param name="i_sMessage">Opis wyjątku</param>
        public CInvalidDatabaseValueException(string i_sClassName, string i_sMethod, Exception i_oException, string i_sMessage, params object[] i_oParams)
            : base(i_oException) {
            m_sClassName = i_sClassName;
            m_sMethod = i_sMethod;

            m_sMessage = FormatMessage(i_sMessage, i_oParams);
        }

        /// <summary>
        /// Kompletny opis wyjątku
        /// </summary>
        public override String Message {
            get {
                String sCore = base.Message;
                // Example: with class CX, method GetVersion and message "bad" the text is "<base
                // message> - CX.GetVersion - InvalidDatabaseValue: bad".
                return String.Format("{0} - {1}.{2} - InvalidDatabaseValue: {3}", sCore, m_sClassName, m_sMethod, m_sMessage);
            }
        }

        public override string GetLongMessage() {
            return Message;
        }


        #region CExceptionBase Members

        /// <summary>
        /// Nazwa wyjątku
        /// </summary>
        /// <remarks>
        /// Nazwa ta występuje w przypadku błędu w parametrze Message
        /// </remarks>
        public override String GetExceptionName() {
            return def_sExceptionName;
        }
        #endregion


        #region Utilities
        private static string FormatMessage(string i_sMessage, params object[] i_oParams) {
            // Null or empty text gives "", so the constructors never pass null to String.Format.
            if(i_sMessage.IsNullOrEmpty()) {
                return "";
            }
            // A null parameter array returns the text as it is, so braces in it are not parsed.
            if(i_oParams == null) {
                return i_sMessage;
            }

            // With parameters present, the text must be a valid format string; placeholders beyond
            // the given arguments throw FormatException inside the constructor.
            return String.Format(i_sMessage, i_oParams);
        }
        #endregion
    }
}
