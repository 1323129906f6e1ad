/*
 * Wraps one SQL Server connection, opened on first use, and builds text commands that create,
 * list, check and drop databases, tables, columns, defaults, indexes, procedures and triggers,
 * plus a session transaction. Each public operation asks a protected virtual p* method for the SQL
 * text, places it in a SqlCommand and runs it through ExecInt or ExecDataTable. Those bind the
 * command to pSqlConn and take the timeout from the shared CSqlConnectionString. Each Exists
 * method except DefaultExistsForColumn calls its List method and looks up the lowercased name, and
 * the List methods read system tables such as sysobjects, syscolumns, sysindexes and sysdatabases.
 * Names placed in brackets pass through mQuoteName and values placed in quotes through
 * mQuoteString before concatenation.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace brivatia.online.sync.common.dataaccess
{
    /// <summary>
    /// Every method shares three pieces of state. objSqlConnection is the single connection all
    /// commands run on; it is null until first use and again after mClose. objSqlString is the
    /// settings object passed in, kept by reference, so later changes to it reach the next open and
    /// every command timeout. blnInTransaction is set only by TransactionBegin and cleared by
    /// commit or rollback. Dispose closes the connection, but any later call reopens it through
    /// pSqlConn.
    /// </summary>
    internal abstract class CSqlBase : ISql, IDisposable
    //--------------------------------------------------------------------------------
    {
        // Sql connection.
        private SqlConnection objSqlConnection = null;

        // Связывание со строкай подключения.
        private CSqlConnectionString objSqlString = null;
        
        // Признак отрытой транзакции.
        private bool blnInTransaction = false;
    //--------------------------------------------------------------------------------
        public CSqlBase( CSqlConnectionString connectionString ) // конструктор.
        //--------------------------------------------------------------------------------
        {
            // Извесить себя на строку подключения.
            objSqlString = connectionString;
        }
    //--------------------------------------------------------------------------------
        public CSqlConnectionString ConnectionString
        //--------------------------------------------------------------------------------
        {
            // Returns the same CSqlConnectionString instance the constructor received, so edits
            // made through it affect this object's later opens and command timeouts.
            get { return objSqlString; }
        }
    //--------------------------------------------------------------------------------
        public SqlConnection Connection // свойство.
        //--------------------------------------------------------------------------------
        {
            // Reads through pSqlConn, so merely getting this property opens the connection on
            // first use or reopens a closed or broken one, and it throws if that happens while a
            // transaction is flagged.
            get { return pSqlConn; }
        }
    //--------------------------------------------------------------------------------
        public bool InTransaction
        //--------------------------------------------------------------------------------
        {
            // Reflects only the flag kept by TransactionBegin, TransactionCommit and
            // TransactionRollback; a transaction begun or ended by SQL text sent through ExecInt
            // does not change it.
            get { return blnInTransaction; }
        }
    //--------------------------------------------------------------------------------
        protected SqlConnection pSqlConn
        //--------------------------------------------------------------------------------
        {
            // Every command gets its connection here: a null field means nothing is open yet, so
            // mOpen builds and opens one; an existing connection is only checked for its state.
            get
            {
                // Проверка.
                if (objSqlConnection == null) mOpen();
                else
                {
                    // Only Broken and Closed trigger a reopen; Open and busy states such as
                    // Executing or Fetching are handed back unchanged.
                    if (objSqlConnection.State == ConnectionState.Broken || 
                        objSqlConnection.State == ConnectionState.Closed)
                    {
                        // mReopen throws instead of reconnecting when blnInTransaction is set;
                        // otherwise it closes the old connection and opens a fresh one from
                        // objSqlString.
                        mReopen();
                    }
                }
                return objSqlConnection;
            }
        }
    //--------------------------------------------------------------------------------

    #region Column.
    //--------------------------------------------------------------------------------
        public bool ColumnAdd( string databaseName, string tableName, SSqlColumn column ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pColumnAdd(databaseName, tableName, column);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // blnResult is never changed, so the method only ever returns true; a failed statement
            // instead raises the SqlException thrown by ExecuteNonQuery inside ExecInt.
            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool ColumnDelete( string databaseName, string tableName, string columnName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pColumnDelete(databaseName, tableName, columnName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Same pattern as ColumnAdd: true on return, and a server failure arrives as an
            // exception.
            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool ColumnExists( string databaseName, string tableName, string columnName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = false;

            // Список колонок таблицы.
            Dictionary<string, SSqlColumn> result = ColumnList(databaseName, tableName);
            // ColumnList keys are lowercased column names, so lowercasing the argument makes the
            // check ignore case; for example, OrderDate matches a column stored as orderdate. A
            // null columnName throws NullReferenceException.
            if (result.ContainsKey(columnName.ToLower())) blnResult = true;

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public Dictionary<string, SSqlColumn> ColumnList( 
            string databaseName, 
            string tableName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Результат выполнения метода.
            Dictionary<string, SSqlColumn> result = new Dictionary<string, SSqlColumn>();

            // Выполнение sql.
            DataTable dt = new DataTable();
            // Runs the pColumnList query and turns each row into an SSqlColumn; a table that does
            // not exist gives no rows and an empty dictionary.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pColumnList(databaseName, tableName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                dt = ExecDataTable(cmd);
            }

            // Заполнение массива результата выполнения метода.
            SSqlColumn item = null;
            foreach (DataRow row in dt.Rows)
            {
                item = new SSqlColumn(row);
                // The key is the lowercased name, so two rows whose names differ only in case
                // would make Dictionary.Add throw ArgumentException.
                result.Add(item.Name.ToLower(), item);
            }

            // Возвращение результата выполнения метода.
            return result;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pColumnAdd( string databaseName, string tableName, SSqlColumn column ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-команда.
            StringBuilder strb = new StringBuilder();
            // Worked example: database Shop, table Orders, and a column Qty with Identity false,
            // Default 0 and Nullable false give "alter table [Shop].[dbo].[Orders] add [Qty] <type
            // text> default 0 not null ".
            strb.Append("alter table [" + mQuoteName(databaseName) + "].[dbo].[" + mQuoteName(tableName) + "] ");
            strb.Append("add [" + mQuoteName(column.Name) + "] ");
            // The type text, including any length, precision and scale, comes from
            // CSUtils.SqlTypeFullString; this method adds only a trailing space.
            strb.Append(CSUtils.SqlTypeFullString(column.UserTypeId, column.MaxLength, column.Precision, column.Scale));
            strb.Append(" ");
            // identity(1,1) makes the server start the column at 1 and add 1 for each inserted
            // row.
            if (column.Identity) strb.Append("identity(1,1) ");
            // Default is appended as SQL text exactly as it stands, so a string default must
            // already carry its own quotes, for example 'n/a'.
            if (column.Default != string.Empty) strb.Append("default " + column.Default + " ");
            // One of not null or null is always emitted, so nullability is stated explicitly in
            // every generated column.
            if (!column.Nullable) strb.Append("not null "); else strb.Append("null ");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pColumnDelete( string databaseName, string tableName, string columnName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            // With database Shop, table Orders and column Qty this yields "alter table
            // [Shop].[dbo].[Orders] drop column [Qty]".
            strb.Append("alter table [" + mQuoteName(databaseName) + "].[dbo].[" + mQuoteName(tableName) + "] ");
            strb.Append("drop column [" + mQuoteName(columnName) + "]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pColumnList( string databaseName, string tableName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            // Reads column metadata from the target database's sysobjects and syscolumns through
            // three-part names, so it does not depend on the session's current database. The
            // aliases give each row the column names handed on to SSqlColumn.
            strb.Append("select [sc].[colorder] as [ColumnId],[sc].[name] as [ColumnName], ");
            strb.Append("[sc].[xusertype] as [ColumnUserTypeId],[sc].[length] as [ColumnMaxLength], ");
            strb.Append("[sc].[xprec] as [ColumnPrecision],[sc].[xscale] as [ColumnScale], ");
            strb.Append("[sc].[isnullable] as [ColumnNull] ");
            strb.Append("from [" + mQuoteName(databaseName) + "].[dbo].[sysobjects] as [so] inner join ");
            strb.Append("[" + mQuoteName(databaseName) + "].[dbo].[syscolumns] as [sc] on [so].[id] = [sc].[id] ");
            // Matches on object name only, with mQuoteString doubling apostrophes, so any object
            // of that name in the database contributes its columns.
            strb.Append("where [so].[name] = '" + mQuoteString(tableName) + "' ");
            strb.Append("order by [sc].[name]");
            return strb.ToString();
        }
    #endregion

    #region ExecuteSql.
    //--------------------------------------------------------------------------------
        public int ExecInt( SqlCommand cmd ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Public entry points like this one only forward to the protected virtual p* method,
            // so a derived class can change how commands run without changing callers.
            return pExecInt(cmd);
        }
    //--------------------------------------------------------------------------------
        public DataTable ExecDataTable( SqlCommand cmd ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Returns the rows of the command's result set; pExecDataTable binds the connection
            // and timeout and disposes the command.
            return pExecDataTable(cmd);
        }
    //--------------------------------------------------------------------------------
        public int ExecDataTableInt( SqlCommand cmd ) // мето.
        //--------------------------------------------------------------------------------
        {
            // Runs the query through pExecDataTable and returns 0 for an empty result; otherwise
            // it returns the first column of the first row converted by CSUtils.DbToInt, and other
            // rows and columns are ignored.
            return pExecDataTableInt(cmd);
        }
    //--------------------------------------------------------------------------------
        public string ExecDataTableString( SqlCommand cmd ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Same as ExecDataTableInt, but returns string.Empty for no rows and CSUtils.DbToStr
            // of the first cell otherwise.
            return pExecDataTableString(cmd);
        }
    //--------------------------------------------------------------------------------
        protected virtual int pExecDataTableInt( SqlCommand cmd ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Выполнение sql.
            DataTable dt = pExecDataTable(cmd);

            // Проверка.
            if (dt.Rows.Count == 0) return 0;
            
            // Возвращение результата выполнения метода.
            return CSUtils.DbToInt( dt.Rows[0][0] );
        }
    //--------------------------------------------------------------------------------
        protected virtual string pExecDataTableString( SqlCommand cmd ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Выполнение sql.
            DataTable dt = pExecDataTable(cmd);

            // Проверка.
            if (dt.Rows.Count == 0) return string.Empty;

            // Возвращение результата выполнения метода.
            return CSUtils.DbToStr( dt.Rows[0][0] );
        }
    //--------------------------------------------------------------------------------
        protected virtual DataTable pExecDataTable( SqlCommand cmd ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Инициализация параметров команды.
            cmd.Connection = pSqlConn;
            // The timeout is read from objSqlString on each call; it defaults to 7200 seconds in
            // CSqlConnectionString, so a change there applies to the next command.
            cmd.CommandTimeout = objSqlString.CommandTimeout;

            // Выполнение комадны.
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            DataTable result = new DataTable();
            // Fill uses the connection pSqlConn already opened and leaves it open after reading,
            // which is how later commands keep using the same session.
            da.Fill(result);
            da.Dispose();
            // The caller's command is disposed here, so it cannot be run again after this returns;
            // callers still wrap it in using, and Dispose may be called more than once.
            cmd.Dispose();
            return result;
        }
    //--------------------------------------------------------------------------------
        protected virtual int pExecInt( SqlCommand cmd ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Инициализация параметров команды.
            cmd.Connection = pSqlConn;
            // Unlike pExecDataTable, this leaves cmd undisposed. Its result is ExecuteNonQuery's
            // count of affected rows, which is -1 for statements such as create, alter or drop.
            cmd.CommandTimeout = objSqlString.CommandTimeout;

            // Выполнение.
            return cmd.ExecuteNonQuery();
        }
    #endregion

    #region Database
    //--------------------------------------------------------------------------------
        public bool DatabaseCreate( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Sql-комманда.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql-комманды.
                cmd.CommandText = pDatabaseCreate(databaseName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }
            
            // Returns true only; a failure such as an existing database name comes back as an
            // exception from ExecInt.
            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool DatabaseDelete( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Sql-комманда.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql-комманды.
                cmd.CommandText = pDatabaseDelete(databaseName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Same pattern as DatabaseCreate: true on return, and an exception on failure.
            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool DatabaseExists( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = false;

            // Список баз данных.
            Dictionary<string, SSqlDatabase> list = DatabaseList();
            // DatabaseList keys are lowercased, so Shop and shop both match a database named SHOP.
            if (list.ContainsKey(databaseName.ToLower())) blnResult = true;

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public Dictionary<string, SSqlDatabase> DatabaseList() // метод.
        //--------------------------------------------------------------------------------
        {
            // Результат выполнения метода.
            Dictionary<string, SSqlDatabase> result = new Dictionary<string, SSqlDatabase>();

            // Выполнение sql.
            DataTable dt = new DataTable();
            // pDatabaseList reads master, so the list covers every database visible in
            // sysdatabases, whatever the Initial Catalog is.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pDatabaseList();
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                dt = ExecDataTable(cmd);
            }

            // Заполнение массива результата выполнения метода.
            SSqlDatabase item = null;
            foreach (DataRow row in dt.Rows)
            {
                item = new SSqlDatabase(row);
                result.Add(item.Name.ToLower(), item);
            }

            // Возвращение результата выполнения метода.
            return result;
        }
    //--------------------------------------------------------------------------------
        public bool DatabaseAutoClose( string databaseName, bool autoClose )  // метод.
        //--------------------------------------------------------------------------------
        {
            // Закрыть соединение с сервером.
            mReopen();

            // Признак результата выполнения метода.
            bool blnResult = true;

            // Sql-комманда.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql-комманды.
                cmd.CommandText = pDatabaseAutoClose(databaseName, autoClose);
                // Before this, mReopen dropped any current connection and opened a fresh one; it
                // throws while a transaction is flagged, so this ALTER never runs inside one.
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Закрыть соединение с сервером.
            mClose();

            // mClose leaves the field null, so the next command opens a new connection; if ExecInt
            // threw, this line is skipped and the fresh connection stays open.
            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool DatabaseRecoveryMode( string databaseName, bool full ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Закрыть соединение с сервером.
            mReopen();

            // Признак результата выполнения метода.
            bool blnResult = true;

            // Sql-комманда.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql-комманды.
                cmd.CommandText = pDatabaseRecoveryMode(databaseName, full);
                // As in DatabaseAutoClose, the statement runs on a session just opened by mReopen,
                // and the connection is closed once it returns.
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Закрыть соединение с сервером.
            mClose();

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool DatabaseShrink( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Закрыть соединение с сервером.
            mReopen();

            // Признак результата выполнения метода.
            bool blnResult = true;

            // Sql-комманда.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql-комманды.
                cmd.CommandText = pDatabaseShrink(databaseName);
                // Shrinking also runs on a freshly reopened session, and mClose below drops that
                // session once the dbcc call returns.
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Закрыть соединение с сервером.
            mClose();

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pDatabaseCreate( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            // For Shop this is "create database [Shop]"; a name like a]b becomes [a]]b] through
            // mQuoteName.
            strb.Append("create database [" + mQuoteName(databaseName) + "]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pDatabaseDelete( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            strb.Append("drop database [" + mQuoteName(databaseName) + "]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pDatabaseList() // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            // Columns are aliased DatabaseId and DatabaseName, which is the row shape handed to
            // SSqlDatabase.
            strb.Append("select [dbid] as [DatabaseId], ");
            strb.Append("[name] as [DatabaseName] ");
            strb.Append("from [master].[dbo].[sysdatabases] ");
            strb.Append("order by\t[name]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pDatabaseAutoClose( string databaseName, bool autoClose ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            // With autoClose true and database Shop this gives "alter database [Shop] set
            // auto_close on with no_wait". with no_wait makes the server fail the statement at
            // once instead of waiting when the change cannot be applied immediately.
            strb.Append("alter database [" + mQuoteName(databaseName) + "] set auto_close ");
            if (autoClose) strb.Append("on "); else strb.Append("off ");
            strb.Append("with no_wait");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pDatabaseRecoveryMode( string databaseName, bool full ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            strb.Append("alter database [" + mQuoteName(databaseName) + "] set recovery ");
            // full true selects full recovery and false selects simple; no other recovery model
            // can be produced here.
            if (full) strb.Append("full "); else strb.Append("simple ");
            strb.Append("with no_wait");

            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pDatabaseShrink( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            // The name goes in as an N'' Unicode literal rather than a bracketed name, so it is
            // escaped with mQuoteString: a database named it's becomes dbcc
            // shrinkdatabase(N'it''s').
            strb.Append("dbcc shrinkdatabase(N'" + mQuoteString(databaseName) + "')");

            return strb.ToString();
        }
    #endregion

    #region Default.
    //--------------------------------------------------------------------------------
        public bool DefaultDelete( string databaseName, string tableName, string defaultName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pDefaultDelete(databaseName, tableName, defaultName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Returns true only; an error from the server, such as an unknown constraint name,
            // arrives as an exception.
            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool DefaultExists( string databaseName, string tableName, string defaultName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = false;

            // Список по умолчанию.
            List<string> list = DefaultList(databaseName, tableName);
            // DefaultList already lowercases every name, so lowercasing the argument makes this
            // check ignore case; the match is against default object names, not column names.
            if (list.Contains(defaultName.ToLower())) blnResult = true;

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool DefaultExistsForColumn( string databaseName, string tableName, string columnName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Данные по умолчанию.
            DataTable dt = new DataTable();

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pDefaultList(databaseName, tableName);
                // Reuses the table-wide pDefaultList query and filters by column in C#, rather
                // than running the column-specific pDefaultListForColumn.
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                dt = ExecDataTable(cmd);
            }

            foreach (DataRow row in dt.Rows)
            {
                // Both sides are lowercased, so the comparison ignores case, and the first
                // matching row returns true.
                if (CSUtils.DbToStr(row["ColumnName"]).ToLower() == columnName.ToLower())
                    return true;
            }

            // Reached when no row names the column, including a table with no bound defaults or a
            // table that does not exist.
            return false;
        }
    //--------------------------------------------------------------------------------
        public List<string> DefaultList( string databaseName, string tableName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Инициализация результата выполнения.
            List<string> result = new List<string>();

            // Данные по умолчанию.
            DataTable dt = new DataTable();

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pDefaultList(databaseName, tableName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                dt = ExecDataTable(cmd);
            }

            // Заполнение массива результата выполнения.
            foreach (DataRow row in dt.Rows)
            {
                // Each row is one default object bound to one column, so the list holds one
                // lowercased default name per column that has a default.
                result.Add(CSUtils.DbToStr( row["name"] ).ToLower());
            }

            // Возвращение результата выполнения.
            return result;
        }
    //--------------------------------------------------------------------------------
        public List<string> DefaultListForColumn( string databaseName, string tableName, string columnName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Инициализация результата выполнения.
            List<string> result = new List<string>();

            // Данные по умолчанию.
            DataTable dt = new DataTable();

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pDefaultListForColumn(databaseName, tableName, columnName);
                // Same as DefaultList, but the query is narrowed to one column, so only defaults
                // bound to that column appear.
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                dt = ExecDataTable(cmd);
            }

            // Заполнение массива результата выполнения.
            foreach (DataRow row in dt.Rows)
            {
                result.Add(CSUtils.DbToStr(row["name"]).ToLower());
            }

            // Возвращение результата выполнения.
            return result;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pDefaultDelete( string databaseName, string tableName, string defaultName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            strb.Append("alter table [" + mQuoteName(databaseName) + "].[dbo].[" + mQuoteName(tableName) + "] ");
            // The default name is appended as given, without brackets or mQuoteName, so the caller
            // passes it in a form the server accepts as an identifier.
            strb.Append("drop constraint " + defaultName);
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pDefaultList( string databaseName, string tableName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            // Joins three rows per result: the table in so, its columns in sc, and in sod the
            // object whose id equals the column's cdefault. The inner join keeps only columns
            // whose cdefault matches an object.
            strb.Append("select [sod].[name],[sc].[name] as [ColumnName] ");
            strb.Append("from [" + mQuoteName(databaseName) + "].[dbo].[sysobjects] as [so] inner join ");
            strb.Append("[" + mQuoteName(databaseName) + "].[dbo].[syscolumns] as [sc] on ");
            strb.Append("[so].[id] = [sc].[id] inner join ");
            strb.Append("[" + mQuoteName(databaseName) + "].[dbo].[sysobjects] as [sod] on ");
            strb.Append("[sc].[cdefault] = [sod].[id] ");
            strb.Append("where [so].[name] = '" + mQuoteString(tableName) + "' ");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pDefaultListForColumn( string databaseName, string tableName, string columnName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            strb.Append("select [sod].[name],[sc].[name] as [ColumnName] ");
            strb.Append("from [" + mQuoteName(databaseName) + "].[dbo].[sysobjects] as [so] inner join ");
            strb.Append("[" + mQuoteName(databaseName) + "].[dbo].[syscolumns] as [sc] on ");
            strb.Append("[so].[id] = [sc].[id] inner join ");
            strb.Append("[" + mQuoteName(databaseName) + "].[dbo].[sysobjects] as [sod] on ");
            strb.Append("[sc].[cdefault] = [sod].[id] ");
            // Adds the column-name filter to the same query; both literals are escaped by
            // mQuoteString.
            strb.Append("where [so].[name] = '" + mQuoteString(tableName) + "' and [sc].[name] = '" + mQuoteString(columnName) + "' ");
            return strb.ToString();
        
        }
    #endregion

    #region Index.
    //--------------------------------------------------------------------------------
        public bool IndexCreate( 
            string databaseName, 
            string tableName, 
            string indexName,
            string columns ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Команда.
                cmd.CommandText = pIndexCreate(databaseName, tableName, indexName, columns);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Returns true only; a duplicate index name on the table or an invalid column list
            // raises an exception from ExecInt.
            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool IndexCreateUnique(
            string databaseName,
            string tableName,
            string indexName,
            string columns ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Команда.
                cmd.CommandText = pIndexCreateUnique(databaseName, tableName, indexName, columns);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool IndexDelete( string databaseName, string tableName, string indexName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Команда.
                cmd.CommandText = "use [" + mQuoteName(databaseName) + "]";
                // The use statement switches the shared session's current database because
                // pIndexDelete names the index only as [dbo].[table].[index]. The session stays in
                // that database for later commands until the connection is reopened.
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Команда.
                cmd.CommandText = pIndexDelete(databaseName, tableName, indexName);
                // Runs on the same connection as the use above; pSqlConn reopens only a closed or
                // broken connection, so both steps normally share one session.
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool IndexExists( string databaseName, string indexName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = false;

            // Список по умолчанию.
            List<string> list = IndexList(databaseName);
            // IndexList covers every table in the database, so this answers whether any table has
            // an index of that name, not whether a particular table does.
            if (list.Contains(indexName.ToLower())) blnResult = true;

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public List<string> IndexList( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Инициализация результата выполнения.
            List<string> result = new List<string>();

            // Данные по умолчанию.
            DataTable dt = new DataTable();

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pIndexList(databaseName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                dt = ExecDataTable(cmd);
            }

            string s;
            // Заполнение массива результата выполнения.
            foreach (DataRow row in dt.Rows)
            {
                s = CSUtils.DbToStr(row["name"]).ToLower();
                // sysindexes can hold the same name for several tables, so each name is added only
                // once.
                if (!result.Contains(s)) result.Add(s);
            }

            // Возвращение результата выполнения.
            return result;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pIndexCreate( 
            string databaseName, 
            string tableName, 
            string indexName,
            string columns ) // метод.
        //--------------------------------------------------------------------------------
        {
            StringBuilder strb = new StringBuilder();
            // Example: index IX_Date, database Shop, table Orders and columns "[Date], [Qty] desc"
            // give "create nonclustered index IX_Date on [Shop].[dbo].[Orders] ([Date], [Qty]
            // desc) on [PRIMARY]". indexName and columns go in as given, and the index is placed
            // on the PRIMARY filegroup.
            strb.Append("create nonclustered index " + indexName + " on [" + mQuoteName(databaseName) + "].[dbo].[" + mQuoteName(tableName) + "] ");
            strb.Append("(" + columns + ") on [PRIMARY]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pIndexCreateUnique(
            string databaseName,
            string tableName,
            string indexName,
            string columns ) // метод.
        //--------------------------------------------------------------------------------
        {
            StringBuilder strb = new StringBuilder();
            // Identical text apart from the unique keyword, so the server rejects it while the
            // chosen columns hold duplicate values.
            strb.Append("create unique nonclustered index " + indexName + " on [" + mQuoteName(databaseName) + "].[dbo].[" + mQuoteName(tableName) + "] ");
            strb.Append("(" + columns + ") on [PRIMARY]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pIndexDelete( string databaseName, string tableName, string indexName ) // метод.
        //--------------------------------------------------------------------------------
        {
            StringBuilder strb = new StringBuilder();
            // databaseName is not part of this text; the preceding use statement in IndexDelete
            // selects the database. Example: table Orders and index IX_Date give "drop index
            // [dbo].[Orders].[IX_Date]".
            strb.Append("drop index [dbo].[" + mQuoteName(tableName) + "].[" + mQuoteName(indexName) + "]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pIndexList( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            StringBuilder strb = new StringBuilder();
            // Selects every name in the database's sysindexes, with no table filter.
            strb.Append("select [name] from [" + mQuoteName(databaseName) + "].[dbo].[sysindexes]");
            return strb.ToString();
        }
    #endregion

    #region Procedure.
    //--------------------------------------------------------------------------------
        public bool ProcedureDelete( string databaseName, string procedureName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = "use [" + mQuoteName(databaseName) + "]";
                // As in IndexDelete, the drop below names the procedure only as [dbo].[name], so
                // the session is first switched to the target database, where it stays afterward.
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pProcedureDelete(databaseName, procedureName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool ProcedureExists( string databaseName, string procedureName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = false;

            // Список по умолчанию.
            List<string> list = ProcedureList(databaseName);
            // ProcedureList lowercases names, so the lookup ignores case.
            if (list.Contains(procedureName.ToLower())) blnResult = true;

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public List<string> ProcedureList( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Инициализация результата выполнения.
            List<string> result = new List<string>();

            // Данные по умолчанию.
            DataTable dt = new DataTable();

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pProcedureList(databaseName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                dt = ExecDataTable(cmd);
            }

            // Заполнение массива результата выполнения.
            foreach (DataRow row in dt.Rows)
            {
                // Rows come from sysobjects entries of type P, already ordered by name in the
                // query.
                result.Add(CSUtils.DbToStr(row["name"]).ToLower());
            }

            // Возвращение результата выполнения.
            return result;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pProcedureDelete( string databaseName, string procedureName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            // Example: procedure Load gives "drop procedure [dbo].[Load]", resolved in the
            // database selected by the preceding use.
            strb.Append("drop procedure [dbo].[" + mQuoteName(procedureName) + "]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pProcedureList( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            strb.Append("select [name] ");
            strb.Append("from [" + mQuoteName(databaseName) + "].[dbo].[sysobjects] ");
            strb.Append("where [type] = 'P' ");
            strb.Append("order by [name] ");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
    #endregion

    #region Table.
    //--------------------------------------------------------------------------------
        public bool TableCreate( string databaseName, string tableName, SSqlColumn[] columns ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pTableCreate(databaseName, tableName, columns);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Returns true only; a server error, for example for an existing table, comes back as
            // an exception.
            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool TableDelete( string databaseName, string tableName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pTableDelete(databaseName, tableName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool TableExists( string databaseName, string tableName ) // метод.
        //--------------------------------------------------------------------------------
        {

            // Признак результата выполнения метода.
            bool blnResult = false;

            // Список таблиц.
            Dictionary<string, SSqlTable> list = TableList(databaseName);
            // TableList keys are lowercased, so matching ignores case.
            if (list.ContainsKey(tableName.ToLower())) blnResult = true;

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public Dictionary<string, SSqlTable> TableList( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Результат выполнения метода.
            Dictionary<string, SSqlTable> result = new Dictionary<string, SSqlTable>();

            // Выполнение sql.
            DataTable dt = new DataTable();
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pTableList(databaseName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                dt = ExecDataTable(cmd);
            }

            // Заполнение массива результата выполнения метода.
            SSqlTable item = null;
            foreach (DataRow row in dt.Rows)
            {
                item = new SSqlTable(row);
                // The key is the lowercased name; the query keeps only type U objects, so views or
                // procedures of the same name are not included.
                result.Add(item.Name.ToLower(), item);
            }
            
            // Возвращение результата выполнения метода.
            return result;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pTableCreate( string databaseName, string tableName, SSqlColumn[] columns ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            // Two columns, Id as identity not null and Note as nullable with no default, produce
            // "create table [Shop].[dbo].[Orders] ( [Id] <type> identity(1,1) not null ,[Note]
            // <type> null )". Each column follows the same rules as pColumnAdd.
            strb.Append("create table [" + mQuoteName(databaseName) + "].[dbo].[" + mQuoteName(tableName) + "] ( ");
            for (int i = 0; i < columns.Length; i++)
            {
                strb.Append("[" + mQuoteName(columns[i].Name) + "] ");
                strb.Append(CSUtils.SqlTypeFullString(
                    columns[i].UserTypeId, 
                    columns[i].MaxLength,
                    columns[i].Precision, 
                    columns[i].Scale) + " ");
                if (columns[i].Identity) strb.Append("identity(1,1) ");
                if (columns[i].Default != string.Empty) strb.Append("default " + columns[i].Default + " ");
                if (!columns[i].Nullable) strb.Append("not null "); else strb.Append("null ");
                // A comma follows every column except the last, so one column gives no comma and
                // an empty array gives "( )".
                if (i < columns.Length - 1) strb.Append(",");
            }
            strb.Append(")");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pTableDelete( string databaseName, string tableName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            strb.Append("drop table [" + mQuoteName(databaseName) + "].[dbo].[" + mQuoteName(tableName) + "]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pTableList( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            strb.Append("select [id] as [TableId], ");
            strb.Append("[name] as [TableName] ");
            strb.Append("from [" + mQuoteName(databaseName) + "].[dbo].[sysobjects] ");
            // Type U limits the list to user tables, and the object named dtproperties is excluded
            // by name.
            strb.Append("where [type] = 'U' and ");
            strb.Append("[name] <> 'dtproperties' ");
            strb.Append("order by [name]");
            return strb.ToString();
        }
    #endregion

    #region Transaction.
    //--------------------------------------------------------------------------------
        public bool TransactionBegin()    // метод.
        //--------------------------------------------------------------------------------
        {
            // Returns false without sending anything when a transaction is already flagged, so
            // begins never nest through this method.
            if (blnInTransaction) return false;
            
            SqlCommand cmd = new SqlCommand(pTransactionBegin());

            cmd.CommandType = CommandType.Text;

            // The flag is still false here, so pSqlConn may reopen a dropped connection before the
            // begin is sent.
            cmd.Connection = pSqlConn;

            // The transaction is opened by SQL text on the session itself rather than through
            // SqlTransaction, so it covers every later command sent on this same connection.
            cmd.ExecuteNonQuery();

            // Set only after ExecuteNonQuery returns; if the begin throws, the flag stays false.
            blnInTransaction = true;
            
            return true;
        }
    //--------------------------------------------------------------------------------
        public bool TransactionCommit()   // метод.
        //--------------------------------------------------------------------------------
        {
            // Returns false when no transaction is flagged, without contacting the server.
            if (!blnInTransaction) return false;

            SqlCommand cmd = new SqlCommand( pTransactionCommit() );

            cmd.CommandType = CommandType.Text;

            // With the flag set, pSqlConn throws through mReopen if the connection is closed or
            // broken, so the commit is never sent on a different session; the flag then stays
            // true.
            cmd.Connection = pSqlConn;

            cmd.ExecuteNonQuery();

            // Cleared only after the commit returns; a commit that throws leaves the flag set, so
            // a rollback can still be tried.
            blnInTransaction = false;

            return true;
        }
    //--------------------------------------------------------------------------------
        public bool TransactionRollback() // метод.
        //--------------------------------------------------------------------------------
        {
            if (!blnInTransaction) return false;

            SqlCommand cmd = new SqlCommand(pTransactionRollback());

            cmd.CommandType = CommandType.Text;
            
            cmd.Connection = pSqlConn;

            cmd.ExecuteNonQuery();

            // Cleared only after the rollback returns; on an exception the flag stays set, as with
            // commit.
            blnInTransaction = false;
          
            return true;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pTransactionBegin() // метод.
        //--------------------------------------------------------------------------------
        {
            // Virtual, so a derived class can supply different text; the base class sends plain
            // begin transaction.
            string result = "begin transaction";

            return result;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pTransactionRollback() // метод.
        //--------------------------------------------------------------------------------
        {
            // Sent by TransactionRollback, undoing the work done on this session since the begin.
            string result = "rollback transaction";

            return result;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pTransactionCommit() // метод.
        //--------------------------------------------------------------------------------
        {
            string result = "commit transaction";

            return result;
        }
    #endregion

    #region Trigger
    //--------------------------------------------------------------------------------
        public bool TriggerDelete( string databaseName, string triggerName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = true;

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = "use [" + mQuoteName(databaseName) + "]";
                // Same database switch as in IndexDelete and ProcedureDelete, needed because
                // pTriggerDelete names the trigger only as [dbo].[name].
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pTriggerDelete(databaseName, triggerName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                ExecInt(cmd);
            }

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public bool TriggerExists( string databaseName, string triggerName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Признак результата выполнения метода.
            bool blnResult = false;

            // Список.
            List<string> list = TriggerList(databaseName);
            // TriggerList lowercases names, so the lookup ignores case; it searches triggers
            // across all tables in the database.
            if (list.Contains(triggerName.ToLower())) blnResult = true;

            return blnResult;
        }
    //--------------------------------------------------------------------------------
        public List<string> TriggerList( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Инициализация результата выполнения.
            List<string> result = new List<string>();

            // Данные по умолчанию.
            DataTable dt = new DataTable();

            // Выполнение sql.
            using (SqlCommand cmd = new SqlCommand())
            {
                // Инициализация параметров sql команды.
                cmd.CommandText = pTriggerList(databaseName);
                cmd.CommandType = CommandType.Text;

                // Выполнение.
                dt = ExecDataTable(cmd);
            }

            // Заполнение массива результата выполнения.
            foreach (DataRow row in dt.Rows)
            {
                result.Add(CSUtils.DbToStr(row["name"]).ToLower());
            }

            // Возвращение результата выполнения.
            return result;
        }
    //--------------------------------------------------------------------------------
        protected virtual string pTriggerDelete( string databaseName, string triggerName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            strb.Append("drop trigger [dbo].[" + mQuoteName(triggerName) + "]");
            return strb.ToString();
        }
    //--------------------------------------------------------------------------------
        protected virtual string pTriggerList( string databaseName ) // метод.
        //--------------------------------------------------------------------------------
        {
            // SQL-command.
            StringBuilder strb = new StringBuilder();
            strb.Append("select [name] ");
            strb.Append("from [" + mQuoteName(databaseName) + "].[dbo].[sysobjects] ");
            // Type TR selects triggers from sysobjects.
            strb.Append("where [type] = 'TR' ");
            strb.Append("order by [name] ");
            return strb.ToString();
        }
    #endregion

    //--------------------------------------------------------------------------------
        private static string mQuoteName( string value ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Экранирование имени объекта в квадратных скобках.
            if (value == null) return value;
            // Doubling closing brackets keeps a name inside its [ ] delimiters: a]b becomes a]]b,
            // written as [a]]b]. A null passes through and concatenates as empty text, giving [].
            return value.Replace("]", "]]");
        }
    //--------------------------------------------------------------------------------
        private static string mQuoteString( string value ) // метод.
        //--------------------------------------------------------------------------------
        {
            // Экранирование строкового литерала.
            if (value == null) return value;
            // Doubling apostrophes keeps a value inside its '...' literal: it's becomes it''s.
            return value.Replace("'", "''");
        }
    //--------------------------------------------------------------------------------
        private bool mClose() // метод.
        //--------------------------------------------------------------------------------
        {
            // Проверка.
            if (objSqlConnection == null) return true;

            // Закрыть сеанс.
            objSqlConnection.Close();
            // Clearing the field makes the next pSqlConn call build a new SqlConnection through
            // mOpen instead of reusing this one.
            objSqlConnection = null;
            return true;
        }
    //--------------------------------------------------------------------------------
        private bool mOpen() // метод.
        //--------------------------------------------------------------------------------
        {
            // Connection.
            if (objSqlConnection == null) objSqlConnection = new SqlConnection();

            // ConnectionString.
            objSqlConnection.ConnectionString = objSqlString.ToString();

            // Открыть сеанс.
            objSqlConnection.Open();

            // Reached only when the field is null, either before first use or after mClose, so a
            // new connection is built each time. The connection string is taken from objSqlString
            // at this moment, and Open throws if the server cannot be reached.
            return true;
        }
    //--------------------------------------------------------------------------------
        private void mReopen() // метод.
        //--------------------------------------------------------------------------------
        {
            // Проверка.
            // A new session would not carry the open server-side transaction.
            if (blnInTransaction) throw new Exception("sql001");
            // mClose followed by mOpen gives a connection with a new session, so any earlier
            // use-database switch or session setting is gone.
            mClose(); mOpen();
        }
    //--------------------------------------------------------------------------------
        public void Dispose()
        //--------------------------------------------------------------------------------
        {
            // Only closes the connection; the object stays usable, because pSqlConn reopens on
            // demand.
            mClose();
        }
    }
}
