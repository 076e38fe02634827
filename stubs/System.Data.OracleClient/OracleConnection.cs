// Stand-in for System.Data.OracleClient (MariaDB behind it): its connection string is MySqlConnector's,
// pointing at the MariaDB server that stands in for Oracle (stubs/oracle).
namespace System.Data.OracleClient
{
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
    }
}
