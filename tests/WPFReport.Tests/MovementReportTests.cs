/*
 * Runs the movement and yarn-stock queries against seeded tables. The constructor deletes every
 * row of the six tables used and inserts a fixed set before each test, so no test depends on
 * another's order. Balance flattens each ICC_WBMOV result row into type, start and end metres and
 * start and end piece counts, which the balance tests compare as strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class MovementReportTests
    {
        /// <summary>
        /// ART1 has only movements and no ICC_WBBST rows, while ART2 has only stock rows and no
        /// movements.
        /// </summary>
        public MovementReportTests()
        {
            Erp.Run("DELETE FROM ICC_WBMOV", "DELETE FROM ICC_WBBST", "DELETE FROM ICC_GLLG", "DELETE FROM GPDAT",
                "DELETE FROM GSDAT", "DELETE FROM GSCOLOR",
                // ART1: IN one piece of 100, then OUT 50 twice; customer 张三 as GB2312 bytes
                "INSERT INTO ICC_WBMOV (ICCWBMDAT, ICCWBMTYPE, ICCWBMWAKZ, ICCWBMBELEG, ICCWBMART, ICCWBMFARBE, ICCWBMVAR,"
                + " ICCWBMBESCHICH, ICCWBMDPART, ICCWBMNAME, ICCWBMAUFKRS, ICCWBMAUFLFD, ICCWBMAUFPOS, ICCWBMMTR) VALUES"
                + " (20261202, 'IN', 'F', 1, 'ART1', 'C1', '001', 'B1', 'D1', X'D5C5C8FD', 'AB', '0012', '003', 91440),"
                + " (20261203, 'OUT', 'F', 2, 'ART1', 'C1', '001', 'B1', 'D1', X'D5C5C8FD', 'AB', '0012', '003', 45720),"
                + " (20261204, 'OUT', 'F', 3, 'ART1', 'C1', '001', 'B1', 'D1', X'D5C5C8FD', 'AB', '0012', '003', 45720)",
                // ART2: two pieces in stock, no movement
                "INSERT INTO ICC_WBBST (ICCWBBDAT, ICCWBBWAKZ, ICCWBBART, ICCWBBFARBE, ICCWBBVAR, ICCWBBBESCHICH, ICCWBBDPART,"
                + " ICCWBBSTKNR, ICCWBBSSTKLG) VALUES (20261201, 'F', 'ART2', 'C2', '001', 'B1', 'D1', 'P1', 182880),"
                + " (20261201, 'F', 'ART2', 'C2', '001', 'B1', 'D1', 'P2', 91440)",
                // lot 1: YARN1, blank variant, 棉纱 白色, in two rows; lot 2: YARN2-001 without names
                "INSERT INTO ICC_GLLG VALUES ('00', 'L1', 'A', '10', 20261130, 12345), ('00', 'L1', 'A', '10', 20261130, 23456),"
                + " ('00', 'L2', 'A', '11', 20261130, 5000), ('00', 'L1', 'A', '10', 20261129, 99999), ('00', 'L1', 'A', '20', 20261130, 77777)",
                "INSERT INTO GPDAT VALUES ('00', 'L1', 'A', 'YARN1', '   ', 'C1', '', ''), ('00', 'L2', 'A', 'YARN2', '001', 'C2', '', '')",
                "INSERT INTO GSDAT VALUES ('00', 'YARN1', '   ', X'C3DEC9B4')",
                "INSERT INTO GSCOLOR VALUES ('00', 'YARN1', '   ', 'C1', X'B0D7C9AB')");
        }

        private static string[] Balance(DataSet ds)
        {
            return ds.Tables["ICC_WBMOV"].Rows.Cast<DataRow>()
                .Select(r => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4}", r["ICCWBMTYPE"],
                    Convert.ToDouble(r["STARTMTR"]), Convert.ToDouble(r["ENDMTR"]), r["STARTPCNUM"], r["ENDPCNUM"]))
                .ToArray();
        }

        [Fact]
        public void BuildWBBSTRunsTheBalancePerArticle()
        {
            FLTRMATMOVData data = new FLTRMATMOVData(new Dictionary<string, object> { { "OracleDB", Erp.Connection() } });

            DataSet ds = data.BuildWBBST(Erp.UI("20261201", "20261207", ""));

            // Expected order: ART1's movements by date, each starting from the previous end (0 to
            // 100 to 50 to 0, pieces 1 then 0), then ART2's 'AAA' line with 300 and 2 pieces at
            // both ends.
            Assert.Equal(new[] { "IN 0 100 0 1", "OUT 100 50 1 0", "OUT 50 0 0 0", "AAA 300 300 2 2" }, Balance(ds));
            Assert.Equal("张三", ds.Tables["ICC_WBMOV"].Rows[0]["ICCWBMNAME"]);
            // From 'AB', '0012' and '003', the expected ORDERNO joins the parts with hyphens and
            // drops the leading zeros.
            Assert.Equal("AB-12-3", ds.Tables["ICC_WBMOV"].Rows[0]["ORDERNO"]);
        }

        [Fact]
        public void GetRawDataAloneRunsTheBalance()
        {
            FLTRMATMOVData data = new FLTRMATMOVData { OracleDB = Erp.Connection() };

            // GetRawData with the parameterless constructor must give the same rows as BuildWBBST.
            DataSet ds = data.GetRawData(Erp.UI("20261201", "20261207", ""));

            Assert.Equal(new[] { "IN 0 100 0 1", "OUT 100 50 1 0", "OUT 50 0 0 0", "AAA 300 300 2 2" }, Balance(ds));
        }

        [Fact]
        public void BuildWBBSTWithoutStartDateGivesNoRows()
        {
            FLTRMATMOVData data = new FLTRMATMOVData { OracleDB = Erp.Connection() };

            // An empty start date must give a DataSet whose every table is empty, with no
            // exception.
            DataSet ds = data.BuildWBBST(Erp.UI("", "20261207", ""));

            Assert.All(ds.Tables.Cast<DataTable>(), t => Assert.Empty(t.Rows));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LoadICC_GLLGSumsTheDayBeforeTheStart(bool dictionary)
        {
            // True uses the dictionary constructor, which casts the "OracleDB" entry; false
            // assigns the public OracleDB field after the parameterless constructor.
            FLTRMATMOVData data = dictionary
                ? new FLTRMATMOVData(new Dictionary<string, object> { { "OracleDB", Erp.Connection() } })
                : new FLTRMATMOVData { OracleDB = Erp.Connection() };

            DataSet ds = data.LoadICC_GLLG(Erp.UI("20261201", "20261207", ""));

            // Sorting by ARTICLE makes the row assertions independent of query order.
            DataRow[] rows = ds.Tables["ICC_GLLG"].Select("", "ARTICLE");
            // Lot L2's variant '001' is expected after a hyphen, while YARN1's blank '   ' variant
            // adds nothing.
            Assert.Equal(new[] { "YARN1", "YARN2-001" }, rows.Select(r => r["ARTICLE"]));
            Assert.Equal(new object[] { "棉纱", "白色", 35.8, 35.8 },
                new[] { rows[0]["GSGARNBEZ"], rows[0]["GSCBEZ"], Convert.ToDouble(rows[0]["STARTWEI"]), Convert.ToDouble(rows[0]["ENDWEI"]) });
            // YARN2 has no GSDAT or GSCOLOR rows, and its names are expected as "" rather than
            // DBNull.
            Assert.Equal(new object[] { "", "", 5.0 },
                new[] { rows[1]["GSGARNBEZ"], rows[1]["GSCBEZ"], Convert.ToDouble(rows[1]["STARTWEI"]) });
        }
    }
}
