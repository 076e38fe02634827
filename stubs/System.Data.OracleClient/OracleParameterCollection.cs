// Stand-in for System.Data.OracleClient (MariaDB behind it): the parameters of a command.
using System.Collections.Generic;

namespace System.Data.OracleClient
{
    public class OracleParameterCollection : List<OracleParameter>
    {
        public OracleParameter Add(string parameterName, OracleType oracleType)
        {
            OracleParameter parameter = new OracleParameter(parameterName, oracleType);
            Add(parameter);
            return parameter;
        }
    }
}
