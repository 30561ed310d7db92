/*
 * Runs SQL commands and DataTable updates through the DbProviderFactory and DbConnection of a
 * CDBConnection. Every public method ends in Run, which takes the caller's connection as it is, or
 * else creates, opens and finally disposes one of its own. Run turns any failure other than a
 * CDatabaseException into one carrying the command text and its parameter dump, and the exception
 * logs itself to the main log when p_bLogException is set. The UpdateTable overloads all fill in
 * defaults for the private UpdateTable. That method gets its update, insert and delete commands
 * either from a DbCommandBuilder over a select or from explicit texts whose placeholders
 * CreateRowCommand binds to row columns, and it can wrap the update in a transaction.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Telviro.Common.Database.DatabaseLayer {
    /// <summary>
    /// Dostęp do BD: runs commands and table updates through the provider of a CDBConnection. Without
    /// a connection a call opens its own and disposes it at the end; a provider's failure becomes a
    /// CDatabaseException with the SQL text and its parameters.
    /// </summary>
    public class CDataAccess {
        /// <summary>	Placeholder @Name of an explicit update, insert or delete command </summary>
        private static readonly Regex def_rxPlaceholder = new Regex(@"@(\w+)");

        /// <summary>	True jeżeli błędy mają być logowane do main loga </summary>
        private bool m_bLogException = true;

        /// <summary>
        /// Właściwość: True jeżeli błędy mają być logowane do main loga
        /// </summary>
        public bool p_bLogException {
            get {
                return m_bLogException;
            }
            // The flag is read only when Run wraps a failure, so a change applies from the next
            // failing call. A CDatabaseException thrown by CDBConnection's constructor for a
            // missing config entry is logged anyway, since it passes its own true and Run rethrows
            // it unchanged.
            set {
                m_bLogException = value;
            }
        }

        #region Execute Commands

        /// <summary>
        /// The text becomes a container without parameters; a null connection makes Run open and
        /// dispose its own.
        /// </summary>
        public int ExecuteNonQuery(string i_sCommand, CDBConnection i_dbcConnection) {
            return ExecuteNonQuery(new CSQLCommandContainer(i_sCommand), i_dbcConnection);
        }

        public int ExecuteNonQuery(CSQLCommandContainer i_oCommand, CDBConnection i_dbcConnection) {
            // The lambda gets the caller's connection or Run's own one and returns the provider's
            // count of affected rows.
            return Run(i_oCommand, i_dbcConnection, dbcConnection => {
                // The using ends inside the lambda, so the command is disposed before Run disposes
                // an own connection.
                using(DbCommand oCommand = CreateCommand(dbcConnection, i_oCommand, null)) {
                    return oCommand.ExecuteNonQuery();
                }
            });
        }

        public object ExecuteScalar(string i_sCommand, CDBConnection i_dbcConnection) {
            return ExecuteScalar(new CSQLCommandContainer(i_sCommand), i_dbcConnection);
        }

        public object ExecuteScalar(CSQLCommandContainer i_oCommand, CDBConnection i_dbcConnection) {
            return Run(i_oCommand, i_dbcConnection, dbcConnection => {
                using(DbCommand oCommand = CreateCommand(dbcConnection, i_oCommand, null)) {
                    // The provider returns the first column of the first row, and null when the
                    // result has no rows.
                    return oCommand.ExecuteScalar();
                }
            });
        }

        public DataTable ExecuteDataTable(string i_sCommand, CDBConnection i_dbcConnection) {
            return ExecuteDataTable(new CSQLCommandContainer(i_sCommand), i_dbcConnection);
        }

        public DataTable ExecuteDataTable(CSQLCommandContainer i_oCommand, CDBConnection i_dbcConnection) {
            return Run(i_oCommand, i_dbcConnection, dbcConnection => {
                // The adapter is disposed here, but the DataTable that Fill loads is detached from
                // it and stays usable after the connection closes.
                using(DbDataAdapter oAdapter = dbcConnection.p_oFactory.CreateDataAdapter()) {
                    oAdapter.SelectCommand = CreateCommand(dbcConnection, i_oCommand, null);
                    var dtResult = new DataTable();
                    oAdapter.Fill(dtResult);
                    return dtResult;
                }
            });
        }

        public IDataReader ExecuteReader(string i_sCommand, CDBConnection i_dbcConnection) {
            return ExecuteReader(new CSQLCommandContainer(i_sCommand), i_dbcConnection);
        }

        /// <summary>
        /// The command is left undisposed: it lives as long as the reader that it returns.
        /// </summary>
        public IDataReader ExecuteReader(CSQLCommandContainer i_oCommand, CDBConnection i_dbcConnection) {
            // Only a failure while the reader is being created falls inside Run; errors raised
            // later while reading are not turned into a CDatabaseException.
            return Run(i_oCommand, i_dbcConnection, dbcConnection => CreateCommand(dbcConnection, i_oCommand, null).ExecuteReader());
        }

        #endregion Execute Commands

        #region Update DataTable Commands

        // From a select command the provider's DbCommandBuilder derives the update, insert and delete
        // commands. With an IsolationLevel the update runs in a transaction of that level; the
        // handlers are attached to the adapter's RowUpdating and RowUpdated events.

        public void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand) {
            // Each null means an absent part: no explicit commands, no connection so Run opens its
            // own, no isolation level so no transaction, and no handlers.
            UpdateTable(i_dtDataTable, ToContainer(i_sSQLSelectCommand), null, null, null, null, null, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand, IsolationLevel i_eIsolationLevel) {
            // Only a present isolation level starts a transaction; it becomes the nullable
            // argument of the private UpdateTable.
            UpdateTable(i_dtDataTable, ToContainer(i_sSQLSelectCommand), null, null, null, null, i_eIsolationLevel, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand, CDBConnection i_dbcConnection) {
            // A given connection is not opened by Run, so the caller opens it with Open() first
            // and disposes it afterwards.
            UpdateTable(i_dtDataTable, ToContainer(i_sSQLSelectCommand), null, null, null, i_dbcConnection, null, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            // The handlers are of the library's own delegate types; AddHandler rebinds them to the
            // provider adapter's event types.
            UpdateTable(i_dtDataTable, ToContainer(i_sSQLSelectCommand), null, null, null, null, null, i_oRowUpdating, i_oRowUpdated);
        }

        public void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand, IsolationLevel i_eIsolationLevel
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, ToContainer(i_sSQLSelectCommand), null, null, null, null, i_eIsolationLevel, i_oRowUpdating, i_oRowUpdated);
        }

        public void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand, CDBConnection i_dbcConnection
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, ToContainer(i_sSQLSelectCommand), null, null, null, i_dbcConnection, null, i_oRowUpdating, i_oRowUpdated);
        }

        /// <summary>
        /// A container keeps its parameters, which CreateCommand copies onto the select command
        /// that the builder works from.
        /// </summary>
        public void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer) {
            UpdateTable(i_dtDataTable, i_oSQLCommandContainer, null, null, null, null, null, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer, IsolationLevel i_eIsolationLevel) {
            UpdateTable(i_dtDataTable, i_oSQLCommandContainer, null, null, null, null, i_eIsolationLevel, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer, CDBConnection i_dbcConnection) {
            UpdateTable(i_dtDataTable, i_oSQLCommandContainer, null, null, null, i_dbcConnection, null, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, i_oSQLCommandContainer, null, null, null, null, null, i_oRowUpdating, i_oRowUpdated);
        }

        public void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer, IsolationLevel i_eIsolationLevel
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, i_oSQLCommandContainer, null, null, null, null, i_eIsolationLevel, i_oRowUpdating, i_oRowUpdated);
        }

        public void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer, CDBConnection i_dbcConnection
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, i_oSQLCommandContainer, null, null, null, i_dbcConnection, null, i_oRowUpdating, i_oRowUpdated);
        }

        // With explicit update, insert and delete commands each @Name placeholder that the command
        // does not give a value takes the row's Name column: its current value, in the delete
        // command its original one.

        public void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand) {
            // A null text stays null, so the adapter has no command for that kind of change; a
            // table holding such a change then fails in the adapter's Update, and Run reports that
            // as a CDatabaseException.
            UpdateTable(i_dtDataTable, null, ToContainer(i_sSQLUpdateCommand), ToContainer(i_sSQLInsertCommand), ToContainer(i_sSQLDeleteCommand), null, null, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand, IsolationLevel i_eIsolationLevel) {
            UpdateTable(i_dtDataTable, null, ToContainer(i_sSQLUpdateCommand), ToContainer(i_sSQLInsertCommand), ToContainer(i_sSQLDeleteCommand), null, i_eIsolationLevel, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand, CDBConnection i_dbcConnection) {
            UpdateTable(i_dtDataTable, null, ToContainer(i_sSQLUpdateCommand), ToContainer(i_sSQLInsertCommand), ToContainer(i_sSQLDeleteCommand), i_dbcConnection, null, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, null, ToContainer(i_sSQLUpdateCommand), ToContainer(i_sSQLInsertCommand), ToContainer(i_sSQLDeleteCommand), null, null, i_oRowUpdating, i_oRowUpdated);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand, IsolationLevel i_eIsolationLevel
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, null, ToContainer(i_sSQLUpdateCommand), ToContainer(i_sSQLInsertCommand), ToContainer(i_sSQLDeleteCommand), null, i_eIsolationLevel, i_oRowUpdating, i_oRowUpdated);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand, CDBConnection i_dbcConnection
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, null, ToContainer(i_sSQLUpdateCommand), ToContainer(i_sSQLInsertCommand), ToContainer(i_sSQLDeleteCommand), i_dbcConnection, null, i_oRowUpdating, i_oRowUpdated);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer) {
            UpdateTable(i_dtDataTable, null, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, null, null, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer, IsolationLevel i_eIsolationLevel) {
            UpdateTable(i_dtDataTable, null, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, null, i_eIsolationLevel, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer, CDBConnection i_dbcConnection) {
            UpdateTable(i_dtDataTable, null, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, i_dbcConnection, null, null, null);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, null, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, null, null, i_oRowUpdating, i_oRowUpdated);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer, IsolationLevel i_eIsolationLevel
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, null, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, null, i_eIsolationLevel, i_oRowUpdating, i_oRowUpdated);
        }

        public void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer, CDBConnection i_dbcConnection
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            UpdateTable(i_dtDataTable, null, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, i_dbcConnection, null, i_oRowUpdating, i_oRowUpdated);
        }

        #endregion Update DataTable Commands

        #region Utilities

        /// <summary>
        /// Sends the table's changes: through commands derived from i_oSelect when it is given, else
        /// through the explicit ones. Without an isolation level there is no transaction; with one the
        /// transaction is committed at the end, and on an error its disposal rolls it back.
        /// </summary>
        private void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSelect
            , CSQLCommandContainer i_oUpdate, CSQLCommandContainer i_oInsert, CSQLCommandContainer i_oDelete
            , CDBConnection i_dbcConnection, IsolationLevel? i_eIsolationLevel
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated) {
            // The error report uses the select's text, or else the text of the first explicit
            // command given, in the order update, insert, delete.
            Run<object>(i_oSelect ?? i_oUpdate ?? i_oInsert ?? i_oDelete, i_dbcConnection, dbcConnection => {
                // A using over null is allowed, so without an isolation level nothing is disposed
                // here; an uncommitted transaction is rolled back by its disposal.
                // BeginTransaction needs the connection to be open.
                using(DbTransaction oTransaction = i_eIsolationLevel.HasValue ? dbcConnection.p_oConnection.BeginTransaction(i_eIsolationLevel.Value) : null)
                using(DbDataAdapter oAdapter = dbcConnection.p_oFactory.CreateDataAdapter()) {
                    if(i_oSelect != null) {
                        // The select gets the transaction too, since a command on a connection
                        // with a pending transaction has to be enlisted in it.
                        oAdapter.SelectCommand = CreateCommand(dbcConnection, i_oSelect, oTransaction);
                        DbCommandBuilder oBuilder = dbcConnection.p_oFactory.CreateCommandBuilder();
                        oBuilder.DataAdapter = oAdapter;
                        // The builder derives each command from the select's result schema. This
                        // needs a select over one table that returns a key column for the update
                        // and delete commands.
                        oAdapter.UpdateCommand = oBuilder.GetUpdateCommand();
                        oAdapter.InsertCommand = oBuilder.GetInsertCommand();
                        oAdapter.DeleteCommand = oBuilder.GetDeleteCommand();
                    } else {
                        // Update and insert take the row's current values, the ones being written.
                        oAdapter.UpdateCommand = CreateRowCommand(dbcConnection, i_oUpdate, oTransaction, DataRowVersion.Current);
                        oAdapter.InsertCommand = CreateRowCommand(dbcConnection, i_oInsert, oTransaction, DataRowVersion.Current);
                        // Delete binds the original values, because a deleted row has no current
                        // version to read.
                        oAdapter.DeleteCommand = CreateRowCommand(dbcConnection, i_oDelete, oTransaction, DataRowVersion.Original);
                    }
                    // Handlers are attached after the commands are set and before Update, so they
                    // see every row; a null handler is skipped.
                    AddHandler(oAdapter, "RowUpdating", i_oRowUpdating);
                    AddHandler(oAdapter, "RowUpdated", i_oRowUpdated);
                    // The adapter sends every added, modified and deleted row with the matching
                    // command and by default accepts each row's changes after it succeeds.
                    oAdapter.Update(i_dtDataTable);
                    // Commit runs only after Update returned. An exception skips it, and the
                    // using's disposal rolls the whole update back.
                    if(oTransaction != null) {
                        oTransaction.Commit();
                    }
                }
                // Run needs a result type, so the update returns a dummy null.
                return null;
            });
        }

        /// <summary>
        /// Runs the action on the connection, or on an own one opened for it and disposed after it,
        /// and turns a failure other than a CDatabaseException into one.
        /// </summary>
        private T Run<T>(CSQLCommandContainer i_oCommand, CDBConnection i_dbcConnection, Func<CDBConnection, T> i_oAction
            , [CallerMemberName] string i_sMethod = null) {
            // The own connection is kept apart from the caller's so that finally disposes only the
            // one that was made here.
            CDBConnection dbcOwnConnection = null;
            try {
                if(i_dbcConnection == null) {
                    dbcOwnConnection = new CDBConnection();
                    dbcOwnConnection.Open();
                }
                // The action gets exactly one connection, the caller's if given, else the one just
                // opened.
                return i_oAction(i_dbcConnection ?? dbcOwnConnection);
            } catch(CDatabaseException) {
                // An exception that is already a CDatabaseException passes unchanged, so it is
                // neither wrapped twice nor logged a second time.
                throw;
            } catch(Exception e) {
                // The method name comes from CallerMemberName: the public Execute method, or
                // UpdateTable for every update overload. A failing ExecuteScalar on a plain
                // CDataAccess thus gives a Message such as "Database Exception -
                // CDataAccess.ExecuteScalar - eExecuteError: " followed by the provider's text.
                // ExtractCommandText accepts a null connection here.
                throw new CDatabaseException(GetType().Name, i_sMethod, CDatabaseException.EErrorCode.eExecuteError,
                    CDBConnection.ExtractCommandText(i_dbcConnection, i_oCommand), i_oCommand.ParametersLogDump(), e.Message, e, m_bLogException);
            } finally {
                // This runs after both success and failure, and after the action's result has been
                // produced, so what the action returns must not need an own connection that is
                // still open.
                if(dbcOwnConnection != null) {
                    dbcOwnConnection.Dispose();
                }
            }
        }

        private static DbCommand CreateCommand(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand, DbTransaction i_oTransaction) {
            // The factory and the connection come from the same CDBConnection, so the command
            // matches that connection's provider.
            DbCommand oCommand = i_dbcConnection.p_oFactory.CreateCommand();
            oCommand.Connection = i_dbcConnection.p_oConnection;
            oCommand.Transaction = i_oTransaction;
            oCommand.CommandText = CDBConnection.ExtractCommandText(i_dbcConnection, i_oCommand);
            // The container copies its own parameters onto the command; CreateRowCommand adds
            // column bindings only after this step.
            i_oCommand.AddParametersTo(oCommand);
            return oCommand;
        }

        /// <summary>
        /// An explicit row command: each placeholder without a value is bound to the row's column of
        /// its name, in the given version. A command not given stays null.
        /// </summary>
        private static DbCommand CreateRowCommand(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand, DbTransaction i_oTransaction, DataRowVersion i_eVersion) {
            // A missing command is returned as null, which leaves that adapter command unset.
            if(i_oCommand == null) {
                return null;
            }
            DbCommand oCommand = CreateCommand(i_dbcConnection, i_oCommand, i_oTransaction);
            // For UPDATE T SET Name = @Name WHERE Id = @Id the matches are @Name and @Id, and
            // their groups are Name and Id. A placeholder that occurs twice is added once, because
            // the Contains check sees the first one.
            foreach(Match oMatch in def_rxPlaceholder.Matches(CDBConnection.ExtractCommandText(i_dbcConnection, i_oCommand))) {
                if(!oCommand.Parameters.Contains(oMatch.Value)) {
                    DbParameter oParameter = oCommand.CreateParameter();
                    oParameter.ParameterName = oMatch.Value;
                    // The source column is the name without the @, and the adapter reads it from
                    // each row in the given version.
                    oParameter.SourceColumn = oMatch.Groups[1].Value;
                    oParameter.SourceVersion = i_eVersion;
                    oCommand.Parameters.Add(oParameter);
                }
            }
            return oCommand;
        }

        /// <summary>
        /// Attaches the handler to the adapter's event. Each provider's adapter declares the event
        /// with its own handler type, so the handler is bound to that type through its Invoke.
        /// </summary>
        private static void AddHandler(DbDataAdapter i_oAdapter, string i_sEvent, Delegate i_oHandler) {
            if(i_oHandler == null) {
                return;
            }
            // The event is looked up by name on the adapter's runtime type, since each provider's
            // adapter declares it with its own handler type.
            EventInfo oEvent = i_oAdapter.GetType().GetEvent(i_sEvent);
            // The handler's Invoke method is bound as a delegate of the event's own type; if its
            // signature does not fit, CreateDelegate throws and Run reports the failure.
            oEvent.AddEventHandler(i_oAdapter, Delegate.CreateDelegate(oEvent.EventHandlerType, i_oHandler, "Invoke"));
        }

        private static CSQLCommandContainer ToContainer(string i_sCommand) {
            // A null text stays null, so an omitted select or command reaches the private
            // UpdateTable as absent instead of as an empty command.
            return i_sCommand == null ? null : new CSQLCommandContainer(i_sCommand);
        }

        #endregion Utilities
    }
}
