/*
 * Immutable movement type: the constructor sets code, sign and description once through get-only
 * properties.
 */
namespace WPFExcelReport
{
    /// <summary>
    /// 库存出入类型：代码，正负号，描述
    /// </summary>
    public class TrisType
    {
        public TrisType(string code, string sign, string description)
        {
            CODE = code;
            SIGN = sign;
            DESCRIPTION = description;
        }

        public string CODE { get; }
        public string SIGN { get; }
        public string DESCRIPTION { get; }
    }
}
