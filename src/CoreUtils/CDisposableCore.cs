using System;

namespace Telviro.Common.Base.CoreUtils {
    /// <summary>
    /// Base of disposable classes: Dispose() hands on to Dispose(bool)
    /// </summary>
    public abstract class CDisposableCore : IDisposable {
        /// <summary>
        /// Dispose function
        /// </summary>
        public void Dispose() {
            Dispose(true);
        }

        /// <summary>
        /// Właściwa funkcja Dispose
        /// </summary>
        /// <param name="i_bDisposing">True jeżeli Dispose()</param>
        protected abstract void Dispose(bool i_bDisposing);
    }
}
