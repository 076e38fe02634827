namespace WPFExcelReport
{
    /// <summary>
    /// 纱线出入记录（报表只建其列表）
    /// </summary>
    public class GBMOVEMENT
    {
    }
}
