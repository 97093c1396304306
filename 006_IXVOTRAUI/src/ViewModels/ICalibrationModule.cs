namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 校准模块（CalibrationModuleBase 的契约）
    /// </summary>
    public interface ICalibrationModule
    {
    }
}
