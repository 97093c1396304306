/*
 * Holds observable view-model records for the UI: a vent pressure reading with its text, unit and
 * limits, the enable flag and dwell-time bounds for automatic pressure-source switching, a fixed
 * atmospheric pressure with its default bounds, and one live diagnosis entry. Properties that go
 * through SetProperty raise PropertyChanged only when the new value differs from the stored one,
 * so bound views refresh only on real changes. Plain auto-properties such as UnitId, UnitText,
 * PType and the pressure bounds raise no notification, so a view bound to them does not see later
 * changes. No setter here compares a value against its bounds.
 */
namespace IXVOTRA.UI
{
    /// <summary>
    /// 通气压力信息
    /// </summary>
    public partial class VentPressure : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// 气道设备ID
        /// </summary>
        public int UnitId { get; set; }
        /// <summary>
        /// 压力值。
        /// 示值已根据单位转换
        /// </summary>
        private double _VentPressureValue;
        /// <summary>
        /// The numeric value and VentPressureValueText are separate properties, and neither setter
        /// updates the other, so a caller showing a new reading sets both.
        /// </summary>
        public double VentPressureValue
        {
            get { return _VentPressureValue; }
            set { SetProperty(ref _VentPressureValue, value); }
        }
        /// <summary>
        /// 压力值文本
        /// </summary>
        private string _VentPressureValueText = string.Empty;
        /// <summary>
        /// Starts as an empty string, not null, so text bindings show nothing until the first
        /// reading is formatted and assigned.
        /// </summary>
        public string VentPressureValueText
        {
            get { return _VentPressureValueText; }
            set { SetProperty(ref _VentPressureValueText, value); }
        }
        /// <summary>
        /// 单位文本
        /// </summary>
        public string UnitText { get; set; } = string.Empty;
        /// <summary>
        /// 压力下限
        /// </summary>
        public double VentPressureLower { get; set; }
        /// <summary>
        /// 压力上限
        /// </summary>
        public double VentPressureUpper { get; set; }
        /// <summary>
        /// 压力类型
        /// </summary>
        public Obdalio.Core.PressureType PType { get; set; } = Obdalio.Core.PressureType.PP;
    }

    /// <summary>
    /// 压力源选择设置
    /// </summary>
    public partial class VentConvertMeasure : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// Starts false, so automatic switching stays off until a caller sets it.
        /// </summary>
        private bool _Enable;
        /// <summary>
        /// 是否启用，true：开启，false:关闭
        /// </summary>
        public bool Enable
        {
            get { return _Enable; }
            set { SetProperty(ref _Enable, value); }
        }
        /// <summary>
        /// The setter stores any integer and does not compare it with DwellSecondsLower or
        /// DwellSecondsUpper.
        /// </summary>
        private int _DwellSeconds;
        /// <summary>
        /// 自动转换延时
        /// </summary>
        public int DwellSeconds
        {
            get { return _DwellSeconds; }
            set { SetProperty(ref _DwellSeconds, value); }
        }

        /// <summary>
        /// The bounds default to 1 and 180 and are observable themselves, so a view bound to them
        /// sees a replacement.
        /// </summary>
        private int _DwellSecondsLower = 1;
        /// <summary>
        /// 自动转换延时下限
        /// </summary>
        public int DwellSecondsLower
        {
            get { return _DwellSecondsLower; }
            set { SetProperty(ref _DwellSecondsLower, value); }
        }
        private int _DwellSecondsUpper = 180;
        /// <summary>
        /// 自动转换延时上限
        /// </summary>
        public int DwellSecondsUpper
        {
            get { return _DwellSecondsUpper; }
            set { SetProperty(ref _DwellSecondsUpper, value); }
        }
    }

    /// <summary>
    /// 大气压定值信息
    /// </summary>
    public partial class FixedAtmValueInfo : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 大气压定值
        /// </summary>
        private double _FixedATMPV;
        /// <summary>
        /// Stored apart from FixedATMPVText and UnitText, and the setter keeps any value without
        /// comparing it with FixedATMPV_Lower or FixedATMPV_Upper.
        /// </summary>
        public double FixedATMPV
        {
            get { return _FixedATMPV; }
            set { SetProperty(ref _FixedATMPV, value); }
        }
        /// <summary>
        /// 大气压定值文本
        /// </summary>
        private string _FixedATMPVText = string.Empty;
        public string FixedATMPVText
        {
            get { return _FixedATMPVText; }
            set { SetProperty(ref _FixedATMPVText, value); }
        }
        /// <summary>
        /// 大气压定值单位
        /// </summary>
        private string _UnitText = string.Empty;
        /// <summary>
        /// Unlike VentPressure.UnitText, this unit text notifies on change, so a bound label
        /// follows a unit switch.
        /// </summary>
        public string UnitText
        {
            get { return _UnitText; }
            set { SetProperty(ref _UnitText, value); }
        }

        /// <summary>
        /// 气压下限 。界限需求：不允许输入60kPa以下气压值。
        /// </summary>
        public double FixedATMPV_Lower { get; set; } = 60.0;
        /// <summary>
        /// 气压上限
        /// </summary>
        public double FixedATMPV_Upper { get; set; } = 120.0;
    }

    public partial class LiveDiagnosis : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        /// <summary>
        /// 异常代码
        /// </summary>
        private int _ExceptionCode;
        /// <summary>
        /// SetProperty compares the codes, so assigning the same code again raises no notification
        /// even if the parameters changed.
        /// </summary>
        public int ExceptionCode
        {
            get { return _ExceptionCode; }
            set { SetProperty(ref _ExceptionCode, value); }
        }

        /// <summary>
        /// 异常参数
        /// </summary>
        private List<string> _ExceptionParams = new List<string>();
        /// <summary>
        /// Assigning a new list raises PropertyChanged, but adding to or removing from the existing
        /// List&lt;string&gt; raises nothing, so a bound view shows item edits only after a new
        /// list is assigned.
        /// </summary>
        public List<string> ExceptionParams
        {
            get { return _ExceptionParams; }
            set { SetProperty(ref _ExceptionParams, value); }
        }

        /// <summary>
        /// 异常时间
        /// </summary>
        private DateTime _ExceptionDateTime;
        /// <summary>
        /// Holds DateTime.MinValue until assigned.
        /// </summary>
        public DateTime ExceptionDateTime
        {
            get { return _ExceptionDateTime; }
            set { SetProperty(ref _ExceptionDateTime, value); }
        }
    }
}
