using System;

namespace Telviro.Common.Layers.DataLayer.Base {
    using Telviro.Common.Base.CoreUtils;
    using Telviro.Common.Database.DatabaseLayer;
    using Telviro.Interfaces.Common.Base.Utils;

    /// <summary>
    /// Klasa bazowa dostępu do BD ze wsparciem do IDisposable
    /// </summary>
    /// <remarks>
    /// <para>
    /// Zasady korzystania z obiektów dziedziczących po sowej klasie powinny być podobne, jak dla obserktów bazujących na CDisposableResultObject
    /// </para>
    /// <para>
    /// Uwaga! Nie należy alokować tych obiektów w konstruktorach innych, podstawowych obiektów ogólnego przeznaczenia. Klasa dostępu do BD jest klasą
    /// o wysokim poziomie abstrakcji, podczas gdy obiekty podstawowe powinny być na niosk warstwie abstrakcji, aczkolwiek wysokopoziomowi mogą używać ich.
    /// Z tego powodu konstruktor takiego obiektu niższego poziomu mógłby nie być w stanie poprawnie sformatować wyjątku alokowanego przez obiekt
    /// wysokopoziomowy, gdyż nie znałby jego definicji.
    /// </para>
    /// </remarks>
    public abstract class CDB_BaseDisposable : CDB_Base, IDisposable {
        /// <summary>
        /// Set only after the first disposal pass, so later calls from Dispose() or the finalizer
        /// return at once and the derived Dispose(bool) runs at most once.
        /// </summary>
        bool m_bDisposed;


        #region Construction and destruction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="i_oApplicationLogCore"></param>
        protected CDB_BaseDisposable(IApplicationLogCore i_oApplicationLogCore)
            : base(i_oApplicationLogCore) {
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        /// <param name="i_dbcConnection">Opcjonalne połączenie do bazy danych</param>
        protected CDB_BaseDisposable(IApplicationLogCore i_oApplicationLogCore, CDBConnection i_dbcConnection)
            : base(i_oApplicationLogCore, i_dbcConnection) {
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        /// <param name="i_bLogError">Opcja logowania wyjątków</param>
        protected CDB_BaseDisposable(IApplicationLogCore i_oApplicationLogCore, bool i_bLogError) 
            : base(i_oApplicationLogCore, i_bLogError) {
        }

        /// <summary>
        /// Konstruktor klasy
        /// </summary>
        /// <param name="i_oApplicationLogCore">Message logger</param>
        /// <param name="i_dbcConnection">Opcjonalne połączenie do bazy danych</param>
        /// <param name="i_bLogError">Opcja logowania wyjątków</param>
        protected CDB_BaseDisposable(IApplicationLogCore i_oApplicationLogCore, CDBConnection i_dbcConnection, bool i_bLogError) 
            : base(i_oApplicationLogCore, i_dbcConnection, i_bLogError) {
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CDB_BaseDisposable() {
            // The finalizer runs on the GC thread, where an escaping exception would end the
            // process, so everything is caught and logged.
            try {
                // Passes false: other managed objects may already be finalized, so derived classes
                // must not touch them on this path.
                DisposePrv(false);
                CUfxAssert.Finalizer(this);
            } catch(Exception e) {
                CExceptionSink.LogException(e);
            }
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        public void Dispose() {
            // Exceptions are logged, not thrown, so a using block that is already unwinding from
            // an error does not lose the first exception.
            try {
                DisposePrv(true);
                // Called only after disposal has run, so the finalizer stays registered if
                // DisposePrv throws before this point.
                GC.SuppressFinalize(this);
            } catch(Exception e) {
                CExceptionSink.LogException(e);
            }
        }

        private void DisposePrv(bool i_bDisposing) {
            if(m_bDisposed) {
                return;
            }

            try {
                // A failing derived Dispose is logged and the object is still marked disposed
                // below, so it is never retried.
                Dispose(i_bDisposing);
            } catch(Exception e) {
                CExceptionSink.LogException(e);
            }

            m_bDisposed = true;
        }
        #endregion

        #region Abstrakcyja
        /// <summary>
        /// Właściwa funkcja Dispose
        /// </summary>
        /// <param name="i_bDisposing">True jeżeli Dispose()</param>
        protected abstract void Dispose(bool i_bDisposing);
        #endregion
    }
}
