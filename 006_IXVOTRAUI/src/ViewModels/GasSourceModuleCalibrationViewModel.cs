/*
 * Backs the gas-source module calibration screen, which shows live S1 and S2 pressure readings and
 * offers a zero-clear for each sensor. The constructor reads the role and pump support, binds the
 * commands and attaches ReceiveLiveData, which picks the S1 and S2 entries out of each live-data
 * frame. A zero-clear runs a fixed chain of steps: exhaust, user confirmation in GasExhaustDialog,
 * gas output setup from the current valve states, then the zero command. Any failed or declined
 * step ends in one failure dialog. Leaving detaches the handler and vents, except that a back
 * press during calibration only ends calibration mode.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.Views.Diglog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class GasSourceModuleCalibrationViewModel : WindowViewModelMainBase
    {
        LanguageResource rd = LanguageHelper.LanguageResource;
        NngCalibrationRole Role;
        public ICommand SetS1ClearZeroCommand { get; private set; }
        public ICommand SetS2ClearZeroCommand { get; private set; }
        public ICommand StartCalibrationCommand { get; private set; }
        public ICommand GetGasSourceModuleInfoCommand { get; private set; }

        public bool IsPumpAssemblySupport { get => _IsPumpAssemblySupport; set => SetProperty(ref _IsPumpAssemblySupport, value); }
        private bool _IsPumpAssemblySupport;
        public bool IsUser { get => _IsUser; set => SetProperty(ref _IsUser, value); }
        private bool _IsUser = true;
        public bool _IsCalibrationing = false;
        /// <summary>
        /// Set by StartCalibration and cleared by the first GoBack that follows it.
        /// </summary>
        public bool IsCalibrationing { get => _IsCalibrationing; set => SetProperty(ref _IsCalibrationing, value); }
        public string S1PressureUnit { get => _S1PressureUnit; set => SetProperty(ref _S1PressureUnit, value); }
        private string _S1PressureUnit = string.Empty;
        public string S2PressureUnit { get => _S2PressureUnit; set => SetProperty(ref _S2PressureUnit, value); }
        private string _S2PressureUnit;
        public string S1ValueText { get => _S1ValueText; set => SetProperty(ref _S1ValueText, value); }
        private string _S1ValueText;
        public string S2ValueText { get => _S2ValueText; set => SetProperty(ref _S2ValueText, value); }
        private string _S2ValueText;
        public GasSourceModuleCalibrationViewModel(NngCalibrationRole role)
        {
            Role = role;
            IsUser = role == NngCalibrationRole.User;
            // If no live data is available, pump support is taken as false.
            IsPumpAssemblySupport = ControllerAPI.GetNngLiveData()?.IsPumpAssemblySupport ?? false;
            IsCalibrationing = false;
            SetS1ClearZeroCommand = new RelayCommand(SetS1ClearZero);
            SetS2ClearZeroCommand = new RelayCommand(SetS2ClearZero);
            StartCalibrationCommand = new RelayCommand(StartCalibration);
            GetGasSourceModuleInfoCommand = new RelayCommand(GetGasSourceModuleInfo);
            // Removing before adding leaves this instance's handler attached at most once.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }
        /// <summary>
        /// Marks the screen as calibrating and vents; it does not wait for or check the vent
        /// result.
        /// </summary>
        private void StartCalibration()
        {
            IsCalibrationing = true;
            ControllerAPI.SetVent();
        }
        private void GetGasSourceModuleInfo()
        {
            GasSourceModuleInfoDialog dialog = new GasSourceModuleInfoDialog();
            dialog.ShowDialog();
        }
        /// <summary>
        /// Zero-clears S1. Each step runs only if the previous one succeeded: a failed exhaust, a
        /// cancelled or closed confirmation dialog (false or null), missing gas control info or a
        /// failed output setup all leave isSuccess false.
        /// </summary>
        private void SetS1ClearZero()
        {
            bool isSuccess = false;
            if (ControllerAPI.SetExhaust())
            {
                GasExhaustDialog dialog = new GasExhaustDialog();
                var res = dialog.ShowDialog();
                if (res.HasValue && res.Value == true)
                {
                    var gasControlPath = ControllerAPI.GetNngLiveData()?.NngGasCtrlInfo;
                    if (gasControlPath != null)
                    {
                        // Pump, V1, V2, V4, V5, V6 and IV are copied from the current live gas
                        // control info, so only the literal arguments change the output state.
                        if (ControllerAPI.SetGasControlOutput_All(1, 1, gasControlPath.Pump, true, gasControlPath.V1, gasControlPath.V2, true, gasControlPath.V4, gasControlPath.V5, gasControlPath.V6, gasControlPath.IV))
                            isSuccess = ControllerAPI.SetGasSourcePMZero(true);
                    }
                }
            }
            // One message covers every failed step, so the user cannot tell which step failed.
            if (!isSuccess)
            {
                LanguageResource res = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(res["LAN_ZeroClearing"], CombineMultiLanguage(new List<string>() { res["LAN_ZeroClearing"], res["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }
        /// <summary>
        /// Same sequence as SetS1ClearZero; passing false to SetGasSourcePMZero selects S2 instead
        /// of S1.
        /// </summary>
        private void SetS2ClearZero()
        {
            bool isSuccess = false;
            if (ControllerAPI.SetExhaust())
            {
                GasExhaustDialog dialog = new GasExhaustDialog();
                var res = dialog.ShowDialog();
                if (res.HasValue && res.Value == true)
                {
                    var gasControlPath = ControllerAPI.GetNngLiveData()?.NngGasCtrlInfo;
                    if (gasControlPath != null)
                    {
                        if (ControllerAPI.SetGasControlOutput_All(1, 1, gasControlPath.Pump, true, gasControlPath.V1, gasControlPath.V2, true, gasControlPath.V4, gasControlPath.V5, gasControlPath.V6, gasControlPath.IV))
                            isSuccess = ControllerAPI.SetGasSourcePMZero(false);
                    }
                }
            }
            if (!isSuccess)
            {
                LanguageResource res = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(res["LAN_ZeroClearing"], CombineMultiLanguage(new List<string>() { res["LAN_ZeroClearing"], res["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// While calibrating, a back press only clears IsCalibrationing and stays on the screen;
        /// the next press detaches the handler, vents and navigates back.
        /// </summary>
        public override void GoBack()
        {
            if (IsCalibrationing)
            {
                IsCalibrationing = !IsCalibrationing;
            }
            else
            {
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                ControllerAPI.SetVent();
                base.GoBack();
            }
        }
        /// <summary>
        /// Leaves at once even while calibrating, with the same detach-and-vent steps as GoBack.
        /// </summary>
        public override void GoHomepage()
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            ControllerAPI.SetVent();
            base.GoHomepage();
        }
        /// <summary>
        /// Null-safe throughout: a frame without live data, without RealTimeInfo or without an S1
        /// or S2 entry leaves that sensor's previous text; the first matching entry of each type is
        /// used.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            var s1Info = liveData?.RealTimeInfo?.FirstOrDefault(o => o.Type == ExtendInfoType.S1);
            if (s1Info != null)
            {
                S1PressureUnit = s1Info.UnitText;
                S1ValueText = s1Info.ValueText;
            }
            var s2Info = liveData?.RealTimeInfo?.FirstOrDefault(o => o.Type == ExtendInfoType.S2);
            if (s2Info != null)
            {
                S2PressureUnit = s2Info.UnitText;
                S2ValueText = s2Info.ValueText;
            }
        }
    }
}
