using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.Common.Enum;
// ReSharper disable InvalidXmlDocComment

namespace IXVOTRA.UI
{
    /// <summary>
    /// 状态监测数据处理模型，所有状态数据通过此模型进行处理。
    /// </summary>
    public class LiveData : ObservableObject
    {
        /// <summary>
        /// 是否为液体压力。
        /// </summary>
        private bool _IsLiquid;

        /// <summary>
        /// 下限值变量。
        /// </summary>
        private double _LRV;

        /// <summary>
        /// 上限值变量。
        /// </summary>
        private double _URV;

        /// <summary>
        /// 区间文本变量。
        /// </summary>
        private string _RangeText;

        /// <summary>
        /// 设定值变量。
        /// </summary>
        public double _SetPoint;

        /// <summary>
        /// 设定值文本变量。
        /// </summary>
        private string _SetPointText;

        /// <summary>
        /// 单位ID变量。
        /// </summary>
        private int _UnitID;

        /// <summary>
        /// 单位文本变量。
        /// </summary>
        private string _UnitText;

        /// <summary>
        /// 单位文本颜色变量，默认颜色#333333。
        /// </summary>
        private string _UnitTextColor = "#333333";

        /// <summary>
        /// 数值文本变量。
        /// </summary>
        private string _ValueText;

        /// <summary>
        /// 数值文本颜色变量，默认颜色#111111。
        /// </summary>
        private string _ValueTextColor = "#111111";

        /// <summary>
        /// 稳定状态变量，检查数值是否稳定。
        /// </summary>
        private bool _IsStabled;

        /// <summary>
        /// 溢出标志变量，检查是否溢出。
        /// </summary>
        private bool _IsOverRange;

        /// <summary>
        /// 控制器运行状态变量，控制器运行状态检测。
        /// </summary>
        private ControllerRunningStatus _ControlStatus;

        /// <summary>
        /// 控制器执行进度变量。
        /// </summary>
        private int _ControlExecutinngProgress;

        /// <summary>
        /// 活塞缸切换变量。
        /// </summary>
        private IXVOTRA.Common.Enum.StepMode _ManualStepMode;

        /// <summary>
        /// 活塞缸切换变量文本。
        /// </summary>
        private string _ManualStepValueText;

        /// <summary>
        /// 扩展接口状态变量。
        /// </summary>
        private ExpansionInterfaceStatus _ExpansionInterfaceStatus = new ExpansionInterfaceStatus();

        /// <summary>
        /// 控制模式变量，控制器工作模式。
        /// 枚举（定值\跟踪）。
        /// </summary>
        private ControlWorkingPattern _ControllerMode;

        /// <summary>
        /// 控制模式图标变量。
        /// 枚举数据转换为图标文件名，通过绑定方式显示图标的模式。
        /// </summary>
        private string _ControlModeIconSource = string.Empty;

        /// <summary>
        /// 是否允许SetPoint设置上下限报警值变量。
        /// </summary>
        private bool _SetPointLimitsEnable;

        /// <summary>
        /// 是否允许自动零点变量。
        /// </summary>
        private bool _AutoZeroEnable;

        /// <summary>
        /// 是否允许零点校准变量。
        /// </summary>
        private bool _ZeroEnable;

        /// <summary>
        /// 是否允许高度校正变量。
        /// </summary>
        private bool _HeightCorrectionEnable;

        /// <summary>
        /// 是否允许皮重补偿变量。
        /// </summary>
        private bool _TareEnable;

        /// <summary>
        /// 是否允许滤波器变量。
        /// </summary>
        private bool _FilterEnable;

        /// <summary>
        /// 静音控制可用变量。
        /// </summary>
        private bool _MuteControlEnable;

        /// <summary>
        /// 静音控制图标变量。
        /// </summary>
        private string _MuteControlconSource = string.Empty;

        /// <summary>
        /// 容积类控制器变量。
        /// </summary>
        private bool _VolumeTypeIsFixed;

        /// <summary>
        /// 显示容积类控制器变量。
        /// </summary>
        private bool _ShowVolumeTypeIsFixed = false;

        /// <summary>
        /// 量程模式图标变量。
        /// </summary>
        private string _RangeModeIconSource = "manualMode_Range_DrawingImage";

        /// <summary>
        /// 量程选择图标变量。
        /// </summary>
        private string _RangeSelectIconSource = "intModule_Black_Range_DrawingImage";

        /// <summary>
        /// 控制压力下降速率变量。
        /// </summary>
        private bool _ControlPressureRateEnable;

        /// <summary>
        /// 排气速率变量。
        /// </summary>
        private bool _VentRateEnable;

