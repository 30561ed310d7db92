/*
 * Tests CDB_Base.UpdateTable with each way of giving the commands: a select from which commands
 * are built, explicit update, insert and delete text or containers, an own or passed connection, a
 * transaction and row handlers. Each test starts from the seeded rows 1 a 10, 2 b 20, 3 c 30,
 * changes them in a DataTable, and compares what is stored with def_sChanged.
 */
using System;
using System.Data;
using System.Linq;
using Telviro.Common.Database.DatabaseLayer;
using Xunit;

namespace Telviro.Common.Layers.DataLayer.Base.Tests {
    /// <summary>
    /// CDB_Base.UpdateTable: a DataTable's inserted, changed and deleted rows reach the database
    /// </summary>
    public class CDB_BaseUpdateTableTests : CDB_Base {
        private const string def_sSelect = "SELECT Id, Name, Amount FROM TestItems";
        private const string def_sUpdate = "UPDATE TestItems SET Name = @Name, Amount = @Amount WHERE Id = @Id";
        private const string def_sInsert = "INSERT INTO TestItems (Id, Name, Amount) VALUES (@Id, @Name, @Amount)";
        private const string def_sDelete = "DELETE FROM TestItems WHERE Id = @Id";
        /// <summary>
        /// Row 1 renamed, row 2 deleted and row 4 added, as ChangedItems makes them, with values
        /// joined the way StoredItems prints them.
        /// </summary>
        private const string def_sChanged = "1 A 10, 3 c 30, 4 d 40";

        public CDB_BaseUpdateTableTests()
            : base(null) {
            CDB_TestDatabase.Reset();
            StartMethod("Test");
        }

        [Fact]
        public void FromSelectText() {
            DataTable dtItems = ChangedItems();
            UpdateTable(dtItems, def_sSelect);
            Assert.Equal(def_sChanged, StoredItems());
        }

        [Fact]
        public void FromSelectContainer_InTransaction_CallsHandlers() {
            DataTable dtItems = ChangedItems();
            // The select carries a parameter of its own; every seeded row passes Amount > 0.
            var oSelect = new CSQLCommandContainer(def_sSelect + " WHERE Amount > @Min");
            oSelect.AddParameter("@Min", 0);
            int nUpdating = 0, nUpdated = 0;
            UpdateTable(dtItems, oSelect, IsolationLevel.Serializable, (o, e) => nUpdating++, (o, e) => nUpdated++);
            Assert.Equal(def_sChanged, StoredItems());
            // Handlers fire once per changed row: one update, one delete, one insert.
            Assert.Equal(3, nUpdating);
            Assert.Equal(3, nUpdated);
        }

        [Fact]
        public void FromExplicitText_OnPassedConnection() {
            DataTable dtItems = ChangedItems();
            using(var dbcConnection = new CDBConnection()) {
                dbcConnection.Open();
                UpdateTable(dtItems, def_sUpdate, def_sInsert, def_sDelete, dbcConnection);
            }
            Assert.Equal(def_sChanged, StoredItems());
        }

        [Fact]
        public void FromExplicitContainers_GivenValuesStay() {
            DataTable dtItems = ChangedItems();
            var oUpdate = new CSQLCommandContainer("UPDATE TestItems SET Name = @Name, Amount = @Bonus WHERE Id = @Id");
            // @Bonus has a value given here, and the update uses it in place of the row's Amount,
            // so row 1 ends with 99 instead of 10.
            oUpdate.AddParameter("@Bonus", 99);
            int nUpdated = 0;
            UpdateTable(dtItems, oUpdate, new CSQLCommandContainer(def_sInsert), new CSQLCommandContainer(def_sDelete), null, (o, e) => nUpdated++);
            Assert.Equal("1 A 99, 3 c 30, 4 d 40", StoredItems());
            Assert.Equal(3, nUpdated);
        }

        [Fact]
        public void FailedRow_RollsTheTransactionBack() {
            DataTable dtItems = ChangedItems();
            // Giving the new row Id 3 makes its insert break the primary key; the stored rows must
            // stay as seeded, showing that the earlier changes were rolled back.
            dtItems.Rows[dtItems.Rows.Count - 1]["Id"] = 3;
            var oException = Assert.Throws<CDatabaseException>(() => UpdateTable(dtItems, def_sUpdate, def_sInsert, def_sDelete, IsolationLevel.ReadCommitted));
            Assert.Contains("SQL: " + def_sUpdate, oException.GetLongMessage());
            Assert.Equal("1 a 10, 2 b 20, 3 c 30", StoredItems());
        }

        /// <summary>
        /// The items with the first renamed, the second deleted and a fourth added
        /// </summary>
        private DataTable ChangedItems() {
            DataTable dtItems = ExecuteDataTable(def_sSelect + " ORDER BY Id");
            dtItems.Rows[0]["Name"] = "A";
            // Delete marks the loaded row Deleted instead of removing it, so the adapter sends a
            // DELETE for it.
            dtItems.Rows[1].Delete();
            dtItems.Rows.Add(4, "d", 40);
            return dtItems;
        }

        private string StoredItems() {
            return String.Join(", ", ExecuteDataTable(def_sSelect + " ORDER BY Id").Rows.Cast<DataRow>().Select(drRow => String.Join(" ", drRow.ItemArray)));
        }
    }
}
