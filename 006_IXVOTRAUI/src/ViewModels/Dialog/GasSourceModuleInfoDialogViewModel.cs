/*
 * Fills the gas source module information dialog once, at construction, from a single
 * ModuleAPI.GetGasSourceModule call. Serial number, firmware version and range text are copied for
 * each source, S1 and S2, only when that source reports itself online. An offline source keeps
 * empty strings, so its fields show blank, and nothing refreshes the values afterwards.
 */
using Configuration;
using Framework;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel;


namespace IXVOTRA.UI.ViewModels.Dialog
{
    /// <summary>
    /// 气源模块信息弹窗视图模型
    /// </summary>
    public class GasSourceModuleInfoDialogViewModel : WindowViewModelMainBase
    {
        #region 模块信息字段
        private string _S1SN = string.Empty;
        /// <summary>
        /// S1气源模块序列号
        /// </summary>
        public string S1SN { get => _S1SN; set => SetProperty(ref _S1SN, value); }

        private string _S1Version = string.Empty;
        /// <summary>
        /// S1气源模块固件版本
        /// </summary>
        public string S1Version { get => _S1Version; set => SetProperty(ref _S1Version, value); }

        private string _S1Range = string.Empty;
        /// <summary>
        /// S1气源模块超压等级
        /// </summary>
        public string S1Range { get => _S1Range; set => SetProperty(ref _S1Range, value); }

        private string _S2SN = string.Empty;
        /// <summary>
        /// S2气源模块序列号
        /// </summary>
        public string S2SN { get => _S2SN; set => SetProperty(ref _S2SN, value); }

        private string _S2Version = string.Empty;
        /// <summary>
        /// S2气源模块固件版本
        /// </summary>
        public string S2Version { get => _S2Version; set => SetProperty(ref _S2Version, value); }

        private string _S2Range = string.Empty;
        /// <summary>
        /// S2气源模块超压等级
        /// </summary>
        public string S2Range { get => _S2Range; set => SetProperty(ref _S2Range, value); }
        #endregion

        /// <summary>
        /// 构造函数：初始化气源模块信息（在线则赋值，离线则保留空）
        /// </summary>
        public GasSourceModuleInfoDialogViewModel()
        {
            // The call is made directly, on the thread that builds the view model.
            NngGasSourcePMs gasSourceInfo = ModuleAPI.GetGasSourceModule();
            // S1气源
            if (gasSourceInfo.S1Online)
            {
                // The range shown is the module's preformatted text, not a number.
                S1SN = gasSourceInfo.S1SN;
                S1Version = gasSourceInfo.S1Version;
                S1Range = gasSourceInfo.S1RangeText;
            }
            // S2气源
            if (gasSourceInfo.S2Online)
            {
                // S2 is checked independently, so either source can be online without the other.
                S2SN = gasSourceInfo.S2SN;
                S2Version = gasSourceInfo.S2Version;
                S2Range = gasSourceInfo.S2RangeText;
            }
        }
    }
}