        /// <summary>
        /// 表示IsLiquid变量。
        /// </summary>
        public bool IsLiquid
        {
            get { return _IsLiquid; }
            set { SetProperty(ref _IsLiquid, value); }
        }

        /// <summary>
        /// 表示LRV值变量。
        /// </summary>
        public double LRV
        {
            get { return _LRV; }
            set { SetProperty(ref _LRV, value); }
        }

        /// <summary>
        /// 表示URV值变量。
        /// </summary>
        public double URV
        {
            // Nothing here keeps LRV below URV or keeps SetPoint inside them; whoever writes these
            // must check that.
            get { return _URV; }
            set { SetProperty(ref _URV, value); }
        }

        /// <summary>
        /// 表示RangeText文本变量。
        /// </summary>
        public string RangeText
        {
            // RangeText is set on its own and is not rebuilt when LRV or URV change.
            get { return _RangeText; }
            set { SetProperty(ref _RangeText, value); }
        }

        /// <summary>
        /// 表示设定值变量。
        /// </summary>
        public double SetPoint
        {
            // The backing field is public, and a write to the field skips SetProperty, so bound
            // views are not told of the change; write through this property.
            get { return _SetPoint; }
            set { SetProperty(ref _SetPoint, value); }
        }

        /// <summary>
        /// 表示设定值文本变量。
        /// </summary>
        public string SetPointText
        {
            get { return _SetPointText; }
            set { SetProperty(ref _SetPointText, value); }
        }

        /// <summary>
        /// 表示单位ID变量。
        /// </summary>
        public int UnitID
        {
            // UnitID and UnitText are set separately; a change to one does not update the other.
            get { return _UnitID; }
            set { SetProperty(ref _UnitID, value); }
        }

        /// <summary>
        /// 表示数值单位文本变量。
        /// </summary>
        public string UnitText
        {
            get { return _UnitText; }
            set { SetProperty(ref _UnitText, value); }
        }

        /// <summary>
        /// 表示数值单位颜色文本变量。
        /// </summary>
        public string UnitTextColor
        {
            // Colours are hex strings starting at #333333 for the unit and #111111 for the value;
            // bindings must accept this string form.
            get { return _UnitTextColor; }
            set { SetProperty(ref _UnitTextColor, value); }
        }

        /// <summary>
        /// 字符串变量，用于存储数值显示屏内容字符串。
        /// </summary>
        public string ValueText
        {
            get { return _ValueText; }
            set { SetProperty(ref _ValueText, value); }
        }

        /// <summary>
        /// 字符串变量，用于存储数值显示屏内容字符串状态颜色。
        /// </summary>
        public string ValueTextColor
        {
            get { return _ValueTextColor; }
            set { SetProperty(ref _ValueTextColor, value); }
        }

        /// <summary>
        /// bool关键字，用于存储稳定状态标识，默认未稳定。
        /// </summary>
        public bool IsStabled
        {
            // Both flags start false, so until the first update the reading shows as unstable and
            // not over range.
            get { return _IsStabled; }
            set { SetProperty(ref _IsStabled, value); }
        }

        /// <summary>
        /// bool关键字，用于存储是否超范围标识，默认未超范围。
        /// </summary>
        public bool IsOverRange
        {
            get { return _IsOverRange; }
            set { SetProperty(ref _IsOverRange, value); }
        }

        /// <summary>
        /// 表示控制器运行状态变量。
        /// 判断控制器工作状态。
        /// </summary>
        public ControllerRunningStatus ControlStatus
        {
            get { return _ControlStatus; }
            set { SetProperty(ref _ControlStatus, value); }
        }

        /// <summary>
        /// 表示控制器执行进度（百分比：0 到 100）。
        /// </summary>
        public int ControlExecutinngProgress
        {
            // Expected 0 to 100 by its summary, but no clamping is done here.
            get { return _ControlExecutinngProgress; }
            set { SetProperty(ref _ControlExecutinngProgress, value); }
        }

        /// <summary>
        /// 表示活塞缸切换变量。
        /// </summary>
        public IXVOTRA.Common.Enum.StepMode ManualStepMode
        {
            get { return _ManualStepMode; }
            set { SetProperty(ref _ManualStepMode, value); }
        }

        /// <summary>
        /// 表示活塞缸切换变量文本。
        /// </summary>
        public string ManualStepValueText
        {
            get { return _ManualStepValueText; }
            set { SetProperty(ref _ManualStepValueText, value); }
        }

        /// <summary>
        /// 表示扩展接口状态变量。
        /// </summary>
        public ExpansionInterfaceStatus ExpansionInterfaceStatus
        {
            // Starts as an instance, so bindings to its members never see null; assigning a new
            // instance notifies LiveData bindings, while changes inside the old one notify only
            // through its own properties.
            get { return _ExpansionInterfaceStatus; }
            set { SetProperty(ref _ExpansionInterfaceStatus, value); }
        }

