/*
 * Like the 2000 variant, it has no overrides and only forwards the connection string to CSqlBase.
 */
using System.Data.SqlClient;

namespace brivatia.online.sync.common.dataaccess
{
    // Microsoft SQL Server 2005
    internal class CSql2005 : CSqlBase, ISql
    {
        public CSql2005(CSqlConnectionString connectionString) : base(connectionString) { }
    }
}
