/*
 * Relies entirely on CSqlBase and only hands the connection string to the base constructor.
 */
using System.Data.SqlClient;

namespace brivatia.online.sync.common.dataaccess
{
    // Microsoft SQL Server 2000
    internal class CSql2000 : CSqlBase, ISql
    {
        public CSql2000(CSqlConnectionString connectionString) : base(connectionString) { }
    }
}
