/*
 * Checks that disposing a CDB_Base_DataReader closes the reader kept in its m_oDataReader field,
 * here one opened and read on a passed connection before Dispose.
 */
using Telviro.Common.Database.DatabaseLayer;
using Xunit;

namespace Telviro.Common.Layers.DataLayer.Base.Tests {
    /// <summary>
    /// CDB_Base_DataReader: its reader ends with it
    /// </summary>
    public class CDB_Base_DataReaderTests : CDB_Base_DataReader {
        public CDB_Base_DataReaderTests()
            : base(null) {
            CDB_TestDatabase.Reset();
            StartMethod("Test");
        }

        [Fact]
        public void Dispose_ReleasesTheReader() {
            using(var dbcConnection = new CDBConnection()) {
                dbcConnection.Open();
                m_oDataReader = ExecuteReader(dbcConnection, "SELECT Id FROM TestItems");
                Assert.True(m_oDataReader.Read());
                Dispose();
                // The connection is still open here, so the close comes from Dispose and not from
                // the using block.
                Assert.True(m_oDataReader.IsClosed);
            }
        }
    }
}
