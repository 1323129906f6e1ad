/*
 * One row in a sync block: insert, update and delete flags, a sync timestamp and id, an error
 * text, and column values keyed by column name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace brivatia.online.sync.common
{
	[Serializable]
	[DataContract]
	public class SSyncDataRecord
	{
		bool blnIsInserted = false;
		bool blnIsUpdated = false;
		bool blnIsDeleted = false;
		long lngSyncTs = 0;
		Guid gidSyncId = Guid.Empty;
		string strRowError = string.Empty;
		/// <summary>
		/// Values are plain objects, so under BinaryFormatter each one must itself be serializable.
		/// </summary>
		Dictionary<string, object> dicColums = new Dictionary<string, object>();
		/// <summary>
		/// Dropped by both serializations, like CheckSize in SSyncDataBlock, so RowSize reads 0
		/// after a round trip.
		/// </summary>
		[NonSerialized] int intRowSize = 0;


		[DataMember] public bool IsInserted { get { return blnIsInserted; } set { blnIsInserted = value; } }
		[DataMember] public bool IsUpdated { get { return blnIsUpdated; } set { blnIsUpdated = value; } }
		[DataMember] public bool IsDeleted { get { return blnIsDeleted; } set { blnIsDeleted = value; } }
		[DataMember] public long SyncTs { get { return lngSyncTs; } set { lngSyncTs = value; } }
		[DataMember] public Guid SyncId { get { return gidSyncId; } set { gidSyncId = value; } }
		[DataMember] public Dictionary<string, object> Columns { get { return dicColums; } set { dicColums = value; } }
		[DataMember] public string RowError { get { return strRowError; } set { strRowError = value; } }

		public int RowSize { get { return intRowSize; } set { intRowSize = value; } }
	}
}
