/*
 * Static helpers shared by the sync code. They turn ADO.NET column values into plain .NET values,
 * using defaults for DBNull, and map numeric SQL type ids to type text and to SqlDbType. They also
 * handle bracketed names and backslash paths, pack integers big-endian, serialize objects with
 * BinaryFormatter, deflate and inflate byte arrays, and read, write, list and delete files. No
 * state is shared, so the methods can be called in any order. Several work as inverse pairs:
 * DateTimeToFileString and FileStringToDateTime, Int32ToByteArray and ByteArrayToInt32,
 * CompressToByteArray and DecompressToByteArray, SerializeToByteArray and Deserialize, IntToDbNull
 * and DbToInt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;

using System.Runtime.Serialization.Formatters.Binary;

using System.IO.Compression;

using brivatia.online.sync.common.enums;

namespace brivatia.online.sync.common
{
	public static class CSUtils
	{

		#region ado net

		/// <summary>
		/// Each DbTo helper checks for DBNull.Value first and returns a default in its place. Here
		/// DBNull gives false, and any other value goes through Convert, so a string such as "True"
		/// also works.
		/// </summary>
		public static bool DbToBln(object data)
		{
			return data == DBNull.Value ? false : Convert.ToBoolean(data);
		}

		public static DateTime DbToDt(object data)
		{
			// DBNull maps to DateTime.MinValue; use DbToDtNull where a null column must stay
			// distinct from a stored date.
			return data == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(data);
		}

		public static DateTime? DbToDtNull(object data)
		{
			return data == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(data);
		}

		public static Guid DbToGid(object data)
		{
			// The value must already be a boxed Guid: the direct cast throws InvalidCastException
			// for any other type, such as a string.
			return data == DBNull.Value ? Guid.Empty : (Guid)data;
		}


		public static int DbToInt(object data)
		{
			// DBNull reads as 0, which is the value IntToDbNull turns back into DBNull.
			return data == DBNull.Value ? 0 : Convert.ToInt32(data);
		}

		public static long DbToLng(object data)
		{
			return data == DBNull.Value ? 0 : Convert.ToInt64(data);
		}

		public static string DbToStr(object data)
		{
			return data == DBNull.Value ? string.Empty : Convert.ToString(data);
		}

		/// <summary>
		/// Treats the column value as a byte array of at least eight bytes and reads its first
		/// eight as a big-endian unsigned number, so byte 0 is the most significant.
		/// </summary>
		public static ulong DbToUlng(object data)
		{
			if (data == DBNull.Value) { return 0; }

			ulong ret = 0;
			byte[] temp = (byte[])data;

			// Each byte is scaled by a power of 256 through Math.Pow; for example, bytes
			// 0,0,0,0,0,0,1,2 give 1*256 + 2 = 258.
			ret += (ulong)(temp[0] * Math.Pow(256, 7));
			ret += (ulong)(temp[1] * Math.Pow(256, 6));
			ret += (ulong)(temp[2] * Math.Pow(256, 5));
			ret += (ulong)(temp[3] * Math.Pow(256, 4));
			ret += (ulong)(temp[4] * Math.Pow(256, 3));
			ret += (ulong)(temp[5] * Math.Pow(256, 2));
			ret += (ulong)(temp[6] * Math.Pow(256, 1));
			ret += (ulong)(temp[7] * Math.Pow(256, 0));

			return ret;
		}

		/// <summary>
		/// Builds the column type text for a numeric type id. An id that matches no case returns an
		/// empty string, and length, precision and scale are read only by the types whose text
		/// takes them.
		/// </summary>
		public static string SqlTypeFullString(int typeId, int length, int precision, int scale)
		{
			string strType = string.Empty;

			switch ((ESqlUserType)typeId)
			{
				case ESqlUserType.SqlImage:
					strType = "image";
					break;
				case ESqlUserType.SqlText:
					strType = "text";
					break;
				case ESqlUserType.SqlUniqueidentifier:
					strType = "uniqueidentifier";
					break;
				case ESqlUserType.SqlDate:
					strType = "date";
					break;
				case ESqlUserType.SqlTime:
					strType = "time(" + scale.ToString() + ")";
					break;
				case ESqlUserType.SqlDateTime2:
					strType = "datetime2(" + scale.ToString() + ")";
					break;
				case ESqlUserType.SqlDateTimeOffset:
					strType = "datetimeoffset(" + scale.ToString() + ")";
					break;
				case ESqlUserType.SqlTinyInt:
					strType = "tinyint";
					break;
				case ESqlUserType.SqlSmallInt:
					strType = "smallint";
					break;
				case ESqlUserType.SqlInt:
					strType = "int";
					break;
				case ESqlUserType.SqlSmallDateTime:
					strType = "smalldatetime";
					break;
				case ESqlUserType.SqlReal:
					strType = "real";
					break;
				case ESqlUserType.SqlMoney:
					strType = "money";
					break;
				case ESqlUserType.SqlDateTime:
					strType = "datetime";
					break;
				case ESqlUserType.SqlFloat:
					strType = "float";
					break;
				case ESqlUserType.SqlSql_Variant:
					strType = "sql_variant";
					break;
				case ESqlUserType.SqlnText:
					strType = "ntext";
					break;
				case ESqlUserType.SqlBit:
					strType = "bit";
					break;
				case ESqlUserType.SqlDecimal:
					strType = "decimal(" + precision.ToString() + "," + scale.ToString() + ")";
					break;
				case ESqlUserType.SqlNumeric:
					strType = "numeric(" + precision.ToString() + "," + scale.ToString() + ")";
					break;
				case ESqlUserType.SqlSmallMoney:
					strType = "smallmoney";
					break;
				case ESqlUserType.SqlBigInt:
					strType = "bigint";
					break;
				case ESqlUserType.SqlHierarchyId:
					strType = "hierarchyid";
					break;
				case ESqlUserType.SqlGeometry:
					strType = "geometry";
					break;
				case ESqlUserType.SqlGeography:
					strType = "geography";
					break;
				case ESqlUserType.SqlvarBinary:
					// A length of -1 stands for MAX; any other length is printed as given.
					if (length == -1) { strType = "varbinary(MAX)"; } else { strType = "varbinary(" + length.ToString() + ")"; }
					break;
				case ESqlUserType.SqlvarChar:
					if (length == -1) { strType = "varchar(MAX)"; } else { strType = "varchar(" + length.ToString() + ")"; }
					break;
				case ESqlUserType.SqlBinary:
					strType = "binary(" + length.ToString() + ")";
					break;
				case ESqlUserType.SqlChar:
					strType = "char(" + length.ToString() + ")";
					break;
				case ESqlUserType.SqlTimeStamp:
					strType = "timestamp";
					break;
				case ESqlUserType.SqlnvarChar:
					// The length is halved because each nvarchar character takes two bytes, so a
					// length of 100 gives nvarchar(50); -1 still means MAX.
					if (length == -1) { strType = "nvarchar(MAX)"; } else { strType = "nvarchar(" + (length / 2).ToString() + ")"; }
					break;
				case ESqlUserType.SqlnChar:
					strType = "nchar(" + (length / 2).ToString() + ")";
					break;
				case ESqlUserType.SqlXml:
					strType = "xml";
					break;
			}

			return strType;
		}

		/// <summary>
		/// Maps the same type ids to System.Data.SqlDbType; an id with no case keeps the Variant
		/// default.
		/// </summary>
		public static System.Data.SqlDbType SqlTypeToSqlDbType(int typeId)
		{
			System.Data.SqlDbType sqlType = System.Data.SqlDbType.Variant;

			//lots of types not supported by SqlDbType enum [may be unconstrained]
			//	http://msdn.microsoft.com/en-us/library/cc716729(v=vs.110).aspx

			switch ((ESqlUserType)typeId)
			{
				case ESqlUserType.SqlImage:
					sqlType = System.Data.SqlDbType.Image;
					break;
				case ESqlUserType.SqlText:
					sqlType = System.Data.SqlDbType.Text;
					break;
				case ESqlUserType.SqlUniqueidentifier:
					sqlType = System.Data.SqlDbType.UniqueIdentifier;
					break;
				case ESqlUserType.SqlDate:
					sqlType = System.Data.SqlDbType.Date;
					break;
				case ESqlUserType.SqlTime:
					sqlType = System.Data.SqlDbType.Time;
					break;
				case ESqlUserType.SqlDateTime2:
					sqlType = System.Data.SqlDbType.DateTime2;
					break;
				case ESqlUserType.SqlDateTimeOffset:
					sqlType = System.Data.SqlDbType.DateTimeOffset;
					break;
				case ESqlUserType.SqlTinyInt:
					sqlType = System.Data.SqlDbType.TinyInt;
					break;
				case ESqlUserType.SqlSmallInt:
					sqlType = System.Data.SqlDbType.SmallInt;
					break;
				case ESqlUserType.SqlInt:
					sqlType = System.Data.SqlDbType.Int;
					break;
				case ESqlUserType.SqlSmallDateTime:
					sqlType = System.Data.SqlDbType.SmallDateTime;
					break;
				case ESqlUserType.SqlReal:
					sqlType = System.Data.SqlDbType.Real;
					break;
				case ESqlUserType.SqlMoney:
					sqlType = System.Data.SqlDbType.Money;
					break;
				case ESqlUserType.SqlDateTime:
					sqlType = System.Data.SqlDbType.DateTime;
					break;
				case ESqlUserType.SqlFloat:
					sqlType = System.Data.SqlDbType.Float;
					break;
				case ESqlUserType.SqlSql_Variant:
					sqlType = System.Data.SqlDbType.Variant;
					break;
				case ESqlUserType.SqlnText:
					sqlType = System.Data.SqlDbType.NText;
					break;
				case ESqlUserType.SqlBit:
					sqlType = System.Data.SqlDbType.Bit;
					break;
				case ESqlUserType.SqlDecimal:
					sqlType = System.Data.SqlDbType.Decimal;
					break;
				case ESqlUserType.SqlNumeric:
					// numeric shares Decimal, since SqlDbType has no separate numeric member.
					sqlType = System.Data.SqlDbType.Decimal;
					break;
				case ESqlUserType.SqlSmallMoney:
					sqlType = System.Data.SqlDbType.SmallMoney;
					break;
				case ESqlUserType.SqlBigInt:
					sqlType = System.Data.SqlDbType.BigInt;
					break;
				case ESqlUserType.SqlHierarchyId:
					// These three types map to Variant, the same value an unmatched id gets.
					sqlType = System.Data.SqlDbType.Variant;
					break;
				case ESqlUserType.SqlGeometry:
					sqlType = System.Data.SqlDbType.Variant;
					break;
				case ESqlUserType.SqlGeography:
					sqlType = System.Data.SqlDbType.Variant;
					break;
				case ESqlUserType.SqlvarBinary:
					sqlType = System.Data.SqlDbType.VarBinary;
					break;
				case ESqlUserType.SqlvarChar:
					sqlType = System.Data.SqlDbType.VarChar;
					break;
				case ESqlUserType.SqlBinary:
					sqlType = System.Data.SqlDbType.Binary;
					break;
				case ESqlUserType.SqlChar:
					sqlType = System.Data.SqlDbType.Char;
					break;
				case ESqlUserType.SqlTimeStamp:
					sqlType = System.Data.SqlDbType.Timestamp;
					break;
				case ESqlUserType.SqlnvarChar:
					sqlType = System.Data.SqlDbType.NVarChar;
					break;
				case ESqlUserType.SqlnChar:
					sqlType = System.Data.SqlDbType.NChar;
					break;
				case ESqlUserType.SqlXml:
					sqlType = System.Data.SqlDbType.Xml;
					break;
			}

			return sqlType;
		}

		/// <summary>
		/// The write-side counterpart of DbToInt: 0 becomes DBNull.Value, and any other value is
		/// returned boxed.
		/// </summary>
		public static object IntToDbNull(int data)
		{
			if (data == 0) { return System.DBNull.Value; }
			else { return data; }
		}

		#endregion

		#region string

		/// <summary>
		/// Strips first so an already bracketed name is not wrapped twice: "[Orders]" and "Orders"
		/// both give "[Orders]".
		/// </summary>
		public static string AddParamParenthesis(string param)
		{
			return "[" + StripParamParenthesis(param) + "]";
		}

		public static string StripParamParenthesis(string param)
		{
			// Trim removes every leading and trailing bracket, so "[[a]]" becomes "a"; brackets
			// inside the name stay.
			return param.Trim(new char[] { '[', ']' });
		}

		/// <summary>
		/// Ensures exactly one trailing backslash, so both C:\data and C:\data\\ give C:\data\.
		/// Empty input stays empty rather than becoming a lone backslash.
		/// </summary>
		public static string PathComplete(string data)
		{
			if (data == string.Empty) { return string.Empty; }

			string ret = data.TrimEnd(new char[] { '\\' });
			ret += "\\";

			return ret;
		}

		public static string PathTrim(string data)
		{
			if (data == string.Empty) { return string.Empty; }

			// Keeps the text after the last backslash. With no backslash, LastIndexOf gives -1,
			// the start index becomes 0 and the whole string is returned.
			data = data.Substring(data.LastIndexOf('\\') + 1);

			return data;
		}

		public static string PathTrimFile(string data)
		{
			if (data == string.Empty) { return string.Empty; }

			// Keeps everything up to and including the last backslash, so C:\data\a.syn gives
			// C:\data\; with no backslash the length is 0 and an empty string is returned.
			data = data.Substring(0, data.LastIndexOf('\\') + 1);

			return data;
		}

		public static string ServerNameTrim(string serverName)
		{
			if (serverName == string.Empty) { return string.Empty; }

			// Cuts off the first backslash and everything after it, so HOST\SQL1 gives HOST. A
			// backslash at index 0 fails the index > 0 test and leaves the name whole.
			int index = serverName.IndexOf('\\');
			if (index > 0)
			{
				serverName = serverName.Substring(0, index);
			}

			return serverName;
		}


		#endregion

		#region byte order translation

		/// <summary>
		/// Big-endian: the most significant byte goes to index 0, so 0x01020304 gives {1, 2, 3, 4};
		/// negative values keep their two's-complement bytes.
		/// </summary>
		public static byte[] Int32ToByteArray(int val)
		{
			byte[] ret = new byte[4];

			ret[3] = (byte)((val >> 0) & 255);
			ret[2] = (byte)((val >> 8) & 255);
			ret[1] = (byte)((val >> 16) & 255);
			ret[0] = (byte)((val >> 24) & 255);

			return ret;
		}

		public static int ByteArrayToInt32(byte[] data)
		{
			int ret = 0;

			// Reads the first four bytes back in the same order. Shifting byte 0 left by 24 puts
			// its top bit in the sign, so {255,255,255,255} returns -1; an array shorter than four
			// throws IndexOutOfRangeException.
			ret += data[3] << 0;
			ret += data[2] << 8;
			ret += data[1] << 16;
			ret += data[0] << 24;

			return ret;
		}

		#endregion

		#region byte conversions

		public static byte[] StringToByteArray(string data)
		{
			// ASCII only: characters above 127 become '?', so text survives a trip through
			// ByteArrayToString only when it is pure ASCII.
			return System.Text.Encoding.ASCII.GetBytes(data);
		}

		public static string ByteArrayToString(byte[] data)
		{
			return System.Text.Encoding.ASCII.GetString(data);
		}

		public static byte[] SerializeToByteArray(object data)
		{
			// Serializes into a memory stream, then rewinds it and copies its full length into a
			// new array; every object in the graph must be marked serializable, or BinaryFormatter
			// throws.
			BinaryFormatter serializer = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			serializer.Serialize(ms, data);

			int len = (int)ms.Length;
			byte[] ret = new byte[len];
			ms.Position = 0;
			ms.Read(ret, 0, len);
			ms.Close();

			return ret;
		}

		public static Stream SerializeToStream(object data)
		{
			BinaryFormatter serializer = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			serializer.Serialize(ms, data);
			// Rewinds so the caller reads from the start; the caller owns the returned stream and
			// must dispose it.
			ms.Position = 0;

			return ms;
		}

		public static object Deserialize(byte[] data)
		{
			BinaryFormatter serializer = new BinaryFormatter();
			// The binder rewrites assembly and type names before lookup, so data written under
			// another assembly name can load as types from this one.
			serializer.Binder = new CTranslateDeserializationBinder();
			MemoryStream ms = new MemoryStream();
			ms.Write(data, 0, data.Length);
			ms.Position = 0;

			object ret = serializer.Deserialize(ms);

			return ret;
		}

		public static object Deserialize(Stream data)
		{
			BinaryFormatter serializer = new BinaryFormatter();
			// Reads from the stream's current position with default type binding, so unlike the
			// byte-array overload no name translation applies.
			object ret = serializer.Deserialize(data);

			return ret;
		}

		#endregion

		#region compression

		public static byte[] CompressToByteArray(byte[] data)
		{
			MemoryStream ms = new MemoryStream();
			// leaveOpen is true so that closing the DeflateStream flushes the final compressed
			// block into ms without closing ms; ms.Length is complete only after that Close.
			DeflateStream ds = new DeflateStream(ms, CompressionMode.Compress, true);
			ds.Write(data, 0, data.Length);
			ds.Close();

			int len = (int)ms.Length;
			ms.Position = 0;
			byte[] ret = new byte[len];
			ms.Read(ret, 0, len);
			ms.Close();

			return ret;
		}

		public static byte[] DecompressToByteArray(byte[] data)
		{
			MemoryStream ms = new MemoryStream(data);
			ms.Position = 0;

			// Also leaves ms open; mReadFullStream collects the whole inflated output, whose size
			// is not known in advance.
			DeflateStream ds = new DeflateStream(ms, CompressionMode.Decompress, true);
			byte[] ret = mReadFullStream(ds);
			ds.Close();

			return ret;
		}

		/// <summary>
		/// Reads until Read returns 0 and appends each chunk of up to 512000 bytes into a new,
		/// larger array. For 700000 bytes the reads return 512000, then 188000, then 0, and the
		/// last pass copies nothing. The stream is not closed here.
		/// </summary>
		public static byte[] mReadFullStream(Stream data)
		{
			int bufferSize = 512000;
			int readSize = 0;
			bool doit = true;

			byte[] buffer = new byte[0];

			while (doit == true)
			{
				byte[] chunk = new byte[bufferSize];
				readSize = data.Read(chunk, 0, bufferSize);
				if (readSize == 0) doit = false;

				byte[] buffer2 = new byte[buffer.Length + readSize];
				Array.Copy(buffer, 0, buffer2, 0, buffer.Length);
				Array.Copy(chunk, 0, buffer2, buffer.Length, readSize);
				buffer = buffer2;
			}

			return buffer;
		}

		#endregion

		#region misc

		public static string AddDateTime(string message)
		{
			// Prefixes local time in the current culture's format, so the stamp text depends on
			// machine settings.
			return DateTime.Now.ToString() + ": " + message;
		}

		public static string DateTimeToFileString(DateTime dt)
		{
			// Writes the year, then month, day, hour, minute and second zero-padded to two digits
			// and milliseconds to three, with no separators. That gives 17 digits for a four-digit
			// year, which FileStringToDateTime reads back by position.
			StringBuilder sb = new StringBuilder();
			sb.Append(dt.Year);
			sb.Append(dt.Month.ToString("00"));
			sb.Append(dt.Day.ToString("00"));
			sb.Append(dt.Hour.ToString("00"));
			sb.Append(dt.Minute.ToString("00"));
			sb.Append(dt.Second.ToString("00"));
			sb.Append(dt.Millisecond.ToString("000"));

			return sb.ToString();
		}

		public static DateTime FileStringToDateTime(string data)
		{
			DateTime ret = DateTime.MinValue;
			try
			{
				// Fixed positions: 0-3 year, 4-5 month, 6-7 day, 8-9 hour, 10-11 minute, 12-13
				// second, 14-16 milliseconds; any characters after the first 17 are ignored.
				int intYear = int.Parse(data.Substring(0, 4));
				int intMonth = int.Parse(data.Substring(4, 2));
				int intDay = int.Parse(data.Substring(6, 2));
				int intHour = int.Parse(data.Substring(8, 2));
				int intMinute = int.Parse(data.Substring(10, 2));
				int intSecond = int.Parse(data.Substring(12, 2));
				int intMillisecond = int.Parse(data.Substring(14, 3));

				ret = new DateTime(intYear, intMonth, intDay, intHour, intMinute, intSecond, intMillisecond);
			}
			catch (Exception x)
			{
				// A short string, non-digit text or an out-of-range part such as month 13 is
				// traced and reported as DateTime.MinValue instead of thrown.
				System.Diagnostics.Trace.WriteLine(x.ToString(), "CSUtils.FileStringToDateTime");
				return DateTime.MinValue;
			}

			return ret;
		}

		public static string ReplaceString(string data, string o, string n)
		{
			// Replaces every occurrence using ordinal comparison; an empty o makes string.Replace
			// throw ArgumentException.
			data = data.Replace(o, n);
			return data;
		}

		public static string ToBase64(string data)
		{
			// Empty text passes through unchanged; other text is UTF-8 encoded first, so any
			// Unicode text survives a trip through FromBase64.
			if (data == string.Empty) { return data; }

			var temp = Encoding.UTF8.GetBytes(data);

			return Convert.ToBase64String(temp);
		}

		public static string FromBase64(string data)
		{
			if (data == string.Empty) { return data; }

			// Input that is not valid Base64 throws FormatException.
			var temp = Convert.FromBase64String(data);

			return Encoding.UTF8.GetString(temp);
		}

		public static bool SplitNameExtension(string data, out string name, out string extension)
		{
			name = string.Empty; extension = string.Empty;

			try
			{
				// Splits at the last dot, so a.b.syn gives name a.b and extension syn. Without a
				// dot, LastIndexOf returns -1, Substring throws, and the method returns false with
				// both outputs left empty.
				name = data.Substring(0, data.LastIndexOf('.'));
				extension = data.Substring(data.LastIndexOf('.') + 1);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e.ToString());
				return false;
			}

			return true;
		}

		#endregion

		#region file IO

		public static void FileNamePath(string full, out string path, out string name)
		{
			// Splits at the last backslash and gives the path a trailing one: C:\data\a.syn yields
			// C:\data\ and a.syn. Input with no backslash throws from Substring.
			path = CSUtils.PathComplete(full.Substring(0, full.LastIndexOf("\\")));
			name = full.Substring(full.LastIndexOf("\\") + 1);
		}

		public static List<string> DirectoryList(string path)
		{
			// Returns the full paths of immediate subdirectories only.
			return System.IO.Directory.GetDirectories(path).ToList<string>();
		}

		public static byte[] FileRead(string filePath, string fileName)
		{
			byte[] data = null;

			// Opens the file read-only and reads it into one array sized from its length; a
			// missing file throws FileNotFoundException.
			FileStream fs = new FileStream(Path.Combine(filePath, fileName), FileMode.Open, FileAccess.Read);
			int len = (int)fs.Length;

			data = new byte[len];
			fs.Position = 0;
			int read = fs.Read(data, 0, len);

			fs.Close();
			fs = null;

			return data;
		}

		public static bool FileWrite(string filePath, string fileName, byte[] data)
		{
			// FileMode.Create creates the file or truncates an existing one. Exceptions propagate,
			// so true is the only value ever returned.
			FileStream fs = new FileStream(Path.Combine(filePath, fileName), FileMode.Create, FileAccess.Write);
			fs.Position = 0;
			fs.Write(data, 0, data.Length);
			fs.Flush();
			fs.Close();
			fs = null;

			return true;
		}

		public static List<string> FileList(string filePath, bool trimDirectory)
		{
			List<string> names = new List<string>();
			// Lists the top level only; trimDirectory returns bare file names instead of full
			// paths.
			foreach (string fileName in Directory.GetFiles(filePath))
			{
				if (trimDirectory) { names.Add(Path.GetFileName(fileName)); }
				else { names.Add(fileName); }
			}

			return names;
		}

		public static bool FileDelete(string filePath, string fileName)
		{
			try
			{
				// Any exception becomes false; File.Delete does not throw for a missing file, so
				// that case returns true.
				File.Delete(Path.Combine(filePath, fileName));
				return true;
			}
			catch
			{
				return false;
			}
		}

		#endregion

	}
}
