using System;
using System.Diagnostics;

namespace Telviro.Common.Base.CoreUtils {
    /// <summary>
    /// Assertions of the program. A failed assertion is reported to the trace as an error and breaks
    /// into a debugger only when one is attached; it never throws, so the caller goes on after it.
    /// </summary>
    public static class CUfxAssert {
        /// <summary>
        /// Asserts that the object is not null
        /// </summary>
        /// <param name="i_oObject">Checked object</param>
        public static void IsNotNull(object i_oObject) {
            Assert(i_oObject != null, "Object is null");
        }

        /// <summary>
        /// Asserts that the string is neither null nor empty
        /// </summary>
        /// <param name="i_sValue">Checked string</param>
        public static void StringNotEmpty(string i_sValue) {
            Assert(!String.IsNullOrEmpty(i_sValue), "String is null or empty");
        }

        /// <summary>
        /// Asserts that the condition holds
        /// </summary>
        /// <param name="i_bCondition">Checked condition</param>
        /// <param name="i_sMessage">Text reported when the condition is false</param>
        public static void Assert(bool i_bCondition, string i_sMessage) {
            if(i_bCondition) {
                return;
            }
            Trace.TraceError("Assertion failed: {0}", i_sMessage);
            if(Debugger.IsAttached) {
                Debugger.Break();
            }
        }

        /// <summary>
        /// Reports a place that should never be reached
        /// </summary>
        /// <param name="i_sMessage">Composite format text</param>
        /// <param name="i_oParams">Format arguments</param>
        public static void Impossible(string i_sMessage, params object[] i_oParams) {
            Assert(false, String.Format(i_sMessage, i_oParams));
        }

        /// <summary>
        /// Reports an object that reached its finalizer without being disposed
        /// </summary>
        /// <param name="i_oObject">Finalized object</param>
        public static void Finalizer(object i_oObject) {
            Assert(false, String.Format("{0} reached its finalizer undisposed", i_oObject.GetType().FullName));
        }
    }
}
