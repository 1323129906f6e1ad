/*
 * Overrides three CSqlBase query builders with text that reads the sys catalog views: every
 * database on the server, the user tables of one database, and the columns of one table in it.
 * Each method only assembles and returns a SELECT string with aliased columns; nothing here opens
 * a connection or runs the query.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace brivatia.online.sync.common.dataaccess
{
    // Microsoft SQL Server 2008
    internal class CSql2008 : CSqlBase, ISql
    {
        public CSql2008(CSqlConnectionString connectionString) : base(connectionString) { }

        protected override string pDatabaseList()
        {
            StringBuilder query = new StringBuilder();

            query.Append("select [database_id] as [DatabaseId], ");
            query.Append("[name] as [DatabaseName] ");
            query.Append("from [master].[sys].[databases] ");
            query.Append("order by [name]");

            return query.ToString();
        }

        protected override string pTableList(string databaseName)
        {
            StringBuilder query = new StringBuilder();
            // Doubling ']' keeps the name inside its bracket delimiters, so a database named a]b
            // becomes [a]]b]; a null name is treated as empty.
            string safeDatabaseName = (databaseName ?? String.Empty).Replace("]", "]]");

            query.Append("select [object_id] as [TableId], ");
            query.Append("[name] as [TableName] ");
            query.Append("from [" + safeDatabaseName + "].[sys].[tables] ");
            // Type 'U' limits rows to user tables, and is_ms_shipped = 0 drops tables installed by
            // SQL Server itself.
            query.Append("where [type] = 'U' and ");
            query.Append("[is_ms_shipped] = 0 ");
            query.Append("order by\t[name]");
            
            return query.ToString();
        }

        protected override string pColumnList(string databaseName, string tableName)
        {
            StringBuilder query = new StringBuilder();
            string safeDatabaseName = (databaseName ?? String.Empty).Replace("]", "]]");
            // The table name goes into a string literal, not an identifier, so it is escaped by
            // doubling quotes: O'Hare becomes 'O''Hare'.
            string safeTableName = (tableName ?? String.Empty).Replace("'", "''");

            query.Append("select [col].[column_id] as [ColumnId],[col].[name] as [ColumnName], ");
            query.Append("[col].[user_type_id] as [ColumnUserTypeId],[col].[max_length] as [ColumnMaxLength], ");
            query.Append("[col].[precision] as [ColumnPrecision],[col].[scale] as [ColumnScale], ");
            query.Append("[col].[is_nullable] as [ColumnNull] ");
            query.Append("from [" + safeDatabaseName + "].[sys].[tables] as [tbl] inner join ");
            query.Append("[" + safeDatabaseName + "].[sys].[columns] as [col] on ");
            query.Append("[tbl].[object_id] = [col].[object_id] ");
            query.Append("where\t[tbl].[name] = '" + safeTableName + "' ");
            query.Append("order by [col].[name]");

            return query.ToString();
        }
    }        
}
