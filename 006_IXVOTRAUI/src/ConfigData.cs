using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.Common.Enum;
// ReSharper disable InvalidXmlDocComment

namespace IXVOTRA.UI
{
    /// <summary>
    /// 测量配置项。
    /// </summary>
    public class MeasureSetupInfo : ObservableObject
    {
        /// <summary>
        /// 量程原始文本。
        /// </summary>
        private string _RangeText;

        /// <summary>
        /// 单位ID。
        /// </summary>
        private int _UnitId;

        /// <summary>
        /// 单位文本。
        /// </summary>
        private string _UnitText;

        /// <summary>
        /// 分辨率：取值范围（1,10,100,1000,10000）, 数值越大分辨率越高。在 1<=分辨率<[速率/8]（传感器速率）范围内取
        /// </summary>
        private int _Resolution;

        /// <summary>
        /// 高度校正变量。
        /// </summary>
        private HeightCorrection _HeightCorrection;

        /// <summary>
        /// 高度校正文本。
        /// </summary>
        private string _HeightCorrectionText;

        /// <summary>
        /// 滤波器变量。
        /// </summary>
        private Filter _Filter;

        /// <summary>
        /// 滤波器文本。
        /// </summary>
        private string _FilterText;

        /// <summary>
        /// 皮重补偿变量。
        /// </summary>
        private Tare _Tare;

        /// <summary>
        /// 皮重补偿文本。
        /// </summary>
        private string _TareText;

        /// <summary>
        /// 稳定性变量。
        /// </summary>
        private MeasureStability _Stability;

        /// <summary>
        /// 稳定性文本。
        /// </summary>
        private string _StabilityText;

        /// <summary>
        /// 量程原始文本。
        /// </summary>
        public string RangeText
        {
            // Raw range text, separate from the per-range RangeId held in each nested setting.
            get => _RangeText;
            set => SetProperty(ref _RangeText, value);
        }

        /// <summary>
        /// 单位ID。
        /// </summary>
        public int UnitId
        {
            get => _UnitId;
            set => SetProperty(ref _UnitId, value);
        }

        /// <summary>
        /// 单位文本。
        /// </summary>
        public string UnitText
        {
            get => _UnitText;
            set => SetProperty(ref _UnitText, value);
        }

        /// <summary>
        /// 分辨率：取值范围（1,10,100,1000,10000）, 数值越大分辨率越高。在 1<=分辨率<[速率/8]（传感器速率）范围内取
        /// </summary>
        public int Resolution
        {
            // Per its summary, only powers of ten from 1 to 10000, and below the sensor rate
            // divided by 8; e.g. a rate of 800 allows at most 10. Nothing here enforces either
            // rule.
            get => _Resolution;
            set => SetProperty(ref _Resolution, value);
        }

        /// <summary>
        /// 高度校正变量。
        /// </summary>
        public HeightCorrection HeightCorrection
        {
            // The nested settings start null, so bindings into them show nothing until they are
            // assigned.
            get => _HeightCorrection;
            set => SetProperty(ref _HeightCorrection, value);
        }

        /// <summary>
        /// 高度校正文本。
        /// </summary>
        public string HeightCorrectionText
        {
            // Each Text property is set separately from its object and is not rebuilt when that
            // object changes.
            get => _HeightCorrectionText;
            set => SetProperty(ref _HeightCorrectionText, value);
        }

        /// <summary>
        /// 滤波器变量。
        /// </summary>
        public Filter Filter
        {
            get => _Filter;
            set => SetProperty(ref _Filter, value);
        }

        /// <summary>
        /// 滤波器文本。
        /// </summary>
        public string FilterText
        {
            get => _FilterText;
            set => SetProperty(ref _FilterText, value);
        }

        /// <summary>
        /// 皮重补偿变量。
        /// </summary>
        public Tare Tare
        {
            get => _Tare;
            set => SetProperty(ref _Tare, value);
        }

        /// <summary>
        /// 皮重补偿文本。
        /// </summary>
        public string TareText
        {
            get => _TareText;
            set => SetProperty(ref _TareText, value);
        }

        /// <summary>
        /// 稳定性变量。
        /// </summary>
        public MeasureStability Stability
        {
            get => _Stability;
            set => SetProperty(ref _Stability, value);
        }

