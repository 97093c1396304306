/*
 * Builds a preview of a pressure controller's current settings and lets the user toggle or edit
 * them. RefreshParamsPreviewInfo reads a snapshot from ControllerAPI and turns it into display
 * rows in ParamsInfoList, one filter entry per measuring module in FilterInfoList, and the control
 * mode icon. Each command handler sends a change through ControllerAPI or ModuleAPI, or opens a
 * settings dialog. On success it re-runs the refresh so the rows match the controller again. On
 * failure it shows a localized error dialog. A live-data event keeps the corrected-value text up
 * to date.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// The view model bound to the parameters preview view. The command handlers find their row in
    /// ParamsInfoList by fixed position (0 stability, 1 control rate, 2 head height, 4 tare, 5 vent
    /// rate), so the order of the Add calls in RefreshParamsPreviewInfo must not change.
    /// </summary>
    public class ParamsPreviewViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Holds the three selectable modes filled in by the constructor. RefreshParamsPreviewInfo
        /// picks from it by index, so its order must match Fast, Standard, Custom.
        /// </summary>
        public List<ControlMode> ControlModeList
        {
            get
            {
                return _ControlModeList; 
            }
            set
            {
                SetProperty(ref _ControlModeList, value);
            }
        }

        /// <summary>
        /// Selecting a mode also sends it to the controller.
        /// </summary>
        public ControlMode CurrentControlMode
        {
            get
            {
                return _CurrentControlMode;
            }
            set
            {
                SetProperty(ref _CurrentControlMode, value);
                // SetControllerMode runs on every assignment, including the ones inside
                // RefreshParamsPreviewInfo, because the result of SetProperty is not checked.
                SetControllerMode(_CurrentControlMode.ControlWorkingPattern);
            }
        }

        /// <summary>
        /// Rows are rebuilt from scratch on each refresh. SetControllerMode is the one place that
        /// updates rows 0 and 1 in place.
        /// </summary>
        public ObservableCollection<ParamInfo> ParamsInfoList
        {
            get
            {
                return _ParamsInfoList; 
            }
            set
            {
                SetProperty(ref _ParamsInfoList, value);
            }
        }

        /// <summary>
        /// Sorted by BoardPMType. The list is kept and updated in place when the set of module
        /// types is unchanged, and rebuilt otherwise.
        /// </summary>
        public ObservableCollection<FilterInfo> FilterInfoList
        {
            get
            {
                return _FilterInfoList;
            }
            set
            {
                SetProperty(ref _FilterInfoList, value);
            }
        }

        /// <summary>
        /// Holds a resource key for a drawing image, not a file path, set both by the refresh and
        /// by RefreshControllerModeIcon.
        /// </summary>
        public string ControlModeIconSource
        {
            get
            {
                return _ControlModeIconSource;
            }
            set
            {
                SetProperty(ref _ControlModeIconSource, value);
            }
        }

        /// <summary>
        /// Null until the first live-data event arrives. After that it is empty whenever height
        /// correction is off.
        /// </summary>
        public string CorrectedValueText
        {
            get
            {
                return _CorrectedValueText;
            }
            set
            {
                SetProperty(ref _CorrectedValueText, value);
            }
        }

        /// <summary>
        /// Read once at construction and not refreshed afterwards.
        /// </summary>
        public bool IsLiquidControl
        {
            get
            {
                return _IsLiquidControl;
            }
            set
            {
                SetProperty(ref _IsLiquidControl, value);
            }
        }

        #region Command
        /// <summary>
        /// The string parameter selects the setting to toggle: "HeadHeight", "Tare", "SlewRate" or
        /// "VentRate" (see ChangeSwitchStatus).
        /// </summary>
        public IRelayCommand<string> ChangeSwitchStatusCommand
        {
            get;
            private set;
        }

        public IRelayCommand EditStabilityJudgmentCommand
        {
            get;
            private set; 
        }

        public IRelayCommand EditPressureControlRateCommand
        {
            get;
            private set;
        }

        public IRelayCommand EditHeadHeightCorrectionCommand
        {
            get;
            private set;
        }

        public IRelayCommand EditTareCommand
        {
            get;
            private set;
        }

        public IRelayCommand EditVentRateCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Receives the bound FilterInfo entry and flips its module's filter on or off through
        /// ModuleAPI.
        /// </summary>
        public IRelayCommand<FilterInfo> ChangeFilterEnableCommand
        {
            get;
            private set;
        }

        public IRelayCommand<FilterInfo> EditFilterInfoCommand
        {
            get;
            private set;
        }
        #endregion

        #region Member
        List<ControlMode> _ControlModeList = new List<ControlMode>();
        ControlMode _CurrentControlMode = new ControlMode();
        ObservableCollection<ParamInfo> _ParamsInfoList = new ObservableCollection<ParamInfo>();
        ObservableCollection<FilterInfo> _FilterInfoList = new ObservableCollection<FilterInfo>();
        string _ControlModeIconSource = string.Empty;
        string _CorrectedValueText;
        bool _IsLiquidControl = false;
        #endregion

        public ParamsPreviewViewModel()
        {
            ChangeSwitchStatusCommand = new RelayCommand<string>(ChangeSwitchStatus);
            EditStabilityJudgmentCommand = new RelayCommand(EditStabilityJudgment);
            EditPressureControlRateCommand = new RelayCommand(EditPressureControlRate);
            EditHeadHeightCorrectionCommand = new RelayCommand(EditHeadHeightCorrection);
            EditTareCommand = new RelayCommand(EditTare);
            EditVentRateCommand = new RelayCommand(EditVentRate);
            ChangeFilterEnableCommand = new RelayCommand<FilterInfo>(ChangeFilterEnable);
            EditFilterInfoCommand = new RelayCommand<FilterInfo>(EditFilterInfo);

            // The positions matter: RefreshParamsPreviewInfo uses index 0 for Fast, 1 for Standard
            // and 2 for Custom.
            ControlModeList.Add(new ControlMode()
            {
                ControlWorkingPattern = ControlWorkingPattern.Fast
            });
            ControlModeList.Add(new ControlMode() 
            {
                ControlWorkingPattern = ControlWorkingPattern.Standard 
            });
            ControlModeList.Add(new ControlMode()
            { 
                ControlWorkingPattern = ControlWorkingPattern.Custom 
            });

            // Taken from ControllerAPI at construction. The value is not re-read when the
            // parameters refresh.
            IsLiquidControl = ControllerAPI.IsLiquidControl;
            

            // Fills the rows before subscribing to live data. At this point ParamsInfoList is
            // empty, so the mode assignment inside the refresh skips SetControllerMode's row
            // update.
            RefreshParamsPreviewInfo();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// Handler for ControllerAPI.LiveDataReceived. Example: with correction enabled, value 12.5
        /// and unit text U, the text becomes "12.5 U". With correction disabled it becomes empty.
        /// </summary>
        void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            CorrectedValueText = liveData.HeightCorrectionEnable ? liveData.HeightCorrectionValue.ToString() + " " + liveData.HeightCorrectionUnitText : string.Empty;
        }

        void RefreshParamsPreviewInfo()
        {
            // Clearing first means the CurrentControlMode assignment below reaches
            // SetControllerMode with a count of 0, so only the full rebuild below fills rows 0 and
            // 1.
            ParamsInfoList.Clear();
            var nngParametersPreview = ControllerAPI.GetParametersPreview();

            // An unlisted mode leaves both the selected mode and the icon as they were.
            switch (nngParametersPreview.ControllerMode)
            {
                case ControlWorkingPattern.Fast:
                    CurrentControlMode = ControlModeList[0];
                    ControlModeIconSource = "highSpeedControlMode_ControlSetting_DrawingImage";
                    break;
                case ControlWorkingPattern.Standard:
                    CurrentControlMode = ControlModeList[1];
                    ControlModeIconSource = "standardControlMode_ControlSetting_DrawingImage";
                    break;
                case ControlWorkingPattern.Custom:
                    CurrentControlMode = ControlModeList[2];
                    ControlModeIconSource = "customControlMode_ControlSetting_DrawingImage";
                    break;
            }

            // Row 0, stability. Example: in percent mode, 0.02 and a time of 5 give "±0.02 %FS, 5
            // s". Otherwise the absolute value and unit text replace the percent part. The row can
            // be edited only in Custom mode.
            ParamsInfoList.Add(new ParamInfo()
            {
                Value = nngParametersPreview.ControlStability.IsStabilityValueInPercent ? "±" + nngParametersPreview.ControlStability.StabilityValueInPercent.ToString() + " %FS, " + nngParametersPreview.ControlStability.StabilityTime.ToString() + " s" : (nngParametersPreview.ControlStability.StabilityValue.ToString() + " " + nngParametersPreview.ControlStability.StabilityUnitText + ", " + nngParametersPreview.ControlStability.StabilityTime.ToString() + " s"),
                IsEdit = nngParametersPreview.ControllerMode == ControlWorkingPattern.Custom
            });

            // Row 1, control rate. A SlewRateType of 1 shows the per-time value with its unit and
            // checks the switch. Any other type shows the localized maximum-rate text and leaves
            // the switch off. The switch is shown only in Custom mode.
            ParamsInfoList.Add(new ParamInfo()
            {
                Value = nngParametersPreview.SlewRate.SlewRateType == 1 ? nngParametersPreview.SlewRate.SlewRateValuePerTimeText + " " + nngParametersPreview.SlewRate.UnitText : LanguageHelper.LanguageResource["LAN_ControlRate_Max"],
                IsShowSwitch = nngParametersPreview.ControllerMode == ControlWorkingPattern.Custom,
                IsChecked = nngParametersPreview.SlewRate.SlewRateType == 1
            });

            // Row 2, head height correction. Example: enabled and metric, with density 1000 and
            // height 20, this gives "1000 kg/m³, 20 cm". Imperial uses lb/ft³ and in. Disabled
            // gives an empty value.
            ParamsInfoList.Add(new ParamInfo()
            {
                IsChecked = nngParametersPreview.HeightCorrection.Enabled,
                Value = nngParametersPreview.HeightCorrection.Enabled ? nngParametersPreview.HeightCorrection.Density.ToString() + (nngParametersPreview.HeightCorrection.IsMetric ? " kg/m³" : " lb/ft³") + ", " + nngParametersPreview.HeightCorrection.Height.ToString() + (nngParametersPreview.HeightCorrection.IsMetric ? " cm" : " in") : string.Empty
            });

            // A default row (checked, empty value) keeps tare at index 4 and vent rate at index 5,
            // which ChangeSwitchStatus, EditTare and EditVentRate rely on.
            ParamsInfoList.Add(new ParamInfo());

            // Row 4, tare. It is checked and shows value and unit only while tare is enabled.
            ParamsInfoList.Add(new ParamInfo()
            {
                IsChecked = nngParametersPreview.Tare.Enabled,
                Value = nngParametersPreview.Tare.Enabled ? nngParametersPreview.Tare.TareValueText + " " + nngParametersPreview.Tare.TareUnitText : string.Empty
            });

            // Row 5 exists only when the snapshot has vent rate data. It uses the same
            // SlewRateType rule as row 1.
            if (nngParametersPreview.VentSlewRate != null)
            {
                ParamsInfoList.Add(new ParamInfo()
                {
                    IsChecked = nngParametersPreview.VentSlewRate.SlewRateType == 1,
                    Value = nngParametersPreview.VentSlewRate.SlewRateType == 1 ? nngParametersPreview.VentSlewRate.SlewRateValuePerTimeText + " " + nngParametersPreview.VentSlewRate.UnitText : LanguageHelper.LanguageResource["LAN_ControlRate_Max"]
                });
            }
            // 检查是否需要重新生成 FilterInfoList
            if (FilterInfoList?.Count() != nngParametersPreview.FilterList?.Count ||
                FilterInfoList?.FirstOrDefault(o => nngParametersPreview?.FilterList?.Exists(p => p.BoardPMType == o.PMType) == false) != null)
            {
                // Rebuild path, taken when the counts differ or an existing entry's module type is
                // missing from the new list. If the new list is null or empty, the collection is
                // left empty.
                FilterInfoList.Clear();
                if (nngParametersPreview.FilterList?.Count > 0)
                {
                    // Sorting by BoardPMType makes the rebuilt order independent of the order the
                    // controller returns.
                    var filters = nngParametersPreview.FilterList.OrderBy(o => o.BoardPMType);
                    foreach (var filter in filters)
                    {
                        FilterInfo filterInfo = new FilterInfo();
                        filterInfo.IsChecked = filter.Filter.Enabled;
                        // An enabled Average filter shows its localized name plus the time in
                        // seconds, for example "<name>, 2 s". Any other enabled type shows the
                        // first-order name plus its factor. A disabled filter shows an empty
                        // string.
                        filterInfo.FilterValue = filter.Filter.Enabled ? filter.Filter.FilterType == NngFilterType.Average ? LanguageHelper.LanguageResource["LAN_AverageFiltering"] + ", " + filter.Filter.FilterTime.ToString() + " s" : LanguageHelper.LanguageResource["LAN_FirstOrderFiltering"] + ", " + filter.Filter.FirstOrderFilterFactor.ToString() : string.Empty;
                        filterInfo.PMType = filter.BoardPMType;
                        filterInfo.PMIconSource = GetPMIconSource(filter.BoardPMType);
                        filterInfo.RangeId = filter.RangeId;

                        FilterInfoList.Add(filterInfo);
                    }
                }
            }
            else
            {
                // Update path: the same set of module types is present, so the existing FilterInfo
                // objects are updated instead of the collection being cleared and refilled.
                if (nngParametersPreview.FilterList?.Count > 0)
                {
                    var filters = nngParametersPreview.FilterList.OrderBy(o => o.BoardPMType);
                    foreach (var filter in filters)
                    {
                        // Matches by module type. If two filters share a BoardPMType, both write
                        // into the first matching entry and the later one in sorted order wins.
                        var filterInfo = FilterInfoList?.FirstOrDefault(o => o.PMType == filter.BoardPMType);
                        if (filterInfo != null)
                        {
                            filterInfo.IsChecked = filter.Filter.Enabled;
                            filterInfo.FilterValue = filter.Filter.Enabled ? filter.Filter.FilterType == NngFilterType.Average ? LanguageHelper.LanguageResource["LAN_AverageFiltering"] + ", " + filter.Filter.FilterTime.ToString() + " s" : LanguageHelper.LanguageResource["LAN_FirstOrderFiltering"] + ", " + filter.Filter.FirstOrderFilterFactor.ToString() : string.Empty;
                            filterInfo.PMType = filter.BoardPMType;
                            filterInfo.PMIconSource = GetPMIconSource(filter.BoardPMType);
                            filterInfo.RangeId = filter.RangeId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a module type to a themed icon resource key: the White variant for the Light theme
        /// and the Black variant for any other theme.
        /// </summary>
        public string GetPMIconSource(BoardPMType boardPMType)
        {
            // Live data is fetched on each call, although only the PMH case reads it, for the
            // board type.
            var liveData = ControllerAPI.GetNngLiveData();

            string pmSource = string.Empty;
            switch (boardPMType)
            {
                case BoardPMType.Internal:
                case BoardPMType.Atmo:
                    // Internal and Atmo modules share the internal-module icon.
                    pmSource = UserConfig.Instance.Theme == ThemeType.Light ? "intModule_White_Range_DrawingImage" : "intModule_Black_Range_DrawingImage";
                    break;
                case BoardPMType.PMH:
                    // A PMH entry on a Liquid board uses the internal icon. On any other board
                    // type the key stays empty.
                    if (liveData.BoardType == ControllerBoardType.Gas)
                    {
                        pmSource = UserConfig.Instance.Theme == ThemeType.Light ? "pmhModule_White_Range_DrawingImage" : "pmhModule_Black_Range_DrawingImage";
                    }
                    else if (liveData.BoardType == ControllerBoardType.Liquid)
                    {
                        pmSource = UserConfig.Instance.Theme == ThemeType.Light ? "intModule_White_Range_DrawingImage" : "intModule_Black_Range_DrawingImage";
                    }
                    break;
                case BoardPMType.PML:
                    pmSource = UserConfig.Instance.Theme == ThemeType.Light ? "pmlModule_White_Range_DrawingImage" : "pmlModule_Black_Range_DrawingImage";
                    break;
                case BoardPMType.ExtA:
                case BoardPMType.ExtB:
                    pmSource = UserConfig.Instance.Theme == ThemeType.Light ? "extModule_White_Range_DrawingImage" : "extModule_Black_Range_DrawingImage";
                    break;
                case BoardPMType.ATM:
                case BoardPMType.BPM:
                    pmSource = UserConfig.Instance.Theme == ThemeType.Light ? "atmModule_White_Range_DrawingImage" : "atmModule_Black_Range_DrawingImage";
                    break;
            }

            // A module type not listed in the switch returns an empty key.
            return pmSource;
        }

        /// <summary>
        /// Sends the selected mode to the controller. On failure it shows a "setting failed"
        /// dialog. On success it updates the icon and the two mode-dependent rows.
        /// </summary>
        private void SetControllerMode(ControlWorkingPattern mode)
        {
            var result = ControllerAPI.SetControllerMode(mode);
            if (!result)
            {
                var lanRes = LanguageHelper.LanguageResource;
                new InformationDialog(lanRes["LAN_Tip"], CombineMultiLanguage(new(){ lanRes["LAN_Setting"], lanRes["LAN_Failed"] }), false).ShowDialog();
            }
            else
            {
                // The icon is updated only after the controller has accepted the mode.
                RefreshControllerModeIcon(mode);
                // Skips the row update when the rows do not exist yet, as during the refresh's own
                // mode assignment right after the list is cleared.
                if (ParamsInfoList.Count > 1)
                {
                    // The parameters are read again because changing the mode changes the
                    // stability and control rate values the controller reports. Rows 2 to 5 are
                    // not touched.
                    var parametersPreview = ControllerAPI.GetParametersPreview();

                    ParamsInfoList[0].Value = parametersPreview.ControlStability.IsStabilityValueInPercent ? "±" + parametersPreview.ControlStability.StabilityValueInPercent.ToString() + " %FS, " + parametersPreview.ControlStability.StabilityTime.ToString() + " s" : (parametersPreview.ControlStability.StabilityValue.ToString() + " " + parametersPreview.ControlStability.StabilityUnitText + ", " + parametersPreview.ControlStability.StabilityTime.ToString() + " s");
                    ParamsInfoList[0].IsEdit = parametersPreview.ControllerMode == ControlWorkingPattern.Custom;

                    ParamsInfoList[1].Value = parametersPreview.SlewRate.SlewRateType == 1 ? parametersPreview.SlewRate.SlewRateValuePerTimeText + " " + parametersPreview.SlewRate.UnitText : LanguageHelper.LanguageResource["LAN_ControlRate_Max"];
                    ParamsInfoList[1].IsShowSwitch = parametersPreview.ControllerMode == ControlWorkingPattern.Custom;
                    ParamsInfoList[1].IsChecked = parametersPreview.SlewRate.SlewRateType == 1;
                }
            }
        }

        /// <summary>
        /// Must use the same mode-to-icon keys as the switch in RefreshParamsPreviewInfo, so the
        /// two stay consistent.
        /// </summary>
        void RefreshControllerModeIcon(ControlWorkingPattern mode)
        {
            switch (mode)
            {
                case ControlWorkingPattern.Fast:
                    ControlModeIconSource = "highSpeedControlMode_ControlSetting_DrawingImage";
                    break;
                case ControlWorkingPattern.Standard:
                    ControlModeIconSource = "standardControlMode_ControlSetting_DrawingImage";
                    break;
                case ControlWorkingPattern.Custom:
                    ControlModeIconSource = "customControlMode_ControlSetting_DrawingImage";
                    break;
            }
        }

        /// <summary>
        /// Toggles one on/off setting. It reads the current parameters and sends them back
        /// unchanged except for the enable state, which is the opposite of the row's IsChecked.
        /// </summary>
        private void ChangeSwitchStatus(string param)
        {
            // The snapshot provides every other field each Set call needs, so a toggle does not
            // reset values such as height, density or the tare value.
            var parametersPreview = ControllerAPI.GetParametersPreview();
            bool isSuccess = false;
            if (string.Equals(param, "HeadHeight"))
            {
                // Uses row 2. Example: if the row is checked, correction is sent as disabled, with
                // metric flag, height, density, gravity, temperature and its unit all passed
                // through unchanged.
                isSuccess = ControllerAPI.SetHeightCorrection(!ParamsInfoList[2].IsChecked, parametersPreview.HeightCorrection.IsMetric, parametersPreview.HeightCorrection.Height,
                        parametersPreview.HeightCorrection.Density, parametersPreview.HeightCorrection.Gravity, parametersPreview.HeightCorrection.Temperature, parametersPreview.HeightCorrection.TemperatureUnitId);
            }
            else if (string.Equals(param, "Filter"))
            {
            }
            else if (string.Equals(param, "Tare"))
            {
                // Uses row 4, with the current tare value and unit passed back unchanged.
                isSuccess = ControllerAPI.SetTare(!ParamsInfoList[4].IsChecked, parametersPreview.Tare.TareValue, parametersPreview.Tare.TareUnitId);
            }
            else if (string.Equals(param, "SlewRate"))
            {
                // The control rate switch can be used only in Custom mode. Otherwise the method
                // returns with no dialog and no refresh.
                if (!ParamsInfoList[1].IsShowSwitch) return;
                // Checked (type 1) becomes 0 and unchecked becomes 1, flipping between the fixed
                // maximum rate and the custom rate.
                isSuccess = ControllerAPI.SetSlewRate((byte)(ParamsInfoList[1].IsChecked ? 0 : 1), parametersPreview.SlewRate.SlewRateValuePerTime, parametersPreview.SlewRate.PressureUnitId, parametersPreview.SlewRate.RateUnitId);
            }
            else if (string.Equals(param, "VentRate"))
            {
                isSuccess = ControllerAPI.SetVentSlewRate((byte)(ParamsInfoList[5].IsChecked ? 0 : 1), parametersPreview.VentSlewRate.SlewRateValuePerTime, parametersPreview.VentSlewRate.PressureUnitId, parametersPreview.VentSlewRate.RateUnitId);
            }

            // A success triggers a full refresh so every row reflects the controller. A failure
            // shows a "save failed" dialog and leaves the rows as they were.
            if (!isSuccess)
            {
                var lanRes = LanguageHelper.LanguageResource;
                new InformationDialog(lanRes["LAN_Tip"], CombineMultiLanguage(new() { lanRes["LAN_Save"], lanRes["LAN_Failed"] }), false).ShowDialog();
            }
            else
            {
                RefreshParamsPreviewInfo();
            }
        }
        /// <summary>
        /// Opens the stability settings window only while row 0 is editable, which happens only in
        /// Custom mode.
        /// </summary>
        private void EditStabilityJudgment()
        {
            if (!ParamsInfoList[0].IsEdit) return;
            StabilityJudgmentWindow stabilityJudgmentWindow = new();
            // Only a true dialog result refreshes the rows. A cancel leaves them unchanged.
            if ((bool)stabilityJudgmentWindow.ShowDialog())
            {
                RefreshParamsPreviewInfo();
            }
        }

        /// <summary>
        /// Edits the custom control rate value through a numeric keypad dialog.
        /// </summary>
        private void EditPressureControlRate()
        {
            // Requires the custom rate to be on (row 1 checked) and Custom mode (switch shown).
            if (!ParamsInfoList[1].IsChecked || !ParamsInfoList[1].IsShowSwitch) return;
            var lanRes = LanguageHelper.LanguageResource;
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            string unit = " " + controlSetupInfo.ControlSlewRate.UnitText;
            // The keypad is limited to the lower and upper per-time rates from the control setup
            // and starts from the current rate. The unit is given a leading space for display.
            DigitalKeyboard keyboardPreview = new(lanRes["LAN_PressureControlRate"], new ValueRangeType(controlSetupInfo.ControlSlewRate.ControlPressureRateLowerPerTime, controlSetupInfo.ControlSlewRate.ControlPressureRateUpperPerTime, unit, true, true), controlSetupInfo.ControlSlewRate.SlewRateValuePerTime.ToString(), -1, false, false);
            var result = keyboardPreview.ShowDialog();
            if ((bool)result)
            {
                // Because the guard requires row 1 to be checked, the type sent here is 1.
                // double.Parse reads the keypad's returned text, and the unit ids come from the
                // same setup snapshot used to build the range.
                bool isSuccess = ControllerAPI.SetSlewRate((byte)(ParamsInfoList[1].IsChecked ? 1 : 0), double.Parse(keyboardPreview.ReturnValue), controlSetupInfo.ControlSlewRate.PressureUnitId, controlSetupInfo.ControlSlewRate.RateUnitId);
                if (!isSuccess)
                {
                    new InformationDialog(lanRes["LAN_Tip"], CombineMultiLanguage(new() { lanRes["LAN_Setting"], lanRes["LAN_Failed"] }), false).ShowDialog();
                }
                else
                {
                    RefreshParamsPreviewInfo();
                }
            }
        }

        /// <summary>
        /// Opens the head height window only while correction is enabled (row 2 checked), then
        /// refreshes on a true result.
        /// </summary>
        private void EditHeadHeightCorrection()
        {
            if (!ParamsInfoList[2].IsChecked) return;
            HeadHeightSettingWindow headHeightSettingWindow = new();
            if ((bool)headHeightSettingWindow.ShowDialog())
            {
                RefreshParamsPreviewInfo();
            }
        }

        /// <summary>
        /// Opens the tare window only while tare is enabled (row 4 checked), then refreshes on a
        /// true result.
        /// </summary>
        private void EditTare()
        {
            if (!ParamsInfoList[4].IsChecked) return;
            TareSettingWindow tareSettingWindow = new();
            if ((bool)tareSettingWindow.ShowDialog())
            {
                RefreshParamsPreviewInfo();
            }
        }

        private void EditFiltering()
        {
        }

        /// <summary>
        /// Works like EditPressureControlRate, but uses row 5 and the vent rate part of the control
        /// setup. It has no Custom-mode check.
        /// </summary>
        private void EditVentRate()
        {
            if (!ParamsInfoList[5].IsChecked) return;
            var lanRes = LanguageHelper.LanguageResource;
            var controlSetupInfo = ControllerAPI.GetControlSetupInfo();
            string unit = " " + controlSetupInfo.VentSlewRate.UnitText;
            // The range and start value come from VentSlewRate rather than ControlSlewRate.
            DigitalKeyboard keyboardPreview = new(lanRes["LAN_VentRate"], new ValueRangeType(controlSetupInfo.VentSlewRate.ControlPressureRateLowerPerTime, controlSetupInfo.VentSlewRate.ControlPressureRateUpperPerTime, unit, true, true), controlSetupInfo.VentSlewRate.SlewRateValuePerTime.ToString(), -1, false, false);
            var result = keyboardPreview.ShowDialog();
            if ((bool)result)
            {
                bool isSuccess = ControllerAPI.SetVentSlewRate((byte)(ParamsInfoList[5].IsChecked ? 1 : 0), double.Parse(keyboardPreview.ReturnValue), controlSetupInfo.VentSlewRate.PressureUnitId, controlSetupInfo.VentSlewRate.RateUnitId);
                if (!isSuccess)
                {
                    new InformationDialog(lanRes["LAN_Tip"], CombineMultiLanguage(new() { lanRes["LAN_Setting"], lanRes["LAN_Failed"] }), false).ShowDialog();
                }
                else
                {
                    RefreshParamsPreviewInfo();
                }
            }
        }

        /// <summary>
        /// Flips one module's filter enable state through ModuleAPI, keeping its type, first-order
        /// factor and time.
        /// </summary>
        private void ChangeFilterEnable(FilterInfo filterInfo)
        {
            bool isSuccess = false;
            // Looked up by the entry's RangeId. If the result or its Filter is null, isSuccess
            // stays false and the failure dialog is shown.
            var measureSetupInfo = ModuleAPI.GetMeasureSetupInfo(filterInfo.RangeId);
            if (measureSetupInfo?.Filter != null)
            {
                // The range id sent is the one in the fetched filter, and the new state is the
                // opposite of the entry's IsChecked.
                isSuccess = ModuleAPI.SetRangeFilter(measureSetupInfo.Filter.RangeId, !filterInfo.IsChecked, measureSetupInfo.Filter.FilterType, measureSetupInfo.Filter.FirstOrderFilterFactor, measureSetupInfo.Filter.FilterTime);
            }

            if (!isSuccess)
            {
                var lanRes = LanguageHelper.LanguageResource;
                new InformationDialog(lanRes["LAN_Tip"], CombineMultiLanguage(new() { lanRes["LAN_Save"], lanRes["LAN_Failed"] }), false).ShowDialog();
            }
            else
            {
                RefreshParamsPreviewInfo();
            }
        }

        /// <summary>
        /// Opens the filter settings window for an enabled filter entry and refreshes on a true
        /// result.
        /// </summary>
        private void EditFilterInfo(FilterInfo filterInfo)
        {
            if (!filterInfo.IsChecked) return;
            // Called with the entry's range id before the window is created. Its return value is
            // not used here.
            CommonData.GetMeasureSetupInfo(filterInfo.RangeId);
            FilteringSettingWindow filteringSettingWindow = new();
            if ((bool)filteringSettingWindow.ShowDialog())
            {
                RefreshParamsPreviewInfo();
            }
        }
    }

    /// <summary>
    /// One preview row. IsChecked drives a row's switch, IsEdit allows editing stability, and
    /// IsShowSwitch exposes the control rate switch. Every setter raises change notification, so
    /// in-place updates in SetControllerMode reach the view.
    /// </summary>
    public class ParamInfo : ObservableObject
    {
        public string Value 
        { 
            get => _Value;
            set => SetProperty(ref _Value, value);
        }

        public bool IsChecked
        {
            get => _IsChecked;
            set => SetProperty(ref _IsChecked, value);
        }

        public bool IsEdit
        {
            get => _IsEdit;
            set => SetProperty(ref _IsEdit, value);
        }

        public bool IsShowSwitch
        {
            get => _IsShowSwitch;
            set => SetProperty(ref _IsShowSwitch, value);
        }

        #region Member
        string _Value = string.Empty;
        /// <summary>
        /// Defaults to true, so rows that never set it, such as the placeholder at index 3, start
        /// checked.
        /// </summary>
        bool _IsChecked = true;
        bool _IsEdit = false;
        bool _IsShowSwitch = false;
        #endregion
    }

    /// <summary>
    /// Wraps a ControlWorkingPattern as an item for the mode list, with change notification on the
    /// pattern.
    /// </summary>
    public class ControlMode : ObservableObject
    {
        private ControlWorkingPattern _ControlWorkingPattern;

        public ControlWorkingPattern ControlWorkingPattern
        {
            get
            {
                return _ControlWorkingPattern;
            }
            set
            {
                SetProperty(ref _ControlWorkingPattern, value);
            }
        }

        /// <summary>
        /// Gives the localized label for the pattern. Any pattern other than Fast, Standard or
        /// Custom gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string controlMode = string.Empty;
            var langRes = LanguageHelper.LanguageResource;
            switch (ControlWorkingPattern)
            {
                case ControlWorkingPattern.Fast:
                    controlMode = langRes["LAN_RunningInfo_HighSpeed"];
                    break;
                case ControlWorkingPattern.Standard:
                    controlMode =  langRes["LAN_RunningInfo_Standard"];
                    break;
                case ControlWorkingPattern.Custom:
                    controlMode = langRes["LAN_RunningInfo_Custom"];
                    break;
            }

            return controlMode;
        }
    }
}
