/*
 * Base class for data-access classes that runs SQL, given as plain text or as a
 * CSQLCommandContainer, through a short-lived CDBCommand as a non-query, scalar, DataTable or
 * reader call, and checks the affected or returned row count according to the caller's mode. Every
 * Execute path goes through PreProcessCommand and one of the private *Internal methods, which wrap
 * any failure into CDatabaseExceptionEx carrying the runtime class name, the method name last set
 * by StartMethod, the command text, the parameters and the current error-logging flag. Instance
 * state shared by these paths is the optional connection fixed at construction, the method name
 * and the logging flag, so a derived method must call StartMethod before its first Execute call.
 * The static helpers build SQL fragments, and the UpdateTable overloads hand DataTable changes to
 * a fresh CDataAccess without touching any instance state.
 */
using System;
using System.Globalization;
using System.Text;
using System.Data;
using Telviro.Common.Base.CoreUtils;
using Telviro.Common.Base.Utils;
using Telviro.Common.Database.DatabaseLayer;
using Telviro.Interfaces.Common.Base;
using Telviro.Interfaces.Common.Base.Utils;



namespace Telviro.Common.Layers.DataLayer.Base
{
    /// <summary>
    /// Derived data-layer classes use only protected members; the base CClassWithLogBase receives
    /// the application log passed to every constructor here.
    /// </summary>
    public class CDB_Base : CClassWithLogBase
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Uses no connection of its own and logs errors; all shorter constructors end in the
        /// three-argument one.
        /// </summary>
        protected CDB_Base(IApplicationLogCore i_oApplicationLogCore)
            : this(i_oApplicationLogCore, null, true)
        {
        }


        //nadpisanie ConnectionString'a bazy danych
        protected CDB_Base(IApplicationLogCore i_oApplicationLogCore, CDBConnection i_dbcConnection)
            : this(i_oApplicationLogCore, i_dbcConnection, true)
        {
        }


        // Dodana mozliwosc wylaczania logowania bledow w warstwie danych
        protected CDB_Base(IApplicationLogCore i_oApplicationLogCore, bool i_bLogError)
            : this(i_oApplicationLogCore, null, i_bLogError)
        {
        }

        // wersja konstruktora z flaga do procedur logujacych
        private bool m_bLogError = true;
        /// <summary>
        /// Holds the logging flag given at construction so RestoreErrorLogMode can undo temporary
        /// changes made through p_bLogError; the initializer is replaced in the constructor.
        /// </summary>
        private readonly bool m_bLogErrorDefault = true;

        /// <summary>
        /// A null connection leaves m_dbcConnection null, which PreProcessCommand still passes on
        /// to every command it prepares.
        /// </summary>
        protected CDB_Base(IApplicationLogCore i_oApplicationLogCore, CDBConnection i_dbcConnection, bool i_bLogError)
            : base(i_oApplicationLogCore)
        {
            m_dbcConnection = i_dbcConnection;
            m_bLogError = i_bLogError;
            // Both flags start equal; only m_bLogError changes afterwards, through p_bLogError or
            // RestoreErrorLogMode.
            m_bLogErrorDefault = i_bLogError;
        }

        #endregion CONSTRUCTORS

        #region INTERFACE

        #region Execute Non-Query Commands