        /// <summary>
        /// 稳定性文本。
        /// </summary>
        public string StabilityText
        {
            get => _StabilityText;
            set => SetProperty(ref _StabilityText, value);
        }
    }

    /// <summary>
    /// 高度校正。
    /// </summary>
    public class HeightCorrection : ObservableObject
    {
        /// <summary>
        /// 量程ID
        /// </summary>
        private string _RangeId;

        /// <summary>
        /// 是否开启功能；
        /// </summary>
        private bool _Enabled;

        /// <summary>
        /// 是否为公制
        /// </summary>
        private bool _IsMetric;

        /// <summary>
        /// 高度值（单位为mm）
        /// </summary>
        private double _Height;

        /// <summary>
        /// 文本格式的高度描述
        /// </summary>
        private string _HeightText;

        /// <summary>
        /// 液体密度
        /// </summary>
        private double _Density;

        /// <summary>
        /// 液体名称
        /// </summary>
        private string _DensityName;

        /// <summary>
        /// 流体密度文本
        /// </summary>
        private string _DensityText;

        /// <summary>
        /// 重力加速度，单位为（m/s2）
        /// </summary>
        private double _Gravity;

        /// <summary>
        /// 文本格式的重力加速度描述
        /// </summary>
        private string _GravityText;

        /// <summary>
        /// 温度
        /// </summary>
        private double _Temperature;

        /// <summary>
        /// 文本格式的温度描述
        /// </summary>
        private string _TemperatureText;

        /// <summary>
        /// 温度下限
        /// </summary>
        private double _TemperatureLowerLimit;

        /// <summary>
        /// 温度上限
        /// </summary>
        private double _TemperatureUpperLimit;

        /// <summary>
        /// 温度单位ID
        /// </summary>
        private int _TemperatureUnitId;

        /// <summary>
        /// 温度单位文本
        /// </summary>
        private string _TemperatureUnitText;

        /// <summary>
        /// 量程ID
        /// </summary>
        public string RangeId
        {
            // Each setting keeps its own RangeId, tying it to one range.
            get => _RangeId;
            set => SetProperty(ref _RangeId, value);
        }

        /// <summary>
        /// 是否开启功能；
        /// </summary>
        public bool Enabled
        {
            get => _Enabled;
            set => SetProperty(ref _Enabled, value);
        }

        /// <summary>
        /// 是否为公制
        /// </summary>
        public bool IsMetric
        {
            get => _IsMetric;
            set => SetProperty(ref _IsMetric, value);
        }

        /// <summary>
        /// 高度值（单位为mm）
        /// </summary>
        public double Height
        {
            // Height is in mm regardless of IsMetric; IsMetric concerns display only as far as
            // this class shows.
            get => _Height;
            set => SetProperty(ref _Height, value);
        }

        /// <summary>
        /// 文本格式的高度描述
        /// </summary>
        public string HeightText
        {
            get => _HeightText;
            set => SetProperty(ref _HeightText, value);
        }

        /// <summary>
        /// 液体密度
        /// </summary>
        public double Density
        {
            // Density, gravity and height are stored here only; no correction is computed in this
            // class.
            get => _Density;
            set => SetProperty(ref _Density, value);
        }

        /// <summary>
        /// 液体名称
        /// </summary>
        public string DensityName
        {
            get => _DensityName;
            set => SetProperty(ref _DensityName, value);
        }

        /// <summary>
        /// 流体密度文本
        /// </summary>
        public string DensityText
        {
            get => _DensityText;
            set => SetProperty(ref _DensityText, value);
        }

        /// <summary>
        /// 重力加速度，单位为（m/s2）
        /// </summary>
        public double Gravity
        {
            get => _Gravity;
            set => SetProperty(ref _Gravity, value);
        }

        /// <summary>
        /// 文本格式的重力加速度描述
        /// </summary>
        public string GravityText
        {
            get => _GravityText;
            set => SetProperty(ref _GravityText, value);
        }

        /// <summary>
        /// 温度
        /// </summary>
        public double Temperature
        {
            get => _Temperature;
            set => SetProperty(ref _Temperature, value);
        }

        /// <summary>
        /// 文本格式的温度描述
        /// </summary>
        public string TemperatureText
        {
            get => _TemperatureText;
            set => SetProperty(ref _TemperatureText, value);
        }

