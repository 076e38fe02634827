/*
 * Runs the warehouse report from the command line. It builds a one-row UI table from the start
 * date, end date and finish code, and passes an Oracle connection to FLTRMATMOVData through the
 * global parameter dictionary. It then prints the movement balance, the opening yarn stock and the
 * colour description; each Print call names, in order, the columns of one result table to show.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;

namespace WPFExcelReport
{
    /// <summary>
    /// 仓库出入库报表示例：如报表窗口一样使用 FLTRMATMOVData
    /// Usage: Example 起始日期 结束日期 (yyyyMMdd) 后整理代码
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: Example WBSRTDATE WBENTDATE WBBBESCHICH");
                return;
            }
            DataTable dtUI = new DataTable("UI");
            foreach (string column in new[] { "WBSRTDATE", "WBENTDATE", "WBBBESCHICH", "COLORDES" })
            {
                dtUI.Columns.Add(column, typeof(string));
            }
            // The report methods read the filter values from this row, and GetCOLORDES writes
            // COLORDES back into it, which the last line prints.
            DataRow dwUI = dtUI.Rows.Add(args[0], args[1], args[2], "");
            string connectionString = Environment.GetEnvironmentVariable("WPFREPORT_ORACLEDB")
                ?? "Data Source=127.0.0.1:3307/erp;User ID=erp;Password=erp";
            Dictionary<string, object> DicGlobalPara = new Dictionary<string, object>();
            // BaseFunction's dictionary constructor casts this entry, so the key must be exactly
            // "OracleDB" and the value an OracleConnection.
            DicGlobalPara["OracleDB"] = new OracleConnection(connectionString);
            FLTRMATMOVData data = new FLTRMATMOVData(DicGlobalPara);

            DataSet dsWBMOV = data.BuildWBBST(dwUI);
            Console.WriteLine("出入库 ICC_WBMOV: 日期 类型 品号 回修 翻布 客户 专案 期初 入库 出库 调节 期末 期初片数 期末片数");
            Print(dsWBMOV.Tables["ICC_WBMOV"], "ICCWBMDAT", "ICCWBMTYPE", "ARTICLE", "ICCWBMBESCHICH", "ICCWBMDPART",
                "ICCWBMNAME", "ORDERNO", "STARTMTR", "INMTR", "OUTMTR", "ADJMTR", "ENDMTR", "STARTPCNUM", "ENDPCNUM");
            Console.WriteLine("期初结存 ICC_GLLG: 品号 品名 颜色 颜色名称 重量");
            Print(data.LoadICC_GLLG(dwUI).Tables["ICC_GLLG"], "ARTICLE", "GSGARNBEZ", "GPGFARBE", "GSCBEZ", "STARTWEI");
            data.GetCOLORDES(new DataSet(), dwUI);
            Console.WriteLine("颜色描述 " + dwUI["WBBBESCHICH"] + ": " + dwUI["COLORDES"]);
        }

        private static void Print(DataTable dtTarget, params string[] columns)
        {
            foreach (DataRow dwItem in dtTarget.Rows)
            {
                // Each row prints as its listed column values joined by " | ", so a misspelt
                // column name throws.
                Console.WriteLine("  " + string.Join(" | ", columns.Select(column => dwItem[column])));
            }
        }
    }
}
