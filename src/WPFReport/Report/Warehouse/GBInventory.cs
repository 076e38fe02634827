namespace WPFExcelReport
{
    /// <summary>
    /// 纱线结存（ICC_GLLG）：SPPART 回修标记为 FINISH，FBPART 翻布标记为 WBBDPART，STARTMTR 为库存
    /// </summary>
    public class GBInventory : WBInventory
    {
        /// <summary>
        /// STARTMTR becomes the base's ENDQTY with zero pieces; wakz is empty.
        /// </summary>
        public GBInventory(string ICCGLDAT, string ARTICLE, string GPGFARBE, string SPPART, string FBPART, double STARTMTR, string location)
            : base(ICCGLDAT, location, "", ARTICLE, SPPART, FBPART, 0, STARTMTR)
        {
        }
    }
}
