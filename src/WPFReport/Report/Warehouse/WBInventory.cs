/*
 * Holds one stock balance: the three key properties are fixed at construction, while start and end
 * pieces and quantity stay settable for callers to update.
 */
namespace WPFExcelReport
{
    /// <summary>
    /// 动态库存：品号+回修标记+翻布标记 的结存。
    /// 首次出现时的库存（片数，米数）记入 ENDPCNUM、ENDQTY，BalanceQty 由此累计；STARTPCNUM、STARTQTY 保持 0
    /// </summary>
    public class WBInventory
    {
        public WBInventory(string date, string location, string wakz, string article, string finish, string dpart, int pcnum, double qty)
        {
            ARTICLE = article;
            FINISH = finish;
            WBBDPART = dpart;
            ENDPCNUM = pcnum;
            ENDQTY = qty;
        }

        public string ARTICLE { get; }
        public string FINISH { get; }
        public string WBBDPART { get; }
        public int STARTPCNUM { get; set; }
        public double STARTQTY { get; set; }
        /// <summary>
        /// GBInventory passes a piece count of 0, so for yarn balances only ENDQTY carries the
        /// stock.
        /// </summary>
        public int ENDPCNUM { get; set; }
        public double ENDQTY { get; set; }
    }
}