        /// <summary>
        /// 温度下限
        /// </summary>
        public double TemperatureLowerLimit
        {
            // Limits are not checked against Temperature or each other.
            get => _TemperatureLowerLimit;
            set => SetProperty(ref _TemperatureLowerLimit, value);
        }

        /// <summary>
        /// 温度上限
        /// </summary>
        public double TemperatureUpperLimit
        {
            get => _TemperatureUpperLimit;
            set => SetProperty(ref _TemperatureUpperLimit, value);
        }

        /// <summary>
        /// 温度单位ID
        /// </summary>
        public int TemperatureUnitId
        {
            get => _TemperatureUnitId;
            set => SetProperty(ref _TemperatureUnitId, value);
        }

        /// <summary>
        /// 温度单位文本
        /// </summary>
        public string TemperatureUnitText
        {
            get => _TemperatureUnitText;
            set => SetProperty(ref _TemperatureUnitText, value);
        }
    }

    /// <summary>
    /// 滤波器。
    /// </summary>
    public class Filter : ObservableObject
    {
        /// <summary>
        /// 量程Id
        /// </summary>
        private string _RangeId;

        /// <summary>
        /// 是否开启滤波器。
        /// </summary>
        private bool _Enabled;

        /// <summary>
        /// 滤波器类型
        /// </summary>
        private NngFilterType _FilterType;

        /// <summary>
        /// 一阶滤波系数
        /// </summary>
        private double _FirstOrderFilterFactor;

        /// <summary>
        /// 滤波时间(ms)，-1自适应，0无效
        /// </summary>
        private int _FilterTime;

        /// <summary>
        /// 滤波时间text
        /// </summary>
        private string _FilterTimeText;

        /// <summary>
        /// 量程Id
        /// </summary>
        public string RangeId
        {
            get => _RangeId;
            set => SetProperty(ref _RangeId, value);
        }

        /// <summary>
        /// 是否开启滤波器。
        /// </summary>
        public bool Enabled
        {
            get => _Enabled;
            set => SetProperty(ref _Enabled, value);
        }

        /// <summary>
        /// 滤波器类型
        /// </summary>
        public NngFilterType FilterType
        {
            get => _FilterType;
            set => SetProperty(ref _FilterType, value);
        }

        /// <summary>
        /// 一阶滤波系数
        /// </summary>
        public double FirstOrderFilterFactor
        {
            // Stored as given; no bounds are applied here.
            get => _FirstOrderFilterFactor;
            set => SetProperty(ref _FirstOrderFilterFactor, value);
        }

        /// <summary>
        /// 滤波时间(ms)，-1自适应，0无效
        /// </summary>
        public int FilterTime
        {
            // Per its summary, -1 means adaptive and 0 means off; other values are milliseconds,
            // e.g. 500 is half a second. No range check here.
            get => _FilterTime;
            set => SetProperty(ref _FilterTime, value);
        }

        /// <summary>
        /// 滤波时间text
        /// </summary>
        public string FilterTimeText
        {
            get => _FilterTimeText;
            set => SetProperty(ref _FilterTimeText, value);
        }
    }

    /// <summary>
    /// 皮重补偿。
    /// </summary>
    public class Tare : ObservableObject
    {
        /// <summary>
        /// 量程Id
        /// </summary>
        private string _RangeId;

        /// <summary>
        /// 是否开启皮重。
        /// </summary>
        private bool _Enabled;

        /// <summary>
        /// 皮重值。
        /// </summary>
        private double _TareValue;

        /// <summary>
        /// 皮重Text。
        /// </summary>
        private string _TareValueText;

        /// <summary>
        /// 皮重单位Id。
        /// </summary>
        private int _TareUnitId;

        /// <summary>
        /// 皮重单位Text。
        /// </summary>
        private string _TareUnitText;

        /// <summary>
        /// 量程Id
        /// </summary>
        public string RangeId
        {
            get => _RangeId;
            set => SetProperty(ref _RangeId, value);
        }

        /// <summary>
        /// 是否开启皮重。
        /// </summary>
        public bool Enabled
        {
            get => _Enabled;
            set => SetProperty(ref _Enabled, value);
        }

        /// <summary>
        /// 皮重值。
        /// </summary>
        public double TareValue
        {
            // Value is in the unit given by TareUnitId, which is set separately.
            get => _TareValue;
            set => SetProperty(ref _TareValue, value);
        }

