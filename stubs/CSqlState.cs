// Stand-in for SQL Server, for the tests and the example only: the in-memory state that
// CSqlEngine changes and reads (databases, tables, columns, defaults, indexes, procedures,
// triggers). It is no part of the library.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace brivatia.online.sync.stubs
{
	[Serializable]
	internal sealed class CSqlState
	{
		public int intNextObjectId = 1000;
		public int intNextDatabaseId = 5;
		public List<CSqlDatabase> lstDatabases = new List<CSqlDatabase>()
		{
			new CSqlDatabase() { strName = "master", intId = 1 },
			new CSqlDatabase() { strName = "tempdb", intId = 2 },
			new CSqlDatabase() { strName = "model", intId = 3 },
			new CSqlDatabase() { strName = "msdb", intId = 4 }
		};

		public CSqlDatabase Database(string name)
		{
			return lstDatabases.Find(d => string.Equals(d.strName, name, StringComparison.OrdinalIgnoreCase));
		}

		// A deep copy, taken at a begin transaction and put back by a rollback.
		public byte[] Snapshot()
		{
			var ms = new MemoryStream();
			new BinaryFormatter().Serialize(ms, this);
			return ms.ToArray();
		}

		public static CSqlState FromSnapshot(byte[] data)
		{
			return (CSqlState)new BinaryFormatter().Deserialize(new MemoryStream(data));
		}
	}

	[Serializable]
	internal sealed class CSqlDatabase
	{
		public string strName;
		public int intId;
		public bool blnAutoClose;
		public bool blnRecoveryFull = true;
		public List<CSqlObject> lstObjects = new List<CSqlObject>();

		public CSqlObject Find(string name, string type)
		{
			return lstObjects.Find(o => string.Equals(o.strName, name, StringComparison.OrdinalIgnoreCase) && (type == null || o.strType == type));
		}
	}

	// One row of sysobjects: a table (U), procedure (P), trigger (TR) or default constraint (D).
	[Serializable]
	internal sealed class CSqlObject
	{
		public int intId;
		public string strName;
		public string strType;
		public int intParentId;
		public List<CSqlColumn> lstColumns = new List<CSqlColumn>();
		public List<CSqlIndex> lstIndexes = new List<CSqlIndex>();

		public CSqlColumn Column(string name)
		{
			return lstColumns.Find(c => string.Equals(c.strName, name, StringComparison.OrdinalIgnoreCase));
		}
	}

	[Serializable]
	internal sealed class CSqlIndex
	{
		public string strName;
		public List<string> lstColumns = new List<string>();
	}

	[Serializable]
	internal sealed class CSqlColumn
	{
		public int intId;
		public string strName;
		public int intTypeId;
		public int intMaxLength;
		public int intPrecision;
		public int intScale;
		public bool blnNullable;
		public bool blnIdentity;
		public int intDefaultId;

		// Type id, max length in bytes, precision and scale as SQL Server keeps them, from the type
		// text that CSUtils.SqlTypeFullString writes: a length for (var)char, (var)binary and
		// n(var)char (MAX gives -1), precision and scale for decimal and numeric, a scale for time,
		// datetime2 and datetimeoffset.
		private static readonly Dictionary<string, int[]> dicTypes = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase)
		{
			{ "image", new[] { 34, 16, 0, 0 } }, { "text", new[] { 35, 16, 0, 0 } }, { "uniqueidentifier", new[] { 36, 16, 0, 0 } },
			{ "date", new[] { 40, 3, 10, 0 } }, { "time", new[] { 41, 5, 8, 7 } }, { "datetime2", new[] { 42, 8, 19, 7 } },
			{ "datetimeoffset", new[] { 43, 10, 26, 7 } }, { "tinyint", new[] { 48, 1, 3, 0 } }, { "smallint", new[] { 52, 2, 5, 0 } },
			{ "int", new[] { 56, 4, 10, 0 } }, { "smalldatetime", new[] { 58, 4, 16, 0 } }, { "real", new[] { 59, 4, 24, 0 } },
			{ "money", new[] { 60, 8, 19, 4 } }, { "datetime", new[] { 61, 8, 23, 3 } }, { "float", new[] { 62, 8, 53, 0 } },
			{ "sql_variant", new[] { 98, 8016, 0, 0 } }, { "ntext", new[] { 99, 16, 0, 0 } }, { "bit", new[] { 104, 1, 1, 0 } },
			{ "decimal", new[] { 106, 9, 18, 0 } }, { "numeric", new[] { 108, 9, 18, 0 } }, { "smallmoney", new[] { 122, 4, 10, 4 } },
			{ "bigint", new[] { 127, 8, 19, 0 } }, { "hierarchyid", new[] { 128, 892, 0, 0 } }, { "geometry", new[] { 129, -1, 0, 0 } },
			{ "geography", new[] { 130, -1, 0, 0 } }, { "varbinary", new[] { 165, 1, 0, 0 } }, { "varchar", new[] { 167, 1, 0, 0 } },
			{ "binary", new[] { 173, 1, 0, 0 } }, { "char", new[] { 175, 1, 0, 0 } }, { "timestamp", new[] { 189, 8, 0, 0 } },
			{ "nvarchar", new[] { 231, 2, 0, 0 } }, { "nchar", new[] { 239, 2, 0, 0 } }, { "xml", new[] { 241, -1, 0, 0 } }
		};

		// Sets the type from its name and the numbers in its parentheses (none, one, or two; -1 for
		// MAX); false for a name that is no type.
		public bool SetType(string name, List<int> args)
		{
			int[] aintType;
			if (!dicTypes.TryGetValue(name, out aintType)) { return false; }

			intTypeId = aintType[0];
			intMaxLength = aintType[1];
			intPrecision = aintType[2];
			intScale = aintType[3];

			switch (intTypeId)
			{
				case 41: case 42: case 43:               // time, datetime2, datetimeoffset
					if (args.Count > 0) { intScale = args[0]; }
					intPrecision += intScale > 0 ? intScale + 1 : 0;
					intMaxLength += intScale <= 2 ? -2 : (intScale <= 4 ? -1 : 0);
					break;
				case 106: case 108:                      // decimal, numeric
					if (args.Count > 0) { intPrecision = args[0]; intScale = args.Count > 1 ? args[1] : 0; }
					intMaxLength = intPrecision <= 9 ? 5 : (intPrecision <= 19 ? 9 : (intPrecision <= 28 ? 13 : 17));
					break;
				case 165: case 167: case 173: case 175: case 231: case 239:
					int intLength = args.Count > 0 ? args[0] : 1;
					intMaxLength = intLength == -1 ? -1 : intLength * intMaxLength;
					break;
			}
			return true;
		}
	}

	// A statement's failure, answered to the client as a TDS ERROR of class 16.
	internal sealed class CSqlError : Exception
	{
		public readonly int intNumber;

		public CSqlError(int number, string message) : base(message)
		{
			intNumber = number;
		}
	}
}
