/*
 * Describes how a DRV output is driven: OutputMode picks the mode, and each mode has its own
 * parameter object, created at construction so none starts as null. The small parameter classes
 * that follow each wrap one SwitchStatus default. ManualParameter is also used by the DO and CPS
 * configs, and CPSOutputParameter by the CPS config.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core.Switch;

namespace IXVOTRA.ConfigCenter.Config
{
    /// <summary>
    /// DRV的配置管理
    /// </summary>
    public class DRVConfig
    {
        /// <summary>
        /// 配置数据输出类型
        /// </summary>
        public ExtendInterfaceOutputMode OutputMode { get; set; } = ExtendInterfaceOutputMode.Manual;

        /// <summary>
        /// 配置手动数据
        /// </summary>
        public ManualParameter ManualParameter { get; set; } = new ManualParameter();

        /// <summary>
        /// 配置泵的数据
        /// </summary>
        public VacuumPumpParameter VacuumPumpParameter { get; set; } = new VacuumPumpParameter();

        /// <summary>
        /// 配置远程
        /// </summary>
        public RemoteParameter RemoteParameter { get; set; } = new RemoteParameter();

        /// <summary>
        /// 配置正压
        /// </summary>
        public PositiveSupplyParameter PositiveSupplyParameter { get; set; } = new PositiveSupplyParameter();

        /// <summary>
        /// 配置反复
        /// </summary>
        public ReciprocationControlModeParameter ReciprocationControlModeParameter { get; set; } = new ReciprocationControlModeParameter();


    }

    /// <summary>
    /// Manual and remote modes default to Opened, while the CPS, positive supply and vacuum pump
    /// parameters default to Closed.
    /// </summary>
    public class ManualParameter
    {
        public SwitchStatus SwitchStatus { get; set; } = SwitchStatus.Opened;

    }

    public class CPSOutputParameter
    {
        public SwitchStatus SwitchStatus { get; set; } = SwitchStatus.Closed;
    }

    public class RemoteParameter
    {
        public SwitchStatus SwitchStatus { get; set; } = SwitchStatus.Opened;

    }

    public class PositiveSupplyParameter
    {
        public SwitchStatus SwitchStatus { get; set; } = SwitchStatus.Closed;

    }

    public class VacuumPumpParameter
    {
        public SwitchStatus SwitchStatus { get; set; } = SwitchStatus.Closed;
        /// <summary>
        /// Vacuum pump setpoint in kPa, default 25; nothing here checks its range.
        /// </summary>
        public double Setpoint_kPa { get; set; } = 25;

    }
}
