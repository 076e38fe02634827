// Stand-in for System.Data.OracleClient (MariaDB behind it): a named parameter of a command.
namespace System.Data.OracleClient
{
    public class OracleParameter
    {
        public OracleParameter(string parameterName, OracleType oracleType)
        {
            ParameterName = parameterName;
            OracleType = oracleType;
        }

        public string ParameterName { get; }
        public OracleType OracleType { get; }
        public object Value { get; set; }
    }
}
