/*
 * Builds a warehouse movement report from Oracle data for the date range in a row's WBSRTDATE and
 * WBENTDATE. It loads opening stock and daily movements and works out a running start and end
 * balance per article key. BuildWBBST runs the steps: LoadICC_GLLG first fills the ICC_GBMOVSUM
 * table in setGBDATINV and rebuilds the shared ListGBInventory, then GetRawData balances its rows
 * against entries in that same list. The order of the query rows and the order of these calls
 * therefore decide every computed balance. Text columns are re-decoded from Latin-1 bytes as
 * GB2312, and each public method logs exceptions through Tracer and returns its DataSet, which may
 * be empty or partial after a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OracleClient;
using ReflectionStudio.Core;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Helper;
using ReflectionStudio.Core.CollectionsGeneric;
using ReflectionStudio.Core.ComponentModel;
using System.Collections;

namespace WPFExcelReport
{
    /// <summary>
    /// Report state is kept in fields between calls: setGBDATINV holds the ICC_GBMOVSUM schema
    /// built in Init, and ListGBInventory holds running balances that LoadICC_GLLG resets and
    /// BalanceQty advances. Because every call writes into these shared fields, interleaving two
    /// report runs on one instance mixes their balances.
    /// </summary>
    public class FLTRMATMOVData : BaseFunction
    {
        #region constructure

        public FLTRMATMOVData()
        {
            // Both constructors run Init, so the operation-type list and the ICC_GBMOVSUM schema
            // exist before any query method is called.
            Init();
        }
        public FLTRMATMOVData(Dictionary<string, object> DicGlobalPara)
            : base(DicGlobalPara)//DicGlobalPara传入某个窗口的全局变量，并设置好连接数据库的变量
        {
            Init();
        }
        /// <summary>
        /// The column order defined here must match the select list of LoadICC_GLLG position by
        /// position, because that method copies each result row in with ItemArray; ICCGLDAT is
        /// typed Int32, so the date value from the query must convert to an integer.
        /// </summary>
        private void Init()
        {
            BuildTrisList();
            tbGBMOVEMENT = new DataTable("ICC_GBMOVSUM");
            tbGBMOVEMENT.Columns.Add("ICCGLDAT",typeof(Int32));   //日期
            tbGBMOVEMENT.Columns.Add("ARTICLE", typeof(string));  //品号
            tbGBMOVEMENT.Columns.Add("ARTICLEDES", typeof(string));  //品名
            tbGBMOVEMENT.Columns.Add("COLOR", typeof(string));  //颜色
            tbGBMOVEMENT.Columns.Add("COLORDES", typeof(string));  //颜色名称
            tbGBMOVEMENT.Columns.Add("SPPART", typeof(string));  //回修标记 
            tbGBMOVEMENT.Columns.Add("FBPART", typeof(string));  //翻布标记
            tbGBMOVEMENT.Columns.Add("TYPE", typeof(string));  //发票类型
            tbGBMOVEMENT.Columns.Add("SUPPLIER", typeof(string));  //客户
            tbGBMOVEMENT.Columns.Add("DES", typeof(string));  //客户名称
            tbGBMOVEMENT.Columns.Add("ORDERNO", typeof(string));  //专案
            tbGBMOVEMENT.Columns.Add("STARTWEI", typeof(double));
            tbGBMOVEMENT.Columns.Add("INWEI", typeof(double));
            tbGBMOVEMENT.Columns.Add("OUTWEI", typeof(double));
            tbGBMOVEMENT.Columns.Add("ADJWEI", typeof(double));
            tbGBMOVEMENT.Columns.Add("ENDWEI", typeof(double));
            // Merging puts the schema into setGBDATINV; LoadICC_GLLG and BuildWBBST look the table
            // up by the name ICC_GBMOVSUM, so renaming either side breaks that lookup.
            setGBDATINV.Merge(tbGBMOVEMENT);
        }
        #endregion
        //Define the class level varables here
        #region class variable
        private ArrayList ListTris = new ArrayList();  //操作单据列表
        /// <summary>
        /// Built once per instance from PathHelper.ApplicationPath plus the relative
        /// Report\Warehouse path.
        /// </summary>
        private String fileGBDATINV = System.IO.Path.Combine( PathHelper.ApplicationPath, @"Report\Warehouse\GBDATINV.xml");

        /// <summary>
        /// Holds the ICC_GBMOVSUM table; nothing in this class clears it, so rows added by each
        /// LoadICC_GLLG call stay for the life of the instance.
        /// </summary>
        private DataSet setGBDATINV = new DataSet();
        public bool flagstartmtr = false;
        /// <summary>
        /// to define wether to regenerate the adjust data of last month
        /// </summary>
        public bool flagRegenerateLastMonthData = false;

        string InvDate;
        string LASTINVDATE;
        /// <summary>
        /// Include the wbtypes in the report。
        /// </summary>
        string TrisInclude = "";

        /// <summary>
        /// Running balance entries shared by LoadICC_GLLG, which replaces the list, and BalanceQty,
        /// which searches it by article, finish and DPART and appends to it; entries are stored as
        /// object, so each reader casts to the type it expects.
        /// </summary>
        ArrayList ListGBInventory = new ArrayList();
        DataTable tbGBDATINV;
        List<GBMOVEMENT> ListGBMOVEMENT;
        List<WGSummary> ListWGSummary;

        public Int32 ThreadCount;
        string OrderNum;
        DataTable tbGBMOVEMENT;
        #endregion

        #region private function BuildTrisList()
        /// <summary>
        /// Each TrisType pairs a type code with a sign, "+" or "-", and a label; the list is
        /// replaced on every call, so its contents and order are exactly the sequence below.
        /// </summary>
        private void BuildTrisList()
        {
            //Build WB TYPES
            ListTris = new ArrayList();
            TrisType c = null;

            // Codes are each followed by a semicolon, including the last one.
            TrisInclude = "01;10;11;13;";

            c = new TrisType("01", "+", "净长");
            ListTris.Add(c);
            c = new TrisType("10", "+", "货物收入");
            ListTris.Add(c);         
            c = new TrisType("11", "+", "货物收入");
            ListTris.Add(c);
            c = new TrisType("12", "-", "销售返回");
            ListTris.Add(c);
            c = new TrisType("13", "+", "产品录入");
            ListTris.Add(c);
            c = new TrisType("20", "-", "货物发出");
            ListTris.Add(c);
            c = new TrisType("21", "+", "货物进入");
            ListTris.Add(c);
            c = new TrisType("26", "-", "旧布卷减少");
            ListTris.Add(c);
            c = new TrisType("27", "+", "新布卷增加");
            ListTris.Add(c);
            c = new TrisType("31", "-", "发货");
            ListTris.Add(c);
            c = new TrisType("32", "+", "退货");
            ListTris.Add(c);
            c = new TrisType("36", "-", "生产消耗");
            ListTris.Add(c);
            c = new TrisType("40", "-", "等级修改减少");
            ListTris.Add(c);
            c = new TrisType("41", "-", "等级修改增加");
            ListTris.Add(c);
            c = new TrisType("42", "+", "库存修正减少");
            ListTris.Add(c);
            c = new TrisType("43", "+", "库存修正增加");
            ListTris.Add(c);
            c = new TrisType("48", "-", "生产差异-");
            ListTris.Add(c);
            c = new TrisType("49", "+", "生产差异+");
            ListTris.Add(c);
            c = new TrisType("51", "+", "消耗差异");
            ListTris.Add(c);
            c = new TrisType("61", "-", "留位");
            ListTris.Add(c);
            c = new TrisType("62", "+", "取消留位");
            ListTris.Add(c);
            c = new TrisType("64", "+", "留位剪布");
            ListTris.Add(c);
            c = new TrisType("65", "+", "锁定");
            ListTris.Add(c);
            c = new TrisType("66", "+", "解锁");
            ListTris.Add(c);
            c = new TrisType("69", "+", "其他修正");
            ListTris.Add(c); 
            c = new TrisType("80", "+", "发票数量");
            ListTris.Add(c);
            c = new TrisType("88", "-", "价值更改-");
            ListTris.Add(c);
            c = new TrisType("89", "+", "价值更改");
            ListTris.Add(c);        
            c = new TrisType("IN", "+", "系统自动调节");
            ListTris.Add(c);
        }
        #endregion
        /// <summary>
        /// 装载ICC_GLLG结表数据并添加到最终库存表中
        /// </summary>
       public DataSet LoadICC_GLLG(DataRow dwABPOS)
        {
            // ds receives the raw query result only at the end; if anything throws earlier, the
            // empty ds is returned and ListGBInventory may still hold a previous call's entries or
            // be only partly rebuilt.
            DataSet ds = new DataSet();
            DataSet ds2 = new DataSet();
            DataTable dtTarget =null;
            String fieldname;
              // EDATE is read but the query below uses only a single stock date.
              string SDATE = dwABPOS["WBSRTDATE"].ToString().Trim();
               string EDATE= dwABPOS["WBENTDATE"].ToString().Trim();
                // The stock date is derived from the start date through GetDateAddDays with -1;
                // this local hides the InvDate field, which stays unset here.
                string InvDate=GetDateAddDays(SDATE, -1);
            try
            {
                OracleCommand orlReadCommand = OracleDB.CreateCommand();

                // Opening stock per article, color and the SPPART and FBPART marks on that date,
                // for stock types 10 to 13. DECODE keeps GPGART alone when the trimmed variant is
                // empty (Oracle treats '' as NULL and DECODE matches NULL to NULL), otherwise
                // joins article-variant. Each net value is divided by 1000, summed and rounded to
                // one decimal: 5000 and 7345 give 12.3. The (+) outer joins keep stock rows
                // lacking a GSDAT or GSCOLOR match, with empty descriptions.
                orlReadCommand.CommandText = "SELECT A.ICCGLDAT,"
                + "DECODE(TRIM(B.GPGVAR),'',TRIM(B.GPGART),TRIM(B.GPGART)||'-'||B.GPGVAR) AS ARTICLE,"
                + "C.GSGARNBEZ, " //ARTICLE DES
                + "B.GPGFARBE,D.GSCBEZ,"//COLOR
                + "B.GPSPPART,B.GPFBPART,"
                + "'AAA' AS TYPE,"//发票类型
                + "'' AS SUPPLIER,  "//供应商
                + "'' AS DES,"//供应商名称
                + "'' AS ORDERNO,"//专案
                + "ROUND(SUM(A.ICCGLBSTNET/1000),1) AS STARTWEI,"//期初重量
                + "0 AS INWEI,0 AS OUTWEI, "//入库和出库重数0
                + " 0 AS ADJWEI,"//调节重量
                + "ROUND(SUM(A.ICCGLBSTNET/1000),1) AS ENDWEI "//期初=期末重量
                + "FROM ICC_GLLG A,GPDAT B,GSDAT C,GSCOLOR D " //新添加客户表
                + "WHERE A.ICCGLMANDANT = B.GPMANDANT "
                + " AND A.ICCGLPARTIE = B.GPPARTIE AND A.ICCGLPARTIEKZ = B.GPPARTIEKZ "
                + " AND B.GPMANDANT = C.GSMANDANT(+) AND B.GPGART = C.GSART(+) "
                + " AND B.GPGVAR = C.GSVAR(+) AND B.GPMANDANT = D.GSCMANDANT(+) "
                + " AND B.GPGART = D.GSCART(+) AND B.GPGVAR = D.GSCVAR(+) AND A.ICCGLLB IN ('10','11','12','13') "//库存类型
                + " AND B.GPGFARBE = D.GSCFARBE(+) AND A.ICCGLDAT = :INVDATE GROUP BY A.ICCGLDAT,"//期初日的数据
                + "DECODE(TRIM(B.GPGVAR),'',TRIM(B.GPGART),TRIM(B.GPGART)||'-'||B.GPGVAR),"
                + " C.GSGARNBEZ,B.GPGFARBE,D.GSCBEZ,B.GPSPPART,B.GPFBPART  ";
                // A null stock date is bound as an empty string, which Oracle treats as NULL, so
                // the equality matches no rows and the loops below see no new data.
                orlReadCommand.Parameters.Add("INVDATE", OracleType.NVarChar).Value = InvDate ?? "";

                ds2 = base.Connect2Proxy(orlReadCommand);
                if (ds2.Tables.Count > 0)
                {
                    dtTarget = ds2.Tables[0];
                    dtTarget.TableName = "ICC_GLLG";
                    SetDefault(dtTarget);
                    fieldname = "";
                    DataRow dwTarget = null;
                    byte[] encodedBytes = null;
                    string Value;
                    ListGBMOVEMENT = new List<GBMOVEMENT>();
                    // Rows go into the table held in setGBDATINV rather than the one created in
                    // Init, because that is the table BuildWBBST later reads.
                    tbGBMOVEMENT = setGBDATINV.Tables["ICC_GBMOVSUM"];
                    foreach (DataRow dwItem in dtTarget.Rows)
                    {
                        //GSGARNBEZ
                        fieldname = "GSGARNBEZ";
                        // Latin-1 maps each character to exactly one byte, so this recovers the
                        // raw bytes as returned and reads them again as GB2312 to get the Chinese
                        // text; the same round trip is repeated for each text column below.
                        encodedBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwItem[fieldname].ToString().Trim());
                        Value = System.Text.Encoding.GetEncoding("gb2312").GetString(encodedBytes);
                        dwItem[fieldname] = Value;

                        //GSCBEZ
                        fieldname = "GSCBEZ";
                        encodedBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwItem[fieldname].ToString().Trim());
                        Value = System.Text.Encoding.GetEncoding("gb2312").GetString(encodedBytes);
                        dwItem[fieldname] = Value;

                        //SUPPLIER
                        fieldname = "SUPPLIER";
                        // SUPPLIER and DES are empty literals in this query, so their round trip
                        // yields empty strings.
                        encodedBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwItem[fieldname].ToString().Trim());
                        Value = System.Text.Encoding.GetEncoding("gb2312").GetString(encodedBytes);
                        dwItem[fieldname] = Value;

                        //DES
                        fieldname = "DES";
                        encodedBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwItem[fieldname].ToString().Trim());
                        Value = System.Text.Encoding.GetEncoding("gb2312").GetString(encodedBytes);
                        dwItem[fieldname] = Value;

                        dwTarget = tbGBMOVEMENT.NewRow();
                        // ItemArray copies values by position, so the query's sixteen columns must
                        // line up with the sixteen defined in Init; GSGARNBEZ lands in ARTICLEDES
                        // and GPGFARBE in COLOR.
                        dwTarget.ItemArray = dwItem.ItemArray;
                        tbGBMOVEMENT.Rows.Add(dwTarget);
                    }
                }

                //Build ListGBINV 计算QTY
                ListGBInventory = new ArrayList();
                foreach (DataRow dw in tbGBMOVEMENT.Rows)
                {
                    string ARTICLE, GPGFARBE, SPPART, FBPART, ICCGLDAT;
                    Double STARTMTR;

                    ARTICLE = dw["ARTICLE"].ToString();
                    GPGFARBE = dw["COLOR"].ToString();
                    SPPART = dw["SPPART"].ToString();
                    FBPART = dw["FBPART"].ToString();
                    ICCGLDAT = dw["ICCGLDAT"].ToString();
                    // STARTWEI passes through its string form to a double rounded to one decimal
                    // and becomes the opening quantity of an entry keyed by date, article, color
                    // and the two marks.
                    STARTMTR = Math.Round(Convert.ToDouble(dw["STARTWEI"].ToString()), 1);
                    GBInventory gb = new GBInventory(ICCGLDAT, ARTICLE, GPGFARBE, SPPART, FBPART, STARTMTR, "  ");
                    ListGBInventory.Add(gb);
                }
        
                // BuildWBBST ignores this return value and relies on the shared state filled
                // above.
                ds.Merge(ds2);
           
            }
            catch (Exception er)
            {
                // Errors are only logged; the caller gets ds as it stands.
                Tracer.Error(er.StackTrace, er);
            }
            return ds;
        }

        /// <summary>
        /// 读取WBBST，WBMOV数据
        /// </summary>
        public DataSet GetRawData(DataRow dwABPOS)
        {
            // ds2 holds the query result and is merged into ds only after every row has been
            // balanced, so ds stays empty if the query fails.
            DataSet ds = new DataSet();    DataSet ds2 = new DataSet();
            DataTable dtTarget = null;
            String fieldname;
            // Both dates are bound as strings, so ICCWBBDAT and ICCWBMDAT are compared against
            // them exactly as given.
            string SDATE = dwABPOS["WBSRTDATE"].ToString().Trim();
            string EDATE = dwABPOS["WBENTDATE"].ToString().Trim();
            try
            {
                // The query unions opening stock and movements. The first branch lists stock
                // flagged F on SDATE, grouped by date, article-color-variant and the BESCHICH and
                // DPART marks, but only for keys with no F movement from SDATE to EDATE inclusive,
                // so keys that do move take their opening balance from ListGBInventory. Length is
                // divided by 1000 and by 0.9144 and rounded to one decimal, e.g. a summed 91440
                // gives 100.0; COUNT gives pieces, and start equals end.
                OracleCommand orlReadCommand = OracleDB.CreateCommand();
                // The second branch sums F movements per day and type; DECODE routes each sum into
                // INMTR, OUTMTR or ADJMTR for the types 'IN ' (with its trailing space), 'OUT' and
                // 'ADJ', leaving zero elsewhere. Pieces add 1 per zero or positive length and -1
                // per negative one, so three receipts and one reversal give 2. ORDER BY 6,7,8,1,2
                // sorts by article, BESCHICH, DPART, date and type, keeping each key's rows
                // together in date order, which the running balance in BalanceQty depends on.
                orlReadCommand.CommandText = "select A.ICCWBBDAT AS ICCWBMDAT,"
                    + "'AAA' AS ICCWBMTYPE,"//库存出入类型
                    + "A.ICCWBBWAKZ AS ICCWBMWAKZ,"//品检标识
                    + "'' AS ICCWBMBS,"//库存状态
                    + "0 AS ICCWBMBELEG,"
                    + "TRIM(A.ICCWBBART)||'-'||TRIM(A.ICCWBBFARBE)||'-'||A.ICCWBBVAR AS ARTICLE,"//品号
                    + "A.ICCWBBBESCHICH AS ICCWBMBESCHICH,"//回修标记
                    + "A.ICCWBBDPART AS ICCWBMDPART,"//翻布标记
                    + "'' AS ICCWBMCODE,"//米数Code
                    + "'' AS ICCWBMNAME,"//客户名称
                    + "'' AS ICCWBMBDES,"//备注
                    + "'' AS ICCWBMAUFTYP,"//专案类别
                    + "'' AS ORDERNO,"//专案
                    + "ROUND(SUM(A.ICCWBBSSTKLG/1000/0.9144),1) AS STARTMTR,"//期初米数
                    + "COUNT(A.ICCWBBSTKNR) AS STARTPCNUM,"//期初片数,用于计算期初期末
                    + "0 AS INMTR,"//入库米数
                    + "0 AS INPCNUM,"//入库片数
                    + "0 AS OUTMTR,"//出库米数
                    + "0 AS OUTPCNUM,"//出库片数
                    + "0 AS ADJMTR,"//米数调节
                    + "ROUND(SUM(A.ICCWBBSSTKLG/1000/0.9144),1) AS ENDMTR,"//期末米数
                    + "COUNT(A.ICCWBBSTKNR) AS ENDPCNUM"//期末片数，用于计数期初期末计算
                    + " from icc_wbbst A "
                    + "where A.ICCWBBDAT = :SDATE "//期初日期间的数据
                    + "AND A.ICCWBBWAKZ = 'F' AND NOT EXISTS"//FTY
                    + "( SELECT '1' FROM ICC_WBMOV B WHERE "
                    + "B.ICCWBMWAKZ = 'F' AND A.ICCWBBWAKZ = B.ICCWBMWAKZ AND A.ICCWBBART = B.ICCWBMART " //条件：回修和品号都相符
                    + " AND A.ICCWBBVAR = B.ICCWBMVAR AND A.ICCWBBFARBE = B.ICCWBMFARBE "
                    + " AND A.ICCWBBBESCHICH = B.ICCWBMBESCHICH "
                    + " AND A.ICCWBBDPART = B.ICCWBMDPART "
                    + " AND B.ICCWBMDAT >= :SDATE AND B.ICCWBMDAT <= :EDATE)"
                    + " GROUP BY A.ICCWBBDAT,A.ICCWBBWAKZ,"
                    + "TRIM(A.ICCWBBART)||'-'||TRIM(A.ICCWBBFARBE)||'-'||A.ICCWBBVAR,"//品号
                    + " A.ICCWBBBESCHICH,A.ICCWBBDPART "//备注，回修标记
                    + " UNION ALL "//联合 
                    + " SELECT A.ICCWBMDAT,A.ICCWBMTYPE,A.ICCWBMWAKZ,"
                    + "A.ICCWBMBS,MAX(A.ICCWBMBELEG) AS ICCWBMBELEG, "
                    + " TRIM(A.ICCWBMART)||'-'||TRIM(A.ICCWBMFARBE)||'-'||A.ICCWBMVAR AS ARTICLE, "
                    + " A.ICCWBMBESCHICH,A.ICCWBMDPART,A.ICCWBMCODE,A.ICCWBMNAME,A.ICCWBMBDES,A.ICCWBMAUFTYP, "
                    + " A.ICCWBMAUFKRS||'-'||TO_NUMBER(A.ICCWBMAUFLFD)||'-'||TO_NUMBER(A.ICCWBMAUFPOS) AS ORDERNO, "
                    + " 0 AS STARTMTR, 0 AS STARTPCNUM, "
                    + " nvl(DECODE(A.ICCWBMTYPE,'IN ',ROUND(SUM(A.ICCWBMMTR/0.9144/1000),1),0),0) AS INMTR, "
                    + " nvl(DECODE(A.ICCWBMTYPE,'IN ',SUM(CASE WHEN ICCWBMMTR <0 THEN -1 ELSE 1 END),0),0) AS INPCNUM, "
                    + " nvl(DECODE(A.ICCWBMTYPE,'OUT',ROUND(SUM(A.ICCWBMMTR/0.9144/1000),1),0),0) AS OUTMTR, "
                    + " nvl(DECODE(A.ICCWBMTYPE,'OUT',SUM(CASE WHEN ICCWBMMTR <0 THEN -1 ELSE 1 END),0),0) AS OUTPCNUM, "
                    + " nvl(DECODE(A.ICCWBMTYPE,'ADJ',ROUND(SUM(A.ICCWBMMTR/0.9144/1000),1),0),0) AS ADJMTR, "
                    + " 0 AS ENDMTR,0 AS ENDPCNUM"
                     + " FROM ICC_WBMOV A "
                    + " WHERE A.ICCWBMWAKZ = 'F' "//FTY
                    + "AND A.ICCWBMDAT >= :SDATE AND A.ICCWBMDAT <= :EDATE "//主查询日期间的数据
                    + "GROUP BY A.ICCWBMDAT,A.ICCWBMTYPE,A.ICCWBMWAKZ,"
                    + " A.ICCWBMBS,TRIM(A.ICCWBMART)||'-'||TRIM(A.ICCWBMFARBE)||'-'||A.ICCWBMVAR, "
                    + " A.ICCWBMBESCHICH,A.ICCWBMDPART,A.ICCWBMCODE,A.ICCWBMNAME,A.ICCWBMBDES,A.ICCWBMAUFTYP, "
                    + " A.ICCWBMAUFKRS||'-'||TO_NUMBER(A.ICCWBMAUFLFD)||'-'||TO_NUMBER(A.ICCWBMAUFPOS)" //专案号
                    + " ORDER BY 6,7,8,1,2 ";
                // Each name is bound once and serves every place it appears, including the
                // subquery; ORDERNO joins AUFKRS with AUFLFD and AUFPOS converted to numbers, so
                // leading zeros drop, e.g. '0012' shows as 12.
                orlReadCommand.Parameters.Add("SDATE", OracleType.NVarChar).Value = SDATE;
                orlReadCommand.Parameters.Add("EDATE", OracleType.NVarChar).Value = EDATE;
                ds2 = base.Connect2Proxy(orlReadCommand);
                if (ds2.Tables.Count > 0)
                {
                    dtTarget = ds2.Tables[0];
                    // Renaming sets the table name that ds carries after the merge.
                    dtTarget.TableName = "ICC_WBMOV";
                    SetDefault(dtTarget);
                    byte[] encodedBytes = null;
                    string Value;
                    fieldname = "";
                    foreach (DataRow dwItem in dtTarget.Rows)
                    {
                        //ARTICLE
                        fieldname = "ARTICLE";
                        // ARTICLE, BESCHICH, DPART and NAME are re-decoded before balancing, so
                        // BalanceQty matches and stores the decoded text; rows are balanced in
                        // query order, each updating its key's running entry before the next row
                        // is read.
                        encodedBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwItem[fieldname].ToString().Trim());
                        Value = System.Text.Encoding.GetEncoding("gb2312").GetString(encodedBytes);
                        dwItem[fieldname] = Value;

                        fieldname = "ICCWBMBESCHICH";
                        encodedBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwItem[fieldname].ToString().Trim());
                        Value = System.Text.Encoding.GetEncoding("gb2312").GetString(encodedBytes);
                        dwItem[fieldname] = Value;

                        fieldname = "ICCWBMDPART";
                        encodedBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwItem[fieldname].ToString().Trim());
                        Value = System.Text.Encoding.GetEncoding("gb2312").GetString(encodedBytes);
                        dwItem[fieldname] = Value;

                        fieldname = "ICCWBMNAME";
                        encodedBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwItem[fieldname].ToString().Trim());
                        Value = System.Text.Encoding.GetEncoding("gb2312").GetString(encodedBytes);
                        dwItem[fieldname] = Value;

                        //生成动态库存
                        BalanceQty(dwItem);
                    }
                    // BalanceQty has already written STARTMTR, STARTPCNUM, ENDMTR and ENDPCNUM
                    // into these rows in place.
                    ds.Merge(ds2);
                }
            }
            catch (Exception er)
            {
                Tracer.Error(er.StackTrace, er);
            }
            return ds;
        }
        /// <summary>
        /// 生成动态库存
        /// </summary>
        /// <param name="dwICC_WBMOV"></param>
        private void BalanceQty(DataRow dwICC_WBMOV)
        {
            // Reads one query row, finds or creates the running entry for its key, then writes the
            // row's start and end values from that entry and advances it; an exception is logged
            // and leaves the row's balance columns as far as they had been written.
            string ICCWBMDAT, ICCWBMTYPE, ICCWBMWAKZ, ICCWBMBS;
            string ARTICLE, ICCWBMBESCHICH, ICCWBMDPART, ICCWBMCODE, ICCWBMNAME, ICCWBMBDES, ICCWBMAUFTYP;
            string ORDERNO;
            Double STARTMTR;
            Int32 STARTPCNUM;
            Double INMTR;
            Int32 INPCNUM;
            Double OUTMTR;
            Int32 OUTPCNUM;
            Double ADJMTR;
            WBInventory wbinv;
            try
            {
                ICCWBMDAT = dwICC_WBMOV["ICCWBMDAT"].ToString();
                ICCWBMTYPE = dwICC_WBMOV["ICCWBMTYPE"].ToString().Trim();
                ICCWBMWAKZ = dwICC_WBMOV["ICCWBMWAKZ"].ToString().Trim();
                ICCWBMBS = dwICC_WBMOV["ICCWBMBS"].ToString().Trim();
                ARTICLE = dwICC_WBMOV["ARTICLE"].ToString().Trim();
                ICCWBMBESCHICH = dwICC_WBMOV["ICCWBMBESCHICH"].ToString().Trim();
                ICCWBMDPART = dwICC_WBMOV["ICCWBMDPART"].ToString().Trim();
                ICCWBMCODE = dwICC_WBMOV["ICCWBMCODE"].ToString().Trim();
                ICCWBMNAME = dwICC_WBMOV["ICCWBMNAME"].ToString().Trim();
                ICCWBMBDES = dwICC_WBMOV["ICCWBMBDES"].ToString().Trim();
                ICCWBMAUFTYP = dwICC_WBMOV["ICCWBMAUFTYP"].ToString().Trim();
                ORDERNO = dwICC_WBMOV["ORDERNO"].ToString().Trim();
                // Piece counts go through Convert.ToInt16, so a value outside -32768 to 32767
                // throws and the catch below leaves this row unbalanced.
                STARTMTR = Math.Round(Convert.ToDouble(dwICC_WBMOV["STARTMTR"].ToString()), 1);
                STARTPCNUM = Convert.ToInt16(dwICC_WBMOV["STARTPCNUM"].ToString());
                INMTR = Math.Round(Convert.ToDouble(dwICC_WBMOV["INMTR"].ToString()), 1);
                INPCNUM = Convert.ToInt16(dwICC_WBMOV["INPCNUM"].ToString());
                OUTMTR = Math.Round(Convert.ToDouble(dwICC_WBMOV["OUTMTR"].ToString()), 1);
                OUTPCNUM = Convert.ToInt16(dwICC_WBMOV["OUTPCNUM"].ToString());
                ADJMTR = Math.Round(Convert.ToDouble(dwICC_WBMOV["ADJMTR"].ToString()), 1);

                
                wbinv = null;

                // The key is article, finish and DPART only, without the date, so consecutive days
                // of one key share a single entry; the loop keeps the last match when several
                // exist.
                var wbinvlist = from gb in ListGBInventory.Cast<WBInventory>()
                                where (gb.ARTICLE == ARTICLE && gb.FINISH == ICCWBMBESCHICH && gb.WBBDPART == ICCWBMDPART)
                                select gb;
                foreach (WBInventory gb in wbinvlist)
                {
                    wbinv = gb;
                }
                // A key not yet in the list gets an entry seeded with this row's start pieces and
                // length; for movement rows the query sets both to zero.
                if (wbinv == null)
                {
                    wbinv = new WBInventory(ICCWBMDAT, "HL", ICCWBMWAKZ, ARTICLE, ICCWBMBESCHICH, ICCWBMDPART, STARTPCNUM, STARTMTR);
                    ListGBInventory.Add(wbinv);
                }
                // With zero start pieces on the entry, the row's start is STARTQTY plus ENDQTY and
                // the new end adds this row's movement to that sum; STARTPCNUM is not changed in
                // this method, so the entry takes the same branch for every row of its key.
                if (wbinv.STARTPCNUM == 0)
                {
                    dwICC_WBMOV["STARTMTR"] = Math.Round(wbinv.STARTQTY + wbinv.ENDQTY, 1);
                    dwICC_WBMOV["STARTPCNUM"] = wbinv.STARTPCNUM + wbinv.ENDPCNUM;
                    wbinv.ENDPCNUM = wbinv.STARTPCNUM + wbinv.ENDPCNUM + INPCNUM - OUTPCNUM;
                    dwICC_WBMOV["ENDPCNUM"] = wbinv.ENDPCNUM;
                    wbinv.ENDQTY = Math.Round(wbinv.STARTQTY + wbinv.ENDQTY + INMTR - OUTMTR + ADJMTR, 1);
                    dwICC_WBMOV["ENDMTR"] = wbinv.ENDQTY;
                    // A zero end length shows zero pieces on the row, while the entry keeps its
                    // computed piece count for the next row; the else branch applies the same
                    // rule.
                    if (wbinv.ENDQTY == 0)
                    {
                        dwICC_WBMOV["ENDPCNUM"] = 0;
                    }
                }
                else
                {
                    // The row starts where the previous row of the key ended. Example: ENDQTY
                    // 100.0 and 5 pieces with INMTR 20.0, OUTMTR 5.0, ADJMTR 0, INPCNUM 2 and
                    // OUTPCNUM 1 give start 100.0 and 5, end 115.0 and 6, and the next row of this
                    // key starts at 115.0.
                    dwICC_WBMOV["STARTMTR"] = Math.Round(wbinv.ENDQTY, 1);
                    dwICC_WBMOV["STARTPCNUM"] = wbinv.ENDPCNUM;
                    // Adjustments change length only; pieces move only by IN and OUT counts.
                    wbinv.ENDPCNUM = wbinv.ENDPCNUM + INPCNUM - OUTPCNUM;
                    dwICC_WBMOV["ENDPCNUM"] = wbinv.ENDPCNUM;
                    wbinv.ENDQTY = Math.Round(wbinv.ENDQTY + INMTR - OUTMTR + ADJMTR, 1);
                    dwICC_WBMOV["ENDMTR"] = wbinv.ENDQTY;
                    if (wbinv.ENDQTY == 0)
                    {
                        dwICC_WBMOV["ENDPCNUM"] = 0;
                    }
                }
            }
            catch (Exception er)
            {
                Tracer.Error(er.StackTrace, er);
            }
        }

        /// <summary>
        /// 根据dwABPOS中的WBBBESCHICH查询颜色描述并导入dsTarget
        /// </summary>
        public DataSet GetCOLORDES(DataSet dsTarget, DataRow dwABPOS)
        {
            // Looks up the description for the finish code in WBBBESCHICH, writes it into the
            // passed row and replaces the COLORDES table in dsTarget.
            string tableName = "COLORDES";
            try
            {
                //Get Color Description
                orlReadCommand = OracleDB.CreateCommand();
                // Matches SDDAT rows whose key begins with '00' and whose next ten characters,
                // trimmed, equal the finish code, with SDSA '9998'; the description is characters
                // 2 to 31 of SDDATEN.
                orlReadCommand.CommandText = "SELECT DISTINCT SUBSTR(SDDATEN,2,30) AS COLORDES FROM SDDAT "
               + " WHERE SUBSTR(SDKEY,1,2)='00' AND trim(SUBSTR(SDKEY,3,10))=:ABPBESCHICH "
               + " AND SDSA = '9998' ";
                orlReadCommand.Parameters.Add("ABPBESCHICH", OracleType.NVarChar).Value = dwABPOS["WBBBESCHICH"].ToString().Trim();
                dsResult = base.Connect2Proxy(orlReadCommand); 
                //解析字符
                if (dsResult.Tables.Count > 0)
                {
                    dsResult.Tables[0].TableName = tableName;
                    byte[] encodedBytes = null;
                    string Value;
                    string fieldname = "";
                    foreach (DataRow dwCOLORDES in dsResult.Tables["COLORDES"].Rows)
                    {
                        fieldname = "COLORDES";
                        encodedBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(dwCOLORDES[fieldname].ToString().Trim());
                        Value = System.Text.Encoding.GetEncoding("gb2312").GetString(encodedBytes);
                        dwCOLORDES[fieldname] = Value;
                        // With several distinct descriptions each one overwrites COLORDES in
                        // dwABPOS, so the row keeps the last; the row must have a COLORDES column,
                        // or the write throws and is logged.
                        dwABPOS["COLORDES"] = dwCOLORDES["COLORDES"];
                    }
                }

                foreach (System.Data.DataTable dt in dsResult.Tables)
                {
                    // Clearing before the import keeps a previous lookup's rows from piling up in
                    // dsTarget.
                    if (dsTarget.Tables.Contains(tableName)) { dsTarget.Tables[tableName].Clear(); }
                    dsTarget = base.ImportDataTable(dsTarget, dt);
                }

                // AcceptChanges marks every row in dsTarget unchanged, including rows in its other
                // tables.
                dsTarget.AcceptChanges();
            }
            catch (Exception er)
            {
                Tracer.Error(er.StackTrace, er);
            }

            // On failure the dsTarget passed in is returned, possibly partly updated.
            return dsTarget;
        }


        /// <summary>
        /// 读入收发货表
        /// </summary>

        public DataSet BuildWBBST(DataRow dwUI)
        {
            // LoadICC_GLLG must run before GetRawData because it rebuilds ListGBInventory, which
            // GetRawData's balancing reads and extends.
            DataSet ds = new DataSet();
            DataSet ds2 = new DataSet();
            try
            {
                // Progress is reported to EventDispatcher listeners as each stage starts.
                EventDispatcher.Instance.RaiseStatus("查询开始", StatusEventType.Information);
                EventDispatcher.Instance.RaiseStatus("装载结存表", StatusEventType.BusyStart);
                
                LoadICC_GLLG(dwUI);                
                // The DataSet returned by LoadICC_GLLG is discarded; tbGBDATINV is pointed at the
                // filled ICC_GBMOVSUM table instead.
                tbGBDATINV = setGBDATINV.Tables["ICC_GBMOVSUM"];

                EventDispatcher.Instance.RaiseStatus("装载出入库记录", StatusEventType.BusyStart);
                ds2 = GetRawData(dwUI);
                
                EventDispatcher.Instance.RaiseStatus("计算结存", StatusEventType.BusyStart);
                
                // The caller receives only the balanced movement rows as table ICC_WBMOV; the
                // opening-weight table stays in setGBDATINV.
                ds.Merge(ds2);
                EventDispatcher.Instance.RaiseStatus("保存结存表", StatusEventType.BusyStart);

                EventDispatcher.Instance.RaiseStatus("查询完成", StatusEventType.Finished);
            }
            catch (Exception er)
            {
                // Failures are logged and ds is returned, empty unless the merge already ran.
                Tracer.Error(ABPOS + er.StackTrace, er);
            }

            return ds;
        }
    }
}