        /// <summary>
        /// Runs the command and throws eIntegrityError_NoRows when no row is affected or
        /// eIntegrityError_TooManyRows when more than one is; on exactly one affected row it
        /// returns normally.
        /// </summary>
        protected void ExecuteNonQuery_MandatoryRow(CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_oCommand))
                ExecuteNonQueryInternal(oCommand, EExecuteMode.eMandatoryRow);
        }

        /// <summary>
        /// Same check, but the command is built on the given connection instead of relying on the
        /// instance connection.
        /// </summary>
        protected void ExecuteNonQuery_MandatoryRow(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_oCommand))
                ExecuteNonQueryInternal(oCommand, EExecuteMode.eMandatoryRow);
        }


        /// <summary>
        /// Returns true for exactly one affected row and false for none; any other count throws
        /// eIntegrityError_TooManyRows inside ExecuteNonQueryInternal.
        /// </summary>
        protected bool ExecuteNonQuery_OptionalRow(CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_oCommand))
            {
                int nResult = ExecuteNonQueryInternal(oCommand, EExecuteMode.eOptionalRow);
                // In optional mode the internal method only returns 0 or 1, so this comparison
                // maps 1 to true and 0 to false.
                return nResult != 0;
            }
        }

        protected bool ExecuteNonQuery_OptionalRow(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_oCommand))
            {
                int nResult = ExecuteNonQueryInternal(oCommand, EExecuteMode.eOptionalRow);
                return nResult != 0;
            }
        }

        /// <summary>
        /// Returns the raw affected-row count with no row check, so 0, 1 or more all come back
        /// unchanged.
        /// </summary>
        protected int ExecuteNonQuery(CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_oCommand))
                return ExecuteNonQueryInternal(oCommand, EExecuteMode.eNormal);
        }

        protected int ExecuteNonQuery(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_oCommand))
                return ExecuteNonQueryInternal(oCommand, EExecuteMode.eNormal);
        }

        /// <summary>
        /// The string overloads from here down repeat the container overloads above; only the
        /// CDBCommand constructor used differs.
        /// </summary>
        protected void ExecuteNonQuery_MandatoryRow(String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_sCommand))
                ExecuteNonQueryInternal(oCommand, EExecuteMode.eMandatoryRow);
        }

        protected void ExecuteNonQuery_MandatoryRow(CDBConnection i_dbcConnection, String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_sCommand))
                ExecuteNonQueryInternal(oCommand, EExecuteMode.eMandatoryRow);
        }


        protected bool ExecuteNonQuery_OptionalRow(String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_sCommand))
            {
                int nResult = ExecuteNonQueryInternal(oCommand, EExecuteMode.eOptionalRow);
                return nResult != 0;
            }
        }

        protected bool ExecuteNonQuery_OptionalRow(CDBConnection i_dbcConnection, String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_sCommand))
            {
                int nResult = ExecuteNonQueryInternal(oCommand, EExecuteMode.eOptionalRow);
                return nResult != 0;
            }
        }

        protected int ExecuteNonQuery(String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_sCommand))
                return ExecuteNonQueryInternal(oCommand, EExecuteMode.eNormal);
        }

        protected int ExecuteNonQuery(CDBConnection i_dbcConnection, String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_sCommand))
                return ExecuteNonQueryInternal(oCommand, EExecuteMode.eNormal);
        }

        #endregion Execute Non-Query Commands

        #region Execute Scalar Commands

        /// <summary>
        /// Returns null when the command yields no value instead of throwing; the CDBCommand is
        /// disposed when the using block ends.
        /// </summary>
        protected Object ExecuteScalar(CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_oCommand))
                return ExecuteScalarInternal(oCommand, true);
        }

        protected Object ExecuteScalar(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_oCommand))
                return ExecuteScalarInternal(oCommand, true);
        }

        /// <summary>
        /// Throws eIntegrityError_NoRows when the command yields a null result, so a non-null
        /// object is the only value that can come back.
        /// </summary>
        protected Object ExecuteScalar_Mandatory(CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_oCommand))
                return ExecuteScalarInternal(oCommand, false);
        }

        protected Object ExecuteScalar_Mandatory(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_oCommand))
                return ExecuteScalarInternal(oCommand, false);
        }

        protected Object ExecuteScalar(String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_sCommand))
                return ExecuteScalarInternal(oCommand, true);
        }

        protected Object ExecuteScalar(CDBConnection i_dbcConnection, String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_sCommand))
                return ExecuteScalarInternal(oCommand, true);
        }

        protected Object ExecuteScalar_Mandatory(String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_sCommand))
                return ExecuteScalarInternal(oCommand, false);
        }

        protected Object ExecuteScalar_Mandatory(CDBConnection i_dbcConnection, String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_sCommand))
                return ExecuteScalarInternal(oCommand, false);
        }

        #endregion Execute Scalar Commands

        #region Execute DataTable Commands

        /// <summary>
        /// Returns the filled table whatever its row count; a null table from the command still
        /// throws eExecuteFailure_DataTableIsNull.
        /// </summary>
        protected DataTable ExecuteDataTable(CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_oCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eNormal);
        }

        protected DataTable ExecuteDataTable(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_oCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eNormal);
        }

        /// <summary>
        /// Returns the table only when it holds exactly one row; zero rows throws
        /// eIntegrityError_NoRows and two or more throws eIntegrityError_TooManyRows.
        /// </summary>
        protected DataTable ExecuteDataTable_MandatoryRow(CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_oCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eMandatoryRow);
        }

        protected DataTable ExecuteDataTable_MandatoryRow(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_oCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eMandatoryRow);
        }

        /// <summary>
        /// Accepts zero or one row and returns the table in both cases, so callers test Rows.Count;
        /// two or more rows throw.
        /// </summary>
        protected DataTable ExecuteDataTable_OptionalRow(CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_oCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eOptionalRow);
        }

        protected DataTable ExecuteDataTable_OptionalRow(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_oCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eOptionalRow);
        }

        protected DataTable ExecuteDataTable(String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_sCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eNormal);
        }

        protected DataTable ExecuteDataTable(CDBConnection i_dbcConnection, String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_sCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eNormal);
        }

        protected DataTable ExecuteDataTable_MandatoryRow(String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_sCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eMandatoryRow);
        }

        protected DataTable ExecuteDataTable_MandatoryRow(CDBConnection i_dbcConnection, String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_sCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eMandatoryRow);
        }

        protected DataTable ExecuteDataTable_OptionalRow(String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_sCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eOptionalRow);
        }

        protected DataTable ExecuteDataTable_OptionalRow(CDBConnection i_dbcConnection, String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_sCommand))
                return ExecuteDataTableInternal(oCommand, EExecuteMode.eOptionalRow);
        }

        #endregion Execute DataTable Commands

        #region Execute Reader Commands

        /// <summary>
        /// The using block disposes the CDBCommand as soon as ExecuteReaderInternal returns, and
        /// the reader itself is handed to the caller.
        /// </summary>
        protected IDataReader ExecuteReader(CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_oCommand))
                return ExecuteReaderInternal(oCommand);
        }

        protected IDataReader ExecuteReader(String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_sCommand))
                return ExecuteReaderInternal(oCommand);
        }

        protected IDataReader ExecuteReader(CDBConnection i_dbcConnection, String i_sCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_sCommand))
                return ExecuteReaderInternal(oCommand);
        }

        protected IDataReader ExecuteReader(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCommand)
        {
            using (CDBCommand oCommand = new CDBCommand(i_dbcConnection, i_oCommand))
                return ExecuteReaderInternal(oCommand);
        }

        #endregion Execute Reader Commands

        #region Update DataTable Commands

        /// <summary>
        /// Each UpdateTable overload is static and only forwards its arguments to a new
        /// CDataAccess, so none of them uses m_dbcConnection, m_sMethodName, the logging flag or
        /// the exception wrapping of the Execute methods.
        /// </summary>
        protected static void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLSelectCommand);
        }

        /// <summary>
        /// Same as above, passing the isolation level on to CDataAccess.UpdateTable.
        /// </summary>
        protected static void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand, IsolationLevel i_eIsolationLevel)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLSelectCommand, i_eIsolationLevel);
        }

        protected static void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand, CDBConnection i_dbcConnection)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLSelectCommand, i_dbcConnection);
        }

        /// <summary>
        /// The two delegates are forwarded so the caller can react before and after each row is
        /// written.
        /// </summary>
        protected static void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLSelectCommand, i_oRowUpdating, i_oRowUpdated);
        }

        protected static void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand, IsolationLevel i_eIsolationLevel
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLSelectCommand, i_eIsolationLevel, i_oRowUpdating, i_oRowUpdated);
        }

        protected static void UpdateTable(DataTable i_dtDataTable, string i_sSQLSelectCommand, CDBConnection i_dbcConnection
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLSelectCommand, i_dbcConnection, i_oRowUpdating, i_oRowUpdated);
        }

        protected static void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLCommandContainer);
        }

        protected static void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer, IsolationLevel i_eIsolationLevel)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLCommandContainer, i_eIsolationLevel);
        }

        protected static void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer, CDBConnection i_dbcConnection)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLCommandContainer, i_dbcConnection);
        }

        protected static void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLCommandContainer, i_oRowUpdating, i_oRowUpdated);
        }

        protected static void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer, IsolationLevel i_eIsolationLevel
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLCommandContainer, i_eIsolationLevel, i_oRowUpdating, i_oRowUpdated);
        }

        protected static void UpdateTable(DataTable i_dtDataTable, CSQLCommandContainer i_oSQLCommandContainer, CDBConnection i_dbcConnection
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLCommandContainer, i_dbcConnection, i_oRowUpdating, i_oRowUpdated);
        }

        /// <summary>
        /// These overloads take separate update, insert and delete statements instead of one select
        /// statement.
        /// </summary>
        protected static void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLUpdateCommand, i_sSQLInsertCommand, i_sSQLDeleteCommand);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand, IsolationLevel i_eIsolationLevel)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLUpdateCommand, i_sSQLInsertCommand, i_sSQLDeleteCommand, i_eIsolationLevel);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand, CDBConnection i_dbcConnection)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLUpdateCommand, i_sSQLInsertCommand, i_sSQLDeleteCommand, i_dbcConnection);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLUpdateCommand, i_sSQLInsertCommand, i_sSQLDeleteCommand, i_oRowUpdating, i_oRowUpdated);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand, IsolationLevel i_eIsolationLevel
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLUpdateCommand, i_sSQLInsertCommand, i_sSQLDeleteCommand, i_eIsolationLevel, i_oRowUpdating, i_oRowUpdated);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , string i_sSQLUpdateCommand, string i_sSQLInsertCommand, string i_sSQLDeleteCommand, CDBConnection i_dbcConnection
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_sSQLUpdateCommand, i_sSQLInsertCommand, i_sSQLDeleteCommand, i_dbcConnection, i_oRowUpdating, i_oRowUpdated);
        }

        /// <summary>
        /// Command-container versions of the separate update, insert and delete overloads, with the
        /// same isolation, connection and handler variants.
        /// </summary>
        protected static void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer, IsolationLevel i_eIsolationLevel)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, i_eIsolationLevel);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer, CDBConnection i_dbcConnection)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, i_dbcConnection);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, i_oRowUpdating, i_oRowUpdated);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer, IsolationLevel i_eIsolationLevel
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, i_eIsolationLevel, i_oRowUpdating, i_oRowUpdated);
        }

        protected static void UpdateTable(DataTable i_dtDataTable
            , CSQLCommandContainer i_oSQLUpdateCommandContainer, CSQLCommandContainer i_oSQLInsertCommandContainer, CSQLCommandContainer i_oSQLDeleteCommandContainer, CDBConnection i_dbcConnection
            , CDatabaseLayerDefs.RowUpdatingEventHandler i_oRowUpdating, CDatabaseLayerDefs.RowUpdatedEventHandler i_oRowUpdated)
        {
            CDataAccess oDataAccess = new CDataAccess();
            oDataAccess.UpdateTable(i_dtDataTable, i_oSQLUpdateCommandContainer, i_oSQLInsertCommandContainer, i_oSQLDeleteCommandContainer, i_dbcConnection, i_oRowUpdating, i_oRowUpdated);
        }

        #endregion Update DataTable Commands

        #region Record Count Commands

        /// <summary>
        /// A null connection falls back to the overload that uses the instance connection, so
        /// passing null is allowed here.
        /// </summary>
        protected int ExecuteRecordCount(CDBConnection i_dbcConnection, CSQLCommandContainer i_oCmdSelect)
        {
            CUfxAssert.IsNotNull(i_oCmdSelect);

            if (i_dbcConnection == null)
                return ExecuteRecordCount(i_oCmdSelect);

            Object oResult = ExecuteScalar_Mandatory(i_dbcConnection, i_oCmdSelect);
            // The scalar goes through its string form, so any numeric type the provider returns,
            // for example a long 7, becomes int 7; a null result never reaches this line because
            // the mandatory call throws first.
            return int.Parse(oResult.ToString());
        }

        protected int ExecuteRecordCount(CSQLCommandContainer i_oCmdSelect)
        {
            CUfxAssert.IsNotNull(i_oCmdSelect);

            Object oResult = ExecuteScalar_Mandatory(i_oCmdSelect);
            return int.Parse(oResult.ToString());
        }

        #endregion Record Count Commands

        #region Methods Subpart

        /// <summary>
        /// Every exception built by this class records this name, and PreProcessCommand asserts it
        /// is not null, so a derived method calls this first.
        /// </summary>
        protected void StartMethod(String i_sMethodName)
        {
            m_sMethodName = i_sMethodName;
        }

        protected static String DateTimeString_Local(System.DateTime i_dtDateTime)
        {
            // Formatted with the invariant culture, so the current culture can't replace the ':'
            // time separator. Style 120 expects exactly this pattern.
            return String.Format("CONVERT(DATETIME, '{0}', 120)", i_dtDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// ToUniversalTime shifts a Local or Unspecified value by the machine's offset and leaves a
        /// Utc value unchanged, then the same invariant pattern as the local version is used.
        /// </summary>
        protected static String DateTimeString_UTC(System.DateTime i_dtDateTime)
        {
            System.DateTime dtUTC = i_dtDateTime.ToUniversalTime();
            return String.Format("CONVERT(DATETIME, '{0}', 120)", dtUTC.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Accepts any non-negative value plus -1, so 0 and 5 pass, -1 passes and -2 fails.
        /// </summary>
        protected static bool CheckOptionalInt(int i_nValue)
        {
            return (i_nValue >= 0 || i_nValue == -1);
        }

        /// <summary>
        /// Appends the text unchanged unless the value is -1, for example adding a clause only when
        /// an optional int was supplied.
        /// </summary>
        protected static void ConditionalAppendCommand(int i_nValue, String i_sText, StringBuilder io_sbCommand)
        {
            if (i_nValue != -1)
                io_sbCommand.Append(i_sText);
        }

        protected static void ConditionalAppendCommand(short i_nValue, String i_sText, StringBuilder io_sbCommand)
        {
            if (i_nValue != -1)
                io_sbCommand.Append(i_sText);
        }

        /// <summary>
        /// The text is a format string whose {0} receives the value: with " AND Id = {0}" and 42
        /// the builder gets " AND Id = 42", and with -1 nothing is appended.
        /// </summary>
        protected static void ConditionalAppendCommandValue(int i_nValue, String i_sText, StringBuilder io_sbCommand)
        {
            if (i_nValue != -1)
                io_sbCommand.AppendFormat(i_sText, i_nValue);
        }

        protected static void ConditionalAppendCommandValue(short i_nValue, String i_sText, StringBuilder io_sbCommand)
        {
            if (i_nValue != -1)
                io_sbCommand.AppendFormat(i_sText, i_nValue);
        }

        #endregion Methods Subpart

        #region Exception Throwing Subpart

        /// <summary>
        /// GetType().Name gives the runtime class, so the exception names the derived class, not
        /// CDB_Base; m_bLogError is read at throw time.
        /// </summary>
        protected void Throw_Error(CDatabaseExceptionEx.EErrorCodeEx i_eErrorCode, String i_sCommand, String i_sParameters, String i_sComment)
        {
            throw new CDatabaseExceptionEx(GetType().Name, m_sMethodName, i_eErrorCode, i_sCommand, i_sParameters, i_sComment, m_bLogError);
        }

        protected void Throw_Error(CDatabaseExceptionEx.EErrorCodeEx i_eErrorCode, string i_sCommand, String i_sParameters)
        {
            throw new CDatabaseExceptionEx(GetType().Name, m_sMethodName, i_eErrorCode, i_sCommand, i_sParameters, null, m_bLogError);
        }

        /// <summary>
        /// Keeps the original exception as the cause; command and parameter text are left null.
        /// </summary>
        protected void Throw_Error(CDatabaseExceptionEx.EErrorCodeEx i_eErrorCode, Exception i_oException)
        {
            throw new CDatabaseExceptionEx(GetType().Name, m_sMethodName, i_eErrorCode, null, null, null, i_oException, m_bLogError);
        }

        protected void Throw_Error(CDatabaseExceptionEx.EErrorCodeEx i_eErrorCode, String i_sCommand, String i_sParameters, Exception i_oException)
        {
            throw new CDatabaseExceptionEx(GetType().Name, m_sMethodName, i_eErrorCode, i_sCommand, i_sParameters, null, i_oException, m_bLogError);
        }

        /// <summary>
        /// CUfxAssert.Impossible runs before the exception is thrown, and the query text is passed
        /// both to it and to the exception.
        /// </summary>
        protected void Throw_InvalidQueryParams(String i_sSQLQuery, String i_sParameters)
        {
            CUfxAssert.Impossible("Nieprawidłowe dane wstawiane do bazy - {0}", i_sSQLQuery);
            Throw_Error(CDatabaseExceptionEx.EErrorCodeEx.eInvalidQueryParams, i_sSQLQuery, i_sParameters);
        }

        /// <summary>
        /// Setting this changes logging for every later Execute and Throw call on this instance
        /// until RestoreErrorLogMode or another set.
        /// </summary>
        protected bool p_bLogError
        {
            get { return m_bLogError; }
            set { m_bLogError = value; }
        }

        /// <summary>
        /// Returns to the flag value given at construction, not necessarily true.
        /// </summary>
        protected void RestoreErrorLogMode()
        {
            m_bLogError = m_bLogErrorDefault;
        }

        /// <summary>
        /// A CDatabaseException from the command passes through unchanged; anything else is wrapped
        /// as eExecuteException with the command and parameter text; both branches throw.
        /// </summary>
        private void Throw_ExecuteException(CDBCommand i_oCommand, Exception i_oException)
        {
            if (i_oException is CDatabaseException)
                throw i_oException;

            throw new CDatabaseExceptionEx(GetType().Name, m_sMethodName, CDatabaseExceptionEx.EErrorCodeEx.eExecuteException,
                i_oCommand.p_sCommandText, i_oCommand.p_sParametersText, null, i_oException, m_bLogError);
        }

        #endregion Exception Throwing Subpart

        #endregion INTERFACE

        #region IMPLEMENTATION

        /// <summary>
        /// Runs before every execution; AssureConnection receives the instance connection, which is
        /// null when none was given at construction.
        /// </summary>
        private void PreProcessCommand(CDBCommand io_oCommand)
        {
            io_oCommand.AssureConnection(m_dbcConnection);
            // Catches an Execute call made without an earlier StartMethod.
            CUfxAssert.IsNotNull(m_sMethodName);
        }

        /// <summary>
        /// eNormal skips row checks, eMandatoryRow requires exactly one row and eOptionalRow allows
        /// zero or one.
        /// </summary>
        private enum EExecuteMode
        {
            eNormal,
            eMandatoryRow,
            eOptionalRow
        }

        /// <summary>
        /// Shared by all non-query wrappers: executes, then applies the row rule of the mode to the
        /// affected-row count.
        /// </summary>
        private int ExecuteNonQueryInternal(CDBCommand i_oCommand, EExecuteMode i_eMode)
        {
            PreProcessCommand(i_oCommand);

            int nResult;
            try
            {
                nResult = i_oCommand.ExecuteNonQuery(m_bLogError);
            }
            catch (Exception oException)
            {
                Throw_ExecuteException(i_oCommand, oException);
                // Throw_ExecuteException always throws, but the compiler can't see that, so a
                // return is still needed here.
                return -1;
            }

            if (i_eMode == EExecuteMode.eNormal)
                return nResult;

            // Exactly one affected row satisfies both row-checking modes.
            if (nResult == 1)
                return 1;

            if (i_eMode == EExecuteMode.eOptionalRow && nResult == 0)
                return 0;

            // With a count of 0 in mandatory mode this throws; optional mode with 0 already
            // returned above.
            if (nResult == 0)
                Throw_Error(CDatabaseExceptionEx.EErrorCodeEx.eIntegrityError_NoRows,
                     i_oCommand.p_sCommandText, i_oCommand.p_sParametersText);

            // Reached for any other count, such as 2 or a negative value, and reports it as too
            // many rows.
            Throw_Error(CDatabaseExceptionEx.EErrorCodeEx.eIntegrityError_TooManyRows,
                i_oCommand.p_sCommandText, i_oCommand.p_sParametersText);

            // Never reached because Throw_Error always throws; it only satisfies the compiler.
            return -1;
        }

        /// <summary>
        /// i_bOptional is true for ExecuteScalar and false for ExecuteScalar_Mandatory; only a null
        /// reference counts as no result.
        /// </summary>
        private object ExecuteScalarInternal(CDBCommand i_oCommand, bool i_bOptional)
        {
            PreProcessCommand(i_oCommand);

            object oResult;
            try
            {
                oResult = i_oCommand.ExecuteScalar(m_bLogError);
            }
            catch (Exception oException)
            {
                Throw_ExecuteException(i_oCommand, oException);
                return null;
            }

            // Any non-null object is returned as is, without checking its type.
            if (oResult != null)
                return oResult;

            if (i_bOptional)
                return null;

            Throw_Error(CDatabaseExceptionEx.EErrorCodeEx.eIntegrityError_NoRows,
                 i_oCommand.p_sCommandText, i_oCommand.p_sParametersText);

            return null;
        }

        /// <summary>
        /// Runs the select into a DataTable, then checks the row count as ExecuteNonQueryInternal
        /// does, but returns the table instead of a number.
        /// </summary>
        private DataTable ExecuteDataTableInternal(CDBCommand i_oCommand, EExecuteMode i_eMode)
        {
            PreProcessCommand(i_oCommand);

            DataTable oResult;
            try
            {
                oResult = i_oCommand.ExecuteDataTable(m_bLogError);
            }
            catch (Exception oException)
            {
                Throw_ExecuteException(i_oCommand, oException);
                return null;
            }

            // A null table is treated as an execution failure in every mode, including eNormal.
            if (oResult == null)
            {
                Throw_Error(CDatabaseExceptionEx.EErrorCodeEx.eExecuteFailure_DataTableIsNull,
                     i_oCommand.p_sCommandText, i_oCommand.p_sParametersText);
                CUfxAssert.Impossible("Niemożliwe - powyżej leci zawsze wyjątek");
                return null;
            }

            if (i_eMode == EExecuteMode.eNormal)
                return oResult;

            // With 3 rows in mandatory or optional mode none of the returns below match and
            // eIntegrityError_TooManyRows is thrown.
            int nRows = oResult.Rows.Count;
            if (nRows == 1)
                return oResult;

            if (i_eMode == EExecuteMode.eOptionalRow && nRows == 0)
                return oResult;

            if (nRows == 0)
                Throw_Error(CDatabaseExceptionEx.EErrorCodeEx.eIntegrityError_NoRows,
                    i_oCommand.p_sCommandText, i_oCommand.p_sParametersText);

            Throw_Error(CDatabaseExceptionEx.EErrorCodeEx.eIntegrityError_TooManyRows,
                i_oCommand.p_sCommandText, i_oCommand.p_sParametersText);

            return null;
        }

        /// <summary>
        /// No row checks exist for readers; the only extra rule is that the reader must not be
        /// null.
        /// </summary>
        private IDataReader ExecuteReaderInternal(CDBCommand i_oCommand)
        {
            PreProcessCommand(i_oCommand);

            IDataReader oResult;
            try
            {
                oResult = i_oCommand.ExecuteReader(m_bLogError);
            }
            catch (Exception oException)
            {
                Throw_ExecuteException(i_oCommand, oException);
                return null;
            }

            // Throw_Error always throws, so a null reader never reaches the return.
            if (oResult == null)
            {
                Throw_Error(CDatabaseExceptionEx.EErrorCodeEx.eExecuteFailure_DataReaderIsNull,
                     i_oCommand.p_sCommandText, i_oCommand.p_sParametersText);
            }

            return oResult;
        }

        /// <summary>
        /// Set once in the constructor and read by PreProcessCommand for every command.
        /// </summary>
        private readonly CDBConnection m_dbcConnection;
        /// <summary>
        /// Set by StartMethod and copied into every exception this class creates.
        /// </summary>
        private string m_sMethodName;

        #endregion IMPLEMENTATION
    }
}
