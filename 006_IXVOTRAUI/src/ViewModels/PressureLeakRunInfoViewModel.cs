/*
 * Edits the run settings of a pressure leak test before it starts: unit, pressure type, test
 * pressure, wait and test times, and the controller range. The view model works on a cloned
 * RunInfo, taken from the test or from the last saved settings. It reads the controller's current
 * range and range mode, then asks the controller for the pressure it can supply. Those LRV and URV
 * bounds limit the pressure keyboard and decide whether the value is drawn in the alarm color.
 * Unit, pressure type, test pressure and range changes all end with GetControllerRange and then
 * RefreshSetPValueColor. NextStep checks the pressure against the bounds, sends the range mode and
 * index to the controller, stores the settings on the test, saves them as the last run and closes.
 */
using System;
using Configuration;
using CommunityToolkit.Mvvm.Input;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using IXVOTRA.UI.WindowModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 泄漏测试运行配置
    /// </summary>
    public class PressureLeakRunInfoViewModel : WindowViewModelBase
    {
        public ICommand EditUnitCommand { get; private set; }

        public ICommand EditTestPressureValueCommand { get; private set; }

        public ICommand EditWaitTimeSpanCommand { get; private set; }

        public ICommand EditTestTimeSpanCommand { get; private set; }

        public ICommand NextStepCommand { get; private set; }

        public ICommand SelectRangeCommand { get; private set; }

        public PressureLeakTestInfo TestInfo { get; set; }

        public PressureLeakRunInfo RunInfo { get; set; }

        #region 属性

        public List<PressureType> PTypeList { get; set; }

        /// <summary>
        /// The range currently chosen on the controller; it stays null until RefreshSelectRange
        /// finds a range marked selected.
        /// </summary>
        private StepRangeInfo _SelectControllerRangeInfo;

        public StepRangeInfo SelectControllerRangeInfo
        {
            get { return _SelectControllerRangeInfo; }
            set
            {
                SetProperty(ref _SelectControllerRangeInfo, value);
            }
        }

        public string RangeSelectIconSource
        {
            get { return _RangeSelectIconSource; }
            set { SetProperty(ref _RangeSelectIconSource, value); }
        }

        public string RangeModeIconSource
        {
            get { return _RangeModeIconSource; }
            set { SetProperty(ref _RangeModeIconSource, value); }
        }

        public string ValueColor
        {
            get { return _ValueColor; }
            set { SetProperty(ref _ValueColor, value); }
        }

        private string _RangeSelectIconSource = "intModule_Black_Range_DrawingImage";

        private string _RangeModeIconSource = "manualRange_AutoStep_DrawingImage";

        private string _ValueColor = "#333333";

        /// <summary>
        /// Starts from the controller's live data and changes only through the range dialog.
        /// NextStep sends it back to the controller.
        /// </summary>
        private RangeSelectionMode _RangeSelectionMode;

        /// <summary>
        /// Supply bounds from the controller; until a call to GetCalculatePressureSupplyAbility
        /// succeeds it is a default instance.
        /// </summary>
        private NngControllerRange _NngControllerRange = new NngControllerRange();
        #endregion

        public PressureLeakRunInfoViewModel(PressureLeakTestInfo testInfo)
        {
            this.TestInfo = testInfo;

            // Without run settings on the test, the last saved settings are used. Either way the
            // clone is edited, and TestInfo.RunInfo is only replaced in NextStep.
            if (this.TestInfo.RunInfo == null)
            {
                this.RunInfo = PressureLeakRunInfo.LoadFromLast().Clone();
            }
            else
            {
                this.RunInfo = testInfo.RunInfo.Clone();
            }

            // A custom unit is kept only while it still matches by name; otherwise the settings
            // fall back to kPa and the custom unit is cleared.
            if (this.RunInfo.IsCustomUnit())
            {
                var unit = this.RunInfo.GetUnit();
                if (unit == null || this.RunInfo.CustomUnit == null || unit.Name != this.RunInfo.CustomUnit.Name)
                {
                    this.RunInfo.UnitId = PressureUnit.kPa.Id;
                    this.RunInfo.CustomUnit = null;
                }
            }

            this.RunInfo.Format();

            this.EditUnitCommand = new RelayCommand(this.EditUnit);
            this.EditTestPressureValueCommand = new RelayCommand(this.EditTestPressureValue);
            this.EditWaitTimeSpanCommand = new RelayCommand(this.EditWaitTimeSpan);
            this.EditTestTimeSpanCommand = new RelayCommand(this.EditTestTimeSpan);
            this.NextStepCommand = new RelayCommand(this.NextStep);
            this.SelectRangeCommand = new RelayCommand(this.SelectControllerRange);
            // Init and RefreshSelectRange run after the commands exist. RefreshSelectRange also
            // computes the first supply range and value color.
            this.Init();
            this.RefreshSelectRange();

            // Removing the handler before adding it keeps at most one subscription of EditPType on
            // this RunInfo.
            this.RunInfo.PTypeChangeHandle -= this.EditPType;
            this.RunInfo.PTypeChangeHandle += this.EditPType;
        }

        private void EditUnit()
        {
            var window = new SelectUnitWindow("", this.RunInfo.UnitId, true);
            bool? r = window.ShowDialog();
            if (r.HasValue && r.Value)
            {
                // The new unit is applied first. For a custom unit, its definition is then looked
                // up in the controller's custom unit list.
                this.RunInfo.UnitId = (window.DataContext as SelectUnitViewModel).SelectUnitID;

                #region 加载自定义单位

                ApplicationCustomUnit customUnit = null;
                int unitId = this.RunInfo.UnitId;
                if (this.RunInfo.IsCustomUnit())
                {
                    var modules = ModuleAPI.GetCustomPressurUnitList();
                    if (modules != null && modules.List != null)
                    {
                        var module = modules.List.FirstOrDefault(t => t.Id == this.RunInfo.UnitId);
                        if (module != null)
                        {
                            customUnit = new ApplicationCustomUnit();
                            customUnit.Name = module.Name;
                            customUnit.RefUnitId = module.RefId;
                            customUnit.RefUnitName = module.RefName;
                            // The stored factor is the custom factor over its reference factor;
                            // for example, Factor 2 with RefFactor 4 gives 0.5.
                            customUnit.Factor = module.Factor / module.RefFactor;

                        }
                    }

                    if (customUnit == null) this.RunInfo.UnitId = unitId;
                }
                // For a built-in unit, customUnit is still null here, so any earlier custom unit
                // is cleared.
                this.RunInfo.CustomUnit = customUnit;

                #endregion

                this.RunInfo.FormatUnitStr();
                this.RunInfo.FormatTestPressureValueStr_WithUnit();
                // The supply bounds depend on the unit, so they are recalculated, and then the
                // value color is refreshed against them.
                this.GetControllerRange();
                this.RefreshSetPValueColor();
            }
        }

        private void EditTestPressureValue()
        {
            string unit = " " + this._NngControllerRange.UnitText;
            // The keyboard is bounded by the current supply range and shows the range's unit text
            // after a space.
            ValueRangeType vrt = new ValueRangeType(_NngControllerRange.LRV, _NngControllerRange.URV, unit, true, true, double.NaN);
            var keyboard = new SetpointKeyboard(LanguageHelper.LanguageResource["LAN_TestPressureValue"], vrt, RunInfo.TestPressureValueStr, -1, false, false);
            bool? r = keyboard.ShowDialog();
            if (r.HasValue && r.Value && double.TryParse(keyboard.ReturnValue, out double result))
            {
                int decimals = _NngControllerRange.Decimals;
                // The value is rounded to the range's decimals and then trimmed. With 2 decimals,
                // 3.14159 becomes "3.14", 2.5 becomes "2.50" then "2.5", and 3 becomes "3.00" then
                // "3".
                string valueStr = Math.Round(double.Parse(keyboard.ReturnValue), decimals).ToString($"F{decimals}");
                // No trimming with 0 decimals, because trimming zeros from "100" would leave "1".
                RunInfo.TestPressureValueStr = decimals > 0 ? valueStr.TrimEnd('0').TrimEnd('.') : valueStr;
                RunInfo.FormatTestPressureValueStr_WithUnit();
                this.GetControllerRange();
                this.RefreshSetPValueColor();
            }
        }

        private void EditWaitTimeSpan()
        {
            var dialog = new TimePickerDialog();
            dialog.Is24Hours = true;
            // The TimeSpan is shown through the picker as a DateTime with the same ticks, so its
            // time of day equals the span, and it is read back the same way.
            dialog.SelectTime = new System.DateTime(RunInfo.WaitTimeSpan.Ticks);
            dialog.InitTimeList();
            var r = dialog.ShowDialog();
            if (r.HasValue && r.Value)
            {
                RunInfo.WaitTimeSpan = TimeSpan.FromTicks(dialog.SelectTime.Ticks);
                RunInfo.FormatWaitTimeSpanStr();
            }
        }

        private void EditTestTimeSpan()
        {
            var dialog = new TimePickerDialog();
            dialog.Is24Hours = true;
            dialog.SelectTime = new System.DateTime(RunInfo.TestTimeSpan.Ticks);
            dialog.InitTimeList();
            var r = dialog.ShowDialog();
            if (r.HasValue && r.Value)
            {
                RunInfo.TestTimeSpan = TimeSpan.FromTicks(dialog.SelectTime.Ticks);
                // The test time has a minimum of one second; picking 00:00:00 stores 1 s.
                if (RunInfo.TestTimeSpan.TotalSeconds < 1) RunInfo.TestTimeSpan = TimeSpan.FromSeconds(1);
                RunInfo.FormatTestTimeSpanStr();
            }
        }

        private void NextStep()
        {
            var strs = LanguageHelper.LanguageResource;

            // An out-of-range pressure stops here with a message, before anything is sent to the
            // controller or saved.
            if (RunInfo.GetTestPressureValue() < _NngControllerRange.LRV || RunInfo.GetTestPressureValue() > _NngControllerRange.URV)
            {
                var dialog = new InformationDialog(strs["LAN_Tip"], strs["LAN_PleaseEnterCorrecPressureValue"], false);
                dialog.ShowDialog();
                return;
            }

            // Range mode and index go to the controller first, and only then is RunInfo attached
            // to the test and saved as the last settings.
            ControllerAPI.SetRangeSelectionMode(this._RangeSelectionMode);
            ControllerAPI.SetRangeSelectedIndex(this._SelectControllerRangeInfo.RangeIndex);

            TestInfo.RunInfo = this.RunInfo;

            RunInfo.SaveToLast();

            this.RaiseCloseRequest(true);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Atmosphere is offered only when the controller allows setting the pressure type;
            // otherwise only Gauge and Absolute are listed.
            if (ControllerAPI.GetEnableSetPType()) this.PTypeList = new List<PressureType>() { PressureType.Gauge, PressureType.Atmosphere, PressureType.Absolute };
            else this.PTypeList = new List<PressureType>() { PressureType.Gauge, PressureType.Absolute };
        }

        /// <summary>
        /// 选择量程
        /// </summary>
        private bool SelectRangeWindow()
        {
            var viewModel = new SelectRangeViewModel(true);
            var window = new SelectRangeWindow(viewModel);
            var r = window.ShowDialog();
            if (r.HasValue && r.Value) return true;
            else return false;
        }

        /// <summary>
        /// 压力类型切换
        /// </summary>
        private void EditPType(PressureType pressureType)
        {
            // The supply bounds depend on the pressure type, so switching it recalculates them and
            // the value color.
            this.GetControllerRange();
            this.RefreshSetPValueColor();
        }

        /// <summary>
        /// 显示量程
        /// </summary>
        private void RefreshSelectRange()
        {
            var controlRangeInfo = ControllerAPI.GetRangeInfo();
            if (controlRangeInfo != null && controlRangeInfo.Modules.Count > 0)
            {
                // Every module and range is scanned, and each selected one replaces the previous,
                // so the last selected range found is kept. If none is selected,
                // SelectControllerRangeInfo keeps its old value.
                for (int i = 0; i < controlRangeInfo.Modules.Count; i++)
                {
                    for (int j = 0; j < controlRangeInfo.Modules[i].Ranges.Count; j++)
                    {
                        if (controlRangeInfo.Modules[i].Ranges[j].IsSelected)
                        {
                            this.SelectControllerRangeInfo = new StepRangeInfo();
                            this.SelectControllerRangeInfo.RangeIndex = controlRangeInfo.Modules[i].Ranges[j].ControlRangeIndex;
                            this.SelectControllerRangeInfo.RangeText = controlRangeInfo.Modules[i].Ranges[j].RangeText;
                            this.SelectControllerRangeInfo.PMType = controlRangeInfo.Modules[i].BoardPMType;
                        }
                    }
                }
            }

            IXVOTRA.NngClient.Model.LiveData liveData = ControllerAPI.GetLiveData();

            // The icon follows the controller's live PM type; the dark theme uses the White
            // variants of the icons.
            switch ((BoardPMType)liveData.ControllerPMType)
            {
                case BoardPMType.INT:
                case BoardPMType.Unknown:
                    this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "intModule_Range_DrawingImage" : "intModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.PMH:
                    // A PMH module uses its own icon on a Gas board and the INT icon on a Liquid
                    // board; any other board type leaves the icon as it was.
                    if (liveData.BoardType == ControllerBoardType.Gas) this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "pmhModule_Range_DrawingImage" : "pmhModule_White_Range_DrawingImage";
                    else if (liveData.BoardType == ControllerBoardType.Liquid) this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "intModule_Range_DrawingImage" : "intModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.PML:
                    this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "pmlModule_Range_DrawingImage" : "pmlModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ExtA:
                case BoardPMType.ExtB:
                    this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "extModule_Range_DrawingImage" : "extModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ATM:
                case BoardPMType.BPM:
                    this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "atmModule_Range_DrawingImage" : "atmModule_White_Range_DrawingImage";
                    break;
            }

            // Mode values other than Manual and Auto leave the mode icon unchanged.
            this._RangeSelectionMode = liveData.RangeSelectionMode;
            if (this._RangeSelectionMode == RangeSelectionMode.Manual)
            {
                this.RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
            }
            else if (this._RangeSelectionMode == RangeSelectionMode.Auto)
            {
                this.RangeModeIconSource = "autoRange_AutoStep_DrawingImage";
            }

            this.GetControllerRange();
            this.RefreshSetPValueColor();
        }

        /// <summary>
        /// 选择量程
        /// </summary>
        private void SelectControllerRange()
        {
            var liveData = ControllerAPI.GetLiveData();
            var boardType = liveData.BoardType;
            // The mode before the dialog opens decides which menu entries start out checked.
            var temp = this._RangeSelectionMode;
            var controlRangeInfo = ControllerAPI.GetRangeInfo();
            if (controlRangeInfo.Modules.Count == 0) return;

            var window = new Views.ControllerSelectRangeWindow();
            window.CurrentSelectRange = this._SelectControllerRangeInfo;
            window.CurrentRangeSelectionMode = this._RangeSelectionMode;

            var strs = LanguageHelper.LanguageResource;
            // Liquid boards have no shared auto-range entry. Instead, each module gets its own
            // auto item in its list.
            if (boardType == ControllerBoardType.Liquid)
            {
                window.IsShowAutoRangeMenu = false;
                window.MenuItemList.Clear();
            }
            else
            {
                window.IsShowAutoRangeMenu = true;
                // The shared auto item spans two columns when there is more than one module.
                window.AutoRangeItemWidth = controlRangeInfo.Modules.Count > 1 ? 882 : 440;
                window.MenuItemList.Clear();
                var autoRange = new Framework.RangeMenuItem();
                autoRange.Unit = controlRangeInfo.Modules[0].AutoRangePUnitText;
                autoRange.Range = strs["LAN_AutoRange"];
                autoRange.RangeTag = "Auto";
                autoRange.IsChecked = temp == RangeSelectionMode.Auto;
                // The parameter is module 0's first range index with "Auto" appended; for example,
                // index 3 gives "3Auto".
                autoRange.CommandParameter = controlRangeInfo.Modules[0].Ranges[0].ControlRangeIndex.ToString() + "Auto";
                string autoIconSource = string.Empty;
                string autoSelectedIconSource = string.Empty;
                GetIconSource(boardType, controlRangeInfo.Modules[0].BoardPMType, ref autoIconSource, ref autoSelectedIconSource);
                autoRange.IconSource = autoIconSource;
                autoRange.SelectedIconSource = autoSelectedIconSource;
                // The shared auto item shows icons for at most two modules, 0 and 1.
                if (controlRangeInfo.Modules.Count > 1)
                {
                    autoRange.IsShowIcon2 = true;
                    string autoIconSource2 = string.Empty;
                    string autoSelectedIconSource2 = string.Empty;
                    GetIconSource(boardType, controlRangeInfo.Modules[1].BoardPMType, ref autoIconSource2, ref autoSelectedIconSource2);
                    autoRange.IconSource2 = autoIconSource2;
                    autoRange.SelectedIconSource2 = autoSelectedIconSource2;
                }
                autoRange.Tag = "Auto";
                window.AutoRangeMenuItem = autoRange;
            }
            for (int i = 0; i < controlRangeInfo.Modules.Count; i++)
            {
                var moduleMenuItem = new Framework.ModuleMenuItem();
                moduleMenuItem.PMType = controlRangeInfo.Modules[i].BoardPMType;

                if (boardType == ControllerBoardType.Liquid)
                {
                    var tempRange = new Framework.RangeMenuItem();
                    tempRange.Unit = controlRangeInfo.Modules[i].Ranges[0].UnitText;
                    tempRange.Range = strs["LAN_AutoRange"];
                    tempRange.RangeTag = "Auto";
                    // A module's auto item is checked only in Auto mode when the current range
                    // index belongs to one of that module's ranges.
                    tempRange.IsChecked = temp == RangeSelectionMode.Auto && controlRangeInfo.Modules[i].Ranges.Where(x => x.ControlRangeIndex == this._SelectControllerRangeInfo.RangeIndex).Count() > 0;
                    tempRange.CommandParameter = controlRangeInfo.Modules[i].Ranges[0].ControlRangeIndex.ToString() + "Auto";
                    string autoIconSource = string.Empty;
                    string autoSelectedIconSource = string.Empty;
                    GetIconSource(boardType, controlRangeInfo.Modules[i].BoardPMType, ref autoIconSource, ref autoSelectedIconSource);
                    tempRange.IconSource = autoIconSource;
                    tempRange.SelectedIconSource = autoSelectedIconSource;
                    tempRange.Tag = "Auto";
                    moduleMenuItem.RangeList.Add(tempRange);
                }

                for (int j = 0; j < controlRangeInfo.Modules[i].Ranges.Count; j++)
                {
                    var tempRange = new Framework.RangeMenuItem();
                    tempRange.Unit = controlRangeInfo.Modules[i].Ranges[j].UnitText;
                    tempRange.Range = controlRangeInfo.Modules[i].Ranges[j].RangeTextWithoutUnit;
                    tempRange.RangeTag = controlRangeInfo.Modules[i].Ranges[j].RangeIndexName;

                    // A range item is checked only in Manual mode when its index matches the
                    // current range.
                    tempRange.IsChecked = temp == RangeSelectionMode.Manual && this._SelectControllerRangeInfo.RangeIndex == controlRangeInfo.Modules[i].Ranges[j].ControlRangeIndex;
                    tempRange.CommandParameter = controlRangeInfo.Modules[i].Ranges[j].ControlRangeIndex.ToString();
                    tempRange.Tag = "Manual";
                    string iconSource = string.Empty;
                    string selectedIconSource = string.Empty;
                    GetIconSource(boardType, controlRangeInfo.Modules[i].BoardPMType, ref iconSource, ref selectedIconSource);
                    tempRange.IconSource = iconSource;
                    tempRange.SelectedIconSource = selectedIconSource;
                    moduleMenuItem.RangeList.Add(tempRange);
                }

                window.MenuItemList.Add(moduleMenuItem);
            }

            var r = window.ShowDialog();
            // Any non-null result, false included, copies the window's range and mode back.
            if (r.HasValue)
            {
                this._SelectControllerRangeInfo = window.CurrentSelectRange;
                this._RangeSelectionMode = window.CurrentRangeSelectionMode;
            }

            if (this._RangeSelectionMode == RangeSelectionMode.Manual)
            {
                this.RangeModeIconSource = "manualRange_AutoStep_DrawingImage";
            }
            else if (this._RangeSelectionMode == RangeSelectionMode.Auto)
            {
                this.RangeModeIconSource = "autoRange_AutoStep_DrawingImage";
            }

            // This icon follows the PM type of the range just chosen, not the controller's live
            // data, and uses the board type read before the dialog.
            switch ((BoardPMType)this._SelectControllerRangeInfo.PMType)
            {
                case BoardPMType.INT:
                case BoardPMType.Unknown:
                    this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "intModule_Range_DrawingImage" : "intModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.PMH:
                    if (boardType == ControllerBoardType.Gas) this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "pmhModule_Range_DrawingImage" : "pmhModule_White_Range_DrawingImage";
                    else if (boardType == ControllerBoardType.Liquid) this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "intModule_Range_DrawingImage" : "intModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.PML:
                    this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "pmlModule_Range_DrawingImage" : "pmlModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ExtA:
                case BoardPMType.ExtB:
                    this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "extModule_Range_DrawingImage" : "extModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ATM:
                case BoardPMType.BPM:
                    this.RangeSelectIconSource = UserConfig.Instance.Theme != Common.Enum.ThemeType.Dark ? "atmModule_Range_DrawingImage" : "atmModule_White_Range_DrawingImage";
                    break;
            }

            this.GetControllerRange();
            this.RefreshSetPValueColor();
        }

        /// <summary>
        /// 进行控制器量程能力计算
        /// </summary>
        private bool GetControllerRange()
        {
            // No supply range is computed until a range is selected, so the default or previous
            // bounds stay in use.
            if (this.SelectControllerRangeInfo == null) return false;
            int unitId = this.RunInfo.UnitId;
            var pType = this.RunInfo.PType;
            // The supply ability depends on unit, pressure type, range mode and range index, so
            // any change to one of them has to call this again.
            var controllerRange = ControllerAPI.GetCalculatePressureSupplyAbility(this.RunInfo.UnitId, this.RunInfo.PType, this._RangeSelectionMode, this.SelectControllerRangeInfo.RangeIndex);

            // A failed calculation keeps the previous bounds instead of replacing them with a
            // failed result.
            if (controllerRange.IsSuccess)
            {
                _NngControllerRange = controllerRange;
            }
            return controllerRange.IsSuccess;
        }

        /// <summary>
        /// 刷新设置值颜色
        /// </summary>
        private void RefreshSetPValueColor()
        {
            // The value is in alarm when it lies outside the closed interval from LRV to URV, the
            // same test NextStep uses.
            this.ValueColor = GetValueColor(RunInfo.GetTestPressureValue() < _NngControllerRange.LRV || RunInfo.GetTestPressureValue() > _NngControllerRange.URV);
        }

        private static string GetValueColor(bool isAlarm)
        {
            string setPValueColor = "#333333";
            // Alarm is red in both themes; otherwise the dark theme uses light grey and the light
            // theme dark grey.
            if (UserConfig.Instance.Theme == Common.Enum.ThemeType.Dark)
            {
                setPValueColor = isAlarm ? "#FF0000" : "#CCCCCC";
            }
            else
            {
                setPValueColor = isAlarm ? "#FF0000" : "#333333";
            }
            return setPValueColor;
        }

        /// <summary>
        /// Unknown and Non types leave both icon sources unchanged. A PMH module on a board that is
        /// neither Gas nor Liquid does too.
        /// </summary>
        private void GetIconSource(ControllerBoardType controllerBoardType, BoardPMType boardPMType, ref string IconSource, ref string SelectedIconSource)
        {
            // Callers start both icon strings as string.Empty, so a type that leaves them
            // unchanged yields empty icon sources.
            switch (boardPMType)
            {
                case BoardPMType.Unknown:
                case BoardPMType.Non:
                    break;
                case BoardPMType.INT:
                    IconSource = "intModule_Range_DrawingImage";
                    SelectedIconSource = "intModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.PMH:
                    if (controllerBoardType == ControllerBoardType.Gas)
                    {
                        IconSource = "pmhModule_Range_DrawingImage";
                        SelectedIconSource = "pmhModule_White_Range_DrawingImage";
                    }
                    else if (controllerBoardType == ControllerBoardType.Liquid)
                    {
                        IconSource = "intModule_Range_DrawingImage";
                        SelectedIconSource = "intModule_White_Range_DrawingImage";
                    }

                    break;
                case BoardPMType.PML:
                    IconSource = "pmlModule_Range_DrawingImage";
                    SelectedIconSource = "pmlModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ExtA:
                case BoardPMType.ExtB:
                    IconSource = "extModule_Range_DrawingImage";
                    SelectedIconSource = "extModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ATM:
                case BoardPMType.BPM:
                    IconSource = "atmModule_Range_DrawingImage";
                    SelectedIconSource = "atmModule_White_Range_DrawingImage";
                    break;
            }
        }
    }
}
