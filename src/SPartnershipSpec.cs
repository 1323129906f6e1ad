/*
 * Data contract describing one table in a sync setup: year code, database, table, filter and
 * transform strings, and flags for row size checks, identity columns and stopping on exceptions.
 * Strings default to empty and flags to false, and every property is a DataMember.
 */
using System;
using System.Runtime.Serialization;

namespace brivatia.online.sync.common
{
	[DataContract]
	public class SPartnershipSpec : ICloneable
	{
		int intPartnershipSpecId = 0;
		string strYearCode = string.Empty;
		string strDatabaseName = string.Empty;
		string strTableName = string.Empty;
		string strFilter = string.Empty;
		string strTransform = string.Empty;
		bool blnPerformRowSizeCheck = false;
		bool blnIncludeIdentity = false;
		bool blnBreakOnException = false;


		[DataMember] public int PartnershipSpecId { get { return intPartnershipSpecId; } set { intPartnershipSpecId = value; } }
		[DataMember] public string YearCode { get { return strYearCode; } set { strYearCode = value; } }
		[DataMember] public string DatabaseName { get { return strDatabaseName; } set { strDatabaseName = value; } }
		[DataMember] public string TableName { get { return strTableName; } set { strTableName = value; } }
		[DataMember] public string Filter { get { return strFilter; } set { strFilter = value; } }
		[DataMember] public string Transform { get { return strTransform; } set { strTransform = value; } }
		[DataMember] public bool PerformRowSizeCheck { get { return blnPerformRowSizeCheck; } set { blnPerformRowSizeCheck = value; } }
		[DataMember] public bool IncludeIdentity { get { return blnIncludeIdentity; } set { blnIncludeIdentity = value; } }
		[DataMember] public bool BreakOnException { get { return blnBreakOnException; } set { blnBreakOnException = value; } }

		/// <summary>
		/// Returns a member-by-member copy, so later changes to either object's properties do not
		/// reach the other. ICloneable returns object, so callers cast the result back to
		/// SPartnershipSpec.
		/// </summary>
		public object Clone()
		{
			SPartnershipSpec data = new SPartnershipSpec()
			{
				PartnershipSpecId = this.PartnershipSpecId,
				YearCode = this.YearCode,
				DatabaseName = this.DatabaseName,
				TableName = this.TableName,
				Filter = this.Filter,
				Transform = this.Transform,
				PerformRowSizeCheck = this.PerformRowSizeCheck,
				IncludeIdentity = this.IncludeIdentity,
				BreakOnException = this.BreakOnException
			};
			return data;
		}
	}
}
