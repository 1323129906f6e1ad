/*
 * Holds SQL Server connection settings, formats them as an ADO.NET connection string through
 * ToString, and carries the per-command timeout. CSqlBase reads it by reference on every open and
 * command, and CSqlFactory uses it for a version probe, so property changes apply to the next use.
 */
using System.Text;

namespace brivatia.online.sync.common.dataaccess
{
    public class CSqlConnectionString
    //--------------------------------------------------------------------------------
    {
        // Имя сервера Sql server.
        private string strServer = string.Empty;
        
        // Имя базы данных.
        private string strDatabase = string.Empty;
        
        // Наименование учетной записи.
        private string strUser = string.Empty;
        
        // Пароль учетной записи.
        private string strPass = string.Empty;

        // Признак интегрированной учетной записи.
        private bool blnIntegrated = false;

        // Таймаут для выполнения sql-команды в секундах.
        private int intCommandTimeout = 7200;

    //--------------------------------------------------------------------------------
        public CSqlConnectionString() // конструктор.
        //--------------------------------------------------------------------------------
        {
        }
    //--------------------------------------------------------------------------------
        public string Server // свойство.
        //--------------------------------------------------------------------------------
        {
            set { strServer = value; }
            get { return strServer; }
        }
    //--------------------------------------------------------------------------------
        public string Database // свойство.
        //--------------------------------------------------------------------------------
        {
            set { strDatabase = value; }
            get { return strDatabase; }
        }
    //--------------------------------------------------------------------------------
        public string User // свойство.
        //--------------------------------------------------------------------------------
        {
            set { strUser = value; }
            get { return strUser; }
        }
    //--------------------------------------------------------------------------------
        public string Pass // свойство.
        //--------------------------------------------------------------------------------
        {
            set { strPass = value; }
            get { return strPass; }
        }
    //--------------------------------------------------------------------------------
        public bool Integrated // свойство.
        //--------------------------------------------------------------------------------
        {
            set { blnIntegrated = value; }
            get { return blnIntegrated; }
        }
    //--------------------------------------------------------------------------------
        public int CommandTimeout // свойство.
        //--------------------------------------------------------------------------------
        {
            // Seconds applied to each command by CSqlBase; the default of 7200 is two hours.
            set { intCommandTimeout = value; }
            get { return intCommandTimeout; }
        }
    //--------------------------------------------------------------------------------
        public override string ToString() // метод.
        //--------------------------------------------------------------------------------
        {
            StringBuilder strb = new StringBuilder();
            // Values are inserted as they stand: with Server srv and Database Shop the string
            // begins "Data Source=srv;Initial Catalog=Shop;".
            strb.Append("Data Source=" + Server + ";");
            strb.Append("Initial Catalog=" + Database + ";");
            if (Integrated)
            {
                // bool.ToString gives True, so this key reads Integrated Security=True and is the
                // last one, and User and Pass are left out.
                strb.Append("Integrated Security=" + Integrated.ToString());
            }
            else
            {
                strb.Append("User ID=" + User + ";");
                strb.Append("Password=" + Pass + ";");
                // Persist Security Info=true keeps the password readable in the connection's
                // ConnectionString after it opens; on this SQL-login path the string ends with a
                // semicolon after this key.
                strb.Append("Persist Security Info=true;");
            }
            return strb.ToString();
        }
    }
}
