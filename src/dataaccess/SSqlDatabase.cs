/*
 * Carries a database id and name across WCF, either set through its properties or read from a
 * DataRow.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace brivatia.online.sync.common.dataaccess {
    [DataContract]
    public class SSqlDatabase {

        private int intId = 0;
        private string strName = String.Empty;

        public SSqlDatabase() { }
        
        /// <summary>
        /// The row must hold DatabaseId and DatabaseName columns; a missing column makes the
        /// DataRow indexer throw.
        /// </summary>
        public SSqlDatabase(DataRow dr) {

            Id = CSUtils.DbToInt(dr["DatabaseId"]);
            Name = CSUtils.DbToStr(dr["DatabaseName"]);

        }

        [DataMember()]
        public int Id { get { return intId; } set { intId = value; } }
        [DataMember()]
        public string Name { get { return strName; } set { strName = value; } }

    } //end SSqlDatabase

}