        /// <summary>
        /// 皮重Text。
        /// </summary>
        public string TareValueText
        {
            get => _TareValueText;
            set => SetProperty(ref _TareValueText, value);
        }

        /// <summary>
        /// 皮重单位Id。
        /// </summary>
        public int TareUnitId
        {
            get => _TareUnitId;
            set => SetProperty(ref _TareUnitId, value);
        }

        /// <summary>
        /// 皮重单位Text
        /// </summary>
        public string TareUnitText
        {
            get => _TareUnitText;
            set => SetProperty(ref _TareUnitText, value);
        }
    }

    /// <summary>
    /// 稳定性。
    /// </summary>
    public class MeasureStability : ObservableObject
    {
        /// <summary>
        /// 量程Id
        /// </summary>
        private string _RangeId;

        /// <summary>
        /// 是否开启稳定性检查。
        /// </summary>
        private bool _Enabled;

        /// <summary>
        /// 稳定性阈值是否以百分比进行设置确定，true为百分比；false为实值。
        /// </summary>
        private bool _IsStabilityValueInPercent;

        /// <summary>
        /// 稳定性阈值百分比
        /// </summary>
        private double _StabilityValueInPercent;

        /// <summary>
        /// 稳定性阈值(单位为量程中的显示单位)
        /// </summary>
        private double _StabilityValue;

        /// <summary>
        /// 稳定性Text。
        /// </summary>
        private string _StabilityText;

        /// <summary>
        /// 稳定性单位ID。
        /// </summary>
        private int _StabilityUnitId;

        /// <summary>
        /// 稳定性单位Text
        /// </summary>
        private string _StabilityUnitText;

        /// <summary>
        /// 稳定时间(ms)，单位是ms
        /// </summary>
        private int _StabilityTime;

        /// <summary>
        /// 稳定时间Text。
        /// </summary>
        private string _StabilityTimeText;

        /// <summary>
        /// 量程Id
        /// </summary>
        public string RangeId
        {
            get => _RangeId;
            set => SetProperty(ref _RangeId, value);
        }

        /// <summary>
        /// 是否开启稳定性检查。
        /// </summary>
        public bool Enabled
        {
            get => _Enabled;
            set => SetProperty(ref _Enabled, value);
        }

        /// <summary>
        /// 稳定性阈值是否以百分比进行设置确定，true为百分比；false为实值。
        /// </summary>
        public bool IsStabilityValueInPercent
        {
            // Chooses which threshold applies: StabilityValueInPercent when true, StabilityValue
            // when false. Both are kept, so the unused one may be stale.
            get => _IsStabilityValueInPercent;
            set => SetProperty(ref _IsStabilityValueInPercent, value);
        }

        /// <summary>
        /// 稳定性阈值百分比
        /// </summary>
        public double StabilityValueInPercent
        {
            get => _StabilityValueInPercent;
            set => SetProperty(ref _StabilityValueInPercent, value);
        }

        /// <summary>
        /// 稳定性阈值(单位为量程中的显示单位)
        /// </summary>
        public double StabilityValue
        {
            // Expressed in the range's display unit.
            get => _StabilityValue;
            set => SetProperty(ref _StabilityValue, value);
        }

        /// <summary>
        /// 稳定性Text。
        /// </summary>
        public string StabilityText
        {
            get => _StabilityText;
            set => SetProperty(ref _StabilityText, value);
        }

        /// <summary>
        /// 稳定性单位ID。
        /// </summary>
        public int StabilityUnitId
        {
            get => _StabilityUnitId;
            set => SetProperty(ref _StabilityUnitId, value);
        }

        /// <summary>
        /// 稳定性单位Text
        /// </summary>
        public string StabilityUnitText
        {
            get => _StabilityUnitText;
            set => SetProperty(ref _StabilityUnitText, value);
        }

        /// <summary>
        /// 稳定时间(ms)，单位是ms
        /// </summary>
        public int StabilityTime
        {
            // Milliseconds; no range check here.
            get => _StabilityTime;
            set => SetProperty(ref _StabilityTime, value);
        }

        /// <summary>
        /// 稳定时间Text。
        /// </summary>
        public string StabilityTimeText
        {
            get => _StabilityTimeText;
            set => SetProperty(ref _StabilityTimeText, value);
        }
    }
}
