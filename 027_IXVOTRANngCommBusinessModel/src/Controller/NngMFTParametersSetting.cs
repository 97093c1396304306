using IXVOTRA.Common.Enum;
using System.Collections.Generic;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// 外置参数保存
    /// </summary>
    public class NngMftParametersSetting
    {
        /// <summary>
        /// 控制介质设置
        /// </summary>
        public PressureMedium Medium { get; set; }

        /// <summary>
        /// 是否检测前门
        /// </summary>
        public bool CheckFrontDoor { get; set; }

        /// <summary>
        /// 前门需要开启的时间
        /// </summary>
        public int FrontDoor_OpenWaitingTimeSeconds { get; set; }

        /// <summary>
        /// 容积设置
        /// </summary>
        public bool VolumeTypeIsFixed { get; set; }

        /// <summary>
        /// 负载体积扩张器误差值，采用整数(ML)
        /// </summary>
        public int VolumeML { get; set; }

        /// <summary>
        /// 控制可以调整的目标压力上下限
        /// </summary>
        public NngSystemControlPressureRange SystemControlPressureRange { get; set; } = new NngSystemControlPressureRange() { };

        #region  编辑模式

        /// <summary>
        /// 用户可编辑性。 False时，则表示图片和背光等都不可用
        /// </summary>
        public bool EditControlPressureRangeEnable { get; set; } = true;

        #endregion



        /// <summary>
        /// 当前档位所使用的Logo的名称(参照 IXVOTRA.Server.Module.UI.Logo.LogoNames)
        /// </summary>
        public string CurrentLogoName { get; set; }

        /// <summary>
        /// 当前模式所支持的所有Logo名称(参照 IXVOTRA.Server.Module.UI.Logo.LogoNames)
        /// </summary>
        public List<string> LogoNames { get; set; } = new List<string> { };

        /// <summary>
        /// 驱动级低功率设置
        /// </summary>
        public float DrvLowPower { get; set; } = 0.2f;

        /// <summary>
        /// CPS是否自检测开启
        /// </summary>
        public bool CPSAutoCheckEnable { get; set; } = false;

        /// <summary>
        /// 自适应死区设置
        /// </summary>
        public bool DeadBandSelfAdaptiveEnable { get; set; } = false;

        /// <summary>
        /// BoarPMFilter, SystemControlPressureRange and LogoNames are all created eagerly, so a new
        /// setting never has them null. Other defaults apply when nothing else is sent: DrvLowPower
        /// is 0.2 and EditControlPressureRangeEnable is true. CPSAutoCheckEnable,
        /// DeadBandSelfAdaptiveEnable and both shoot-through flags are false.
        /// ElectronicDecompressorShootThrough is not tied to
        /// IsSupportElectronicDecompressorShootThrough, and nothing here links them.
        /// </summary>
        public NngBoarPMFilter BoarPMFilter { get; set; } = new NngBoarPMFilter();

        /// <summary>
        /// 电控板是否支持电控减压器直通阀
        /// </summary>
        public bool IsSupportElectronicDecompressorShootThrough { get; set; } = false;

        /// <summary>
        /// 电控减压器直通阀 false：关闭 true：打开
        /// </summary>
        public bool ElectronicDecompressorShootThrough { get; set; } = false;
    }
}
