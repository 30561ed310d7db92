using System;

namespace Telviro.Common.Base.CoreUtils {
    /// <summary>
    /// Base of the program's exceptions: the Message carries the exception's name
    /// </summary>
    public abstract class CExceptionBase : Exception {
        /// <summary>
        /// Constructor without an inner exception
        /// </summary>
        protected CExceptionBase() {
        }

        /// <summary>
        /// Constructor with an inner exception
        /// </summary>
        /// <param name="i_oException">Inner exception</param>
        protected CExceptionBase(Exception i_oException)
            : base(null, i_oException) {
        }

        /// <summary>
        /// Nazwa wyjątku
        /// </summary>
        public abstract string GetExceptionName();

        /// <summary>
        /// Full description of the exception, for the log
        /// </summary>
        public virtual string GetLongMessage() {
            return Message;
        }

        /// <summary>
        /// Opis wyjątku: the exception's name
        /// </summary>
        public override string Message {
            get {
                return GetExceptionName();
            }
        }
    }
}
