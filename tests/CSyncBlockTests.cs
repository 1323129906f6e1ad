/*
 * Tests the sync block layer from both ends: how a block's file name is built, parsed and cloned,
 * and how a block survives serialization, compression, a file and a stream. mBlock builds one
 * fixed block, a table with two typed columns and one record, and mAssertBlock checks every value
 * of it, so each round-trip test passes only if all of those values come back.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace brivatia.online.sync.common.tests
{
	public class CSyncBlockTests
	{
		[Fact]
		public void NameBuildsParsesAndClones()
		{
			var name = new SSyncDataBlockName() { CreatedDT = new DateTime(2012, 5, 2, 11, 59, 18, 618), PartnershipId = 3, PartnershipSpecId = 4, Part = 1, TableName = "TableName", Full = true, Error = true, Trans = 384 };
			// The expected text shows the layout: timestamp to the millisecond, partnership id
			// padded to three digits, spec id to four, part to three, table name, Full and Error
			// as 1 or 0, Trans, then raw because Compressed is unset.
			Assert.Equal("20120502115918618_003_0004_001_TableName_1_1_384_raw.syn", name.ToString());

			var parsed = new SSyncDataBlockName();
			Assert.True(parsed.Parse("20131004130215564_005_0006_101_test_0_0_666_cmp.syn"));
			Assert.Equal(new DateTime(2013, 10, 4, 13, 2, 15, 564), parsed.CreatedDT);
			Assert.Equal(5, parsed.PartnershipId);
			Assert.Equal(6, parsed.PartnershipSpecId);
			Assert.Equal(101, parsed.Part);
			Assert.Equal("test", parsed.TableName);
			Assert.False(parsed.Full);
			Assert.False(parsed.Error);
			Assert.Equal(666, parsed.Trans);
			Assert.True(parsed.Compressed);

			var copy = (SSyncDataBlockName)parsed.Clone();
			Assert.NotSame(parsed, copy);
			Assert.Equal("20131004130215564_005_0006_101_test_0_0_666_cmp.syn", copy.ToString());

			// a table name with underscores comes back whole from the name that ToString built
			name.TableName = "_my__table";
			// Reusing parsed, whose Compressed was true, shows that Parse overwrites every field;
			// the raw suffix here turns Compressed back to false.
			Assert.True(parsed.Parse(name.ToString()));
			Assert.Equal("_my__table", parsed.TableName);
			Assert.Equal(384, parsed.Trans);
			Assert.False(parsed.Compressed);
		}

		[Fact]
		public void ParseRefusesNamesThatAreNotBlockNames()
		{
			var name = new SSyncDataBlockName();
			// eight parts
			Assert.False(name.Parse("20131004130215564_005_0006_101_0_0_666_cmp.syn"));
			// nine parts, but the partnership id is no number
			Assert.False(name.Parse("20131004130215564_abc_0006_101_test_0_0_666_cmp.syn"));
		}

		[Fact]
		public void BlockComesBackThroughAFile()
		{
			// A new folder name for each run keeps the file apart from other runs and other tests.
			string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strDir);
			var name = new SSyncDataBlockName() { CreatedDT = DateTime.Now, PartnershipId = 1, PartnershipSpecId = 2, TableName = "Customer", Compressed = true };

			// The write goes serialize, compress, write, and the read undoes those steps in
			// reverse order.
			CSUtils.FileWrite(strDir, name.ToString(), CSUtils.CompressToByteArray(CSUtils.SerializeToByteArray(mBlock())));
			var back = (SSyncDataBlock)CSUtils.Deserialize(CSUtils.DecompressToByteArray(CSUtils.FileRead(strDir, name.ToString())));

			mAssertBlock(back);
			Directory.Delete(strDir, true);
		}

		[Fact]
		public void SerializedStreamIsReadFromItsStart()
		{
			// The stream goes straight from SerializeToStream into Deserialize with no rewind by
			// the test, so the test passes only if the whole block is read from it.
			mAssertBlock((SSyncDataBlock)CSUtils.Deserialize(CSUtils.SerializeToStream(mBlock())));
		}

		[Fact]
		public void LibAzureTypeNamesBindToThisLibrary()
		{
			// The binder is used only for writing, so the bytes name the old assembly.
			var serializer = new BinaryFormatter() { Binder = new CLibAzureBinder() };
			var ms = new MemoryStream();
			serializer.Serialize(ms, mBlock());
			byte[] data = ms.ToArray();
			Assert.Contains("libAzure", System.Text.Encoding.UTF8.GetString(data));

			// Deserialize gets no such binder here, so it must map the libAzure names back to this
			// library's types by itself.
			mAssertBlock((SSyncDataBlock)CSUtils.Deserialize(data));
		}

		[Fact]
		public void FullStreamIsReadWhenReadsComeInPieces()
		{
			byte[] data = CSUtils.SerializeToByteArray(mBlock());
			// Each read of CPieceStream returns at most 100 bytes, so a longer block comes back
			// whole only if mReadFullStream keeps reading after short reads.
			Assert.Equal(data, CSUtils.mReadFullStream(new CPieceStream(data)));
		}

		private static SSyncDataBlock mBlock()
		{
			var block = new SSyncDataBlock() { Table = "Customer", FullExport = true };
			block.ColumnTypes.Add("Id", typeof(int));
			block.ColumnTypes.Add("Name", typeof(string));
			var record = new SSyncDataRecord() { IsInserted = true, SyncTs = 42 };
			record.Columns.Add("Id", 7);
			record.Columns.Add("Name", "Ann");
			block.Records.Add(record);
			return block;
		}

		private static void mAssertBlock(SSyncDataBlock block)
		{
			Assert.Equal("Customer", block.Table);
			Assert.True(block.FullExport);
			Assert.Equal(typeof(int), block.ColumnTypes["Id"]);
			Assert.Equal(typeof(string), block.ColumnTypes["Name"]);
			Assert.Single(block.Records);
			Assert.True(block.Records[0].IsInserted);
			Assert.Equal(42, block.Records[0].SyncTs);
			Assert.Equal(7, block.Records[0].Columns["Id"]);
			Assert.Equal("Ann", block.Records[0].Columns["Name"]);
		}

		// Hands at most 100 bytes a read, as a network or deflate stream may.
		private sealed class CPieceStream : MemoryStream
		{
			public CPieceStream(byte[] data) : base(data) { }

			public override int Read(byte[] buffer, int offset, int count)
			{
				return base.Read(buffer, offset, Math.Min(count, 100));
			}
		}

		// Writes this library's types under the older assembly name, as blocks made by libAzure carry them.
		private sealed class CLibAzureBinder : SerializationBinder
		{
			/// <summary>
			/// A null name leaves the formatter's own name for that part.
			/// </summary>
			public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
			{
				string strOwn = typeof(CSUtils).Assembly.FullName;
				string strOld = "libAzure, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
				assemblyName = null;
				typeName = null;
				if (serializedType.Assembly.FullName == strOwn) { assemblyName = strOld; }
				// Names of generic types carry the full assembly names of their type arguments, so
				// the replace also renames types nested there.
				if (serializedType.FullName.Contains(strOwn)) { typeName = serializedType.FullName.Replace(strOwn, strOld); }
			}

			public override Type BindToType(string assemblyName, string typeName)
			{
				return null;
			}
		}
	}
}
