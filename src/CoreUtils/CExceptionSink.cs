using System;
using System.Diagnostics;

namespace Telviro.Common.Base.CoreUtils {
    /// <summary>
    /// Main log of exceptions: the trace, as errors
    /// </summary>
    public static class CExceptionSink {
        /// <summary>
        /// Writes the exception to the main log
        /// </summary>
        /// <param name="i_oException">Logged exception</param>
        public static void LogException(Exception i_oException) {
            // The program's exceptions lead with their long message, which carries what Message leaves out.
            var oException = i_oException as CExceptionBase;
            Trace.TraceError(oException == null ? i_oException.ToString() : oException.GetLongMessage() + Environment.NewLine + i_oException);
        }
    }
}
