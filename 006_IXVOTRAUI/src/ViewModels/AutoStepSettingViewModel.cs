/*
 * Edits the automatic step settings in a window. It loads the saved option and point list from the
 * controller through APPAPI and shows them as values and display texts on AutoStep. Each field is
 * changed through a numeric keyboard or range dialog, and Save writes the option back. The step
 * mode, selected range, range selection mode and DUT range together decide the point list, so each
 * edit touching them calls GetPointList, which asks the controller to compute the points and
 * rebuilds PointList, its joined text and the count of enabled points. RefreshStepValueLimit
 * derives the keyboard bounds from the point count maximum and the range, and runs again whenever
 * those change.
 */
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using IXVOTRA.UI.Views.Backup;
using IXVOTRA.UI.WindowModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.APP;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// The class overrides Save from WindowViewModelBase and closes the window through
    /// RaiseCloseRequest when the controller accepts the settings.
    /// </summary>
    public class AutoStepSettingViewModel : WindowViewModelBase
    {
        #region 字段
        /// <summary>
        /// Largest allowed point count. It starts at 21 and is replaced by PointCountUpper from the
        /// saved option in GetAutoStepInfo; RefreshStepValueLimit derives _Step and the point-mode
        /// upper bound from it.
        /// </summary>
        private int _PointCountMax = 21;
        /// <summary>
        /// Unit id passed to point calculation and to the custom point upload; it stays -1 until
        /// GetAutoStepInfo reads PUnitId.
        /// </summary>
        private int _PUnitId = -1;
        /// <summary>
        /// Unit name appended to step value and range texts; replaced by PUnitName when the saved
        /// option is loaded.
        /// </summary>
        private string _PUnit = "kPa";
        /// <summary>
        /// Divisor for the smallest step, always reset by RefreshStepValueLimit to _PointCountMax -
        /// 1, so a step of that minimum size splits the span into _Step intervals.
        /// </summary>
        private double _Step = 20;
        /// <summary>
        /// Lower and upper bounds offered by the point count, percent and step value keyboards.
        /// RefreshStepValueLimit sets them for the current step mode; in custom mode it leaves the
        /// previous values.
        /// </summary>
        private double _StepLower = 0;
        private double _StepUpper = 0;
        /// <summary>
        /// Holds both the raw values and their display texts; each edit updates a value and its
        /// text together, while SaveAutoStepInfo reads only the values.
        /// </summary>
        private AutoStepModel _AutoStep = new AutoStepModel();
        private ObservableCollection<StepModeInfo> _StepModeList = new ObservableCollection<StepModeInfo>();
        private StepModeInfo _CurrentStepMode = new StepModeInfo();
        /// <summary>
        /// Every edit command, the range selection and Save return at once when this is false.
        /// </summary>
        private bool _IsCanSetting = true;
        /// <summary>
        /// Range selection mode shared by loading, the range dialog, point calculation and saving.
        /// RefreshSelectRange first takes it from live data, then GetAutoStepInfo replaces it with
        /// the saved option's value.
        /// </summary>
        private Common.Enum.RangeSelectionMode _RangeSelectionMode;
        private string _RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
        private string _RangeSelectIconSource = "intModule_Black_Range_DrawingImage";
        private List<StepTripMode> _TripModeList;
        /// <summary>
        /// Currently chosen control range. Its RangeIndex is sent with every point calculation and
        /// saved as SelectedRangeLogicalId, so it must be set before GetPointList runs.
        /// </summary>
        private StepRangeInfo _SelectRange;
        /// <summary>
        /// Number of enabled points in the last loaded or calculated list; Save refuses custom mode
        /// while it is zero.
        /// </summary>
        private int _CustomPointCount = 0;
        #endregion


        #region 命令
        /// <summary>
        /// Each command wraps one private edit method below and is created in the constructor.
        /// </summary>
        public ICommand EditCycleCountCommand { get; private set; }
        public ICommand EditCycleIntervalCommand { get; private set; }
        public ICommand EditDwellTimeCommand { get; private set; }
        public ICommand EditPointCountCommand { get; private set; }
        public ICommand EditPercentageValueCommand { get; private set; }
        public ICommand EditStepValueCommand { get; private set; }
        public ICommand EditRangeCommand { get; private set; }
        public ICommand EditSetPointsCommand { get; private set; }
        public ICommand SelectRangeCommand { get; private set; }

        #endregion

        #region 属性

        /// <summary>
        /// 自动阶梯设置
        /// </summary>
        public AutoStepModel AutoStep
        {
            get { return _AutoStep; }
            set { this.SetProperty(ref _AutoStep, value); }
        }

        /// <summary>
        /// 阶梯模式列表
        /// </summary>
        public ObservableCollection<StepModeInfo> StepModeList
        {
            get { return _StepModeList; }
            set { this.SetProperty(ref _StepModeList, value); }
        }

        /// <summary>
        /// 当前阶梯模式
        /// </summary>
        public StepModeInfo CurrentStepMode
        {
            get { return _CurrentStepMode; }
            set
            {
                // Marks the list selection and recalculates points first, then updates the
                // keyboard bounds for the new mode.
                this.SetProperty(ref _CurrentStepMode, value);
                RefreshStepMode();
                RefreshStepValueLimit();
            }
        }

        /// <summary>
        /// 判断是否开始自动阶梯
        /// </summary>
        public bool IsCanSetting
        {
            get { return _IsCanSetting; }
            set { this.SetProperty(ref _IsCanSetting, value); }
        }

        /// <summary>
        /// 旅程模式列表
        /// </summary>
        public List<StepTripMode> TripModeList
        {
            get { return _TripModeList; }
            set { this.SetProperty(ref _TripModeList, value); }
        }

        /// <summary>
        /// 阶梯范围
        /// </summary>
        public StepRangeInfo SelectRange
        {
            get { return _SelectRange; }
            set { this.SetProperty(ref _SelectRange, value); }
        }

        /// <summary>
        /// 当前范围选择方式的资源
        /// </summary>
        public string RangeModeIconSource
        {
            get { return _RangeModeIconSource; }
            set { this.SetProperty(ref _RangeModeIconSource, value); }
        }

        /// <summary>
        /// 当前选中范围的资源
        /// </summary>
        public string RangeSelectIconSource
        {
            get { return _RangeSelectIconSource; }
            set { this.SetProperty(ref _RangeSelectIconSource, value); }
        }

        /// <summary>
        /// 自定义个数
        /// </summary>
        public int CustomPointCount
        {
            get { return _CustomPointCount; }
            set { this.SetProperty(ref _CustomPointCount, value); }
        }
        #endregion

        #region 构造方法
        /// <summary>
        /// Wires the commands, builds the step mode list with its icon pairs, loads the trip modes,
        /// then reads the selected range before the saved settings. That order matters because
        /// GetAutoStepInfo sets CurrentStepMode, which triggers a point calculation that reads
        /// SelectRange and _RangeSelectionMode.
        /// </summary>
        public AutoStepSettingViewModel()
        {
            this.EditCycleCountCommand = new RelayCommand(EditCycleCount);
            this.EditCycleIntervalCommand = new RelayCommand(EditCycleInterval);
            this.EditDwellTimeCommand = new RelayCommand(EditDwellTime);
            this.EditPointCountCommand = new RelayCommand(EditPointCount);
            this.EditPercentageValueCommand = new RelayCommand(EditPercentageValue);
            this.EditStepValueCommand = new RelayCommand(EditStepValue);
            this.EditRangeCommand = new RelayCommand(EditRange);
            this.EditSetPointsCommand = new RelayCommand(EditSetPoints);
              this.SelectRangeCommand = new RelayCommand(SelectCurrentRange);

            //动态创建阶梯模式列表
            List<StepMode> listStepMode = StepMode.GetTypeList();
            // One StepModeInfo per entry of StepMode.GetTypeList, in the same order.
            // GetAutoStepInfo later picks entries by position, so that order decides which entry
            // each saved mode selects.
            for (int i = 0; i < listStepMode.Count; i++)
            {
                StepModeInfo stepModeInfo = new StepModeInfo();
                stepModeInfo.StepMode = listStepMode[i];
                // Each entry gets a normal icon and a selected icon; an id without a case gets no
                // icons but is still added to the list.
                switch (listStepMode[i].Id)
                {
                    case StepMode.STEPPOINT:
                        stepModeInfo.IconSource = "stepPoint_AutoStep_DrawingImage";
                        stepModeInfo.SelectedIconSource = "stepPointWhite_AutoStep_DrawingImage";
                        break;
                    case StepMode.PERCENTAGE:
                        stepModeInfo.IconSource = "percentage_AutoStep_DrawingImage";
                        stepModeInfo.SelectedIconSource = "percentageWhite_AutoStep_DrawingImage";
                        break;
                    case StepMode.ENGINEERINGUNIT:
                        stepModeInfo.IconSource = "engineeringUnit_AutoStep_DrawingImage";
                        stepModeInfo.SelectedIconSource = "engineeringUnitWhite_AutoStep_DrawingImage";
                        break;
                    case StepMode.CUSTOM:
                        stepModeInfo.IconSource = "custom_AutoStep_DrawingImage";
                        stepModeInfo.SelectedIconSource = "customWhite_AutoStep_DrawingImage";
                        break;
                }
                this.StepModeList.Add(stepModeInfo);
            }

            //获取旅程模式列表
            this.TripModeList = StepTripMode.GetTypeList();

            //刷新阶梯范围
            this.RefreshSelectRange();
            //重新刷新页面数据
            GetAutoStepInfo();
        }
        #endregion

        #region 方法

        /// <summary>
        /// 刷新阶梯模式中的范围信息
        /// </summary>
        private void RefreshSelectRange()
        {
            // Takes the selected range from the controller's range info and picks the range type
            // and range mode icons from live data and the theme. Null range info leaves
            // SelectRange unchanged, but the icons are still refreshed.
            NngControlRangeInfo item = ControllerAPI.GetRangeInfo();
            if (item != null)
            {
                if (item.Modules.Count > 0)
                {
                    for (int i = 0; i < item.Modules.Count; i++)
                    {
                        for (int j = 0; j < item.Modules[i].Ranges.Count; j++)
                        {
                            // Every flagged range replaces SelectRange, so if several are flagged
                            // the last module's last flagged range wins; with none flagged,
                            // SelectRange keeps its earlier value.
                            if (item.Modules[i].Ranges[j].IsSelected)
                            {
                                this.SelectRange = new StepRangeInfo();
                                this.SelectRange.RangeIndex = item.Modules[i].Ranges[j].ControlRangeIndex;
                                this.SelectRange.RangeText = item.Modules[i].Ranges[j].RangeText;
                                this.SelectRange.PMType = item.Modules[i].BoardPMType;
                            }
                        }
                    }
                }
            }

            //刷新范围选择图标
            IXVOTRA.NngClient.Model.LiveData liveData = ControllerAPI.GetLiveData();
            // The icon depends on the live sensor type and the theme. PMH maps to different icons
            // on a pressure controller and a vacuum controller.
            switch (liveData.ControllerPMType)
            {
                // Unknown and Controlling fall back to the internal module icon. For every case
                // the dark theme takes the white variant and any other theme the normal one.
                case Common.Enum.BoardPMType.Unknown:
                case Common.Enum.BoardPMType.Controlling:
                    {
                        this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "intModule_White_Range_DrawingImage" : "intModule_Range_DrawingImage";
                        break;
                    }
                case Common.Enum.BoardPMType.PMH:
                    {
                        // Only Gas and Liquid boards are handled here; any other board type leaves
                        // the previous icon in place.
                        if (liveData.BoardType == Common.Enum.ControllerBoardType.Gas)
                        {
                            this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "pmhModule_White_Range_DrawingImage" : "pmhModule_Range_DrawingImage";
                        }
                        else if (liveData.BoardType == Common.Enum.ControllerBoardType.Liquid)
                        {
                            this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "intModule_White_Range_DrawingImage" : "intModule_Range_DrawingImage";
                        }
                        break;
                    }
                case Common.Enum.BoardPMType.PML:
                    {
                        this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "pmlModule_White_Range_DrawingImage" : "pmlModule_Range_DrawingImage";
                        break;
                    }
                case Common.Enum.BoardPMType.ExtA:
                case Common.Enum.BoardPMType.ExtB:
                    {
                        this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "extModule_White_Range_DrawingImage" : "extModule_Range_DrawingImage";
                        break;
                    }
                case Common.Enum.BoardPMType.ATM:
                case Common.Enum.BoardPMType.BPM:
                    {
                        this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "atmModule_White_Range_DrawingImage" : "atmModule_Range_DrawingImage";
                        break;
                    }
            }
            // Live data sets the mode and its icon here; GetAutoStepInfo, which the constructor
            // calls next, overwrites both with the saved option's mode. Modes other than Manual
            // and Auto leave the icon unchanged.
            this._RangeSelectionMode = liveData.RangeSelectionMode;
            if (this._RangeSelectionMode == Common.Enum.RangeSelectionMode.Manual)
            {
                this.RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
            }
            else if (this._RangeSelectionMode == Common.Enum.RangeSelectionMode.Auto)
            {
                this.RangeModeIconSource = "autoRange_AutoStep_DrawingImage";
            }
        }

        /// <summary>
        /// 刷新模块下的各参数
        /// </summary>
        private void RefreshStepMode()
        {
            //刷新阶梯模式列表信息
            for (int i = 0; i < this.StepModeList.Count; i++)
            {
                // Compares by StepMode.Id. The matching entry becomes AutoStep.StepModeInfo, which
                // GetPointValueColor reads to color the points.
                if (this.StepModeList[i].StepMode.Id == this.CurrentStepMode.StepMode.Id)
                {
                    this.StepModeList[i].IsSelected = true;
                    AutoStep.StepModeInfo = this.StepModeList[i];
                }
                else
                {
                    this.StepModeList[i].IsSelected = false;
                }
            }

            //获取点列表
            this.GetPointList();
        }

        /// <summary>
        /// 获取阶梯设置
        /// </summary>
        private void GetAutoStepInfo()
        {
            // Reads the saved option and points once and copies each field into AutoStep with its
            // display text. CurrentStepMode is set before the other fields, so the point
            // calculation it triggers uses the values AutoStep held before this call; the saved
            // points loaded further down then replace that list.
            NngAutoStepSettting result = APPAPI.GetAutoStepOption();
            NngAutoStepOption autoStepOption = result.AutoStepOption;
            NngAutoStepPointCollections autoStepPointList = result.AutoStepPoints;
            LanguageResource lr = LanguageHelper.LanguageResource;
            this.AutoStep.PType = autoStepOption.PType;
            // Selects by position in StepModeList: point 0, percent 1, value 2, custom 3. Any
            // other mode leaves CurrentStepMode as it was and triggers no refresh.
            switch (autoStepOption.StepMode)
            {
                //设置当前阶梯模式
                case Common.Enum.StepMode.Point:
                    this.CurrentStepMode = this.StepModeList[0];
                    break;
                case Common.Enum.StepMode.Percent:
                    this.CurrentStepMode = this.StepModeList[1];
                    break;
                case Common.Enum.StepMode.Value:
                    this.CurrentStepMode = this.StepModeList[2];
                    break;
                case Common.Enum.StepMode.Custom:
                    this.CurrentStepMode = this.StepModeList[3];
                    break;
            }
            //替换旅程模式文本
            switch (autoStepOption.TravelMode)
            {
                case Common.Enum.TravelMode.RoundTrip:
                    this.AutoStep.CurrentTripMode = StepTripMode.Round;
                    this.AutoStep.TripModeText = lr["LAN_RoundTrip"];
                    break;
                case Common.Enum.TravelMode.OneWay:
                    this.AutoStep.CurrentTripMode = StepTripMode.Single;
                    this.AutoStep.TripModeText = lr["LAN_OneWay"];
                    break;
            }
            //设置循环次数
            this.AutoStep.CycleCount = autoStepOption.Cycles;
            // A cycle count of zero is shown as +∞; EditCycleCount applies the same rule after an
            // edit.
            this.AutoStep.CycleCountText = autoStepOption.Cycles == 0 ? "+∞" : autoStepOption.Cycles.ToString();
            //设置循环间隔时间
            this.AutoStep.CycleInterval = autoStepOption.CyclesIntervalTimeSeconds;
            this.AutoStep.CycleIntervalText = autoStepOption.CyclesIntervalTimeSeconds.ToString() + " s";
            //设置停留时间
            this.AutoStep.DwellTime = autoStepOption.DwellTimeSeconds;
            this.AutoStep.DwellTimeText = autoStepOption.DwellTimeSeconds.ToString() + " s";
            //设置点数
            this.AutoStep.PointCount = autoStepOption.PointCount;
            //设置百分比
            this.AutoStep.PercentageValue = autoStepOption.PercentValue;
            this.AutoStep.PercentageValueText = autoStepOption.PercentValue.ToString() + " %";
            //设置单位值
            this.AutoStep.StepValue = autoStepOption.StepValue;
            this.AutoStep.StepValueText = autoStepOption.StepValue.ToString() + autoStepOption.PUnitName;
            //设置自定义范围
            this.AutoStep.Range.Lower = autoStepOption.RangeLower;
            this.AutoStep.Range.Upper = autoStepOption.RangeUpper;
            this.AutoStep.Range.Symbol = autoStepOption.PUnitName;
            this.AutoStep.Range.RefreshDesc();
            // The control range bounds become the limits of the DUT range keyboard in EditRange.
            this.AutoStep.CustomPointLower = autoStepOption.ControlRangeLower;
            this.AutoStep.CustomPointUpper = autoStepOption.ControlRangeUpper;
            //设置设定点列表
            this.AutoStep.PointList = new ObservableCollection<StepPointInformation>();
            List<string> pointNamelist = new List<string>();
            // Point numbers are 1-based strings, and each value also goes into the
            // semicolon-joined summary. GetPointValueColor picks each point's color from its
            // enable flag.
            for (int i = 0; i < autoStepPointList.Points.Count; i++)
            {
                this.AutoStep.PointList.Add(new StepPointInformation() { PointIndex = (i + 1).ToString(), PointValue = autoStepPointList.Points[i].PointValue.ToString(), PointValueColor = GetPointValueColor(autoStepPointList.Points[i].IsEnable) });
                pointNamelist.Add(autoStepPointList.Points[i].PointValue.ToString());
            }
            // Counts only enabled points; for example, 5 points with 2 disabled give 3.
            this.CustomPointCount = autoStepPointList?.Points?.Where(o => o.IsEnable)?.ToList()?.Count ?? 0;
            this.AutoStep.PointListText = string.Join("; ", pointNamelist.ToArray());
            // The maximum is read only now, after setting CurrentStepMode already computed bounds
            // with the old maximum. That is why RefreshStepValueLimit is called again below.
            this._PointCountMax = autoStepOption.PointCountUpper;
            this._PUnit = autoStepOption.PUnitName;
            this._PUnitId = autoStepOption.PUnitId;
          
            //刷新单位值步进值
            this.RefreshStepValueLimit();
            //设置范围选择方式
            this._RangeSelectionMode = autoStepOption.RangeSelectionMode;
            // The saved mode replaces the live-data mode set by RefreshSelectRange; any other
            // value keeps the earlier icon.
            if (this._RangeSelectionMode == Common.Enum.RangeSelectionMode.Manual)
            {
                this.RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
            }
            else if (this._RangeSelectionMode == Common.Enum.RangeSelectionMode.Auto)
            {
                this.RangeModeIconSource = "autoRange_AutoStep_DrawingImage";
            }
        }

        /// <summary>
        /// 获取设置值的限制条件
        /// </summary>
        private void RefreshStepValueLimit()
        {
            // Example: _PointCountMax 21 gives _Step 20, and point mode then allows 2 to 21
            // points.
            this._Step = this._PointCountMax - 1;
            switch (this.CurrentStepMode.StepMode.Id)
            {
                case StepMode.STEPPOINT:
                    this._StepUpper = this._PointCountMax;
                    this._StepLower = 2;
                    break;
                case StepMode.PERCENTAGE:
                    this._StepUpper = 100;
                    // Percent mode with the same maximum gives 100 / 20 = 5, so the step may be 5
                    // % to 100 %.
                    this._StepLower = this._StepUpper/this._Step;
                    break;
                case StepMode.ENGINEERINGUNIT:
                    // Value mode with a range of 0 to 1000 gives bounds of 50 to 1000. A stored
                    // step of 30 is raised to 50 and one of 1200 is lowered to 1000, each with its
                    // text rebuilt. Custom mode has no case and keeps the previous bounds.
                    this._StepUpper = this.AutoStep.Range.Upper - this.AutoStep.Range.Lower;
                    this._StepLower = this._StepUpper / this._Step;
                    if (this.AutoStep.StepValue < this._StepLower)
                    {
                        this.AutoStep.StepValue = this._StepLower;
                        AutoStep.StepValueText = AutoStep.StepValue.ToString() + this._PUnit;
                    }
                    else if (this.AutoStep.StepValue > this._StepUpper)
                    {
                        this.AutoStep.StepValue = this._StepUpper;
                        AutoStep.StepValueText = AutoStep.StepValue.ToString() + this._PUnit;
                    }
                    break;
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        private bool SaveAutoStepInfo()
        {
            // Starts from a freshly read option, so every field not assigned below keeps the
            // controller's current value.
            NngAutoStepOption newAutoStepOption = APPAPI.GetAutoStepOption().AutoStepOption;
            //获取当前选择的阶梯模式
            switch (this.CurrentStepMode.StepMode.Id)
            {
                case StepMode.STEPPOINT:
                    newAutoStepOption.StepMode = Common.Enum.StepMode.Point;
                    break;
                case StepMode.PERCENTAGE:
                    newAutoStepOption.StepMode = Common.Enum.StepMode.Percent;
                    break;
                case StepMode.ENGINEERINGUNIT:
                    newAutoStepOption.StepMode = Common.Enum.StepMode.Value;
                    break;
                case StepMode.CUSTOM:
                    newAutoStepOption.StepMode = Common.Enum.StepMode.Custom;
                    break;
            }
            //获取当前选择的旅程模式
            switch (AutoStep.CurrentTripMode.Id)
            {
                // Trip mode Id 1 is saved as round trip and 2 as one way; any other Id keeps the
                // travel mode read above.
                case 1:
                    newAutoStepOption.TravelMode = Common.Enum.TravelMode.RoundTrip;
                    break;
                case 2:
                    newAutoStepOption.TravelMode = Common.Enum.TravelMode.OneWay;
                    break;
            }
            newAutoStepOption.Cycles = AutoStep.CycleCount;
            newAutoStepOption.CyclesIntervalTimeSeconds = AutoStep.CycleInterval;
            newAutoStepOption.DwellTimeSeconds = AutoStep.DwellTime;
            newAutoStepOption.PointCount = AutoStep.PointCount;
            newAutoStepOption.PercentValue = AutoStep.PercentageValue;
            newAutoStepOption.StepValue = AutoStep.StepValue;
            newAutoStepOption.RangeLower = AutoStep.Range.Lower;
            newAutoStepOption.RangeUpper = AutoStep.Range.Upper;
            newAutoStepOption.RangeSelectionMode = _RangeSelectionMode;
            // The range is saved by the RangeIndex of SelectRange, and the selection mode by the
            // value last set by loading or by the range dialog.
            newAutoStepOption.SelectedRangeLogicalId = SelectRange.RangeIndex;
            // Returns the controller's result; Save shows the failure message when it is false.
            return APPAPI.SetAutoStepOption(newAutoStepOption);
        }

        /// <summary>
        ///  获取阶梯点列表
        /// </summary>
        private void GetPointList()
        {
            // Maps the current mode to the calculation mode and the value it needs: point count,
            // percent or engineering step. Custom mode keeps the default step of 1.
            Common.Enum.StepMode stepMode = IXVOTRA.Common.Enum.StepMode.Point;
            double stepValue = 1; ;
            switch (this.CurrentStepMode.StepMode.Id)
            {
                case StepMode.STEPPOINT:
                    stepMode = IXVOTRA.Common.Enum.StepMode.Point;
                    stepValue = this.AutoStep.PointCount;
                    break;
                case StepMode.PERCENTAGE:
                    stepMode = IXVOTRA.Common.Enum.StepMode.Percent;
                    stepValue = this.AutoStep.PercentageValue;
                    break;
                case StepMode.ENGINEERINGUNIT:
                    stepMode = IXVOTRA.Common.Enum.StepMode.Value;
                    stepValue = this.AutoStep.StepValue;
                    break;
                case StepMode.CUSTOM:
                    stepMode = IXVOTRA.Common.Enum.StepMode.Custom;
                    break;
            }
            // The controller computes the points from the range selection mode, range index, mode,
            // step, DUT range and unit id.
            NngCalculateAutoStepPointsResult result = APPAPI.GetCalculateAutoStepPoints(this._RangeSelectionMode, this.SelectRange.RangeIndex, stepMode, stepValue, this.AutoStep.Range.Lower, this.AutoStep.Range.Upper, this._PUnitId);
            NngAutoStepPointCollections pointResult = null;
            // On success, the DUT range and the control range bounds are replaced by the values
            // the controller returns, and the range symbol is reset to the current unit.
            if (result.IsSuccess)
            {
                pointResult = result.StepPoints;
                AutoStep.Range.Lower = result.RangeLower;
                AutoStep.Range.Upper = result.RangeUpper;
                AutoStep.Range.Symbol = this._PUnit;
                AutoStep.Range.RefreshDesc();
                this.AutoStep.CustomPointLower = result.ControlRangeLower;
                this.AutoStep.CustomPointUpper = result.ControlRangeUpper;
            }

            // The list is always replaced. After a failed calculation it stays empty, while
            // PointListText and CustomPointCount keep their previous values.
            this.AutoStep.PointList = new ObservableCollection<StepPointInformation>();
            List<string> pointNamelist = new List<string>();
            if (pointResult != null)
            {
                for (int i = 0; i < pointResult.Points.Count; i++)
                {
                    this.AutoStep.PointList.Add(new StepPointInformation() { PointIndex = (i + 1).ToString(), PointValue = pointResult.Points[i].PointValue.ToString(), PointValueColor = GetPointValueColor(pointResult.Points[i].IsEnable) });
                    pointNamelist.Add(pointResult.Points[i].PointValue.ToString());
                }
                CustomPointCount = pointResult?.Points?.Where(o => o.IsEnable)?.ToList()?.Count ?? 0;
                this.AutoStep.PointListText = string.Join("; ", pointNamelist.ToArray());
            }
        }

        /// <summary>
        /// 获取点列表中文字的颜色
        /// </summary>
        /// <param name="isEnable">是否按有效还是无效来选择颜色</param>
        /// <returns>颜色代码</returns>
        private string GetPointValueColor(bool isEnable = true)
        {
            // Later checks override earlier ones: the theme default first (#666666 on Light,
            // #999999 otherwise), then the custom mode color, then the disabled color. A disabled
            // point therefore always shows #FF0000, even in custom mode.
            string colorText = "#666666";
            if (Configuration.UserConfig.Instance.Theme != Common.Enum.ThemeType.Light)
            {
                colorText = "#999999";
            }
            if (AutoStep.StepModeInfo.StepMode == StepMode.Custom)
            {
                colorText = "#0076FF";
            }
            if (!isEnable)
            {
                colorText = "#FF0000";
            }
            return colorText;
        }

        /// <summary>
        /// 修改循环次数
        /// </summary>
        private void EditCycleCount()
        {
            // Accepts 0 to 1000 cycles, where 0 is displayed as +∞.
            if (!IsCanSetting)
            {
                return;
            }
            ValueRangeType valueRangeType = new ValueRangeType(0, 1000, string.Empty);
            // A count of int.MaxValue is offered to the keyboard as 0.
            DigitalKeyboard digitalKeyboardWindow = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_CycleCount"], valueRangeType,
                                         this.AutoStep.CycleCount == int.MaxValue ? "0" : this.AutoStep.CycleCount.ToString(), 0);
            bool? result = digitalKeyboardWindow.ShowDialog();
            if (result.Value)
            {
                // Only a confirmed dialog changes the value; the returned text is parsed as an
                // integer.
                this.AutoStep.CycleCount = Int32.Parse(digitalKeyboardWindow.ReturnValue);
                this.AutoStep.CycleCountText = this.AutoStep.CycleCount == 0 ? "+∞" : this.AutoStep.CycleCount.ToString();
            }
        }

        /// <summary>
        /// 修改循环间隔
        /// </summary>
        private void EditCycleInterval()
        {
            if (!IsCanSetting)
            {
                return;
            }
            // Interval between cycles, 0 to 3600 seconds; it does not affect the points, so no
            // recalculation follows.
            DigitalKeyboard digitalKeyboardWindow = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_CycleInterval"],
                                 new ValueRangeType(0, 3600, " s"),
                                 this.AutoStep.CycleInterval.ToString(), 0);
            bool? result = digitalKeyboardWindow.ShowDialog();
            if (result.Value)
            {
                this.AutoStep.CycleInterval = Int32.Parse(digitalKeyboardWindow.ReturnValue);
                this.AutoStep.CycleIntervalText = this.AutoStep.CycleInterval.ToString() + " s";
            }
        }

        /// <summary>
        /// 修改停留时间
        /// </summary>
        private void EditDwellTime()
        {
            if (!IsCanSetting)
            {
                return;
            }
            // Time held at each point, 0 to 3600 seconds, also without a point recalculation.
            DigitalKeyboard digitalKeyboardWindow = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_DwellTime"],
                                 new ValueRangeType(0, 3600, " s"),
                                 this.AutoStep.DwellTime.ToString(), 0);
            bool? result = digitalKeyboardWindow.ShowDialog();
            if (result.Value)
            {
                this.AutoStep.DwellTime = Int32.Parse(digitalKeyboardWindow.ReturnValue);
                this.AutoStep.DwellTimeText = this.AutoStep.DwellTime.ToString() + " s";
            }
        }

        /// <summary>
        /// 修改步进点数
        /// </summary>
        private void EditPointCount()
        {
            if (!IsCanSetting)
            {
                return;
            }
            // Bounds come from RefreshStepValueLimit, for example 2 to 21 in point mode with a
            // maximum of 21.
            DigitalKeyboard digitalKeyboardWindow = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_StepPointCount"],
                                 new ValueRangeType(_StepLower, _StepUpper, string.Empty),
                                this.AutoStep.PointCount.ToString(), 0);
            bool? result = digitalKeyboardWindow.ShowDialog();
            if (result.Value)
            {
                this.AutoStep.PointCount = Int32.Parse(digitalKeyboardWindow.ReturnValue);
                // A new count changes the points, so they are recalculated at once.
                this.GetPointList();
            }
        }

        /// <summary>
        ///修改步进百分比
        /// </summary>
        private void EditPercentageValue()
        {
            if (!IsCanSetting)
            {
                return;
            }
            // Allowed percent runs from _StepLower to _StepUpper, for example 5 to 100; the result
            // is parsed as a double.
            DigitalKeyboard digitalKeyboardWindow = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_StepValue"],
                                 new ValueRangeType(_StepLower, _StepUpper, " %"),
                                this.AutoStep.PercentageValue.ToString(), -1);
            bool? result = digitalKeyboardWindow.ShowDialog();
            if (result.Value)
            {
                this.AutoStep.PercentageValue = Double.Parse(digitalKeyboardWindow.ReturnValue);
                this.AutoStep.PercentageValueText = this.AutoStep.PercentageValue.ToString() + " %";
                this.GetPointList();
            }
        }

        /// <summary>
        /// 编辑步进值
        /// </summary>
        private void EditStepValue()
        {
            if (!IsCanSetting)
            {
                return;
            }
            // Step value bounds follow the DUT range, for example 50 to 1000 for a span of 0 to
            // 1000 with 21 points.
            DigitalKeyboard digitalKeyboardWindow = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_StepValue"],
                                 new ValueRangeType(_StepLower, _StepUpper, " " + this._PUnit),
                                this.AutoStep.StepValue.ToString(), -1);
            bool? result = digitalKeyboardWindow.ShowDialog();
            if (result.Value)
            {
                this.AutoStep.StepValue = Double.Parse(digitalKeyboardWindow.ReturnValue);
                this.AutoStep.StepValueText = this.AutoStep.StepValue.ToString() + " " + this._PUnit;
                this.GetPointList();
            }
        }

        /// <summary>
        /// 编辑DUT范围
        /// </summary>
        private void EditRange()
        {
            if (!IsCanSetting)
            {
                return;
            }
            // Edits both ends of the DUT range in one dialog, limited to the control range bounds
            // stored at load or by the last successful calculation.
            DigitalKeyboard digitalKeyboardWindow = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_DUTRange"],
                                 AutoStep.Range,  new ValueRangeType(this.AutoStep.CustomPointLower, this.AutoStep.CustomPointUpper, " " + this._PUnit), -1, false);
            bool? result = digitalKeyboardWindow.ShowDialog();
            if (result.Value)
            {
                this.AutoStep.Range.Lower = digitalKeyboardWindow.RangeUnitKeyBoardReturnValue.Lower;
                this.AutoStep.Range.Upper = digitalKeyboardWindow.RangeUnitKeyBoardReturnValue.Upper;
                this.AutoStep.Range.Symbol = this._PUnit;
                this.AutoStep.Range.RefreshDesc();
                // Bounds are refreshed before recalculation, so an out-of-range step value is
                // clamped first and the clamped value is what GetPointList sends.
                this.RefreshStepValueLimit();
                this.GetPointList();
            }
        }

        /// <summary>
        /// 设置点
        /// </summary>
        private void EditSetPoints()
        {
            // Passes the current point values and the DUT range to the editor. On confirm, the
            // edited list is sent to the controller with PType and the unit id, and the points are
            // recalculated so the view shows the stored result.
            SetPointsWindow setPointValue;
            if (!IsCanSetting)
            {
                return;
            }
            List<string> setPointValueList = new List<string>();
            foreach (StepPointInformation pointInfo in AutoStep.PointList)
            {
                setPointValueList.Add(pointInfo.PointValue);
            }
            setPointValue = new SetPointsWindow(setPointValueList, AutoStep.Range.Lower, AutoStep.Range.Upper, this._PUnit);
            bool? result = setPointValue.ShowDialog();
            if (result.Value)
            {
                SetPointsViewModel setPointsViewModel = (setPointValue.DataContext as SetPointsViewModel);
                // The edited values are read from the dialog's view model after it closes.
                List<string> setList = setPointsViewModel._DataInfos;
                APPAPI.SetCustomAutoStepPoints(AutoStep.PType, this._PUnitId, setList);
                this.GetPointList();
            }

        }

        /// <summary>
        /// 选择范围
        /// </summary>
        private void SelectCurrentRange()
        {
            //判断是否可设置
            if (!IsCanSetting)
            {
                return;
            }
            // Builds the range menu from fresh live data and range info and shows it. On close it
            // applies whatever selection and mode the dialog holds, updates both icons and
            // recalculates the points.
            IXVOTRA.NngClient.Model.LiveData liveData = ControllerAPI.GetLiveData();
            Common.Enum.ControllerBoardType controllerBoardType = liveData.BoardType;
            Common.Enum.RangeSelectionMode rangeSelectionMode = this._RangeSelectionMode;
            NngControlRangeInfo rangeInfo = ControllerAPI.GetRangeInfo();
            // With no modules, no menu is shown and nothing changes.
            if (rangeInfo.Modules.Count == 0)
            {
                return;
            }
            RangeMenuItem rangeMenuItem;
            ControllerSelectRangeWindow controllerSelectRangeWindow = new ControllerSelectRangeWindow();
            controllerSelectRangeWindow.CurrentSelectRange = SelectRange;
            controllerSelectRangeWindow.CurrentRangeSelectionMode = this._RangeSelectionMode;
            LanguageResource lr = LanguageHelper.LanguageResource;
            // Liquid boards get no shared auto range item; instead, each module gets its own auto
            // item in the loop below.
            if (controllerBoardType == Common.Enum.ControllerBoardType.Liquid)
            {
                controllerSelectRangeWindow.IsShowAutoRangeMenu = false;
                controllerSelectRangeWindow.MenuItemList.Clear();
            }
            else
            {
                controllerSelectRangeWindow.IsShowAutoRangeMenu = true;
                //存在2个模块就显示2个ICO
                controllerSelectRangeWindow.AutoRangeItemWidth = rangeInfo.Modules.Count > 1 ? 882 : 440;
                controllerSelectRangeWindow.MenuItemList.Clear();
                // The shared auto item takes module 0's auto range unit and first range index; its
                // item width is 882 with two or more modules and 440 with one.
                rangeMenuItem = new RangeMenuItem();
                //设置单位
                rangeMenuItem.Unit = rangeInfo.Modules[0].AutoRangePUnitText;
                //设置范围名称
                rangeMenuItem.Range = lr["LAN_AutoRange"];
                rangeMenuItem.RangeTag = "Auto";
                //获取是否选择
                rangeMenuItem.IsChecked = rangeSelectionMode == Common.Enum.RangeSelectionMode.Auto;
                //设置范围索引
                rangeMenuItem.CommandParameter = rangeInfo.Modules[0].Ranges[0].ControlRangeIndex.ToString() + "Auto";
                //获取资源路径
                string iconSource = string.Empty;
                string selectedIconSource = string.Empty;
                GetIconSource(controllerBoardType, rangeInfo.Modules[0].BoardPMType, ref iconSource, ref selectedIconSource);

                rangeMenuItem.IconSource = iconSource;
                rangeMenuItem.SelectedIconSource = selectedIconSource;
                //存在2块板子的情况下，显示第二个图标
                if (rangeInfo.Modules.Count > 1)
                {
                    //显示第2个菜单图标
                    rangeMenuItem.IsShowIcon2 = true;
                    // Only module 1's type is shown as the second icon; further modules add none.
                    string iconSource2 = string.Empty;
                    string selectedIconSource2 = string.Empty;
                    GetIconSource(controllerBoardType, rangeInfo.Modules[1].BoardPMType, ref iconSource2, ref selectedIconSource2);
                    rangeMenuItem.IconSource2 = iconSource2;
                    rangeMenuItem.SelectedIconSource2 = selectedIconSource2;
                }
                rangeMenuItem.Tag = "Auto";
                controllerSelectRangeWindow.AutoRangeMenuItem = rangeMenuItem;
            }

            //循环设置菜单列表
            for (int i = 0; i < rangeInfo.Modules.Count; i++)
            {
                ModuleMenuItem moduleMenuItem = new ModuleMenuItem();
                moduleMenuItem.PMType = rangeInfo.Modules[i].BoardPMType;
                if (controllerBoardType == Common.Enum.ControllerBoardType.Liquid)
                {
                    // Per-module auto item for liquid boards. It is checked only in auto mode and
                    // only when this module holds the selected range index.
                    rangeMenuItem = new RangeMenuItem();
                    //设置单位
                    rangeMenuItem.Unit = rangeInfo.Modules[i].Ranges[0].UnitText;
                    //设置范围名称
                    rangeMenuItem.Range = lr["LAN_AutoRange"];
                    rangeMenuItem.RangeTag = "Auto";
                    //获取是否选择
                    rangeMenuItem.IsChecked = rangeSelectionMode == Common.Enum.RangeSelectionMode.Auto && rangeInfo.Modules[i].Ranges.Where(x => x.ControlRangeIndex == SelectRange.RangeIndex).Count() > 0;
                    //设置范围索引
                    rangeMenuItem.CommandParameter = rangeInfo.Modules[i].Ranges[0].ControlRangeIndex.ToString() + "Auto";
                    //获取资源路径
                    string iconSource = string.Empty;
                    string selectedIconSource = string.Empty;
                    GetIconSource(controllerBoardType, rangeInfo.Modules[i].BoardPMType, ref iconSource, ref selectedIconSource);
                    rangeMenuItem.IconSource = iconSource;
                    rangeMenuItem.SelectedIconSource = selectedIconSource;
                    rangeMenuItem.Tag = "Auto";
                    moduleMenuItem.RangeList.Add(rangeMenuItem);
                }
                for (int j = 0; j < rangeInfo.Modules[i].Ranges.Count; j++)
                {
                    // Manual items are checked only in manual mode and only for the selected range
                    // index, so in auto mode none is checked.
                    rangeMenuItem = new RangeMenuItem();
                    //设置单位
                    rangeMenuItem.Unit = rangeInfo.Modules[i].Ranges[j].UnitText;
                    //设置范围名称
                    rangeMenuItem.Range = rangeInfo.Modules[i].Ranges[j].RangeTextWithoutUnit;
                    rangeMenuItem.RangeTag = rangeInfo.Modules[i].Ranges[j].RangeIndexName;
                    //获取是否选择
                    bool isCheck = rangeSelectionMode == Common.Enum.RangeSelectionMode.Manual ? SelectRange.RangeIndex == rangeInfo.Modules[i].Ranges[j].ControlRangeIndex : false;
                    rangeMenuItem.IsChecked = isCheck;

                    //设置范围索引
                    rangeMenuItem.CommandParameter = rangeInfo.Modules[i].Ranges[j].ControlRangeIndex.ToString();
                    //获取资源路径
                    string iconSource = string.Empty;
                    string selectedIconSource = string.Empty;
                    GetIconSource(controllerBoardType, rangeInfo.Modules[i].BoardPMType, ref iconSource, ref selectedIconSource);

                    rangeMenuItem.IconSource = iconSource;
                    rangeMenuItem.SelectedIconSource = selectedIconSource;
                    // The tag tells manual items apart from the auto items tagged Auto.
                    rangeMenuItem.Tag = "Manual";
                    moduleMenuItem.RangeList.Add(rangeMenuItem);
                }
                controllerSelectRangeWindow.MenuItemList.Add(moduleMenuItem);
            }
            bool? response = controllerSelectRangeWindow.ShowDialog();
            // Selection and mode are read back whatever ShowDialog returned.
            this.SelectRange = controllerSelectRangeWindow.CurrentSelectRange;
            this._RangeSelectionMode = controllerSelectRangeWindow.CurrentRangeSelectionMode;
            if (this._RangeSelectionMode == Common.Enum.RangeSelectionMode.Manual)
            {
                this.RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
            }
            else if (this._RangeSelectionMode == Common.Enum.RangeSelectionMode.Auto)
            {
                this.RangeModeIconSource = "autoRange_AutoStep_DrawingImage";
            }
            // Same icon choice as RefreshSelectRange, but driven by the new range's PMType and the
            // board type read when the menu opened.
            switch (this.SelectRange.PMType)
            {
                case Common.Enum.BoardPMType.Unknown:
                case Common.Enum.BoardPMType.Controlling:
                    {
                        this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "intModule_White_Range_DrawingImage" : "intModule_Range_DrawingImage";
                        break;
                    }
                case Common.Enum.BoardPMType.PMH:
                    {
                        if (controllerBoardType == Common.Enum.ControllerBoardType.Gas)
                        {
                            this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "pmhModule_White_Range_DrawingImage" : "pmhModule_Range_DrawingImage";
                        }
                        else if (controllerBoardType == Common.Enum.ControllerBoardType.Liquid)
                        {
                            this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "intModule_White_Range_DrawingImage" : "intModule_Range_DrawingImage";
                        }
                        break;
                    }
                case Common.Enum.BoardPMType.PML:
                    {
                        this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "pmlModule_White_Range_DrawingImage" : "pmlModule_Range_DrawingImage";
                        break;
                    }
                case Common.Enum.BoardPMType.ExtA:
                case Common.Enum.BoardPMType.ExtB:
                    {
                        this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "extModule_White_Range_DrawingImage" : "extModule_Range_DrawingImage";
                        break;
                    }
                case Common.Enum.BoardPMType.ATM:
                case Common.Enum.BoardPMType.BPM:
                    {
                        this.RangeSelectIconSource = Configuration.UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark ? "atmModule_White_Range_DrawingImage" : "atmModule_Range_DrawingImage";
                        break;
                    }
            }
            // The new range or mode changes the calculation inputs, so the points are
            // recalculated.
            this.GetPointList();
        }

        /// <summary>
        /// 设置Icon资源
        /// </summary>
        /// <param name="controllerBoardType">控制板类型</param>
        /// <param name="boardPMType">模块类型</param>
        /// <param name="IconSource">有效时资源</param>
        /// <param name="SelectedIconSource">无效时资源</param>
        private void GetIconSource(Common.Enum.ControllerBoardType controllerBoardType, Common.Enum.BoardPMType boardPMType, ref string IconSource, ref string SelectedIconSource)
        {
            // Fills both icon names for a module type, with PMH depending on whether the board is
            // Gas or Liquid. Types without a case, and PMH on other boards, leave the passed-in
            // strings, which every caller here sets to empty.
            switch (boardPMType)
            {
                case Common.Enum.BoardPMType.INT:
                    IconSource = "intModule_Range_DrawingImage";
                    SelectedIconSource = "intModule_White_Range_DrawingImage";
                    break;
                case Common.Enum.BoardPMType.PMH:
                    if (controllerBoardType == Common.Enum.ControllerBoardType.Gas)
                    {
                        IconSource = "pmhModule_Range_DrawingImage";
                        SelectedIconSource = "pmhModule_White_Range_DrawingImage";
                    }
                    else if (controllerBoardType == Common.Enum.ControllerBoardType.Liquid)
                    {
                        IconSource = "intModule_Range_DrawingImage";
                        SelectedIconSource = "intModule_White_Range_DrawingImage";
                    }
                    break;
                case Common.Enum.BoardPMType.PML:
                    IconSource = "pmlModule_Range_DrawingImage";
                    SelectedIconSource = "pmlModule_White_Range_DrawingImage";
                    break;
                case Common.Enum.BoardPMType.ExtA:
                case Common.Enum.BoardPMType.ExtB:
                    IconSource = "extModule_Range_DrawingImage";
                    SelectedIconSource = "extModule_White_Range_DrawingImage";
                    break;
                case Common.Enum.BoardPMType.ATM:
                case Common.Enum.BoardPMType.BPM:
                    IconSource = "atmModule_Range_DrawingImage";
                    SelectedIconSource = "atmModule_White_Range_DrawingImage";
                    break;
            }
        }

        #endregion

        #region 重写方法
        /// <summary>
        /// Does nothing while settings are locked. In custom mode with no enabled point it shows an
        /// error and keeps the window open; otherwise it saves and closes only when the controller
        /// accepts.
        /// </summary>
        public override void Save()
        {

            //判断是否可设置
            if (!IsCanSetting)
            {
                return;
            }
            LanguageResource lr = LanguageHelper.LanguageResource;
           
            // CustomPointCount comes from the last loaded or calculated list, so a custom list
            // with every point disabled is refused here.
            if (this.CurrentStepMode.StepMode.Id==StepMode.CUSTOM&&this.CustomPointCount==0)
            {
                InformationDialog inforWindow = new InformationDialog(lr["LAN_AutoStep"], lr["ErrorMessage_4001"], false);
                inforWindow.ShowDialog();
            }
            else
            {
                bool resultBool = SaveAutoStepInfo();
                if (!resultBool)
                {
                    // The failure text combines the Save and Failed resources, and the window
                    // stays open.
                    InformationDialog inforWindow = new InformationDialog(lr["LAN_AutoStep"], CombineMultiLanguage(new List<string>() { lr["LAN_Save"], lr["LAN_Failed"] }), false);
                    inforWindow.ShowDialog();
                }
                else
                {
                    // Closes the window with a true result after a successful save.
                    base.RaiseCloseRequest(true);
                }
            }
        }
        #endregion

    }
}
