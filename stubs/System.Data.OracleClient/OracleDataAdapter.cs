// Stand-in for System.Data.OracleClient (MariaDB behind it): Fill runs the Oracle command on MariaDB
// through MySqlConnector, in MariaDB's Oracle mode. What that mode lacks is rewritten here:
// :NAME placeholders become @NAME, '' is bound as NULL, and the (+) outer joins become LEFT JOINs.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace System.Data.OracleClient
{
    public class OracleDataAdapter
    {
        private readonly OracleCommand command;

        public OracleDataAdapter(OracleCommand command)
        {
            this.command = command;
        }

        public int Fill(DataSet dataSet)
        {
            using (MySqlConnection connection = new MySqlConnection(command.Connection.MariaDbConnectionString))
            {
                connection.Open();
                new MySqlCommand("SET sql_mode='ORACLE,EMPTY_STRING_IS_NULL'", connection).ExecuteNonQuery();
                string sql = Regex.Replace(OuterJoins(command.CommandText), @"(?<![\w:]):(\w+)", "@$1");
                MySqlCommand mysqlCommand = new MySqlCommand(sql, connection);
                foreach (OracleParameter parameter in command.Parameters)
                {
                    object value = parameter.Value == null || "".Equals(parameter.Value) ? DBNull.Value : parameter.Value;
                    mysqlCommand.Parameters.AddWithValue("@" + parameter.ParameterName, value);
                }
                return new MySqlDataAdapter(mysqlCommand).Fill(dataSet);
            }
        }

        /// <summary>
        /// "AND x = T.col(+)" leaves the WHERE for the ON of "LEFT JOIN T"; the other tables of the FROM list
        /// stay together in parentheses before the joins.
        /// </summary>
        private static string OuterJoins(string sql)
        {
            Dictionary<string, List<string>> joins = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            // Only "AND x = T.col(+)" with (+) on the right and a comma FROM list followed by
            // WHERE is rewritten. Oracle also accepts (+) on the left.
            sql = Regex.Replace(sql, @"\s+AND\s+([\w.]+)\s*=\s*(\w+)\.(\w+)\s*\(\+\)", m =>
            {
                string alias = m.Groups[2].Value;
                if (!joins.ContainsKey(alias))
                {
                    joins[alias] = new List<string>();
                }
                joins[alias].Add(m.Groups[1].Value + " = " + alias + "." + m.Groups[3].Value);
                return "";
            }, RegexOptions.IgnoreCase);
            if (joins.Count == 0)
            {
                return sql;
            }
            Match from = Regex.Match(sql, @"\bFROM\s+(.+?)\s+WHERE\b", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            List<string> tables = from.Groups[1].Value.Split(',').Select(t => t.Trim()).ToList();
            Func<string, string> aliasOf = t => t.Split(' ', StringSplitOptions.RemoveEmptyEntries).Last();
            string fromList = "FROM (" + string.Join(",", tables.Where(t => !joins.ContainsKey(aliasOf(t)))) + ")";
            foreach (string table in tables.Where(t => joins.ContainsKey(aliasOf(t))))
            {
                fromList += " LEFT JOIN " + table + " ON " + string.Join(" AND ", joins[aliasOf(table)]);
            }
            return sql.Substring(0, from.Index) + fromList + " WHERE" + sql.Substring(from.Index + from.Length);
        }
    }
}
