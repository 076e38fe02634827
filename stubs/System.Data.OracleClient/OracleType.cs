// Stand-in for System.Data.OracleClient (MariaDB behind it): the parameter types that the report binds.
namespace System.Data.OracleClient
{
    /// <summary>
    /// Only NVarChar; the real enum has many more.
    /// </summary>
    public enum OracleType
    {
        NVarChar
    }
}
