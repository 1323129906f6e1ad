// Example: writes a sync block into a folder and reads it back; given a server, makes a database
// and a table on it through ISql.
// mono sync-example.exe FOLDER [SERVER]      e.g. mono sync-example.exe /tmp/blocks 127.0.0.1,14330
using System;
using brivatia.online.sync.common;
using brivatia.online.sync.common.dataaccess;

namespace brivatia.online.sync.example
{
	internal static class Program
	{
		private static void Main(string[] args)
		{
			// args[0], the block folder, is required; the server in args[1] is optional and
			// checked before any SQL work.
			string strFolder = args[0];

			// a block of three records, written compressed under its block name
			var block = new SSyncDataBlock() { Table = "Customer", FullExport = true };
			// ColumnTypes maps each column name to its .NET type, and the records below fill
			// exactly these two names.
			block.ColumnTypes.Add("Id", typeof(int));
			block.ColumnTypes.Add("Name", typeof(string));
			string[] astrNames = { "Ann", "Bob", "Eve" };
			for (int i = 0; i < astrNames.Length; i++)
			{
				// Each record gets a fresh SyncId and is marked inserted; with three names, Id
				// runs 1, 2, 3.
				var record = new SSyncDataRecord() { IsInserted = true, SyncId = Guid.NewGuid() };
				record.Columns.Add("Id", i + 1);
				record.Columns.Add("Name", astrNames[i]);
				block.Records.Add(record);
			}
			// Compressed = true must match the compression on the next line, because the read loop
			// decides whether to decompress from the parsed file name alone.
			var name = new SSyncDataBlockName() { CreatedDT = DateTime.Now, PartnershipId = 1, PartnershipSpecId = 1, Part = 1, TableName = block.Table, Full = true, Compressed = true };
			// The block is serialized first, then compressed, so reading decompresses before
			// deserializing.
			CSUtils.FileWrite(strFolder, name.ToString(), CSUtils.CompressToByteArray(CSUtils.SerializeToByteArray(block)));

			// every block file in the folder, read back
			foreach (string strFile in CSUtils.FileList(strFolder, true))
			{
				var found = new SSyncDataBlockName();
				// Files whose names don't parse as block names are skipped.
				if (!found.Parse(strFile)) { continue; }
				byte[] abytData = CSUtils.FileRead(strFolder, strFile);
				if (found.Compressed) { abytData = CSUtils.DecompressToByteArray(abytData); }
				// The cast expects every parsed block file to hold an SSyncDataBlock.
				var read = (SSyncDataBlock)CSUtils.Deserialize(abytData);
				Console.WriteLine(strFile + ": table " + read.Table + ", " + read.Records.Count + " records");
				foreach (SSyncDataRecord record in read.Records)
				{
					Console.WriteLine("  " + record.Columns["Id"] + " " + record.Columns["Name"]);
				}
			}

			// Without a server argument the example ends after the file round trip.
			if (args.Length < 2) { return; }

			var cs = new CSqlConnectionString() { Server = args[1], User = "sync", Pass = "sync" };
			using (ISql sql = CSqlFactory.Create(cs))
			{
				// Each create is guarded by an existence check, so a second run leaves the
				// database and table in place.
				if (!sql.DatabaseExists("SyncExample")) { sql.DatabaseCreate("SyncExample"); }
				if (!sql.TableExists("SyncExample", "Customer"))
				{
					sql.TableCreate("SyncExample", "Customer", new[] {
						new SSqlColumn() { Name = "Id", UserTypeId = 56, MaxLength = 4, Identity = true },
						new SSqlColumn() { Name = "Name", UserTypeId = 231, MaxLength = 100, Nullable = true } });
				}
				Console.WriteLine("databases: " + string.Join(", ", sql.DatabaseList().Keys));
				foreach (SSqlColumn column in sql.ColumnList("SyncExample", "Customer").Values)
				{
					Console.WriteLine("  column " + column.Name + " " + CSUtils.SqlTypeFullString(column.UserTypeId, column.MaxLength, column.Precision, column.Scale) + (column.Nullable ? " null" : " not null"));
				}
			}
		}
	}
}
