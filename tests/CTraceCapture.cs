/*
 * A trace listener that adds itself to the global Trace.Listeners list on construction and appends
 * every written text to a buffer, which tests read through p_sText. Clear empties the buffer
 * between checks, and disposing removes the listener from the list.
 */
using System.Diagnostics;
using System.Text;

namespace Telviro.Common.Layers.DataLayer.Base.Tests {
    /// <summary>
    /// Collects what reaches the trace, the main log, while it is alive
    /// </summary>
    internal sealed class CTraceCapture : TraceListener {
        private readonly StringBuilder m_sbText = new StringBuilder();

        public CTraceCapture() {
            // Capture starts as soon as the object is created.
            Trace.Listeners.Add(this);
        }

        public string p_sText {
            get {
                return m_sbText.ToString();
            }
        }

        public void Clear() {
            m_sbText.Clear();
        }

        public override void Write(string i_sMessage) {
            m_sbText.Append(i_sMessage);
        }

        public override void WriteLine(string i_sMessage) {
            m_sbText.AppendLine(i_sMessage);
        }

        protected override void Dispose(bool i_bDisposing) {
            // Without this removal the listener would stay in the global list and keep collecting
            // output after its test.
            Trace.Listeners.Remove(this);
            base.Dispose(i_bDisposing);
        }
    }
}
