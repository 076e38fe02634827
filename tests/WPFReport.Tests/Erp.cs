/*
 * Test helpers: ConnectionString uses the same environment variable and fallback as the example
 * program, Connection wraps it, Run executes raw SQL, and UI builds the one-row filter table the
 * report methods read.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using MySqlConnector;
using Xunit;

// the tests share one database: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WPFExcelReport.Tests
{
    /// <summary>
    /// The stand-in ERP database (stubs/oracle/start): its connection, rows put in, and the report's UI row.
    /// </summary>
    public static class Erp
    {
        public static string ConnectionString =>
            Environment.GetEnvironmentVariable("WPFREPORT_ORACLEDB") ?? "Data Source=127.0.0.1:3307/erp;User ID=erp;Password=erp";

        public static OracleConnection Connection()
        {
            return new OracleConnection(ConnectionString);
        }

        /// <summary>
        /// One connection serves all statements, run in order; they go straight to MySqlConnector
        /// under the server's default sql_mode, not the ORACLE mode and rewriting that
        /// OracleDataAdapter.Fill applies.
        /// </summary>
        public static void Run(params string[] statements)
        {
            using (MySqlConnection connection = new MySqlConnection(Connection().MariaDbConnectionString))
            {
                connection.Open();
                foreach (string statement in statements)
                {
                    new MySqlCommand(statement, connection).ExecuteNonQuery();
                }
            }
        }

        public static DataRow UI(string WBSRTDATE, string WBENTDATE, string WBBBESCHICH)
        {
            DataTable dtUI = new DataTable("UI");
            foreach (string column in new[] { "WBSRTDATE", "WBENTDATE", "WBBBESCHICH", "COLORDES" })
            {
                dtUI.Columns.Add(column, typeof(string));
            }
            // The row stays attached to its table so the report can read and write its columns by
            // name; COLORDES starts as "".
            return dtUI.Rows.Add(WBSRTDATE, WBENTDATE, WBBBESCHICH, "");
        }
    }
}
