/*
 * Tests CDB_BaseInfo through the IVersioner interface against the BaseInfo rows that Reset seeds,
 * 'Main' at 1.0 and 'O''Brien' at 0.1. It covers setting and reading a version, setting one with a
 * date, and the error raised for an unknown DBType.
 */
using System;
using Xunit;

namespace Telviro.Common.Layers.DataLayer.Base.Tests {
    /// <summary>
    /// CDB_BaseInfo: the version of a DBType in BaseInfo
    /// </summary>
    public class CDB_BaseInfoTests {
        private readonly IVersioner m_oVersioner = new CDB_BaseInfo(null);

        public CDB_BaseInfoTests() {
            CDB_TestDatabase.Reset();
        }

        [Fact]
        public void SetVersion_SetVersionWithDate_GetVersion() {
            string sVersion;
            // The apostrophe in the DBType checks that the value reaches the SQL without breaking
            // the command text.
            m_oVersioner.SetVersion("O'Brien", "2.0");
            m_oVersioner.GetVersion("O'Brien", out sVersion);
            Assert.Equal("2.0", sVersion);

            m_oVersioner.SetVersionWithDate("O'Brien", "2.1", new DateTime(2015, 3, 7, 14, 5, 9));
            m_oVersioner.GetVersion("O'Brien", out sVersion);
            Assert.Equal("2.1", sVersion);
            Assert.Equal("2015-03-07 14:05:09", CDB_TestDatabase.Scalar("SELECT VersionDate FROM BaseInfo WHERE DBType = 'O''Brien'"));
            // Only the named row changes; the Main row keeps its seeded version.
            Assert.Equal("1.0", CDB_TestDatabase.Scalar("SELECT Version FROM BaseInfo WHERE DBType = 'Main'"));
        }

        [Fact]
        public void UnknownDBType_RaisesNoRows_NamingTheMethod() {
            string sVersion;
            var oException = Assert.Throws<CDatabaseExceptionEx>(() => m_oVersioner.GetVersion("Nope", out sVersion));
            Assert.Contains("CDB_BaseInfo.GetVersion - eIntegrityError_NoRows", oException.Message);
            oException = Assert.Throws<CDatabaseExceptionEx>(() => m_oVersioner.SetVersion("Nope", "1.0"));
            Assert.Contains("CDB_BaseInfo.SetVersion - eIntegrityError_NoRows", oException.Message);
        }
    }
}
