/*
 * Six display kinds, with Common as value 0, the one default(ExtendInfoShowType) gives.
 */
namespace IXVOTRA.UI
{
    /// <summary>
    /// 扩展信息显示类型（决定扩展信息项用哪种图标/布局显示）
    /// </summary>
    public enum ExtendInfoShowType
    {
        Common,
        Pressure,
        Regulator,
        SP2P,
        Supply,
        Switch,
    }
}
