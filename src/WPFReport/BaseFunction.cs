/*
 * Base class for report data classes: it holds the shared connection and result fields and helpers
 * that run a command into a new DataSet, replace DBNull with type defaults, shift yyyyMMdd dates
 * by days and merge a table into a DataSet. The connection either comes from the global parameter
 * dictionary or is assigned to the public OracleDB field after the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using System.Text;

namespace WPFExcelReport
{
    /// <summary>
    /// 报表数据类的基类：数据库连接与公用函数
    /// </summary>
    public class BaseFunction
    {
        #region constructure

        /// <summary>
        /// Runs once before the class or any derived report is first used, so encoding lookups by
        /// code-page name work from then on.
        /// </summary>
        static BaseFunction()
        {
            //gb2312 needs the code-pages provider
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
        public BaseFunction()
        {
        }
        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            OracleDB = (OracleConnection)DicGlobalPara["OracleDB"];
        }
        #endregion

        #region class variable
        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand;
        public DataSet dsResult;
        public string ABPOS = "";
        #endregion

        #region common function
        /// <summary>
        /// 执行查询，返回结果
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand orlCommand)
        {
            DataSet ds = new DataSet();
            // Each call returns a new DataSet, so results of separate queries stay apart until
            // combined with ImportDataTable.
            new OracleDataAdapter(orlCommand).Fill(ds);
            return ds;
        }

        /// <summary>
        /// 空值改为类型的缺省值（"" 或 0）
        /// </summary>
        public void SetDefault(DataTable dtTarget)
        {
            foreach (DataRow dwItem in dtTarget.Rows)
            {
                foreach (DataColumn dc in dtTarget.Columns)
                {
                    if (dwItem[dc] != DBNull.Value)
                    {
                        continue;
                    }
                    // Strings become ""; value types get their default through Activator (0,
                    // false, DateTime.MinValue); other reference types such as byte[] stay DBNull.
                    if (dc.DataType == typeof(string))
                    {
                        dwItem[dc] = "";
                    }
                    else if (dc.DataType.IsValueType)
                    {
                        dwItem[dc] = Activator.CreateInstance(dc.DataType);
                    }
                }
            }
        }

        /// <summary>
        /// yyyyMMdd 加天数，日期无效时返回 null
        /// </summary>
        public string GetDateAddDays(string date, int days)
        {
            DateTime day;
            // Example: ("20261201", -1) gives "20261130"; "" or "2026-12-01" fails the exact parse
            // and gives null.
            if (!DateTime.TryParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day))
            {
                return null;
            }
            return day.AddDays(days).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 把表的记录并入 dsTarget
        /// </summary>
        public DataSet ImportDataTable(DataSet dsTarget, DataTable dtSource)
        {
            // Merge adds the table by name if dsTarget lacks it; rows whose primary key matches
            // are overwritten, others appended.
            dsTarget.Merge(dtSource);
            return dsTarget;
        }
        #endregion
    }
}
