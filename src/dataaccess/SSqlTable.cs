/*
 * Carries a table id and name across WCF, either set through its properties or read from a
 * DataRow.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace brivatia.online.sync.common.dataaccess {
    [DataContract]
    public class SSqlTable {

        private int intId = 0;
        private string strName = String.Empty;

        public SSqlTable() { }

        /// <summary>
        /// The row must hold TableId and TableName columns, otherwise the DataRow indexer throws.
        /// </summary>
        public SSqlTable(DataRow dr) {

            Id = CSUtils.DbToInt(dr["TableId"]);
            Name = CSUtils.DbToStr(dr["TableName"]);

        }

        [DataMember()]
        public int Id { get { return intId; } set { intId = value; } }
        [DataMember()]
        public string Name { get { return strName; } set { strName = value; } }

    } //end SSqlTable

}
