/*
 * Carries the description of one table column across WCF: id, name, user type id, maximum length,
 * precision, scale, nullability, identity flag and default. It can be built empty and filled
 * through its properties, or filled from a DataRow returned by a column query.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace brivatia.online.sync.common.dataaccess {
    /// <summary>
    /// Only the properties marked DataMember are serialized. The backing fields start at 0, false
    /// and empty, so a fresh instance describes no real column.
    /// </summary>
    [DataContract]
    public class SSqlColumn {

        private int intId = 0;
        private string strName = String.Empty;

        private int intUserTypeId = 0;
        private int intMaxLength = 0;
        private int intPrecision = 0;
        private int intScale = 0;

        private bool blnNull = false;
        private bool blnIdentity = false;

        private string strDefault = String.Empty;

        public SSqlColumn() { }

        /// <summary>
        /// The DataRow must contain the ColumnId, ColumnName, ColumnUserTypeId, ColumnMaxLength,
        /// ColumnPrecision, ColumnScale and ColumnNull columns, or the DataRow indexer throws
        /// ArgumentException. Identity and Default are not read here and keep false and empty.
        /// </summary>
        public SSqlColumn(DataRow dr) {

            Id = CSUtils.DbToInt(dr["ColumnId"]);
            Name = CSUtils.DbToStr(dr["ColumnName"]);
            UserTypeId = CSUtils.DbToInt(dr["ColumnUserTypeId"]);
            MaxLength = CSUtils.DbToInt(dr["ColumnMaxLength"]);
            Precision = CSUtils.DbToInt(dr["ColumnPrecision"]);
            Scale = CSUtils.DbToInt(dr["ColumnScale"]);
            Nullable = CSUtils.DbToBln(dr["ColumnNull"]);

        }

        [DataMember()]
        public int Id { get { return intId; } set { intId = value; } }
        [DataMember()]
        public string Name { get { return strName; } set { strName = value; } }

        [DataMember()]
        public int UserTypeId { get { return intUserTypeId; } set { intUserTypeId = value; } }
        [DataMember()]
        public int MaxLength { get { return intMaxLength; } set { intMaxLength = value; } }
        [DataMember()]
        public int Precision { get { return intPrecision; } set { intPrecision = value; } }
        [DataMember()]
        public int Scale { get { return intScale; } set { intScale = value; } }
        
        [DataMember()]
        public bool Nullable { get { return blnNull; } set { blnNull = value; } }
        [DataMember()]
        public bool Identity { get { return blnIdentity; } set { blnIdentity = value; } }
        
        [DataMember()]
        public string Default { get { return strDefault; } set { strDefault = value; } }


    } //end SSqlColumn

}
