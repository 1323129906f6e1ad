/*
 * Maps SQL Server built-in type ids to names. The values match the user_type_id column of
 * sys.types for built-in types, so an int read from that catalog can be cast to this enum.
 */
namespace brivatia.online.sync.common.enums {
	public enum ESqlUserType {

        SqlImage = 34,
        SqlText = 35,
        SqlUniqueidentifier = 36,

        SqlDate = 40,
        SqlTime = 41,
        SqlDateTime2 = 42,
        SqlDateTimeOffset = 43,

        SqlTinyInt = 48,
        
        SqlSmallInt = 52,
        
        SqlInt = 56,
        
        SqlSmallDateTime = 58,
        
        SqlReal = 59,
        
        SqlMoney = 60,
        
        SqlDateTime = 61,
        
        SqlFloat = 62,

        /// <summary>
        /// Gaps such as 44 to 47 have no member, so casting an id that is not listed gives an
        /// unnamed value rather than an error.
        /// </summary>
        SqlSql_Variant = 98,
        SqlnText = 99,

        SqlBit = 104,

        SqlDecimal = 106,
        SqlNumeric = 108,
        
        SqlSmallMoney = 122,

        SqlBigInt = 127,
        SqlHierarchyId = 128,
        SqlGeometry = 129,
        SqlGeography = 130,

        SqlvarBinary = 165,
        SqlvarChar = 167,
        
        SqlBinary = 173,
        
        SqlChar = 175,

        SqlTimeStamp = 189,

        SqlnvarChar = 231,
        SqlnChar = 239,
        SqlXml = 241

    }

}
