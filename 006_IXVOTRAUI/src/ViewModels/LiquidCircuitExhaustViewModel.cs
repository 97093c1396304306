/*
 * Runs a liquid-circuit exhaust routine: it drives the controller toward a pressure target and
 * reports progress until the reading comes within a fixed band of that target. InitData sets the
 * target and band from the controller's current unit. Start records the starting distance and
 * subscribes ReceiveLiveData to controller samples, and each sample turns the shrinking distance
 * into a 0–100 progress value. StopTest is the one teardown path, used by the Stop command, by
 * success and by a confirmed GoBack; it unsubscribes, resets the view state, then sends vent and
 * measure to the controller. EditUpperLimit can change the target that Start reads.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using Configuration;
using System;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    public class LiquidCircuitExhaustViewModel : WindowViewModelBase
    {
        public LiquidCircuitExhaustViewModel()
        {
            StartCommand = new RelayCommand(Start);
            StopCommand = new RelayCommand(Stop);
            EditUpperLimitCommand = new RelayCommand(EditUpperLimit);
            InitData();
        }

        PressureUnit _PressureUnit = PressureUnit.kPa;
        /// <summary>
        /// _TargetValue is in the controller's display unit, while _ErrorVlaue is in kPa and is
        /// converted wherever it meets unit values. _SVlaue is the distance to cover, recorded by
        /// Start, and _DVlaue is the smallest distance seen so far in the run.
        /// </summary>
        double _TargetValue = 0;
        double _ErrorVlaue = 0;
        double _DVlaue = 0;
        double _SVlaue = 0;

        public ICommand StartCommand { get; private set; }
        public ICommand StopCommand { get; private set; }
        public ICommand EditUpperLimitCommand { get; private set; }
        string _TipText = string.Empty;
        public string TipText
        {
            get => _TipText;
            set
            {
                SetProperty(ref _TipText, value);
            }
        }

        bool _IsInProgress;
        public bool IsInProgress
        {
            get => _IsInProgress;
            set
            {
                SetProperty(ref _IsInProgress, value);
            }
        }

        bool _IsShowSettingItem = true;
        public bool IsShowSettingItem
        {
            get => _IsShowSettingItem;
            set
            {
                SetProperty(ref _IsShowSettingItem, value);
            }
        }

        string _UpperLimit = string.Empty;
        public string UpperLimit
        {
            get => _UpperLimit;
            set
            {
                SetProperty(ref _UpperLimit, value);
            }
        }

        /// <summary>
        /// Each sample is compared with the target. Outside the band it may advance progress;
        /// inside the band it ends the run as a success.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            double v = double.Parse(liveData.ValueText);
            double u = _TargetValue - v;

            // The band check is done in kPa, so it holds whatever unit the controller displays.
            if (PressureUnit.ConverttoKPa(Math.Abs(u),_PressureUnit) > _ErrorVlaue)
            {
                double dValue = Math.Abs(u) - PressureUnit.ConvertFromKPa(_ErrorVlaue, _PressureUnit);
                // Only a new minimum distance moves the bar, so a reading that drifts away from
                // the target never lowers progress.
                if (dValue < _DVlaue)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // With a 1000 kPa target and a 0 kPa start reading, _SVlaue is 500; a
                        // later reading of 300 kPa gives dValue 200 and progress 100 - 40 = 60.
                        LiveData.ControlExecutinngProgress = 100 - Convert.ToInt32((100 / _SVlaue) * dValue);
                    }));
                    _DVlaue = dValue;
                }
            }
            else
            {
                // Inside the band, progress is pinned to 100 and the test is torn down before the
                // success dialog opens, so no further samples are handled while it is shown.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    LiveData.ControlExecutinngProgress = 100;
                    var languageResource = LanguageHelper.LanguageResource;
                    string title = languageResource["LAN_LiquidCircuitExhaust"];
                    string contentText = languageResource["LAN_DiagnoseSuccessTip"];
                    bool isOk = true;
                    StopTest();
                    var informationDialog = new InformationDialog(title, contentText, isOk);
                    informationDialog.ShowDialog();
                }));
            }
        }

        LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get => _LiveData;
            set
            {
                SetProperty(ref _LiveData, value);
            }
        }

        /// <summary>
        /// The target defaults to 1000 kPa expressed in the controller's current unit, and the band
        /// is 500 kPa. UpperLimit shows the target followed by the unit text.
        /// </summary>
        private void InitData()
        {
            var liveData = ControllerAPI.GetLiveData();
            LiveData.UnitID = liveData.UnitID;
            LiveData.UnitText = liveData.UnitText;
            LiveData.LRV = liveData.LRV;
            LiveData.URV = liveData.URV;
            _PressureUnit = Units.GetUnitById(LiveData.UnitID) as PressureUnit;
            _TargetValue = PressureUnit.ConvertFromKPa(1000, _PressureUnit);
            _ErrorVlaue = 500;
            UpperLimit = _TargetValue.ToString() + " " + LiveData.UnitText;
        }

        /// <summary>
        /// The start distance minus the band, clamped at 0, is the full span that ReceiveLiveData
        /// scales progress against. _DVlaue starts there, so the first closer sample moves the bar.
        /// The handler is subscribed before SetTarget, so samples from the move are seen.
        /// </summary>
        private void Start()
        {
            var liveData = ControllerAPI.GetLiveData();
            double v = double.Parse(liveData.ValueText);
            double u = _TargetValue - v;
            double sValue = Math.Abs(u) - PressureUnit.ConvertFromKPa(_ErrorVlaue, _PressureUnit);
            _SVlaue = sValue > 0 ? sValue : 0;
            _DVlaue = _SVlaue;
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived += ReceiveLiveData;
            IsInProgress = true;
            IsShowSettingItem = false;

            TipText = LanguageHelper.LanguageResource["LAN_LiquidCircuitExhaustDoingTip"];
            IXVOTRA.NngClient.API.ControllerAPI.SetTarget(_TargetValue, LiveData.UnitID, false);
        }

        private void Stop()
        {
            StopTest();
        }

        /// <summary>
        /// Unsubscribes first, so a late sample cannot set progress after it is reset to 0. It then
        /// vents and returns the controller to measure mode.
        /// </summary>
        void StopTest()
        {
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            LiveData.ControlExecutinngProgress = 0;
            IsInProgress = false;
            IsShowSettingItem = true;
            TipText = string.Empty;
            IXVOTRA.NngClient.API.ControllerAPI.SetVent();
            IXVOTRA.NngClient.API.ControllerAPI.SetMeasure();
        }
        /// <summary>
        /// Offers a keypad bounded by the controller's LRV–URV range and prefilled with the current
        /// target. On confirm, the entered text becomes the new target in the display unit; a
        /// cancel leaves the target and the label unchanged.
        /// </summary>
        void EditUpperLimit()
        {
            var languageResource = LanguageHelper.LanguageResource;
            string? unit = " " + LiveData.UnitText;
            var digitalKeyboard = new DigitalKeyboard(
                languageResource["LAN_UpperLimitOfTestedRange"],
                new ValueRangeType(LiveData.LRV, LiveData.URV, unit),
                _TargetValue.ToString(),
                -1
                );

            if (digitalKeyboard.ShowDialog() == true)
            {
                _TargetValue = double.Parse(digitalKeyboard.ReturnValue);
                UpperLimit = digitalKeyboard.ReturnValue + unit;
            }
        }

        /// <summary>
        /// While a run is active, leaving needs confirmation. Confirming stops the test before
        /// navigating; declining keeps the page open and the run going.
        /// </summary>
        public override void GoBack()
        {
            if (IsInProgress)
            {
                var languageResource = LanguageHelper.LanguageResource;
                var msgBox = new QuestionDialog(languageResource["LAN_LiquidCircuitExhaust"],
                     languageResource["LAN_LiquidCircuitExhaustReturnTip"]);
                if (msgBox.ShowDialog() == true)
                {
                    StopTest();
                    base.GoBack();
                }
                else
                    return;
            }
            else
            {
                base.GoBack();
            }
        }

    }
}
