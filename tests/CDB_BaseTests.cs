/*
 * Tests CDB_Base's execute methods by deriving from it, as a program's data class does, so the
 * protected members are called directly. The public constructor resets the database and passes no
 * connection, so calls use their own connection; the private one lets a test build a second
 * instance bound to an open connection or with error logging off. Each instance calls StartMethod
 * first, and that name shows in the logged error text as 'CDB_BaseTests.Test'.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Telviro.Common.Database.DatabaseLayer;
using Xunit;

namespace Telviro.Common.Layers.DataLayer.Base.Tests {
    /// <summary>
    /// CDB_Base's commands and their rules, through a subclass as a program writes one
    /// </summary>
    public class CDB_BaseTests : CDB_Base {
        public CDB_BaseTests()
            : this(null, true) {
            CDB_TestDatabase.Reset();
        }

        private CDB_BaseTests(CDBConnection i_dbcConnection, bool i_bLogError)
            : base(null, i_dbcConnection, i_bLogError) {
            StartMethod("Test");
        }

        [Fact]
        public void Execute_TextAndContainer_OnOwnConnection() {
            var oInsert = new CSQLCommandContainer("INSERT INTO TestItems (Id, Name, Amount) VALUES (@Id, @Name, @Amount)");
            oInsert.AddParameter("@Id", 4);
            oInsert.AddParameter("@Name", "d");
            // A null value goes to the command as DBNull, so Amount is stored as NULL.
            oInsert.AddParameter("@Amount", null);
            Assert.Equal(1, ExecuteNonQuery(oInsert));
            ExecuteNonQuery_MandatoryRow("UPDATE TestItems SET Amount = 40 WHERE Id = 4");
            // The optional-row form returns true when one row was affected, and false, on the next
            // line, when the row is already gone.
            Assert.True(ExecuteNonQuery_OptionalRow(Command("DELETE FROM TestItems WHERE Id = @Id", 4)));
            Assert.False(ExecuteNonQuery_OptionalRow("DELETE FROM TestItems WHERE Id = 4"));

            Assert.Equal("b", ExecuteScalar_Mandatory("SELECT Name FROM TestItems WHERE Id = 2"));
            // No matching row gives null from ExecuteScalar, not an error.
            Assert.Null(ExecuteScalar(Command("SELECT Name FROM TestItems WHERE Id = @Id", 9)));
            // After the insert and delete, the three seeded rows remain.
            Assert.Equal(3, ExecuteRecordCount(new CSQLCommandContainer("SELECT COUNT(*) FROM TestItems")));

            Assert.Equal(3, ExecuteDataTable("SELECT * FROM TestItems").Rows.Count);
            Assert.Equal("c", ExecuteDataTable_MandatoryRow(Command("SELECT Name FROM TestItems WHERE Id = @Id", 3)).Rows[0]["Name"]);
            Assert.Empty(ExecuteDataTable_OptionalRow("SELECT Name FROM TestItems WHERE Id = 9").Rows);
        }

        [Fact]
        public void Execute_OnPassedAndInstanceConnection() {
            using(var dbcConnection = new CDBConnection()) {
                dbcConnection.Open();
                // A temporary table lives on its own connection only.
                ExecuteNonQuery(dbcConnection, "CREATE TEMP TABLE Scratch (Id int)");
                // Scratch exists only on this connection, so these overloads must run on the
                // passed connection and not open their own.
                ExecuteNonQuery_MandatoryRow(dbcConnection, Command("INSERT INTO Scratch VALUES (@Id)", 7));
                // SQLite returns integers as long, hence 7L.
                Assert.Equal(7L, ExecuteScalar_Mandatory(dbcConnection, "SELECT Id FROM Scratch"));
                Assert.Equal(1, ExecuteRecordCount(dbcConnection, new CSQLCommandContainer("SELECT COUNT(*) FROM Scratch")));
                Assert.Single(ExecuteDataTable_OptionalRow(dbcConnection, "SELECT Id FROM Scratch").Rows);
                using(IDataReader oReader = ExecuteReader(dbcConnection, Command("SELECT Id FROM Scratch WHERE Id = @Id", 7))) {
                    Assert.True(oReader.Read());
                }

                // An instance built with the connection runs its connection-less overloads on it,
                // so they reach the temporary table.
                var oOnConnection = new CDB_BaseTests(dbcConnection, true);
                Assert.True(oOnConnection.ExecuteNonQuery_OptionalRow("UPDATE Scratch SET Id = 8"));
                using(IDataReader oReader = oOnConnection.ExecuteReader("SELECT Id FROM Scratch")) {
                    Assert.True(oReader.Read());
                    Assert.Equal(8L, oReader.GetInt64(0));
                }
            }
        }

        [Fact]
        public void RowCountRules_RaiseIntegrityErrors() {
            // Mandatory forms fail on zero rows and optional ones on more than one; Id > 1 matches
            // the two rows 2 and 3.
            AssertError("eIntegrityError_NoRows", () => ExecuteNonQuery_MandatoryRow("DELETE FROM TestItems WHERE Id = 9"));
            AssertError("eIntegrityError_TooManyRows", () => ExecuteNonQuery_OptionalRow("UPDATE TestItems SET Amount = 0 WHERE Id > 1"));
            AssertError("eIntegrityError_NoRows", () => ExecuteDataTable_MandatoryRow("SELECT Id FROM TestItems WHERE Id = 9"));
            AssertError("eIntegrityError_TooManyRows", () => ExecuteDataTable_OptionalRow("SELECT Id FROM TestItems WHERE Id > 1"));
            // A database NULL counts as no value.
            AssertError("eIntegrityError_NoRows", () => ExecuteScalar_Mandatory("SELECT Amount FROM TestItems WHERE Id = 9 OR Amount IS NULL"));
        }

        [Fact]
        public void ExecuteReader_WithoutConnection_IsReportedAndFails() {
            using(var oLog = new CTraceCapture()) {
                // An instance made without a connection gets no reader from ExecuteReader; the
                // test expects an assertion message in the trace and the DataReaderIsNull error.
                AssertError("eExecuteFailure_DataReaderIsNull", () => ExecuteReader("SELECT Id FROM TestItems"));
                Assert.Contains("Assertion failed", oLog.p_sText);
            }
        }

        [Fact]
        public void ProviderFailures_DatabaseLayerErrorPassesThrough_OtherIsWrapped() {
            CSQLCommandContainer oCommand = Command("SELECT Nope FROM TestItems WHERE Id = @Id", 1);
            // The unknown column raises a CDatabaseException, which passes out unwrapped, its long
            // message holding the SQL text and the parameter dump.
            var oPassed = Assert.Throws<CDatabaseException>(() => ExecuteDataTable(oCommand));
            Assert.Contains("SQL: SELECT Nope FROM TestItems WHERE Id = @Id - Parameters: @Id=1", oPassed.GetLongMessage());

            // Without the registered provider the own connection can't be made.
            DbProviderFactories.UnregisterFactory(CDB_TestDatabase.p_sProviderName);
            try {
                // With the factory unregistered, DbProviderFactories throws ArgumentException when
                // the own connection is made, and it arrives wrapped as eExecuteException.
                var oWrapped = AssertError("eExecuteException", () => ExecuteScalar(oCommand));
                Assert.Contains("SQL: SELECT Nope FROM TestItems WHERE Id = @Id - Parameters: @Id=1", oWrapped.GetLongMessage());
                Assert.IsType<ArgumentException>(oWrapped.InnerException);
            } finally {
                // Re-registered in finally so later tests, which share the static registration,
                // still find the provider.
                CDB_TestDatabase.RegisterProvider();
            }
        }

        [Fact]
        public void LogFlag_DecidesWhatReachesTheMainLog() {
            // Built with logging off, neither error kind reaches the trace.
            var oQuiet = new CDB_BaseTests(null, false);
            using(var oLog = new CTraceCapture()) {
                Assert.Throws<CDatabaseExceptionEx>(() => oQuiet.ExecuteNonQuery_MandatoryRow("DELETE FROM TestItems WHERE Id = 9"));
                Assert.Throws<CDatabaseException>(() => oQuiet.ExecuteNonQuery("DELETE FROM Nope"));
                Assert.Equal("", oLog.p_sText);

                // With the flag on, both the integrity error, named with the method, and the SQL
                // of the failed command reach the log.
                oQuiet.p_bLogError = true;
                Assert.Throws<CDatabaseExceptionEx>(() => oQuiet.ExecuteNonQuery_MandatoryRow("DELETE FROM TestItems WHERE Id = 9"));
                Assert.Throws<CDatabaseException>(() => oQuiet.ExecuteNonQuery("DELETE FROM Nope"));
                Assert.Contains("CDB_BaseTests.Test - eIntegrityError_NoRows", oLog.p_sText);
                Assert.Contains("SQL: DELETE FROM Nope", oLog.p_sText);

                // RestoreErrorLogMode brings back the mode given at construction, here false, so
                // the log stays empty again.
                oQuiet.RestoreErrorLogMode();
                oLog.Clear();
                Assert.Throws<CDatabaseExceptionEx>(() => oQuiet.ExecuteNonQuery_MandatoryRow("DELETE FROM TestItems WHERE Id = 9"));
                Assert.Equal("", oLog.p_sText);
            }
        }

        [Fact]
        public void DateLiterals_UnderCultureWithOtherTimeSeparator_AreStyle120() {
            var tmDate = new DateTime(2015, 3, 7, 14, 5, 9, DateTimeKind.Local);
            var oCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // With '.' as time separator, a culture-formatted time would read 14.05.09; the
            // assertions below expect the stored values in style 120, 2015-03-07 14:05:09.
            oCulture.DateTimeFormat.TimeSeparator = ".";
            CultureInfo oSavedCulture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = oCulture;
            try {
                new CDB_BaseInfo(null).SetVersionWithDate("O'Brien", "0.2", tmDate);
                ExecuteNonQuery_MandatoryRow("UPDATE BaseInfo SET VersionDate = " + DateTimeString_Local(tmDate)
                                             + ", LastUpdateDate = " + DateTimeString_UTC(tmDate) + " WHERE DBType = 'Main'");
            } finally {
                // Restored in finally so a failing call can't leave the changed culture on the
                // thread for later tests.
                CultureInfo.CurrentCulture = oSavedCulture;
            }
            Assert.Equal("2015-03-07 14:05:09", CDB_TestDatabase.Scalar("SELECT VersionDate FROM BaseInfo WHERE DBType = 'O''Brien'"));
            Assert.Equal("2015-03-07 14:05:09", CDB_TestDatabase.Scalar("SELECT VersionDate FROM BaseInfo WHERE DBType = 'Main'"));
            // LastUpdateDate holds the same instant in UTC, so the expected text depends on the
            // machine's time zone.
            Assert.Equal(tmDate.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                         CDB_TestDatabase.Scalar("SELECT LastUpdateDate FROM BaseInfo WHERE DBType = 'Main'"));
        }

        private static CSQLCommandContainer Command(string i_sCommand, int i_nId) {
            var oCommand = new CSQLCommandContainer(i_sCommand);
            oCommand.AddParameter("@Id", i_nId);
            return oCommand;
        }

        private static CDatabaseExceptionEx AssertError(string i_sErrorCode, Action i_oAction) {
            var oException = Assert.Throws<CDatabaseExceptionEx>(i_oAction);
            // Matching between ' - ' and ':' keeps a code from also matching a longer code that
            // starts with it.
            Assert.Contains(" - " + i_sErrorCode + ":", oException.Message);
            return oException;
        }
    }
}
