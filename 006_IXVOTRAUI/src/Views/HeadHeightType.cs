namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 液柱高度键盘的用途：控制设置 / 自动校准
    /// </summary>
    public enum HeadHeightType
    {
        Control,
        AutoCalibrate,
    }
}
