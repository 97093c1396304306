using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels.Backup
{
    /// <summary>
    /// “自动步进压力点选择范围”弹窗的视图模型
    /// </summary>
    public class AutoStepSelectRangeViewModel : WindowViewModelBase
    {
        #region 构造函数  
        /// <summary>
        /// 构造函数：初始化视图模型
        /// </summary>
        public AutoStepSelectRangeViewModel()
        {

        }
        #endregion
    }
}
