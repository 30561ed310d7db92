/*
 * Checks, by overriding Dispose(bool) with a counter and a throw, that calling Dispose twice
 * reaches the override only once and that its exception ends up in the trace log instead of
 * escaping the test.
 */
using System;
using Xunit;

namespace Telviro.Common.Layers.DataLayer.Base.Tests {
    /// <summary>
    /// CDB_BaseDisposable: disposal runs once and a failing one is logged
    /// </summary>
    public class CDB_BaseDisposableTests : CDB_BaseDisposable {
        private int m_nDisposeCalls;

        public CDB_BaseDisposableTests()
            : base(null) {
        }

        [Fact]
        public void FailingDispose_RunsOnce_IsLoggedNotThrown() {
            using(var oLog = new CTraceCapture()) {
                Dispose();
                Dispose();
                Assert.Equal(1, m_nDisposeCalls);
                Assert.Contains("Dispose failed", oLog.p_sText);
            }
        }

        /// <summary>
        /// Counts each call before throwing, so a second call that reached the override would show
        /// as 2.
        /// </summary>
        protected override void Dispose(bool i_bDisposing) {
            m_nDisposeCalls++;
            throw new InvalidOperationException("Dispose failed");
        }
    }
}
