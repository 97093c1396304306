/*
 * Automatic tare progress: not started, in progress, or finished.
 */
namespace IXVOTRA.BLL.Controller.Enums
{
    /// <summary>
    /// 自动去皮状态
    /// </summary>
    public enum AutoZeroStatus
    {
        None,
        Doing,
        Done,
    }
}
