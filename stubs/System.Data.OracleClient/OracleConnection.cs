// Stand-in for System.Data.OracleClient (MariaDB behind it): its connection string is Oracle's
// (Data Source=host:port/service;User ID=...;Password=...), pointing at the MariaDB server that
// stands in for Oracle (stubs/oracle); the service name is MariaDB's database.
using System.Data.Common;
using MySqlConnector;

namespace System.Data.OracleClient
{
    /// <summary>
    /// Unlike System.Data.OracleClient, there is no Open or Close: each Fill opens its own.
    /// </summary>
    public class OracleConnection
    {
        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }

        public OracleCommand CreateCommand()
        {
            return new OracleCommand { Connection = this };
        }

        // MySqlConnector 的连接串：Data Source 拆为主机、端口、数据库
        public string MariaDbConnectionString
        {
            get
            {
                DbConnectionStringBuilder oracle = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
                string[] source = oracle["Data Source"].ToString().Split(new[] { ':', '/' }, StringSplitOptions.RemoveEmptyEntries);
                return new MySqlConnectionStringBuilder
                {
                    Server = source[0],
                    Port = uint.Parse(source[1]),
                    Database = source[2],
                    UserID = oracle["User ID"].ToString(),
                    Password = oracle["Password"].ToString(),
                }.ConnectionString;
            }
        }
    }
}
