/*
 * Checks the static CSUtils helpers against fixed inputs and outputs. The areas covered are
 * conversions of values read from SQL into .NET types, with DBNull mapped to a default; the SQL
 * Server type id table used for type text and for SqlDbType; and the string, path, byte, Base64,
 * date and file helpers. The file helpers run in a fresh folder under the temp path, which is
 * deleted at the end.
 */
using System;
using System.Data;
using System.IO;
using Xunit;

namespace brivatia.online.sync.common.tests
{
	public class CSUtilsTests
	{
		[Fact]
		public void SqlValuesAndTypesConvert()
		{
			Guid gidId = Guid.NewGuid();
			Assert.True(CSUtils.DbToBln(true));
			Assert.Equal(new DateTime(2020, 1, 2), CSUtils.DbToDt(new DateTime(2020, 1, 2)));
			Assert.Equal(new DateTime(2020, 1, 2), CSUtils.DbToDtNull(new DateTime(2020, 1, 2)));
			Assert.Equal(gidId, CSUtils.DbToGid(gidId));
			Assert.Equal(5, CSUtils.DbToInt((short)5));
			Assert.Equal(5000000000L, CSUtils.DbToLng(5000000000L));
			Assert.Equal("abc", CSUtils.DbToStr("abc"));
			// DbToUlng reads the eight bytes big-endian: 1 * 256 + 2 = 258.
			Assert.Equal(258UL, CSUtils.DbToUlng(new byte[] { 0, 0, 0, 0, 0, 0, 1, 2 }));
			// A non-zero int passes through unchanged, while 0 becomes DBNull.Value, as the next
			// test checks.
			Assert.Equal(7, CSUtils.IntToDbNull(7));
			// Type 231 with a MaxLength of 100 bytes gives nvarchar(50), because the length of the
			// n-types is halved into characters.
			Assert.Equal("nvarchar(50)", CSUtils.SqlTypeFullString(231, 100, 0, 0));
			Assert.Equal(SqlDbType.NVarChar, CSUtils.SqlTypeToSqlDbType(231));
		}

		[Fact]
		public void DbNullGivesTheDefaults()
		{
			Assert.False(CSUtils.DbToBln(DBNull.Value));
			Assert.Equal(DateTime.MinValue, CSUtils.DbToDt(DBNull.Value));
			Assert.Null(CSUtils.DbToDtNull(DBNull.Value));
			Assert.Equal(Guid.Empty, CSUtils.DbToGid(DBNull.Value));
			Assert.Equal(0, CSUtils.DbToInt(DBNull.Value));
			Assert.Equal(0L, CSUtils.DbToLng(DBNull.Value));
			Assert.Equal(string.Empty, CSUtils.DbToStr(DBNull.Value));
			Assert.Equal(0UL, CSUtils.DbToUlng(DBNull.Value));
			Assert.Equal(DBNull.Value, CSUtils.IntToDbNull(0));
		}

		[Fact]
		public void RowversionIsReadBigEndianOverAllEightBytes()
		{
			// 0xFF in the first byte lands in the top byte of the result, so all eight bytes count
			// and nothing is sign-extended.
			Assert.Equal(0xFF00000000000001UL, CSUtils.DbToUlng(new byte[] { 0xFF, 0, 0, 0, 0, 0, 0, 1 }));
		}

		[Fact]
		public void TypeTextFollowsLengthPrecisionAndScale()
		{
			// A length of -1 gives MAX. The n-types halve the byte length (nchar 20 becomes 10)
			// while varchar keeps it. Decimal uses precision and scale, datetime2 uses only scale,
			// and an id the table does not know gives an empty string.
			Assert.Equal("nvarchar(MAX)", CSUtils.SqlTypeFullString(231, -1, 0, 0));
			Assert.Equal("nchar(10)", CSUtils.SqlTypeFullString(239, 20, 0, 0));
			Assert.Equal("varchar(20)", CSUtils.SqlTypeFullString(167, 20, 0, 0));
			Assert.Equal("varchar(MAX)", CSUtils.SqlTypeFullString(167, -1, 0, 0));
			Assert.Equal("varbinary(MAX)", CSUtils.SqlTypeFullString(165, -1, 0, 0));
			Assert.Equal("decimal(18,2)", CSUtils.SqlTypeFullString(106, 9, 18, 2));
			Assert.Equal("datetime2(7)", CSUtils.SqlTypeFullString(42, 8, 27, 7));
			Assert.Equal(string.Empty, CSUtils.SqlTypeFullString(1, 0, 0, 0));
			// Type 108 maps to Decimal like 106, and 128 as well as unknown ids fall back to
			// Variant.
			Assert.Equal(SqlDbType.Decimal, CSUtils.SqlTypeToSqlDbType(108));
			Assert.Equal(SqlDbType.Variant, CSUtils.SqlTypeToSqlDbType(128));
			Assert.Equal(SqlDbType.Variant, CSUtils.SqlTypeToSqlDbType(1));
		}

