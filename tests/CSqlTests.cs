/*
 * Drives the ISql classes made by CSqlFactory against a CTdsServer built inside each test, and
 * their connections use that server's Port. mConnect logs in with a fixed SQL login, and mDescribe
 * turns a column into text so that whole column layouts compare as strings. The tests run from
 * connection strings and class choice, through creating and dropping databases, tables, columns,
 * defaults, indexes, procedures and triggers, to raw commands, transactions, reconnection and the
 * SqlException numbers that callers receive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using brivatia.online.sync.common.dataaccess;
using brivatia.online.sync.common.enums;
using brivatia.online.sync.stubs;
using Xunit;

namespace brivatia.online.sync.common.tests
{
	// Jobs 5-9 against the SQL Server stand-in of stubs/, each test on a server of its own.
	public class CSqlTests
	{
		[Fact]
		public void ConnectionStringsForSqlLoginAndIntegrated()
		{
			// A SQL login puts User ID and Password in the string with Persist Security Info and a
			// trailing semicolon. Setting Integrated drops both and ends the string without a
			// semicolon.
			var cs = new CSqlConnectionString() { Server = "host\\SQL", Database = "Sync", User = "u", Pass = "p" };
			Assert.Equal("Data Source=host\\SQL;Initial Catalog=Sync;User ID=u;Password=p;Persist Security Info=true;", cs.ToString());
			cs.Integrated = true;
			Assert.Equal("Data Source=host\\SQL;Initial Catalog=Sync;Integrated Security=True", cs.ToString());
		}

		[Fact]
		public void FactoryPicksTheClassFromTheVersion()
		{
			// The keys are the major version the server reports, and 11 has no class of its own so
			// it falls back to CSql2000.
			var dicExpected = new Dictionary<int, string>() { { 8, "CSql2000" }, { 9, "CSql2005" }, { 10, "CSql2008" }, { 11, "CSql2000" } };
			foreach (var expected in dicExpected)
			{
				using (var server = new CTdsServer(0, expected.Key))
				using (ISql sql = mConnect(server, string.Empty))
				{
					Assert.Equal(expected.Value, sql.GetType().Name);
				}
			}
			// no version read: the login's database does not exist
			using (var server = new CTdsServer(0, 10))
			using (ISql sql = mConnect(server, "Missing"))
			{
				// When the version cannot be read, the factory also falls back to CSql2000 instead
				// of failing.
				Assert.Equal("CSql2000", sql.GetType().Name);
			}
		}

		[Theory]
		[InlineData(9)]
		[InlineData(10)]
		public void DatabasesAreCreatedSetAndDeleted(int version)
		{
			using (var server = new CTdsServer(0, version))
			using (ISql sql = mConnect(server, string.Empty))
			{
				Assert.True(sql.DatabaseCreate("Sync"));
				// Names match regardless of case, and DatabaseList also returns the system
				// databases, keyed in lower case and sorted.
				Assert.True(sql.DatabaseExists("SYNC"));
				Assert.Equal(new[] { "master", "model", "msdb", "sync", "tempdb" }, sql.DatabaseList().Keys);
				Assert.True(sql.DatabaseAutoClose("Sync", false));
				Assert.True(sql.DatabaseRecoveryMode("Sync", false));
				Assert.True(sql.DatabaseShrink("Sync"));
				Assert.True(sql.DatabaseDelete("Sync"));
				Assert.False(sql.DatabaseExists("Sync"));
			}
		}

		[Theory]
		[InlineData(9)]
		[InlineData(10)]
		public void TablesAndColumnsReadBackAsCreated(int version)
		{
			using (var server = new CTdsServer(0, version))
			using (ISql sql = mConnect(server, string.Empty))
			{
				sql.DatabaseCreate("Sync");
				// The columns are an identity int, a nullable nvarchar(50) with a default, an
				// nvarchar(MAX) and a decimal(18,2) with a default, using the type ids and lengths
				// that CSUtils maps to these types.
				Assert.True(sql.TableCreate("Sync", "Customer", new[] {
					new SSqlColumn() { Name = "Id", UserTypeId = 56, MaxLength = 4, Identity = true },
					new SSqlColumn() { Name = "Name", UserTypeId = 231, MaxLength = 100, Nullable = true, Default = "N'none'" },
					new SSqlColumn() { Name = "Note", UserTypeId = 231, MaxLength = -1, Nullable = true },
					new SSqlColumn() { Name = "Amount", UserTypeId = 106, Precision = 18, Scale = 2, Default = "(0)" } }));
				Assert.True(sql.TableExists("Sync", "CUSTOMER"));
				Assert.Equal(new[] { "customer" }, sql.TableList("Sync").Keys);

				Assert.True(sql.ColumnAdd("Sync", "Customer", new SSqlColumn() { Name = "Created", UserTypeId = 42, Scale = 7 }));
				Assert.True(sql.ColumnExists("Sync", "Customer", "CREATED"));
				var columns = sql.ColumnList("Sync", "Customer");
				// When read back, the int gains precision 10 and the decimal a MaxLength of 9,
				// neither of which was set on the way in; datetime2 with scale 7 reads as
				// MaxLength 8 and precision 27.
				Assert.Equal("56 4 10 0 False", mDescribe(columns["id"]));
				Assert.Equal("231 100 0 0 True", mDescribe(columns["name"]));
				Assert.Equal("231 -1 0 0 True", mDescribe(columns["note"]));
				Assert.Equal("106 9 18 2 False", mDescribe(columns["amount"]));
				Assert.Equal("42 8 27 7 False", mDescribe(columns["created"]));
				// Column ids follow creation order, so the added column is the fifth.
				Assert.Equal(5, columns["created"].Id);

				Assert.True(sql.ColumnDelete("Sync", "Customer", "Note"));
				Assert.False(sql.ColumnExists("Sync", "Customer", "Note"));
				Assert.True(sql.TableDelete("Sync", "Customer"));
				Assert.False(sql.TableExists("Sync", "Customer"));
			}
		}

		[Fact]
		public void EveryTypeReadsBackTheSameWhenCopied()
		{
			using (var server = new CTdsServer(0, 10))
			using (ISql sql = mConnect(server, string.Empty))
			{
				sql.DatabaseCreate("Sync");
				// One column for each ESqlUserType value, named c plus the type id, all given the
				// same length, precision and scale, and nullable for even ids.
				sql.TableCreate("Sync", "Source", Enum.GetValues(typeof(ESqlUserType)).Cast<int>()
					.Select(t => new SSqlColumn() { Name = "c" + t, UserTypeId = t, MaxLength = 20, Precision = 12, Scale = 3, Nullable = t % 2 == 0 }).ToArray());
				var source = sql.ColumnList("Sync", "Source");
				// The copy is built from the columns as read back, in Id order, so the test passes
				// only if each read-back column recreates itself exactly.
				sql.TableCreate("Sync", "Copy", source.Values.OrderBy(c => c.Id).ToArray());
				var copy = sql.ColumnList("Sync", "Copy");

				Assert.Equal(Enum.GetValues(typeof(ESqlUserType)).Length, source.Count);
				Assert.All(source.Values, c => Assert.Equal(mDescribe(c), mDescribe(copy[c.Name.ToLower()])));
				Assert.All(source.Values, c => Assert.Equal("c" + c.UserTypeId, c.Name));
			}
		}

		[Fact]
		public void DefaultsIndexesProceduresAndTriggers()
		{
			using (var server = new CTdsServer(0, 10))
			{
				// The database is created over a connection that names no database, and that
				// connection is closed before a second one logs in to the new database.
				using (ISql master = mConnect(server, string.Empty)) { master.DatabaseCreate("Sync"); }
				using (ISql sql = mConnect(server, "Sync"))
				{
					sql.TableCreate("Sync", "Customer", new[] {
						new SSqlColumn() { Name = "Id", UserTypeId = 56, MaxLength = 4 },
						new SSqlColumn() { Name = "Code", UserTypeId = 231, MaxLength = 20, Default = "''" } });
					// The test never names the default constraint, so its name is read from the
					// list and used in the later calls.
					string strDefault = Assert.Single(sql.DefaultList("Sync", "Customer"));
					Assert.Equal(new[] { strDefault }, sql.DefaultListForColumn("Sync", "Customer", "Code"));
					Assert.Empty(sql.DefaultListForColumn("Sync", "Customer", "Id"));
					Assert.True(sql.DefaultExists("Sync", "Customer", strDefault));
					Assert.True(sql.DefaultExistsForColumn("Sync", "Customer", "CODE"));
					Assert.False(sql.DefaultExistsForColumn("Sync", "Customer", "Id"));
					Assert.True(sql.DefaultDelete("Sync", "Customer", strDefault));
					Assert.False(sql.DefaultExists("Sync", "Customer", strDefault));

					// The column text, sort order included, is passed through as written, and
					// IndexList covers the whole database, lower-cased and sorted.
					Assert.True(sql.IndexCreate("Sync", "Customer", "IX_Customer_Code", "[Code]"));
					Assert.True(sql.IndexCreateUnique("Sync", "Customer", "UX_Customer_Id", "[Id] desc"));
					Assert.Equal(new[] { "ix_customer_code", "ux_customer_id" }, sql.IndexList("Sync"));
					Assert.True(sql.IndexDelete("Sync", "Customer", "IX_Customer_Code"));
					Assert.False(sql.IndexExists("Sync", "IX_Customer_Code"));
					Assert.True(sql.IndexExists("Sync", "UX_Customer_Id"));

					// Procedures and triggers are created with raw SQL through ExecInt, and the
					// list, exists and delete methods are then checked against them.
					sql.ExecInt(new SqlCommand("create procedure [dbo].[pSyncCustomer] as select 1"));
					sql.ExecInt(new SqlCommand("create trigger [dbo].[tSyncCustomer] on [dbo].[Customer] after insert as select 1"));
					Assert.Equal(new[] { "psynccustomer" }, sql.ProcedureList("Sync"));
					Assert.Equal(new[] { "tsynccustomer" }, sql.TriggerList("Sync"));
					Assert.True(sql.ProcedureExists("Sync", "pSyncCustomer"));
					Assert.True(sql.TriggerExists("Sync", "tSyncCustomer"));
					Assert.True(sql.ProcedureDelete("Sync", "pSyncCustomer"));
					Assert.True(sql.TriggerDelete("Sync", "tSyncCustomer"));
					Assert.False(sql.ProcedureExists("Sync", "pSyncCustomer"));
					Assert.False(sql.TriggerExists("Sync", "tSyncCustomer"));
				}
			}
		}

		[Fact]
		public void CommandsRunAndRollbackUndoes()
		{
			using (var server = new CTdsServer(0, 10))
			using (ISql sql = mConnect(server, string.Empty))
			{
				// For create database, ExecInt returns -1, not a row count.
				Assert.Equal(-1, sql.ExecInt(new SqlCommand("create database [Sync]")));
				DataTable dt = sql.ExecDataTable(new SqlCommand("select [name] from [master].[sys].[databases] order by [name]"));
				// A raw query returns names as they were created, "Sync" with its capital letter,
				// unlike the lower-cased keys of DatabaseList.
				Assert.Equal(new[] { "master", "model", "msdb", "Sync", "tempdb" }, dt.Rows.Cast<DataRow>().Select(r => r["name"]));
				Assert.Equal(42, sql.ExecDataTableInt(new SqlCommand("select 42")));
				// The doubled quote in the literal comes back as a single quote.
				Assert.Equal("it's", sql.ExecDataTableString(new SqlCommand("select N'it''s'")));

				Assert.True(sql.TransactionBegin());
				Assert.True(sql.InTransaction);
				// A second begin while a transaction is open returns false, and the first
				// transaction stays in force, as the rollback below shows.
				Assert.False(sql.TransactionBegin());
				sql.TableCreate("Sync", "Customer", new[] { new SSqlColumn() { Name = "Id", UserTypeId = 56 } });
				Assert.True(sql.TableExists("Sync", "Customer"));
				Assert.True(sql.TransactionRollback());
				Assert.False(sql.TableExists("Sync", "Customer"));

				Assert.True(sql.TransactionBegin());
				sql.TableCreate("Sync", "Customer", new[] { new SSqlColumn() { Name = "Id", UserTypeId = 56 } });
				// these reconnect, which would end the open transaction
				Assert.Equal("sql001", Assert.Throws<Exception>(() => sql.DatabaseAutoClose("Sync", false)).Message);
				Assert.Equal("sql001", Assert.Throws<Exception>(() => sql.DatabaseShrink("Sync")).Message);
				// Commit keeps the table and clears InTransaction, even after the two refused
				// calls above.
				Assert.True(sql.TransactionCommit());
				Assert.False(sql.InTransaction);
				Assert.True(sql.TableExists("Sync", "Customer"));
			}
		}

		[Fact]
		public void CommitAndRollbackWithoutBeginGiveFalse()
		{
			using (var server = new CTdsServer(0, 10))
			using (ISql sql = mConnect(server, string.Empty))
			{
				Assert.False(sql.TransactionCommit());
				Assert.False(sql.TransactionRollback());
			}
		}

		[Fact]
		public void ClosedConnectionReopensOutsideATransactionOnly()
		{
			using (var server = new CTdsServer(0, 10))
			{
				ISql sql = mConnect(server, string.Empty);
				// A connection closed behind the object's back is reopened by the next command.
				sql.Connection.Close();
				Assert.Equal(1, sql.ExecDataTableInt(new SqlCommand("select 1")));
				SqlConnection cnn = sql.Connection;
				Assert.Equal(ConnectionState.Open, cnn.State);
				sql.Dispose();
				// cnn is kept so the test can check that Dispose closes that same connection.
				Assert.Equal(ConnectionState.Closed, cnn.State);

				// The disposed object is used again, and TransactionBegin's result is not checked.
				// With a transaction open, a closed connection is not reopened, so the call fails
				// with sql001.
				sql.TransactionBegin();
				sql.Connection.Close();
				Assert.Equal("sql001", Assert.Throws<Exception>(() => sql.ExecDataTableInt(new SqlCommand("select 1"))).Message);
			}
		}

		[Fact]
		public void ServerErrorsReachTheCallerAsSqlException()
		{
			using (var server = new CTdsServer(0, 10))
			using (ISql sql = mConnect(server, string.Empty))
			{
				sql.DatabaseCreate("Sync");
				// Server error numbers reach the caller unchanged: 1801 for a database that
				// already exists (here differing only in case), 3701 for dropping a missing table,
				// and 102 for a statement rejected as bad syntax.
				Assert.Equal(1801, Assert.Throws<SqlException>(() => sql.DatabaseCreate("sync")).Number);
				Assert.Equal(3701, Assert.Throws<SqlException>(() => sql.TableDelete("Sync", "Missing")).Number);
				Assert.Equal(102, Assert.Throws<SqlException>(() => sql.ExecInt(new SqlCommand("truncate table [Customer]"))).Number);
			}
		}

		private static ISql mConnect(CTdsServer server, string database)
		{
			// The server is given as host,port, the form SqlClient takes for a TCP port. An empty
			// database name leaves the choice of database to the login.
			return CSqlFactory.Create(new CSqlConnectionString() { Server = "127.0.0.1," + server.Port, Database = database, User = "sync", Pass = "sync" });
		}

		private static string mDescribe(SSqlColumn column)
		{
			// Type id, MaxLength, Precision, Scale and Nullable are joined with spaces, so a
			// single string comparison checks a whole column.
			return column.UserTypeId + " " + column.MaxLength + " " + column.Precision + " " + column.Scale + " " + column.Nullable;
		}
	}
}
