/*
 * One table's batch of rows for transfer: the table name, export and error flags, column types by
 * name and the record list. The class carries both [Serializable], which serializes fields, and
 * [DataContract], which serializes DataMember properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace brivatia.online.sync.common
{
	[Serializable]
	[DataContract]
	public class SSyncDataBlock
	{
		string strTable = string.Empty;
		bool blnFullExport = false;
		bool blnHasErrors = false;
		bool blnSwitchToNoIdentity = false;
		string strTransferDelete = string.Empty;
		Dictionary<string, Type> dicColumnTypes = new Dictionary<string, Type>();
		List<SSyncDataRecord> lstRecords = new List<SSyncDataRecord>();
		/// <summary>
		/// Left out of both schemes: NonSerialized skips it for BinaryFormatter, and CheckSize has
		/// no DataMember, so it reads false after any round trip.
		/// </summary>
		[NonSerialized] bool blnCheckSize = false;


		[DataMember] public string Table { get { return strTable; } set { strTable = value; } }
		[DataMember] public bool FullExport { get { return blnFullExport; } set { blnFullExport = value; } }
		[DataMember] public bool HasErrors { get { return blnHasErrors; } set { blnHasErrors = value; } }
		[DataMember] public string TrasferDelete { get { return strTransferDelete; } set { strTransferDelete = value; } }
		[DataMember] public Dictionary<string, Type> ColumnTypes { get { return dicColumnTypes; } set { dicColumnTypes = value; } }
		[DataMember] public List<SSyncDataRecord> Records { get { return lstRecords; } set { lstRecords = value; } }
		[DataMember] public bool SwitchToNoIdentity { get { return blnSwitchToNoIdentity; } set { blnSwitchToNoIdentity = value; } }
		public bool CheckSize { get { return blnCheckSize; } set { blnCheckSize = value; } }

	}
}