        /// <summary>
        /// 表示控制器和模型组件的工作模式变量。
        /// 控制器工作模式。
        /// 枚举（定值\跟踪）。
        /// </summary>
        public ControlWorkingPattern ControllerMode
        {
            get { return _ControllerMode; }
            set { SetProperty(ref _ControllerMode, value); }
        }

        /// <summary>
        /// 字符串变量，用于存储控制模式的颜色状态图标。
        /// </summary>
        public string ControlModeIconSource
        {
            // Holds a resource key, not a path; starts empty, so no icon shows until a mode is
            // mapped to a key.
            get { return _ControlModeIconSource; }
            set { SetProperty(ref _ControlModeIconSource, value); }
        }

        /// <summary>
        /// 表示是否可设置限值的布尔变量。
        /// </summary>
        public bool SetPointLimitsEnable
        {
            get { return _SetPointLimitsEnable; }
            set { SetProperty(ref _SetPointLimitsEnable, value); }
        }

        /// <summary>
        /// 表示是否可启用自动调零变量。
        /// </summary>
        public bool AutoZeroEnable
        {
            get { return _AutoZeroEnable; }
            set { SetProperty(ref _AutoZeroEnable, value); }
        }

        /// <summary>
        /// 表示是否可启用调零变量。
        /// </summary>
        public bool ZeroEnable
        {
            get { return _ZeroEnable; }
            set { SetProperty(ref _ZeroEnable, value); }
        }

        /// <summary>
        /// 表示是否可启用高度校正变量。
        /// </summary>
        public bool HeightCorrectionEnable
        {
            get { return _HeightCorrectionEnable; }
            set { SetProperty(ref _HeightCorrectionEnable, value); }
        }

        /// <summary>
        /// 表示是否可启用皮重补偿变量。
        /// </summary>
        public bool TareEnable
        {
            get { return _TareEnable; }
            set { SetProperty(ref _TareEnable, value); }
        }

        /// <summary>
        /// 表示是否可启用滤波器变量。
        /// </summary>
        public bool FilterEnable
        {
            get { return _FilterEnable; }
            set { SetProperty(ref _FilterEnable, value); }
        }

        /// <summary>
        /// 表示是否可启用蜂鸣器变量。
        /// </summary>
        public bool MuteControlEnable
        {
            // Can be set at any time; each change notifies bound views so they follow the device.
            set { SetProperty(ref _MuteControlEnable, value); }
            get { return _MuteControlEnable; }
        }

        /// <summary>
        /// 表示蜂鸣器颜色状态 变量。
        /// </summary>
        public string MuteControlconSource
        {
            // Starts empty, so no icon shows until a key is set.
            get { return _MuteControlconSource; }
            set { SetProperty(ref _MuteControlconSource, value); }
        }

        /// <summary>
        /// 表示控制器为容积类控制器还是为压力类控制器变量。
        /// </summary>
        public bool VolumeTypeIsFixed
        {
            get { return _VolumeTypeIsFixed; }
            set { SetProperty(ref _VolumeTypeIsFixed, value); }
        }

        /// <summary>
        /// 表示显示控制器为容积类控制器还是为压力类控制器变量。
        /// </summary>
        public bool ShowVolumeTypeIsFixed
        {
            // Starts false, separate from VolumeTypeIsFixed, so the type can be known but not
            // shown.
            get { return _ShowVolumeTypeIsFixed; }
            set { SetProperty(ref _ShowVolumeTypeIsFixed, value); }
        }

        /// <summary>
        /// 字符串变量，用于存储量程模式的颜色状态图标。
        /// </summary>
        public string RangeModeIconSource
        {
            // Start keys for the range mode and range select icons, so these show before the first
            // update.
            get { return _RangeModeIconSource; }
            set { SetProperty(ref _RangeModeIconSource, value); }
        }

        /// <summary>
        /// 字符串变量：用于存储量程选择的颜色状态图标。
        /// </summary>
        public string RangeSelectIconSource
        {
            get { return _RangeSelectIconSource; }
            set { SetProperty(ref _RangeSelectIconSource, value); }
        }

        /// <summary>
        /// 控制启用压力下降速率变量。
        /// </summary>
        public bool ControlPressureRateEnable
        {
            get { return _ControlPressureRateEnable; }
            set { SetProperty(ref _ControlPressureRateEnable, value); }
        }

        /// <summary>
        /// Same pattern as the other enable flags; defaults to false.
        /// </summary>
        public bool VentRateEnable
        {
            get { return _VentRateEnable; }
            set { SetProperty(ref _VentRateEnable, value); }
        }
    }
}
