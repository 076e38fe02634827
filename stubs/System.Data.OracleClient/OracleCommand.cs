// Stand-in for System.Data.OracleClient (MariaDB behind it): a command's text, connection and parameters.
namespace System.Data.OracleClient
{
    public class OracleCommand
    {
        public string CommandText { get; set; }
        public OracleConnection Connection { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();
    }
}
