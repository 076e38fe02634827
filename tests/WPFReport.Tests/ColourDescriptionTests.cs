/*
 * Checks GetCOLORDES against the SDDAT table, which the constructor empties and refills before
 * each test because xUnit makes a new instance per test. A known finish code must give the decoded
 * description both in the returned COLORDES table and in the UI row.
 */
using System.Data;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class ColourDescriptionTests
    {
        /// <summary>
        /// The B2 row is keyed '01B2' rather than '00B2', and the B2 test expects no match.
        /// </summary>
        public ColourDescriptionTests()
        {
            // B1: 'X' then 红色 as GB2312 bytes in the latin1 column
            Erp.Run("DELETE FROM SDDAT",
                "INSERT INTO SDDAT VALUES ('9998', '00B1', X'58BAECC9AB'), ('9998', '01B2', X'58B0D7C9AB')");
        }

        [Fact]
        public void KnownFinishCodeGivesDecodedDescription()
        {
            FLTRMATMOVData data = new FLTRMATMOVData { OracleDB = Erp.Connection() };
            DataRow dwABPOS = Erp.UI("20261201", "20261207", "B1");

            DataSet ds = data.GetCOLORDES(new DataSet(), dwABPOS);

            Assert.Equal("红色", ds.Tables["COLORDES"].Rows[0]["COLORDES"]);
            Assert.Equal("红色", dwABPOS["COLORDES"]);
        }

        [Fact]
        public void UnknownFinishCodeSetsNothing()
        {
            FLTRMATMOVData data = new FLTRMATMOVData { OracleDB = Erp.Connection() };
            DataRow dwABPOS = Erp.UI("20261201", "20261207", "B2");
            // Presetting "old" shows whether GetCOLORDES touches the row when nothing is found.
            dwABPOS["COLORDES"] = "old";

            DataSet ds = data.GetCOLORDES(new DataSet(), dwABPOS);

            Assert.Empty(ds.Tables["COLORDES"].Rows);
            Assert.Equal("old", dwABPOS["COLORDES"]);
        }
    }
}
