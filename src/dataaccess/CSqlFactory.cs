/*
 * Picks an ISql implementation by asking the server for its major version. Create calls
 * mGetVersion, which opens its own short-lived connection, runs select @@version, and parses the
 * number between the first dash and the following dot. That number then selects CSql2000, CSql2005
 * or CSql2008.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace brivatia.online.sync.common.dataaccess
{
    public class CSqlFactory
    //----------------------------------------------------------------------------------------
    {
    //----------------------------------------------------------------------------------------
        public static ISql Create( CSqlConnectionString connectionString )
        //----------------------------------------------------------------------------------------
        {
            ISql result = null;

            // Определение версии Sql-сервера.
            switch (mGetVersion(connectionString))
            {
                case 8:
                    result = new CSql2000(connectionString);
                    break;
                case 9:
                    result = new CSql2005(connectionString);
                    break;
                case 10:
                    result = new CSql2008(connectionString);
                    break;
                // Any other value, including 0 from a failed or unparsable probe, also gets
                // CSql2000.
                default:
                    result = new CSql2000(connectionString);
                    break;
            }

            return result;
        }
    //----------------------------------------------------------------------------------------
        private static int mGetVersion( CSqlConnectionString connectionString )
        //----------------------------------------------------------------------------------------
        {
            int result = 0;

            // Any exception, whether from connecting, querying or parsing, is written to Trace
            // under the category CSqlFactory.mGetVersion, and the method returns 0.
            try
            {
                // Определяем версию ядра СУБД.
                string strVersion = string.Empty;
                // This connection is separate from the one the returned object will use, and it is
                // closed before parsing starts.
                using (SqlConnection cnn = new SqlConnection(connectionString.ToString()))
                {
                    // Открытие соединения.
                    cnn.Open();

                    // Sql-команда.
                    using (SqlCommand cmd = new SqlCommand("select @@version", cnn))
                    {
                        cmd.CommandType = CommandType.Text;

                        // Выполнение sql-команды.
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        DataTable dt = new DataTable();
                        da.Fill(dt);
                        if (dt.Rows.Count > 0)
                        {
                            strVersion = CSUtils.DbToStr(dt.Rows[0][0]);
                        }
                    }

                    // Закрытие соединения.
                    cnn.Close();
                }

                //  Определяем версию по полученной строке.
                if (strVersion != string.Empty)
                {
                    // Worked example: "name - 9.00.1399.06 (build)" becomes "9.00.1399.06 (build)"
                    // after the dash, then "9" before the first dot, so the result is 9. With no
                    // dash, IndexOf gives -1 and the whole string is used.
                    string strNumber = strVersion.Substring(strVersion.IndexOf('-') + 1).Trim();
                    // If the remaining text has no dot, IndexOf returns -1, Substring throws, and
                    // the catch turns that into 0.
                    strNumber = strNumber.Substring(0, strNumber.IndexOf('.'));
                    bool blnResult = int.TryParse(strNumber, out result);
                    // A non-numeric piece leaves result at 0, as TryParse already does, which
                    // routes to the default case.
                    if (!blnResult) result = 0;
                }
            }
            catch (Exception ex)
            {
                // Трассировка исключительной ситуации.
                System.Diagnostics.Trace.Write( ex.ToString(), "CSqlFactory.mGetVersion");

                // Устанавливаем результат метода по умолчанию.
                return 0;
            }

            return result;
        }
    //----------------------------------------------------------------------------------------
    }
}
