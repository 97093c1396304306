/*
 * Runs a repeated pressure cycling test. InitController puts the controller in absolute-pressure
 * measure mode on the PMH module's first range and puts output DRV1 under manual control. Start
 * then runs a background loop: it switches DRV1 on until the external module's pressure reaches
 * the upper set point, keeps it on for the wait time, switches it off, and waits for the pressure
 * to fall to the lower set point, counting each cycle. The live-data handler writes the pressure
 * fields that this loop reads. Stop and the navigation overrides end the loop through the shared
 * IsInProgress flag and StopRunMEvent.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IconPacks;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Obdalio.Core;

namespace IXVOTRA.UI.ViewModels
{
    internal class ControledPressureTestViewModel : WindowViewModelBase
    {
        #region fields
        private bool _IsInProgress = false;
        private string _ExtPMUpper = string.Empty;
        private string _ExtPMLower = string.Empty;
        private int _DRV1WaitTime = 0;
        /// <summary>
        /// The constructor replaces this at once through RefreshRunTime, which shows "+∞" while
        /// runTimesValue is 0.
        /// </summary>
        private string _RunTimesSet = "∞";
        private string _CurrentRunTimesInfo = string.Empty;
        private string _IPMHInfo = string.Empty;
        private string _ExtInfo = string.Empty;
        private string _DRV1State = string.Empty;
        private string _ControllerState = string.Empty;

        #endregion

        #region Command
        public IRelayCommand StartCommand { get; private set; }
        public IRelayCommand StopCommand { get; private set; }
        public IRelayCommand EditDRV1WaitTimeCommand { get; private set; }
        public IRelayCommand EditExtPMUpperCommand { get; private set; }
        public IRelayCommand EditExtPMLowerCommand { get; private set; }
        public IRelayCommand EditRunTimesCommand { get; private set; }
        #endregion

        /// <summary>
        /// InitController runs before anything else and its result is ignored here, so the page
        /// still opens without a PMH module. The live-data subscription is made last and is only
        /// removed by ExitFormVent.
        /// </summary>
        public ControledPressureTestViewModel() : base()
        {
            InitController();
            StartCommand = new RelayCommand(Start);
            StopCommand = new RelayCommand(Stop);
            EditDRV1WaitTimeCommand = new RelayCommand(EditDRV1Time);
            EditExtPMUpperCommand = new RelayCommand(EditExtPMUpper);
            EditExtPMLowerCommand = new RelayCommand(EditExtPMLower);
            EditRunTimesCommand = new RelayCommand(EditRunTimes);
            LanguageResource resourceDictionary = LanguageHelper.LanguageResource;
            this.IsInProgress = false;
            // The DRV1 hold time is in seconds. The default of 5 gives a 5000 ms wait in the run
            // loop.
            this.DRV1Time = 5;
            this.runTimesValue = 0;
            this.currentRunTimesValue = 0;
            RefreshRunTime();
            RefreshSetPoint();
            ControllerAPI.LiveDataReceived += ControllerAPI_LiveDataReceived;
        }

        #region property

        public bool IsInProgress
        {
            get { return _IsInProgress; }
            set { SetProperty(ref _IsInProgress, value); }
        }

        public string ExtPMUpper
        {
            get { return _ExtPMUpper; }
            set { SetProperty(ref _ExtPMUpper, value); }
        }

        /// <summary>
        /// The numeric upper set point that the run loop compares with extPV. ExtPMUpper is only
        /// its display text.
        /// </summary>
        private double extPMUpper = 6.5;

        public string ExtPMLower
        {
            get { return _ExtPMLower; }
            set { SetProperty(ref _ExtPMLower, value); }
        }

        private double extPMLower = 0.5;

        /// <summary>
        /// This one unit is used for the PMH range, the set point text and the conversion of the
        /// external module's limits in the edit dialogs.
        /// </summary>
        private PressureUnit pUnit = PressureUnit.MPa;
        public int DRV1Time
        {
            get { return _DRV1WaitTime; }
            set { SetProperty(ref _DRV1WaitTime, value); }
        }

        private string pUnitText = string.Empty;

        public string RunTimesSet
        {
            get { return _RunTimesSet; }
            set { SetProperty(ref _RunTimesSet, value); }
        }

        public string CurrentRunTimesInfo
        {
            get { return _CurrentRunTimesInfo; }
            set { SetProperty(ref _CurrentRunTimesInfo, value); }
        }

        public string IPMHInfo
        {
            get { return _IPMHInfo; }
            set { SetProperty(ref _IPMHInfo, value); }
        }

        public string ExtInfo
        {
            get { return _ExtInfo; }
            set { SetProperty(ref _ExtInfo, value); }
        }

        public string DRV1State
        {
            get { return _DRV1State; }
            set { SetProperty(ref _DRV1State, value); }
        }

        public string ControllerState
        {
            get { return _ControllerState; }
            set { SetProperty(ref _ControllerState, value); }
        }

        private bool ipmhIsOnline = false;
        private bool extIsOnline = false;
        /// <summary>
        /// A value of 0 means the test runs without a limit.
        /// </summary>
        private int runTimesValue = 0;
        private int currentRunTimesValue = 0;
        private double ipmhPV = 0.0;
        private double extPV = 0.0;
        private bool isStabilized = false;

        #endregion

        #region Control

        /// <summary>
        /// Reset when a run starts and set by ExitRunTask. Each WaitOne in the loop returns true as
        /// soon as it is set, so every wait ends at once on stop.
        /// </summary>
        private ManualResetEvent StopRunMEvent = new ManualResetEvent(false);
        private void RefreshRunTime()
        {
            // A value of 0 means no limit, so infinity is shown instead of a count.
            if (runTimesValue == 0)
            {
                RunTimesSet = "+∞";
            }
            else
            {
                RunTimesSet = runTimesValue.ToString();
            }
        }

        private void RefreshSetPoint()
        {
            // Each string is the numeric set point followed by the unit's string form.
            ExtPMUpper = $"{extPMUpper} {pUnit}";
            ExtPMLower = $"{extPMLower} {pUnit}";
        }

        /// <summary>
        /// Returns false without sending any commands when the range info lists no PMH module,
        /// including when Modules is null. Otherwise it selects mode A and that module's first
        /// range, sets the unit and absolute pressure, and then measure mode.
        /// </summary>
        private bool InitController()
        {
            var levels = ControllerAPI.GetRangeInfo();
            var IPM = levels.Modules?.FirstOrDefault(o => o.BoardPMType == BoardPMType.PMH);
            if (IPM != null)
            {
                ControllerAPI.SetRangeSelectionMode(RangeSelectionMode.A);
                ControllerAPI.SetRangeSelectedIndex(IPM.Ranges[0].ControlRangeIndex);
                ModuleAPI.SetRangeUnit(IPM.Ranges[0].RangeId.ToString(), pUnit.Id);
                ControllerAPI.SetPressureType(PressureType.Absolute);
            }
            else return false;
            ControllerAPI.SetMeasure();

            var drv1 = SystemAPI.GetExtendInterfaceDRVOption(ExtendInterfaceType.DRV1);
            // The output is set to manual mode so that SetExtendInterfaceDOIsOn switches it
            // directly, and it is left off.
            drv1.ManualActiveState = Obdalio.Core.Switch.SwitchStatus.Closed;
            drv1.OutputMode = ExtendInterfaceOutputMode.Manual;
            SystemAPI.SetExtendInterfaceDRVOption(drv1);
            SystemAPI.SetExtendInterfaceDOIsOn(ExtendInterfaceType.DRV1, false);
            return true;
        }

        /// <summary>
        /// The flag is cleared before the event is set. Once the loop thread wakes, its
        /// IsInProgress checks therefore already see false and it returns. DRV1 is also switched
        /// off here, because the loop returns without doing so.
        /// </summary>
        private void ExitRunTask()
        {
            IsInProgress = false;
            this.StopRunMEvent.Set();
            SystemAPI.SetExtendInterfaceDOIsOn(ExtendInterfaceType.DRV1, false);
        }

        /// <summary>
        /// The controller is vented and the handler detached, so live data stops updating this view
        /// model.
        /// </summary>
        private void ExitFormVent()
        {
            ControllerAPI.SetVent();
            ControllerAPI.LiveDataReceived -= ControllerAPI_LiveDataReceived;
        }

        /// <summary>
        /// The controller is set up again on every start, so a missing PMH module stops the test
        /// from running. The cycle count is reset before the task begins.
        /// </summary>
        private void Start()
        {
            if (!InitController()) return;
            this.currentRunTimesValue = 0;
            Task.Run(() =>
            {
                IsInProgress = true;
                this.StopRunMEvent.Reset();
                // Example: with runTimesValue 3 the loop runs while the count is 0, 1 and 2, so it
                // stops after three cycles. With 0 the cap is int.MaxValue.
                int maxValue = int.MaxValue;
                if (runTimesValue != 0)
                {
                    maxValue = runTimesValue;
                }
                this.currentRunTimesValue = 0;
                while (this.currentRunTimesValue < maxValue)
                {
                    SystemAPI.SetExtendInterfaceDOIsOn(ExtendInterfaceType.DRV1, true);
                    // Checks the external pressure every 500 ms. The loop is left when the
                    // pressure reaches the upper set point or when the stop event is set.
                    while (!this.StopRunMEvent.WaitOne(500))
                    {
                        if (extPV >= extPMUpper)
                        {
                            break;
                        }
                    }
                    if (!IsInProgress) return;
                    var oldTick = Environment.TickCount64;
                    // Keeps DRV1 on for DRV1Time seconds once the upper set point is reached. The
                    // wait returns early only on stop.
                    if (this.StopRunMEvent.WaitOne(DRV1Time * 1000))
                    {
                        if (!IsInProgress) return;
                    }
                    SystemAPI.SetExtendInterfaceDOIsOn(ExtendInterfaceType.DRV1, false);
                    // The cycle is counted when the output switches off, before the pressure has
                    // fallen.
                    this.currentRunTimesValue++;

                    // Checks every 500 ms until the external pressure falls to the lower set point
                    // or a stop is signalled.
                    while (!this.StopRunMEvent.WaitOne(500))
                    {
                        if (extPV <= extPMLower)
                        {
                            break;
                        }
                    }
                    if (!IsInProgress) return;
                    // The break runs after the first 2000 ms timeout, so this gives one fixed 2 s
                    // pause between cycles, cut short by a stop.
                    while (!this.StopRunMEvent.WaitOne(2000))
                    {
                        break;
                    }
                    if (!IsInProgress) return;
                }
            });
        }
        /// <summary>
        /// After ending the loop the controller goes back to measure mode. The handler stays
        /// attached, so the readings keep updating.
        /// </summary>
        private void Stop()
        {
            ExitRunTask();
            ControllerAPI.SetMeasure();
        }
        #endregion

        #region Edit

        /// <summary>
        /// The keypad limits the hold time to 0–3600 s, and the returned text is parsed as an int.
        /// </summary>
        private void EditDRV1Time()
        {
            var resourceDictionary = LanguageHelper.LanguageResource;
            var digit = new DigitalKeyboard("DRV1 Wait Time",
                            new ValueRangeType(0, 3600, " s", true, true, Double.NaN), this.DRV1Time.ToString());

            var result = digit.ShowDialog();
            if (result.Value)
            {
                int tempValue = int.Parse(digit.ReturnValue);
                this.DRV1Time = tempValue;
            }
        }

        /// <summary>
        /// The keypad accepts 0 to 50000 runs, where 0 means unlimited. The text is refreshed at
        /// once rather than waiting for live data.
        /// </summary>
        private void EditRunTimes()
        {
            var resourceDictionary = LanguageHelper.LanguageResource;
            var digit = new DigitalKeyboard(resourceDictionary["LAN_Runs"],
                        new ValueRangeType(0, 50000, "", true, true, Double.NaN), this.runTimesValue.ToString());
            var result = digit.ShowDialog();
            if (result.Value)
            {
                int tempValue = int.Parse(digit.ReturnValue);
                this.runTimesValue = tempValue;
                RefreshRunTime();
            }
        }

        /// <summary>
        /// Opens only while the last live data reported the external module online and module info
        /// at index 4 is online. Its LRV and URV are converted from the module's own unit into
        /// pUnit, so the keypad limits are in the same unit as the set point.
        /// </summary>
        private void EditExtPMUpper()
        {
            if (!extIsOnline) return;
            var info = ModuleAPI.GetModuleInfoByIndex(4);
            if (info == null || !info.IsOnline)
            {
                return;
            }
            var resourceDictionary = LanguageHelper.LanguageResource;
            var lrv = Unit.Convert(info.LRV, Units.GetUnitById(info.PUnitId), this.pUnit);
            var urv = Unit.Convert(info.URV, Units.GetUnitById(info.PUnitId), this.pUnit);

            var digit = new DigitalKeyboard(resourceDictionary["LAN_RunningInfo_Ext"],
                new ValueRangeType(lrv, urv, this.pUnit.Name, true, true, Double.NaN), this.extPMUpper.ToString(), -1);

            var result = digit.ShowDialog();
            if (result.HasValue && result.Value)
            {
                var tempValue = double.Parse(digit.ReturnValue);
                this.extPMUpper = tempValue;
                RefreshSetPoint();
            }
        }

        /// <summary>
        /// Works the same way as EditExtPMUpper but sets the lower set point that ends each release
        /// phase.
        /// </summary>
        private void EditExtPMLower()
        {
            if (!extIsOnline) return;
            var info = ModuleAPI.GetModuleInfoByIndex(4);
            if (info == null || !info.IsOnline)
            {
                return;
            }
            var resourceDictionary = LanguageHelper.LanguageResource;
            var lrv = Unit.Convert(info.LRV, Units.GetUnitById(info.PUnitId), this.pUnit);
            var urv = Unit.Convert(info.URV, Units.GetUnitById(info.PUnitId), this.pUnit);

            var digit = new DigitalKeyboard(resourceDictionary["LAN_RunningInfo_Ext"],
                new ValueRangeType(lrv, urv, this.pUnit.Name, true, true, Double.NaN), this.extPMLower.ToString(), -1);

            var result = digit.ShowDialog();
            if (result.HasValue && result.Value)
            {
                var tempValue = double.Parse(digit.ReturnValue);
                this.extPMLower = tempValue;
                RefreshSetPoint();
            }
        }
        #endregion

        #region event
        /// <summary>
        /// Runs for each live-data message. It stores the raw values that the run loop reads from
        /// its task thread and rebuilds every display string. CurrentRunTimesInfo reads, for
        /// example, "2/0" on the second cycle of an unlimited run.
        /// </summary>
        private void ControllerAPI_LiveDataReceived(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            this.ipmhIsOnline = liveData?.IPMHIsOnline ?? false;
            this.extIsOnline = liveData?.IsExternalModuleOnline ?? false;
            this.isStabilized = liveData.IsStabled;
            this.ipmhPV = liveData.IPMH_PValue;
            this.extPV = liveData.ExtPM_PValue;
            RefreshRunTime();
            RefreshSetPoint();
            this.IPMHInfo = liveData.IPMH_PValueText + ' ' + liveData.IPMH_UnitText;
            this.ExtInfo = liveData.ExtPM_PValueText + ' ' + liveData.ExtPM_UnitText;
            this.CurrentRunTimesInfo = $"{currentRunTimesValue}/{runTimesValue}";
            this.DRV1State = $"{liveData.ExtendInterfaceStatus.DRV1}";
            this.ControllerState = $"{liveData.ControlStatus}";
        }

        /// <summary>
        /// The run is stopped and DRV1 switched off first, then the controller is vented and the
        /// handler detached before navigating away.
        /// </summary>
        public override void GoBack()
        {
            ExitRunTask();
            ExitFormVent();
            base.GoBack();
        }


        /// <summary>
        /// Does the same cleanup as GoBack before going to the homepage.
        /// </summary>
        public override void GoHomepage()
        {
            ExitRunTask();
            ExitFormVent();
            base.GoHomepage();
        }

        #endregion
    }
}
