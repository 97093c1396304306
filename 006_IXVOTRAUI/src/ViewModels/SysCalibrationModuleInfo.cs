/*
 * Holds the displayed and working data of one pressure module for calibration screens: range
 * texts, unit, pressure value, limits, module type and index, calibration date, and list layout
 * flags. RangText, RangWithoutUnit, Unit and PressureValue start as "---" until they are filled,
 * while RangText1, RangText2, ID and CalibrationDate start empty. Most properties raise change
 * notification through ObservableObject.SetProperty. Accuracy, UnitId, Lrv, Urv, StrCornerRadius
 * and IsMultiRange are plain auto-properties, so a view bound to them does not see later changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels
{
    public class SysCalibrationModuleInfo : ObservableObject
    {
        private string _RangText = "---";
        public string RangText
        {
            get { return _RangText; }
            set
            {
                SetProperty(ref _RangText, value);
            }
        }

        private string _RangText1 = "";
        public string RangText1
        {
            get { return _RangText1; }
            set
            {
                SetProperty(ref _RangText1, value);
            }
        }

        private string _RangText2 = "";
        public string RangText2
        {
            get { return _RangText2; }
            set
            {
                SetProperty(ref _RangText2, value);
            }
        }


        /// <summary>
        /// 量程颜色
        /// </summary>
        private string _RangTextColor = "#0076FF";
        /// <summary>
        /// Starts with a fixed colour string; callers may replace it per module.
        /// </summary>
        public string RangTextColor
        {
            get { return _RangTextColor; }
            set
            {
                SetProperty(ref _RangTextColor, value);
            }
        }


        /// <summary>
        /// Set without change notification, unlike most members of this class.
        /// </summary>
        public double Accuracy { get; set; }


        /// <summary>
        /// 量程(不带单位)
        /// </summary>
        private string _RangWithoutUnit = "---";
        public string RangWithoutUnit
        {
            get => _RangWithoutUnit;
            set
            {
                SetProperty(ref _RangWithoutUnit, value);
            }
        }

        /// <summary>
        /// 0或9位字母0-N 0为内置压力模块
        /// </summary>
        private string _ID = "";
        public string ID
        {
            get => _ID;
            set
            {
                SetProperty(ref _ID, value);
            }
        }

        private bool _IsSupportSinglePointCalibration = false;
        /// <summary>
        /// 是否支持单点校准
        /// </summary>
        public bool IsSupportSinglePointCalibration
        {
            get => _IsSupportSinglePointCalibration;

            set
            {
                SetProperty(ref _IsSupportSinglePointCalibration, value);
            }
        }

        private BoardPMType _PMType = BoardPMType.Unknown;
        /// <summary>
        /// 压力模块的类型(内置计算：升压、降压 外置持有 ：连续计算：量程切换  单个压力计算：通道切换)
        /// </summary>
        public BoardPMType PMType
        {
            get => _PMType;

            set
            {
                SetProperty(ref _PMType, value);
            }
        }

        private BoardPMType _CalModuleType = BoardPMType.Unknown;
        /// <summary>
        /// 待校准模组类型
        /// </summary>
        public BoardPMType CalModuleType
        {
            get => _CalModuleType;

            set
            {
                SetProperty(ref _CalModuleType, value);
            }
        }


        /// <summary>
        /// ModuleIndex defaults to 0, and PMType and CalModuleType default to BoardPMType.Unknown
        /// until they are set.
        /// </summary>
        private int _ModuleIndex = 0;
        /// <summary>
        /// 模组索引值
        /// </summary>
        public int ModuleIndex
        {
            get => _ModuleIndex;
            set
            {
                SetProperty(ref _ModuleIndex, value);
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        private string _Unit = "---";
        public string Unit
        {
            get
            {
                return _Unit;
            }
            set { SetProperty(ref _Unit, value); }
        }

        /// <summary>
        /// 校准日期
        /// </summary>
        private string _CalibrationDate = "";
        public string CalibrationDate
        {
            get
            {
                return _CalibrationDate;
            }
            set { SetProperty(ref _CalibrationDate, value); }
        }

        /// <summary>
        /// 单位ID
        /// </summary>
        public int UnitId { get; set; }


        /// <summary>
        /// 压力值
        /// </summary>
        private string _PressureValue = "---";
        /// <summary>
        /// 压力值
        /// </summary>
        public string PressureValue
        {
            get
            {
                return _PressureValue;
            }
            set { SetProperty(ref _PressureValue, value); }
        }

        /// <summary>
        /// 下限
        /// </summary>
        public double Lrv { get; set; }

        /// <summary>
        /// 上限
        /// </summary>
        public double Urv { get; set; }


        /// <summary>
        /// Layout members for list rows: StrCornerRadius and IsMultiRange do not notify, while
        /// IsShowSplitOffline, IsSelectived and IsEnabled do, and all three of those start as true.
        /// </summary>
        public string StrCornerRadius { get; set; }

        /// <summary>
        /// 是否需要显示为圆角矩阵标题
        /// </summary>
        public bool IsMultiRange {  get; set; }

        private bool _IsShowSplitOffline = true;
        public bool IsShowSplitOffline
        {
            get => _IsShowSplitOffline;
            set
            {
                SetProperty(ref _IsShowSplitOffline, value);
            }
        }
        private bool _IsSelectived = true;
        public bool IsSelectived
        {
            get => _IsSelectived;
            set
            {
                SetProperty(ref _IsSelectived, value);
            }
        }
        private bool _IsEnabled = true;
        public bool IsEnabled
        {
            get => _IsEnabled;
            set
            {
                SetProperty(ref _IsEnabled, value);
            }
        }

    }
}
