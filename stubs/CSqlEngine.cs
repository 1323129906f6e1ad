// Stand-in for SQL Server, for the tests and the example only: reads the T-SQL statements that the
// library sends (and a caller's own create procedure / create trigger) and answers them from
// CSqlState, one statement a batch. It is no part of the library.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace brivatia.online.sync.stubs
{
	/// <summary>
	/// Answers only one statement a batch, and keeps only catalog metadata, never table rows,
	/// unlike SQL Server. Selects read just the four kinds of system view in mView. Procedure and
	/// trigger bodies and default expressions are skipped without being kept.
	/// </summary>
	internal sealed class CSqlSession
	{
		public string strLoginDatabase = "master";
		public string strDatabase = "master";
		public int intTranCount = 0;
		public byte[] abytSnapshot = null;
	}

	internal sealed class CSqlResult
	{
		public List<string> lstColumns = null;          // null when the statement gives no rows
		public List<object[]> lstRows = new List<object[]>();
		public string strNewDatabase = null;            // set by use
	}

	internal sealed class CSqlEngine
	{
		private sealed class CToken { public char chrKind; public string strText; }   // w word, i [name], s string, n number, p punctuation
		private sealed class CSource { public string strAlias; public string[] astrColumns; public List<object[]> lstRows; }
		private sealed class COperand
		{
			public object objValue; public string strAlias; public string strColumn; public int intSource = -1; public int intColumn;
			public object Value(object[][] row) { return intSource < 0 ? objValue : row[intSource][intColumn]; }
		}
		private sealed class CCondition { public COperand objLeft; public string strOperator; public COperand objRight; }

		private static readonly string[] astrAliasStops = { "inner", "join", "where", "order", "on" };
		private static readonly Dictionary<string, string> dicDropKinds = new Dictionary<string, string>() { { "table", "U" }, { "procedure", "P" }, { "proc", "P" }, { "trigger", "TR" } };

		private readonly object objLock = new object();
		public readonly int intVersion;
		private readonly string strVersion;
		private CSqlState objState = new CSqlState();

		// the statement being run, under objLock
		private CSqlSession objSession;
		private List<CToken> lstTokens;
		private int intAt;

		public CSqlEngine(int version)
		{
			intVersion = version;
			strVersion = "Microsoft SQL Server - " + version + ".0.1600.22 (X64) Stand in of the sync library's tests";
		}

		public void Login(CSqlSession session, string database)
		{
			lock (objLock)
			{
				CSqlDatabase db = objState.Database(database == string.Empty ? "master" : database);
				if (db == null) { throw new CSqlError(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed."); }
				session.strLoginDatabase = session.strDatabase = db.strName;
			}
		}

		// A reset connection, or a closed one, goes back to its login database; an open transaction
		// is rolled back.
		public void Reset(CSqlSession session)
		{
			lock (objLock)
			{
				if (session.intTranCount > 0) { mRollback(session); }
				session.strDatabase = session.strLoginDatabase;
			}
		}

		public CSqlResult Execute(CSqlSession session, string sql)
		{
			lock (objLock)
			{
				objSession = session;
				lstTokens = mTokenize(sql);
				intAt = 0;
				var result = new CSqlResult();
				if (lstTokens.Count == 0) { return result; }

				mStatement(result);
				mAccept(";");
				if (intAt < lstTokens.Count) { throw mSyntax(); }
				return result;
			}
		}

		#region statements

		private void mStatement(CSqlResult result)
		{
			if (mAccept("select")) { mSelect(result); }
			else if (mAccept("use"))
			{
				result.strNewDatabase = objSession.strDatabase = mDatabase(mName()).strName;
			}
			else if (mAccept("begin"))
			{
				if (!mAccept("transaction")) { mExpect("tran"); }
				if (objSession.intTranCount++ == 0) { objSession.abytSnapshot = objState.Snapshot(); }
			}
			else if (mIs("commit") || mIs("rollback"))
			{
				bool blnRollback = mAccept("rollback");
				if (!blnRollback) { mExpect("commit"); }
				if (!mAccept("transaction")) { mAccept("tran"); }
				if (objSession.intTranCount == 0) { throw new CSqlError(blnRollback ? 3903 : 3902, "The " + (blnRollback ? "ROLLBACK" : "COMMIT") + " TRANSACTION request has no corresponding BEGIN TRANSACTION."); }
				if (blnRollback) { mRollback(objSession); }
				else if (--objSession.intTranCount == 0) { objSession.abytSnapshot = null; }
			}
			else if (mAccept("dbcc"))
			{
				// Only checks that the database exists; nothing is shrunk.
				mExpect("shrinkdatabase");
				mExpect("(");
				mDatabase(mString());
				mExpect(")");
			}
			else if (mAccept("create")) { mCreate(); }
			else if (mAccept("drop")) { mDrop(); }
			else if (mAccept("alter")) { mAlter(); }
			else { throw mSyntax(); }
		}

		private void mRollback(CSqlSession session)
		{
			// The whole shared state returns to the copy taken at the first begin transaction, so
			// changes made since then by other sessions are undone as well. SQL Server undoes only
			// this transaction's own work.
			objState = CSqlState.FromSnapshot(session.abytSnapshot);
			session.abytSnapshot = null;
			session.intTranCount = 0;
		}

		private void mCreate()
		{
			CSqlDatabase db;
			if (mAccept("database"))
			{
				string strName = mName();
				if (objState.Database(strName) != null) { throw new CSqlError(1801, "Database '" + strName + "' already exists. Choose a different database name."); }
				objState.lstDatabases.Add(new CSqlDatabase() { strName = strName, intId = objState.intNextDatabaseId++ });
			}
			else if (mAccept("table"))
			{
				string strName = mObjectName(out db);
				CSqlObject table = mNewObject(db, strName, "U", 0);
				var lstDefaults = new List<CSqlObject>();
				mExpect("(");
				do { mColumnDefinition(table, lstDefaults); } while (mAccept(","));
				mExpect(")");
				db.lstObjects.Add(table);
				db.lstObjects.AddRange(lstDefaults);
			}
			else if (mAccept("procedure") || mAccept("proc"))
			{
				db = mDatabase(objSession.strDatabase);
				db.lstObjects.Add(mNewObject(db, mParts().Last(), "P", 0));
				intAt = lstTokens.Count;
			}
			else if (mAccept("trigger"))
			{
				string strName = mParts().Last();
				mExpect("on");
				CSqlObject table = mTable(out db);
				db.lstObjects.Add(mNewObject(db, strName, "TR", table.intId));
				intAt = lstTokens.Count;
			}
			else
			{
				// Unique, clustered and nonclustered, and asc or desc on each column, are read and
				// dropped, as is a filegroup after on. The index keeps only its name and column
				// names.
				mAccept("unique");
				if (!mAccept("nonclustered")) { mAccept("clustered"); }
				mExpect("index");
				var index = new CSqlIndex() { strName = mName() };
				mExpect("on");
				CSqlObject table = mTable(out db);
				if (table.lstIndexes.Exists(i => mSame(i.strName, index.strName))) { throw new CSqlError(1913, "The operation failed because an index or statistics with name '" + index.strName + "' already exists on table '" + table.strName + "'."); }
				mExpect("(");
				do
				{
					string strColumn = mName();
					if (table.Column(strColumn) == null) { throw new CSqlError(1911, "Column name '" + strColumn + "' does not exist in the target table or view."); }
					index.lstColumns.Add(strColumn);
					if (!mAccept("asc")) { mAccept("desc"); }
				}
				while (mAccept(","));
				mExpect(")");
				if (mAccept("on")) { mName(); }
				table.lstIndexes.Add(index);
			}
		}

		// [name] type[(n|MAX|p,s)] [identity(1,1)] [default expression] [not] null; a default makes a
		// named default constraint, added to the database once the statement has succeeded.
		private void mColumnDefinition(CSqlObject table, List<CSqlObject> defaults)
		{
			var column = new CSqlColumn() { strName = mName(), blnNullable = true };
			if (table.Column(column.strName) != null) { throw new CSqlError(2705, "Column names in each table must be unique. Column name '" + column.strName + "' in table '" + table.strName + "' is specified more than once."); }
			string strType = mName();
			var lstArgs = new List<int>();
			if (mAccept("("))
			{
				do { lstArgs.Add(mAccept("max") ? -1 : mNumber()); } while (mAccept(","));
				mExpect(")");
			}
			if (!column.SetType(strType, lstArgs)) { throw new CSqlError(2715, "Column, parameter, or variable #" + (table.lstColumns.Count + 1) + ": Cannot find data type " + strType + "."); }

			bool blnNullGiven = false;
			while (true)
			{
				if (mAccept("identity"))
				{
					// The seed and increment are read and discarded.
					if (mAccept("(")) { mNumber(); mExpect(","); mNumber(); mExpect(")"); }
					column.blnIdentity = true;
				}
				else if (mAccept("default"))
				{
					mExpression();
					var def = new CSqlObject() { intId = objState.intNextObjectId++, strType = "D", intParentId = table.intId };
					def.strName = "DF__" + table.strName + "__" + column.strName + "__" + def.intId.ToString("X8");
					defaults.Add(def);
					column.intDefaultId = def.intId;
				}
				else if (mAccept("not")) { mExpect("null"); column.blnNullable = false; }
				else if (mAccept("null")) { column.blnNullable = blnNullGiven = true; }
				else { break; }
			}
			if (column.blnIdentity && blnNullGiven) { throw new CSqlError(8147, "Could not create IDENTITY attribute on nullable column '" + column.strName + "', table '" + table.strName + "'."); }
			if (column.blnIdentity) { column.blnNullable = false; }

			column.intId = table.lstColumns.Count == 0 ? 1 : table.lstColumns.Max(c => c.intId) + 1;
			table.lstColumns.Add(column);
		}

		// Skips a default's expression: 0, 'text', (0), getdate() and the like.
		private void mExpression()
		{
			int intDepth = 0;
			do
			{
				if (mPeek() == null) { throw mSyntax(); }
				if (mIs("(")) { intDepth++; }
				if (mIs(")")) { intDepth--; }
				intAt++;
			}
			while (intDepth > 0 || !(mPeek() == null || mIs(",") || mIs(")") || mIs("not") || mIs("null")));
		}

		private void mDrop()
		{
			CSqlDatabase db;
			if (mAccept("database"))
			{
				string strName = mName();
				db = objState.Database(strName);
				if (db == null) { throw mNoDrop("database", strName); }
				objState.lstDatabases.Remove(db);
				return;
			}
			if (mAccept("index"))
			{
				// [dbo].[table].[index] or [table].[index], in the current database
				List<string> lstParts = mParts();
				if (lstParts.Count < 2) { throw mSyntax(); }
				string strTable = lstParts[lstParts.Count - 2];
				CSqlObject table = mDatabase(objSession.strDatabase).Find(strTable, "U");
				CSqlIndex index = table == null ? null : table.lstIndexes.Find(i => mSame(i.strName, lstParts.Last()));
				if (index == null) { throw mNoDrop("index", strTable + "." + lstParts.Last()); }
				table.lstIndexes.Remove(index);
				return;
			}
			foreach (var kind in dicDropKinds)
			{
				if (!mAccept(kind.Key)) { continue; }
				string strName = mObjectName(out db);
				CSqlObject obj = db.Find(strName, kind.Value);
				if (obj == null) { throw mNoDrop(kind.Key, strName); }
				// a table takes its defaults and triggers with it
				db.lstObjects.RemoveAll(o => o == obj || o.intParentId == obj.intId);
				return;
			}
			throw mSyntax();
		}

		private void mAlter()
		{
			CSqlDatabase db;
			if (mAccept("database"))
			{
				db = mDatabase(mName());
				mExpect("set");
				if (mAccept("auto_close"))
				{
					db.blnAutoClose = mAccept("on");
					if (!db.blnAutoClose) { mExpect("off"); }
				}
				else
				{
					mExpect("recovery");
					db.blnRecoveryFull = mAccept("full");
					if (!db.blnRecoveryFull) { mExpect("simple"); }
				}
				if (mAccept("with")) { mExpect("no_wait"); }
				return;
			}

			mExpect("table");
			CSqlObject table = mTable(out db);
			if (mAccept("add"))
			{
				var lstDefaults = new List<CSqlObject>();
				mColumnDefinition(table, lstDefaults);
				db.lstObjects.AddRange(lstDefaults);
				return;
			}
			mExpect("drop");
			if (mAccept("constraint"))
			{
				string strName = mName();
				CSqlObject def = db.lstObjects.Find(o => o.strType == "D" && o.intParentId == table.intId && mSame(o.strName, strName));
				if (def == null) { throw new CSqlError(3728, "'" + strName + "' is not a constraint."); }
				db.lstObjects.Remove(def);
				table.lstColumns.ForEach(c => { if (c.intDefaultId == def.intId) { c.intDefaultId = 0; } });
				return;
			}
			mExpect("column");
			string strColumn = mName();
			CSqlColumn column = table.Column(strColumn);
			if (column == null) { throw new CSqlError(4924, "ALTER TABLE DROP COLUMN failed because column '" + strColumn + "' does not exist in table '" + table.strName + "'."); }
			CSqlObject objDefault = db.lstObjects.Find(o => o.intId == column.intDefaultId);
			CSqlIndex index = table.lstIndexes.Find(i => i.lstColumns.Exists(c => mSame(c, strColumn)));
			if (objDefault != null || index != null)
			{
				throw new CSqlError(5074, "The object '" + (objDefault != null ? objDefault.strName : index.strName) + "' is dependent on column '" + column.strName + "'.");
			}
			table.lstColumns.Remove(column);
		}

		#endregion

		#region select

		// select items [from source [as] alias {[inner] join source [as] alias on conditions}]
		// [where conditions] [order by items]; the sources are the system views of mView.
		private void mSelect(CSqlResult result)
		{
			var lstItems = new List<COperand>();
			result.lstColumns = new List<string>();
			do
			{
				COperand item = mOperand();
				lstItems.Add(item);
				result.lstColumns.Add(mAccept("as") ? mName() : (item.strColumn ?? string.Empty));
			}
			while (mAccept(","));

			var lstSources = new List<CSource>();
			var lstRows = new List<object[][]>() { new object[0][] };
			if (mAccept("from"))
			{
				lstRows = mJoin(lstRows, lstSources, new List<CCondition>());
				while (mAccept("inner") || mIs("join"))
				{
					mExpect("join");
					lstRows = mJoin(lstRows, lstSources, null);
				}
			}
			lstItems.ForEach(i => mResolve(i, lstSources));

			if (mAccept("where"))
			{
				List<CCondition> lstConditions = mConditions(lstSources);
				lstRows = lstRows.Where(r => mHolds(lstConditions, r)).ToList();
			}
			// Order by takes no asc or desc here, so a desc after a key is left unread and Execute
			// answers a syntax error, unlike SQL Server.
			if (mAccept("order"))
			{
				mExpect("by");
				IOrderedEnumerable<object[][]> ordered = null;
				var comparer = Comparer<object>.Create(mCompare);
				do
				{
					COperand key = mOperand();
					mResolve(key, lstSources);
					ordered = ordered == null ? lstRows.OrderBy(r => key.Value(r), comparer) : ordered.ThenBy(r => key.Value(r), comparer);
				}
				while (mAccept(","));
				lstRows = ordered.ToList();
			}

			foreach (object[][] row in lstRows) { result.lstRows.Add(lstItems.Select(i => i.Value(row)).ToArray()); }
		}

		// Adds the next source to the rows, keeping the pairs that hold the join's conditions
		// (given, or read after "on").
		private List<object[][]> mJoin(List<object[][]> rows, List<CSource> sources, List<CCondition> conditions)
		{
			List<string> lstParts = mParts();
			CSource source = mView(lstParts);
			if (mAccept("as")) { source.strAlias = mName(); }
			else if (mPeek() != null && (mPeek().chrKind == 'i' || (mPeek().chrKind == 'w' && !astrAliasStops.Any(s => mIs(s))))) { source.strAlias = mName(); }
			sources.Add(source);
			if (conditions == null)
			{
				mExpect("on");
				conditions = mConditions(sources);
			}
			return rows.SelectMany(r => source.lstRows.Select(s => r.Concat(new[] { s }).ToArray())).Where(r => mHolds(conditions, r)).ToList();
		}

		private CSource mView(List<string> parts)
		{
			if (parts.Count > 3) { throw mSyntax(); }
			CSqlDatabase db = mDatabase(parts.Count == 3 ? parts[0] : objSession.strDatabase);
			// Compatibility views under sys, such as sys.sysobjects or sys.syscolumns, fall to the
			// default case and give error 208 here, though SQL Server answers them.
			string strView = (parts.Count > 1 ? parts[parts.Count - 2] : "dbo").ToLower() + "." + parts.Last().ToLower();
			var source = new CSource() { strAlias = parts.Last() };
			IEnumerable<CSqlObject> tables = db.lstObjects.Where(o => o.strType == "U");
			switch (strView)
			{
				case "dbo.sysdatabases":
				case "sys.databases":
					source.astrColumns = new[] { strView == "sys.databases" ? "database_id" : "dbid", "name" };
					source.lstRows = objState.lstDatabases.Select(d => new object[] { d.intId, d.strName }).ToList();
					break;
				case "dbo.sysobjects":
				case "sys.tables":
					source.astrColumns = strView == "sys.tables" ? new[] { "object_id", "name", "type", "parent_object_id", "is_ms_shipped" } : new[] { "id", "name", "type", "parent_obj", "category" };
					// is_ms_shipped and category are always 0, and sys.tables has only these five
					// columns, far fewer than in SQL Server.
					source.lstRows = (strView == "sys.tables" ? tables : db.lstObjects).Select(o => new object[] { o.intId, o.strName, o.strType, o.intParentId, 0 }).ToList();
					break;
				case "dbo.syscolumns":
				case "sys.columns":
					source.astrColumns = strView == "sys.columns"
						? new[] { "object_id", "name", "column_id", "user_type_id", "max_length", "precision", "scale", "is_nullable", "default_object_id" }
						: new[] { "id", "name", "colorder", "xusertype", "length", "xprec", "xscale", "isnullable", "cdefault" };
					source.lstRows = tables.SelectMany(t => t.lstColumns.Select(c => new object[] { t.intId, c.strName, c.intId, c.intTypeId, c.intMaxLength, c.intPrecision, c.intScale, c.blnNullable ? 1 : 0, c.intDefaultId })).ToList();
					break;
				case "dbo.sysindexes":
					source.astrColumns = new[] { "id", "name" };
					source.lstRows = tables.SelectMany(t => t.lstIndexes.Select(i => new object[] { t.intId, i.strName })).ToList();
					break;
				default:
					throw new CSqlError(208, "Invalid object name '" + string.Join(".", parts) + "'.");
			}
			return source;
		}

		private List<CCondition> mConditions(List<CSource> sources)
		{
			var lstConditions = new List<CCondition>();
			do
			{
				var condition = new CCondition() { objLeft = mOperand() };
				// Only = and <> joined by and are read; or, parentheses and any other operator end
				// in a syntax error here.
				condition.strOperator = mIs("=") ? "=" : "<>";
				mExpect(condition.strOperator);
				condition.objRight = mOperand();
				mResolve(condition.objLeft, sources);
				mResolve(condition.objRight, sources);
				lstConditions.Add(condition);
			}
			while (mAccept("and"));
			return lstConditions;
		}

		private static bool mHolds(List<CCondition> conditions, object[][] row)
		{
			foreach (CCondition condition in conditions)
			{
				object objLeft = condition.objLeft.Value(row), objRight = condition.objRight.Value(row);
				if (objLeft == null || objRight == null) { return false; }
				if ((mCompare(objLeft, objRight) == 0) != (condition.strOperator == "=")) { return false; }
			}
			return true;
		}

		// Numbers by value, text without case and trailing blanks, null first.
		private static int mCompare(object a, object b)
		{
			if (a == null || b == null) { return (a == null ? 0 : 1) - (b == null ? 0 : 1); }
			if (a is int && b is int) { return ((int)a).CompareTo((int)b); }
			return string.Compare(Convert.ToString(a).TrimEnd(), Convert.ToString(b).TrimEnd(), StringComparison.OrdinalIgnoreCase);
		}

		private COperand mOperand()
		{
			CToken token = mPeek();
			if (token == null) { throw mSyntax(); }
			if (token.chrKind == 's') { return new COperand() { objValue = mString() }; }
			if (token.chrKind == 'n') { return new COperand() { objValue = mNumber() }; }
			if (mAccept("-")) { return new COperand() { objValue = -mNumber() }; }
			if (mAccept("@@version")) { return new COperand() { objValue = strVersion }; }
			if (mAccept("null")) { return new COperand(); }
			List<string> lstParts = mParts();
			if (lstParts.Count > 2) { throw mSyntax(); }
			return new COperand() { strAlias = lstParts.Count == 2 ? lstParts[0] : null, strColumn = lstParts.Last() };
		}

		private static void mResolve(COperand operand, List<CSource> sources)
		{
			if (operand.strColumn == null) { return; }
			for (int i = 0; i < sources.Count; i++)
			{
				if (operand.strAlias != null && !mSame(operand.strAlias, sources[i].strAlias)) { continue; }
				operand.intColumn = Array.FindIndex(sources[i].astrColumns, c => mSame(c, operand.strColumn));
				if (operand.intColumn >= 0) { operand.intSource = i; return; }
			}
			throw new CSqlError(207, "Invalid column name '" + operand.strColumn + "'.");
		}

		#endregion

		#region names

		private CSqlDatabase mDatabase(string name)
		{
			CSqlDatabase db = objState.Database(name);
			if (db == null) { throw new CSqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly."); }
			return db;
		}

		// [db].[dbo].[name], [dbo].[name] or name; without a database part, the current one.
		private string mObjectName(out CSqlDatabase db)
		{
			List<string> lstParts = mParts();
			if (lstParts.Count > 3) { throw mSyntax(); }
			db = mDatabase(lstParts.Count == 3 ? lstParts[0] : objSession.strDatabase);
			return lstParts.Last();
		}

		private CSqlObject mTable(out CSqlDatabase db)
		{
			string strName = mObjectName(out db);
			CSqlObject table = db.Find(strName, "U");
			if (table == null) { throw new CSqlError(208, "Invalid object name '" + strName + "'."); }
			return table;
		}

		private CSqlObject mNewObject(CSqlDatabase db, string name, string type, int parentId)
		{
			if (db.Find(name, null) != null) { throw new CSqlError(2714, "There is already an object named '" + name + "' in the database."); }
			return new CSqlObject() { intId = objState.intNextObjectId++, strName = name, strType = type, intParentId = parentId };
		}

		private static CSqlError mNoDrop(string kind, string name)
		{
			return new CSqlError(3701, "Cannot drop the " + kind + " '" + name + "', because it does not exist or you do not have permission.");
		}

		private static bool mSame(string a, string b)
		{
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		#region tokens

		private static List<CToken> mTokenize(string sql)
		{
			var lstTokens = new List<CToken>();
			int i = 0;
			while (i < sql.Length)
			{
				char c = sql[i];
				char chrNext = i + 1 < sql.Length ? sql[i + 1] : '\0';
				var token = new CToken() { chrKind = 'p' };
				if (char.IsWhiteSpace(c)) { i++; continue; }
				if (c == '-' && chrNext == '-')
				{
					while (i < sql.Length && sql[i] != '\n') { i++; }
					continue;
				}
				if (c == '[') { token.chrKind = 'i'; token.strText = mQuoted(sql, ref i, ']'); }
				else if (c == '\'' || ((c == 'N' || c == 'n') && chrNext == '\''))
				{
					if (c != '\'') { i++; }
					token.chrKind = 's';
					token.strText = mQuoted(sql, ref i, '\'');
				}
				else if (char.IsDigit(c) || char.IsLetter(c) || c == '_' || c == '@' || c == '#')
				{
					token.chrKind = char.IsDigit(c) ? 'n' : 'w';
					int intStart = i;
					// A number token may hold a dot, but mNumber parses only an int, so a decimal
					// literal such as 1.5 is a syntax error here.
					while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || "_@#$".IndexOf(sql[i]) >= 0 || (sql[i] == '.' && token.chrKind == 'n'))) { i++; }
					token.strText = sql.Substring(intStart, i - intStart);
				}
				else if (c == '<' && chrNext == '>') { token.strText = "<>"; i += 2; }
				else { token.strText = c.ToString(); i++; }
				lstTokens.Add(token);
			}
			return lstTokens;
		}

		// Reads from the opening character at i to the closing one, a doubled closing character
		// standing for itself.
		private static string mQuoted(string sql, ref int i, char close)
		{
			var sb = new StringBuilder();
			int intStart = i++;
			while (true)
			{
				if (i >= sql.Length) { throw new CSqlError(105, "Unclosed quotation mark after the character string '" + sql.Substring(intStart) + "'."); }
				if (sql[i] == close)
				{
					if (i + 1 < sql.Length && sql[i + 1] == close) { sb.Append(close); i += 2; continue; }
					i++;
					return sb.ToString();
				}
				sb.Append(sql[i++]);
			}
		}

		private CToken mPeek()
		{
			return intAt < lstTokens.Count ? lstTokens[intAt] : null;
		}

		// A keyword or punctuation; a [name] or a 'string' is never one.
		private bool mIs(string text)
		{
			CToken token = mPeek();
			return token != null && (token.chrKind == 'w' || token.chrKind == 'p') && mSame(token.strText, text);
		}

		private bool mAccept(string text)
		{
			if (!mIs(text)) { return false; }
			intAt++;
			return true;
		}

		private void mExpect(string text)
		{
			if (!mAccept(text)) { throw mSyntax(); }
		}

		private CSqlError mSyntax()
		{
			CToken token = mPeek() ?? lstTokens.Last();
			return new CSqlError(102, "Incorrect syntax near '" + token.strText + "'.");
		}

		private string mName()
		{
			CToken token = mPeek();
			if (token == null || (token.chrKind != 'w' && token.chrKind != 'i')) { throw mSyntax(); }
			intAt++;
			return token.strText;
		}

		private List<string> mParts()
		{
			var lstParts = new List<string>() { mName() };
			while (mAccept(".")) { lstParts.Add(mName()); }
			return lstParts;
		}

		private string mString()
		{
			CToken token = mPeek();
			if (token == null || token.chrKind != 's') { throw mSyntax(); }
			intAt++;
			return token.strText;
		}

		private int mNumber()
		{
			CToken token = mPeek();
			int intValue;
			if (token == null || token.chrKind != 'n' || !int.TryParse(token.strText, out intValue)) { throw mSyntax(); }
			intAt++;
			return intValue;
		}

		#endregion
	}
}
