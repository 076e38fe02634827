namespace WPFExcelReport
{
    /// <summary>
    /// 汇总记录（报表只声明其列表）
    /// </summary>
    public class WGSummary
    {
    }
}
