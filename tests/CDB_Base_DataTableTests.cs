/*
 * Checks that each Find_Command returns whether rows were found and that GetRow then walks the new
 * result from its first row, giving null after the last.
 */
using Xunit;

namespace Telviro.Common.Layers.DataLayer.Base.Tests {
    /// <summary>
    /// CDB_Base_DataTable: a search and its rows
    /// </summary>
    public class CDB_Base_DataTableTests : CDB_Base_DataTable {
        public CDB_Base_DataTableTests()
            : base(null) {
            CDB_TestDatabase.Reset();
            StartMethod("Test");
        }

        [Fact]
        public void FindCommand_GetRow_WalkEachSearchFromItsFirstRow() {
            Assert.True(Find_Command("SELECT Id FROM TestItems ORDER BY Id"));
            Assert.Equal(1L, GetRow()["Id"]);
            Assert.Equal(2L, GetRow()["Id"]);

            // A second search restarts at its own first row, 2, instead of continuing after the
            // earlier 2.
            Assert.True(Find_Command("SELECT Id FROM TestItems WHERE Id > 1 ORDER BY Id"));
            Assert.Equal(2L, GetRow()["Id"]);
            Assert.Equal(3L, GetRow()["Id"]);
            Assert.Null(GetRow());

            Assert.False(Find_Command("SELECT Id FROM TestItems WHERE Id > 3"));
        }
    }
}
