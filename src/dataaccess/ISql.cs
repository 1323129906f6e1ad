/*
 * Declares a disposable wrapper over a SQL Server connection. It runs SqlCommand objects built by
 * the caller and returns their results as an int, a string or a DataTable. It also creates, lists,
 * checks and drops databases, tables, columns, defaults, indexes, procedures and triggers. Most
 * schema operations take the database name explicitly and return bool. Dictionary listings key
 * SSqlDatabase, SSqlTable and SSqlColumn objects by string, and the other listings return plain
 * lists of names.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace brivatia.online.sync.common.dataaccess {

    /// <summary>
    /// Because the interface extends IDisposable, the creator of an implementation should dispose
    /// it, for example with a using block, once all calls on it are done.
    /// </summary>
    public interface ISql : IDisposable {

        // getters
        CSqlConnectionString ConnectionString { get; }
        /// <summary>
        /// Exposes the underlying SqlConnection so a caller can attach it to a SqlCommand before
        /// passing that command to ExecInt, ExecDataTable, ExecDataTableInt or ExecDataTableString.
        /// </summary>
        SqlConnection Connection { get; }
        /// <summary>
        /// The transaction methods TransactionBegin, TransactionCommit and TransactionRollback take
        /// no arguments, so a transaction belongs to the instance rather than to any single
        /// command. This read-only flag lets a caller check the instance's transaction state before
        /// beginning or committing.
        /// </summary>
        bool InTransaction { get; }

        // ColumnExists
        bool ColumnExists(string databaseName, string tableName, string columnName);
        // ColumnAdd
        bool ColumnAdd(string databaseName, string tableName, SSqlColumn column);
        // ColumnDelete
        bool ColumnDelete(string databaseName, string tableName, string columnName);
        // ColumnList
        Dictionary<string, SSqlColumn> ColumnList(string databaseName, string tableName);

        // ExecInt - executes command and returns result as int
        int ExecInt(SqlCommand cmd);
        // ExecDataTable - executes command and returns datatable
        DataTable ExecDataTable(SqlCommand cmd);
        // ExecDataTableInt
        int ExecDataTableInt(SqlCommand cmd);
        // ExecDataTableString
        string ExecDataTableString(SqlCommand cmd);

        // DatabaseCreate
        bool DatabaseCreate(string databaseName);
        // DatabaseDelete
        bool DatabaseDelete(string databaseName);
        // DatabaseExists
        bool DatabaseExists(string databaseName);
        // DatabaseList
        Dictionary<string, SSqlDatabase> DatabaseList();
        // DatabaseAutoClose
        bool DatabaseAutoClose(string databaseName, bool autoClose);
        // DatabaseRecoveryMode
        bool DatabaseRecoveryMode(string databaseName, bool full);
        // DatabaseShrink
        bool DatabaseShrink(string databaseName);

        // DefaultDelete
        bool DefaultDelete(string databaseName, string tableName, string defaultName);
        // DefaultExists
        bool DefaultExists(string databaseName, string tableName, string defaultName);
        // DefaultExistsForColumn
        bool DefaultExistsForColumn(string databaseName, string tableName, string columnName);
        // DefaultList
        List<string> DefaultList(string databaseName, string tableName);
        // DefaultListForColumn
        List<string> DefaultListForColumn(string databaseName, string tableName, string columnName);

        // IndexCreate
        bool IndexCreate(string databaseName, string tableName, string indexName, string columns);
        // IndexCreateUnique
        bool IndexCreateUnique(string databaseName, string tableName, string indexName, string columns);
        // IndexDelete
        bool IndexDelete(string databaseName, string tableName, string indexName);
        // IndexExists
        bool IndexExists(string databaseName, string indexName);
        // IndexList
        List<string> IndexList(string databaseName);

        // ProcedureDelete
        bool ProcedureDelete(string databaseName, string procedureName);
        // ProcedureExists
        bool ProcedureExists(string databaseName, string procedureName);
        // ProcedureList
        List<string> ProcedureList(string databaseName);

        // TableCreate
        bool TableCreate(string databaseName, string tableName, SSqlColumn[] columns);
        // TableDelete
        bool TableDelete(string databaseName, string tableName);
        // TableExists
        bool TableExists(string databaseName, string tableName);
        // TableList
        Dictionary<string, SSqlTable> TableList(string databaseName);

        // TransactionBegin
        bool TransactionBegin();
        // TransactionCommit
        bool TransactionCommit();
        // TransactionRollback
        bool TransactionRollback();

        // TriggerDelete
        bool TriggerDelete(string databaseName, string triggerName);
        // TriggerExists
        bool TriggerExists(string databaseName, string triggerName);
        // TriggerList
        List<string> TriggerList(string databaseName);

    }

}
