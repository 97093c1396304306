using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.APP;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.Generic;
using Obdalio.Core;
using Obdalio.Core.Switch;
using SystemStatus = IXVOTRA.Common.Enum.SystemStatus;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// Snapshot of controller state sent to the app. StatisticsInfo, RealTimeInfo, ElectricalInfo,
    /// FrontDoorInfo, both diagnosis collections and ELSAROInfo are created with the object.
    /// NngLiquidCircuitInfo, NngGasCtrlInfo, both board live-data objects, ManualStepInfo,
    /// AutoStepInfo, LoadVolumeExpanderInfo, AuxiliaryInfo, ExtendInterfaceDOMode, ExceptionBytes
    /// and every string start null, so readers must check those before use. HeightCorrectionEnable
    /// is a public field, not a property, so any serializer or binder that reads only properties
    /// skips it. CalibrationIsStabled is nullable but starts false, so null appears only when a
    /// sender sets it. ExceptionBytes has no fixed length here. Value and ValueText, TargetValue
    /// and TargetValueText, and UnitID and the unit texts are separate members, and nothing here
    /// derives one from another. The attribute marks only this type; for formatters that honour it,
    /// every member type must be serializable too.
    /// </summary>
    [Serializable]
    public class NngLiveData
    {
        /// <summary>
        /// 高度修正使能状态
        /// </summary>
        public bool HeightCorrectionEnable;

        /// <summary>
        /// The using alias pins SystemStatus to IXVOTRA.Common.Enum.SystemStatus. Without the
        /// alias, the name can become ambiguous or bind to a same-named type from another imported
        /// namespace.
        /// </summary>
        public SystemStatus SystemStatus { get; set; }

        public ControllerBoardType BoardType { get; set; }

        /// <summary>
        /// BoardType, ControlBoardCategory and ControllerPMType are set independently. Nothing in
        /// this type keeps them consistent, so the sender must do that itself.
        /// </summary>
        public ControlBoardCategory ControlBoardCategory { get; set; }

        /// <summary>
        /// 控制介质
        /// </summary>
        public PressureMedium Medium { get; set; }

        /// <summary>
        /// 是否支持泵前单元
        /// </summary>
        public bool IsPumpAssemblySupport { get; set; }

        /// <summary>
        /// <para>电气压力调压器支持</para>
        /// <para>电气压力调压器：使用CO2和N2进行控制，并且支持配置上限压力或者具有常开/常闭阀。这些设备输出压力，类似于调压阀，而不管下游压力需求如何，X控制器都可使用相比排放口压力很小的上限压力进行排气，提高系统排气流速。</para>
        /// </summary>
        public bool HasElecPressureRugulator { get; set; }

        /// <summary>
        /// 供气源上限(kPa)
        /// </summary>
        public double SupplySourceUpperLimit { get; set; }

        /// <summary>
        /// 供气源试验上限(kPa)
        /// </summary>
        public double SupplySourceTestUpperLimit { get; set; }

        /// <summary>
        /// 实时下限
        /// </summary>
        public double LRV { get; set; }

        /// <summary>
        /// 实时上限
        /// </summary>
        public double URV { get; set; }
        /// <summary>
        /// 控制压力的文本显示
        /// </summary>
        public string RangeText { get; set; }
        /// <summary>
        /// 当前档位ID
        /// </summary>
        public string RangeId { get; set; }

        /// <summary>
        /// 当前档位逻辑编号(1,2,3...12)
        /// </summary>
        public int RangeLogicalId { get; set; }

        /// <summary>
        /// 控制器所使用的传感器类型
        /// </summary>
        public BoardPMType ControllerPMType { get; set; }

        /// <summary>
        /// 当前量程选择模式;
        /// <br />AutoRanging:表示自动量程
        /// <br />ManualRanging:表示手动量程
        /// <br />AutoRangingRemainHigh：表示自动量程保持2000kPA
        /// </summary>
        public RangeSelectionMode RangeSelectionMode { get; set; }

        /// <summary>
        /// 当前工作模式;
        /// <br />"ControllerMode":表示压力控制器，
        /// <br />"CalibratorMode":表示标定器
        /// </summary>
        public ControlWorkingPattern ControllerMode { get; set; }

        /// <summary>
        /// 设定值上下限使能
        /// </summary>
        public bool SetPointLimitsEnable { get; set; }

        /// <summary>
        /// 自动调零使能
        /// </summary>
        public bool AutoZeroEnable { get; set; }

        /// <summary>
        /// 去皮使能
        /// </summary>
        public bool TareEnable { get; set; }

        /// <summary>
        /// 去皮值
        /// </summary>
        public double TareValue { get; set; }

        /// <summary>
        /// 滤波使能
        /// </summary>
        public bool FilterEnable { get; set; }

        /// <summary>
        /// 升泄速率限制使能
        /// </summary>
        public bool SlewRateLimitEnable { get; set; }

        /// <summary>
        /// 卸压速率限制使能
        /// </summary>
        public bool VentSlewRateLimitEnable { get; set; }

        /// <summary>
        /// 目标值
        /// </summary>
        public double TargetValue { get; set; }

        /// <summary>
        /// 目标值的文本显示
        /// </summary>
        public string TargetValueText { get; set; }

        /// <summary>
        /// 压力类型
        /// </summary>
        public PressureType PType { get; set; }

        /// <summary>
        /// 压力单位
        /// </summary>
        public int UnitID { get; set; }

        /// <summary>
        /// 压力单位文本
        /// </summary>
        public string UnitText { get; set; }

        /// <summary>
        /// 全称单位文本
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 压力通讯单位文本
        /// </summary>
        public string UnitCommunicationText { get; set; }

        /// <summary>
        /// 速率单位文本
        /// </summary>
        public string RateUnitText { get; set; }

        /// <summary>
        /// 发送实时值
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// 发送的实时值的文本显示(文本型)
        /// </summary>
        public string ValueText { get; set; }

        /// <summary>
        /// 高度修正值
        /// </summary>
        public double HeightCorrectionValue { get; set; }

        /// <summary>
        /// 总数位
        /// </summary>
        public int Digits { get; set; }

        /// <summary>
        /// 小数位
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// 稳定判断位
        /// </summary>
        public bool IsStabled { get; set; }

        /// <summary>
        /// 压力是否溢出
        /// </summary>
        public bool IsOverRange { get; set; }

        /// <summary>
        /// 当前功能模块执行状态(数字型)
        /// </summary>
        public ControllerRunningStatus ControlStatus { get; set; }

        /// <summary>
        /// 控制器执行控制模式的进度(默认0%)
        /// </summary>
        public int ControlExecutinngProgress { get; set; }

        /// <summary>
        /// 当前已经执行的零位调整次数
        /// </summary>
        public int AutoZeroExecutedCount { get; set; }

        /// <summary>
        /// 液路信息
        /// </summary>
        public NngLiquidCircuitInfo NngLiquidCircuitInfo { get; set; }

        /// <summary>
        /// 气路板信息
        /// </summary>
        public NngGasControlInfo NngGasCtrlInfo { get; set; }

        /// <summary>
        /// 液路板实时信息
        /// </summary>
        public NngLiquidBoardLiveData LiquidBoardLiveData { get; set; }

        /// <summary>
        /// 气路板实时信息
        /// </summary>
        public NngGasBoardLiveData GasBoardLiveData { get; set; }

        /// <summary>
        /// 非硬件设备状态
        /// <br />切换时，才会传整个字典，其它情况下不传。APP端的字典中安一定的顺序显示在界面上
        /// </summary>
        public List<string> AuxiliaryInfo { get; set; }

        /// <summary>
        /// 控制面板上面的手动升阶和降阶
        /// </summary>
        public NngManualStepInfo ManualStepInfo { get; set; }

        /// <summary>
        /// 实时诊断
        /// </summary>
        public bool LiveDiagnosisAlarm { get; set; }

        /// <summary>
        /// 当前使用的传感器描述
        /// </summary>
        public byte PMStatus { get; set; }

        /// <summary>
        /// 当前使用的大气压传感器描述
        /// </summary>
        public BoardPMType ATMType { get; set; }

        /// <summary>
        /// 扩展接口状态
        /// </summary>
        public byte ExtendInterfaceStatus { get; set; }

        /// <summary>
        /// 扩展接口高低电平枚举
        /// </summary>
        public List<ExtendInterfaceOutputMode> ExtendInterfaceDOMode { get; set; }

        /// <summary>
        /// 当前的自动阶梯信息
        /// </summary>
        public NngAutoStepRunningInfo AutoStepInfo { get; set; }

        /// <summary>
        /// 压力开关类别
        /// </summary>
        public SwitchCategory PressureSwitchCategory { get; set; }

        /// <summary>
        /// 标定模式下校准的压力值
        /// </summary>
        public double CalibrationPMValue { get; set; }

        /// <summary>
        /// 当前的负载体积扩张器详情
        /// </summary>
        public NngLoadVolumeExpanderInfo LoadVolumeExpanderInfo { get; set; }

        /// <summary>
        /// 固件异常字节0-7位，bit1表示出现了异常，bit0表示无异常数
        /// </summary>
        public byte[] ExceptionBytes { get; set; }

        /// <summary>
        /// 统计信息
        /// </summary>
        public NngStatisticsInfo StatisticsInfo { get; set; } = new NngStatisticsInfo();

        /// <summary>
        /// 实时信息
        /// </summary>
        public NngRealTimeInfo RealTimeInfo { get; set; } = new NngRealTimeInfo();

        /// <summary>
        /// 电控板诊断(机械诊断)
        /// </summary>
        public NngElectricalInfos ElectricalInfo { get; set; } = new NngElectricalInfos();

        /// <summary>
        /// 前门信息
        /// </summary>
        public NngFrontDoorInfo FrontDoorInfo { get; set; } = new NngFrontDoorInfo();

        /// <summary>
        /// 重要用户诊断报警信号
        /// </summary>
        public NngDiagnosisCollections ImportanceUsersDiagnosis { get; set; } = new NngDiagnosisCollections();

        /// <summary>
        /// 普通用户诊断报警信号
        /// </summary>
        public NngDiagnosisCollections CommonUserDiagnosis { get; set; } = new NngDiagnosisCollections();

        /// <summary>
        /// 标定时的稳定判断
        /// </summary>
        public bool? CalibrationIsStabled { get; set; } = false;

        /// <summary>
        /// 自动校准的压力值
        /// </summary>
        public NngELSAROInfo ELSAROInfo { get; set; } = new NngELSAROInfo();

        /// <summary>
        /// 蜂鸣器静音状态，为True则蜂鸣器停止发声
        /// </summary>
        public bool MuteControlEnable { get; set; } = false;

        /// <summary>
        /// 负载体积扩张器使能
        /// ture打开，false关闭
        /// </summary>
        public bool VolumeTypeIsFixed { get; set; } = false;
    }
}
