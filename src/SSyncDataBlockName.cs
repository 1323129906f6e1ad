/*
 * Converts between a sync file name and its parts. ToString builds the underscore-separated name
 * ending in raw or cmp and .syn, and Parse reads such a name back into the fields. Both rely on
 * CSUtils for the 17-digit date text, and Parse also uses it for the name/extension split. Clone
 * copies all nine properties into a new instance.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

using System.Diagnostics;

namespace brivatia.online.sync.common
{
	/// <summary>
	///	Filename format : CreatedDT_PartnershipId_PartnershipSpecId_Part_Table_Full_Error_Trans_Raw | Compressed
	/// eg. 20120502115918618_003_0004_001_TableName_1_1_384_raw.syn
	/// eg. 20120502115918618_003_0004_002_TableName_1_1_419_cmp.syn
	/// eg. 20131004130215564_005_0006_101_test_0_0_666_cmp.syn
	/// </summary>
	[Serializable]
	[DataContract]
	public class SSyncDataBlockName : ICloneable
	{
		/// <summary>
		/// Each field matches one underscore-separated part of the file name, in declaration order;
		/// Compressed becomes the raw or cmp part.
		/// </summary>
		DateTime dtCreatedDT = DateTime.MinValue;
		int intPartnershipId = 0;
		int intPartnershipSpecId = 0;
		int intPart = 0;
		string strTableName = string.Empty;
		bool blnFull = false;
		bool blnError = false;
		int intTrans = 0;
		bool blnCompressed = false;

		[DataMember] public DateTime CreatedDT { get { return dtCreatedDT; } set { dtCreatedDT = value; } }
		[DataMember] public int PartnershipId { get { return intPartnershipId; } set { intPartnershipId = value; } }
		[DataMember] public int PartnershipSpecId { get { return intPartnershipSpecId; } set { intPartnershipSpecId = value; } }
		[DataMember] public int Part { get { return intPart; } set { intPart = value; } }
		[DataMember] public string TableName { get { return strTableName; } set { strTableName = value; } }
		[DataMember] public bool Full { get { return blnFull; } set { blnFull = value; } }
		[DataMember] public bool Error { get { return blnError; } set { blnError = value; } }
		[DataMember] public int Trans { get { return intTrans; } set { intTrans = value; } }
		[DataMember]public bool Compressed { get { return blnCompressed; } set { blnCompressed = value; } }

		/// <summary>
		/// Returns false for fewer than nine parts or any parse error. Fields assigned before an
		/// error keep their new values, so a false result may leave the object partly changed.
		/// </summary>
		public bool Parse(string data)
		{
			string strOnlyName = string.Empty;
			string strExt = string.Empty;

			try
			{
				// The extension is discarded unchecked. Without a dot the name stays empty, splits
				// into one part and fails the nine-part test.
				CSUtils.SplitNameExtension(data, out strOnlyName, out strExt);

				var astrTemp = strOnlyName.Split(new char[] { '_' });
				if (astrTemp.Length < 9)
				{
					Trace.WriteLine("invalid name", "SSyncDataBlockName.Parse");
					return false;
				}
				// The table name may hold underscores: it is all between the first four parts and the last four.
				if (astrTemp.Length > 9)
				{
					// Example: a_001_0002_003_my_tab_1_0_005_cmp splits into ten parts. Parts 4
					// and 5 join into my_tab, the last four move to indices 5-8, and the array
					// shrinks to nine.
					astrTemp[4] = string.Join("_", astrTemp, 4, astrTemp.Length - 8);
					Array.Copy(astrTemp, astrTemp.Length - 4, astrTemp, 5, 4);
					Array.Resize(ref astrTemp, 9);
				}

				// A malformed date does not fail the parse, because FileStringToDateTime returns
				// DateTime.MinValue instead.
				dtCreatedDT = CSUtils.FileStringToDateTime(astrTemp[0]);
				intPartnershipId = int.Parse(astrTemp[1]);
				intPartnershipSpecId = int.Parse(astrTemp[2]);
				intPart = int.Parse(astrTemp[3]);
				strTableName = astrTemp[4];
				// Full and Error are true for any text except exactly "0"; Compressed is true only
				// for exactly "cmp", and everything else reads as raw.
				blnFull = true;
				blnError = true;
				if (astrTemp[5] == "0") { blnFull = false; }
				if (astrTemp[6] == "0") { blnError = false; }
				intTrans = int.Parse(astrTemp[7]);
				if (astrTemp[8] == "cmp") { blnCompressed = true; }
				else { blnCompressed = false; }
			}
			catch
			{
				Trace.WriteLine("invalid name", "SSyncDataBlockName.Parse");
				return false;
			}

			return true;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(CSUtils.DateTimeToFileString(dtCreatedDT) + "_");
			// Padding sets only a minimum width: a PartnershipId of 1234 prints as 1234 and still
			// parses back, since int.Parse ignores width.
			sb.Append(intPartnershipId.ToString("000") + "_");
			sb.Append(intPartnershipSpecId.ToString("0000") + "_");
			sb.Append(intPart.ToString("000") + "_");
			sb.Append(strTableName + "_");
			sb.Append(blnFull ? "1_" : "0_");
			sb.Append(blnError ? "1_" : "0_");
			sb.Append(intTrans.ToString("000") + "_");
			if (blnCompressed) { sb.Append("cmp"); }
			else { sb.Append("raw"); }

			sb.Append(".syn");

			return sb.ToString();
		}

		public object Clone()
		{
			SSyncDataBlockName data = new SSyncDataBlockName()
			{
				CreatedDT = this.CreatedDT,
				PartnershipId = this.PartnershipId,
				PartnershipSpecId = this.PartnershipSpecId,
				Part = this.Part,
				TableName = this.TableName,
				Full = this.Full,
				Error = this.Error,
				Trans = this.Trans,
				Compressed = this.Compressed
			};
			return data;
		}
	}
}