		[Fact]
		public void TextPathByteAndFileHelpersWork()
		{
			string strPath, strName, strFileName, strExt;
			// Only the missing closing bracket is added to "[tbl", and StripParamParenthesis
			// removes both brackets.
			Assert.Equal("[tbl]", CSUtils.AddParamParenthesis("[tbl"));
			Assert.Equal("tbl", CSUtils.StripParamParenthesis("[tbl]"));
			// A doubled trailing backslash collapses to one; a UNC path keeps its leading pair and
			// gains a trailing one.
			Assert.Equal("c:\\sync\\", CSUtils.PathComplete("c:\\sync\\\\"));
			Assert.Equal("\\\\host\\sync\\", CSUtils.PathComplete("\\\\host\\sync"));
			Assert.Equal("a.syn", CSUtils.PathTrim("c:\\sync\\a.syn"));
			Assert.Equal("c:\\sync\\", CSUtils.PathTrimFile("c:\\sync\\a.syn"));
			CSUtils.FileNamePath("c:\\sync\\a.syn", out strPath, out strName);
			Assert.Equal("c:\\sync\\", strPath);
			Assert.Equal("a.syn", strName);
			// The instance part after the backslash is dropped, and a name without one comes back
			// unchanged.
			Assert.Equal("host", CSUtils.ServerNameTrim("host\\SQLEXPRESS"));
			// Big-endian two's complement: -2 gives FF FF FF FE, and ByteArrayToInt32 reverses it.
			Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }, CSUtils.Int32ToByteArray(-2));
			Assert.Equal(-2, CSUtils.ByteArrayToInt32(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }));
			Assert.Equal("abc", CSUtils.ByteArrayToString(CSUtils.StringToByteArray("abc")));
			Assert.Equal("0JDQsQ==", CSUtils.ToBase64("Аб"));
			Assert.Equal("Аб", CSUtils.FromBase64("0JDQsQ=="));
			Assert.Equal("a-b-c", CSUtils.ReplaceString("a_b_c", "_", "-"));
			// The split is made at the last dot, so "block.part" keeps its inner dot; a name with
			// no dot gives false.
			Assert.True(CSUtils.SplitNameExtension("block.part.syn", out strFileName, out strExt));
			Assert.Equal("block.part", strFileName);
			Assert.Equal("syn", strExt);
			// Seventeen digits: four for the year, two each for month, day, hour, minute and
			// second, and three for milliseconds, so 7 ms is written as 007.
			Assert.Equal("20240301090502007", CSUtils.DateTimeToFileString(new DateTime(2024, 3, 1, 9, 5, 2, 7)));
			Assert.Equal(new DateTime(2024, 3, 1, 9, 5, 2, 7), CSUtils.FileStringToDateTime("20240301090502007"));
			Assert.EndsWith(": done", CSUtils.AddDateTime("done"));

			string strDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(strDir, "sub"));
			CSUtils.FileWrite(strDir, "a.syn", new byte[] { 1 });
			// DirectoryList returns full paths of subfolders. FileList returns bare names when its
			// flag is true and full paths when it is false, and does not list the subfolder.
			Assert.Equal(new[] { Path.Combine(strDir, "sub") }, CSUtils.DirectoryList(strDir));
			Assert.Equal(new[] { "a.syn" }, CSUtils.FileList(strDir, true));
			Assert.Equal(new[] { Path.Combine(strDir, "a.syn") }, CSUtils.FileList(strDir, false));
			Assert.True(CSUtils.FileDelete(strDir, "a.syn"));
			Assert.Empty(CSUtils.FileList(strDir, true));
			Directory.Delete(strDir, true);
		}

		[Fact]
		public void BadTextGivesEmptyResults()
		{
			string strName, strExt;
			// Text that does not parse as a date gives DateTime.MinValue rather than an exception.
			Assert.Equal(DateTime.MinValue, CSUtils.FileStringToDateTime("2024xx01"));
			Assert.False(CSUtils.SplitNameExtension("noextension", out strName, out strExt));
			Assert.Equal(string.Empty, CSUtils.PathComplete(string.Empty));
			Assert.Equal(string.Empty, CSUtils.ToBase64(string.Empty));
			Assert.Equal("host", CSUtils.ServerNameTrim("host"));
		}
	}
}
