/*
 * Fills a read-only list of controller settings once, from ControllerAPI.GetParametersPreview, and
 * keeps the height-correction text updated from live data. The rows are added in a fixed order:
 * control mode, stability, slew rate, height correction, an empty row, then tare. Views can
 * address rows by position. The mode text lookup also sets the mode icon.
 */
using Configuration;
using IXVOTRA.NngClient.API;
using CommunityToolkit.Mvvm.ComponentModel;
using Framework;
using System.Collections.Generic;
using IXVOTRA.NngClient.Model;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels.Backup
{
    public class ParamsPreviewViewModel : WindowViewModelMainBase
    {
        private List<ParamInfo> _ParamsInfoList = new List<ParamInfo>();

        public List<ParamInfo> ParamsInfoList
        {
            get { return _ParamsInfoList; }
            set { SetProperty(ref _ParamsInfoList, value); }
        }


        private string _ControlModeIconSource = string.Empty;

        public string ControlModeIconSource
        {
            get { return _ControlModeIconSource; }
            set { SetProperty(ref _ControlModeIconSource, value); }
        }

        private string _CorrectedValueText;

        public string CorrectedValueText
        {
            get { return _CorrectedValueText; }
            set { SetProperty(ref _CorrectedValueText, value); }
        }


        public ParamsPreviewViewModel()
        {
            GetParamsPreviewInfo();
            // Subscribes after the list is built, so the correction text stays empty until the
            // first live-data event.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// Shows the value and its unit text separated by one space.
        /// </summary>
        private void ReceiveLiveData(LiveData liveData)
        {
            CorrectedValueText = liveData.HeightCorrectionValue.ToString() + " " + liveData.HeightCorrectionUnitText;
        }

        private void GetParamsPreviewInfo()
        {
            IXVOTRA.NngComm.BusinessModel.Controller.NngParametersPreview parametersPreview = ControllerAPI.GetParametersPreview();

            ParamsInfoList.Add(new ParamInfo() { Value = GetControllerModeText(parametersPreview.ControllerMode) });
            // Percent form reads like "±0.5%FS, 2s" for 0.5 and 2. Otherwise the value is joined
            // directly to its unit text, then a comma and the time in seconds.
            ParamsInfoList.Add(new ParamInfo()
            {
                Value = parametersPreview.ControlStability.IsStabilityValueInPercent ? "±" + parametersPreview.ControlStability.StabilityValueInPercent + "%FS, " + parametersPreview.ControlStability.StabilityTime + "s"
                : parametersPreview.ControlStability.StabilityValue + parametersPreview.ControlStability.StabilityUnitText + ", " + parametersPreview.ControlStability.StabilityTime + "s"

            });
            // A custom rate shows the value with its unit. Any other rate type shows the localized
            // maximum-rate label.
            ParamsInfoList.Add(new ParamInfo() { Value = parametersPreview.SlewRate.SlewRateType == (byte)(SlewRateType.Setting) ? parametersPreview.SlewRate.SlewRateValuePerTimeText + parametersPreview.SlewRate.UnitText : LanguageHelper.LanguageResource["LAN_ControlRate_Max"] });
            // The unit is cm or in, depending on IsMetric. The row is marked disabled when height
            // correction is off.
            ParamsInfoList.Add(new ParamInfo() { Value = parametersPreview.HeightCorrection.Height + (parametersPreview.HeightCorrection.IsMetric ? "cm" : "in"), IsEnabled = parametersPreview.HeightCorrection.Enabled });
            // Empty placeholder row that keeps tare in the last position.
            ParamsInfoList.Add(new ParamInfo() { });
            ParamsInfoList.Add(new ParamInfo() { Value = parametersPreview.Tare.TareValueText + parametersPreview.Tare.TareUnitText, IsEnabled = parametersPreview.Tare.Enabled });
        }

        /// <summary>
        /// Returns localized text for the mode and sets ControlModeIconSource as a side effect. An
        /// unknown mode returns an empty string and leaves the icon unchanged.
        /// </summary>
        private string GetControllerModeText(ControlWorkingPattern mode)
        {
            string modeStr = string.Empty;
            LanguageResource resource = LanguageHelper.LanguageResource;
            switch (mode)
            {
                case ControlWorkingPattern.Fast:
                    modeStr = resource["LAN_RunningInfo_HighSpeed"];
                    ControlModeIconSource = "highSpeedControlMode_ControlSetting_DrawingImage";
                    break;
                case ControlWorkingPattern.Standard:
                    modeStr = resource["LAN_RunningInfo_Standard"];
                    ControlModeIconSource = "standardControlMode_ControlSetting_DrawingImage";
                    break;
                case ControlWorkingPattern.Custom:
                    modeStr = resource["LAN_RunningInfo_Custom"];
                    ControlModeIconSource = "customControlMode_ControlSetting_DrawingImage";
                    break;
                default:
                    break;
            }
            return modeStr;
        }
    }

    /// <summary>
    /// One row of the preview. Value carries the display text, and IsEnabled defaults to true.
    /// </summary>
    public class ParamInfo : ObservableObject
    {
        private string _Name = string.Empty;

        public string Name
        {
            get { return _Name; }
            set { SetProperty(ref _Name, value); }
        }

        private string _Unit = string.Empty;

        public string Unit
        {
            get { return _Unit; }
            set { SetProperty(ref _Unit, value); }
        }

        private string _Value = string.Empty;

        public string Value
        {
            get { return _Value; }
            set { SetProperty(ref _Value, value); }
        }

        private bool _IsEnabled = true;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { SetProperty(ref _IsEnabled, value); }
        }

    }
}
