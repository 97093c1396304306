/*
 * Runs a window that steps a pressure module through a multi-point or single-point calibration.
 * The constructor starts the calibration on the module, chooses which reference and control
 * modules to show, computes an altitude correction and subscribes to controller live data. Live
 * data keeps writing the current reading into the MultipointCalInfos row whose IsActive flag is
 * set. That active row is the shared cursor: NextPoint and LastPoint recompute GridSelIndex from
 * it, NextPoint writes the point to the module before moving on, and each move updates
 * CalibrationMode for the view. SaveCal writes the last point and submits it, or in single-point
 * mode passes the standard value in kPa to AbsZero_kp; ExitCalibration then aborts if nothing was
 * saved, unsubscribes, vents and closes the window.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Module;
using Obdalio.Business.Config;
using Obdalio.Core;
using Units = Obdalio.Core.Units;
using System.Collections.Generic;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// The view binds to the public properties. Commands call the private methods below, and module
    /// and controller actions go through the static ModuleAPI and ControllerAPI.
    /// </summary>
    public class SysCalMultipointViewModel : WindowViewModelBase
    {
        #region Field
        /// <summary>
        /// Passed to every ModuleAPI calibration call here. SaveCalibrationRecord marks the record
        /// as IsMfr for any role other than User.
        /// </summary>
        public CalibrationRole Role = CalibrationRole.User;
        /// <summary>
        /// Sent as PointsCount with each written point. InitCalibrationPoint replaces it with the
        /// enum value equal to the row count when the module reports 1 to 5 points, or with
        /// OnePointCal in single mode.
        /// </summary>
        private CalibrationPointMode _CalPointMode = CalibrationPointMode.TwoPointsCal;
        /// <summary>
        /// Copied from the module's Lrv and Urv in the constructor and read only by
        /// StandardValueSel to bound the keypad.
        /// </summary>
        private double LowLimit, HighLimit;// the calibratin point low and high limites.

        /// <summary>
        /// Fraction of the module span (Urv - Lrv) that a reading may differ from its standard
        /// value in CheckStandardDeviation; a span of 0 to 10 allows just over 1.0.
        /// </summary>
        private const double AllowedCalibrationDeviation = 0.1f; //允许的标准值与实际值的偏差范围
        /// <summary>
        /// Fraction of the span by which two standard values must differ in
        /// CheckStandardDifference; a span of 0 to 10 needs a gap above 2.0.
        /// </summary>
        private const double AllowedCalibrationDifferencen = 0.2f;
        /// <summary>
        /// Altitude correction in the ControlModule unit. It is subtracted from the standard value
        /// before each point is written, and it stays 0 when the computation yields NaN.
        /// </summary>
        private float CorrectionAltitudePressure = 0f;
        private HeightCorrection heightCorrection;
        private SysCalibrationModuleInfo _CalibrationModule;
        /// <summary>
        /// Only Unit and RangWithoutUnit come from the calibrated module. PressureValue is
        /// refreshed from the controller value on each live-data event and can be fetched as a
        /// standard value.
        /// </summary>
        private SysCalibrationModuleInfo _ControlModule = new SysCalibrationModuleInfo();
        private SysCalibrationModuleInfo _ReferenceModuleInfoA = new SysCalibrationModuleInfo();
        private SysCalibrationModuleInfo _ReferenceModuleInfoB = new SysCalibrationModuleInfo();
        /// <summary>
        /// Backs IsInternalPressureSouce. When true, the controller is driven to each row's
        /// CalibrationPoint in multi-point mode; when false, InitValidModules puts the controller
        /// into measure mode.
        /// </summary>
        private bool _IsExternalPressureSouce = false;
        private string _Unit = "MPa";
        private string _Title = "MPa";
        /// <summary>
        /// Mode flag for the view: 1 on the first row, 2 on a middle row, 4 on the last row or once
        /// finished, 5 for single-point. StandardValueSel does nothing while it is 0.
        /// </summary>
        private int _CalibrationMode = 1;
        /// <summary>
        /// Index of the active row. Each command recomputes it from IsActive rather than trusting
        /// the stored value.
        /// </summary>
        private int _GridSelIndex = 0;
        private bool _IsCalibratFinished = false;
      
        private ObservableCollection<MultipointCalInfo> _MultipointCalInfos;
        /// <summary>
        /// Set once the user confirms saving, before the submit result is known. ExitCalibration
        /// then skips its abort prompt and CalAbort.
        /// </summary>
        private bool IsCalibratSaved = false;
        private LiveData _LiveData=new LiveData();
        private string _CalibrationDate = "----------";
        #endregion Field
        #region interface

        /// <summary>
        /// Fixed at construction. It selects the single-point path: no target setting, no reference
        /// modules and AbsZero_kp instead of CalSubmitWithDate on save.
        /// </summary>
        public bool IsSingleCalibration { get; }
        public SysCalibrationModuleInfo CalibrationModule
        {
            get => _CalibrationModule;
            set => SetProperty(ref _CalibrationModule, value);
        }
        public SysCalibrationModuleInfo ControlModule
        {
            get => _ControlModule;
            set => SetProperty(ref _ControlModule, value);
        }
        public SysCalibrationModuleInfo ReferenceModuleInfoA
        {
            get => _ReferenceModuleInfoA;
            set => SetProperty(ref _ReferenceModuleInfoA, value);
        }
        public SysCalibrationModuleInfo ReferenceModuleInfoB
        {
            get => _ReferenceModuleInfoB;
            set => SetProperty(ref _ReferenceModuleInfoB, value);
        }
        public string Unit
        {
            get => _Unit;
            set => SetProperty(ref _Unit, value);
        }
        public string Title
        {
            get => _Title;
            set => SetProperty(ref _Title, value);
        }
        public bool IsInternalPressureSouce
        {
            get => _IsExternalPressureSouce;
            set => SetProperty(ref _IsExternalPressureSouce, value);
        }

        public int CalibrationMode
        {
            get => _CalibrationMode;
            set => SetProperty(ref _CalibrationMode, value);
        }
        public int GridSelIndex
        {
            get => _GridSelIndex;
            set => SetProperty(ref _GridSelIndex, value);
        }

        public bool IsCalibratFinished
        {
            get => _IsCalibratFinished;
            set => SetProperty(ref _IsCalibratFinished, value);
        }
        public ObservableCollection<MultipointCalInfo> MultipointCalInfos
        {
            get => _MultipointCalInfos;
            set => SetProperty(ref _MultipointCalInfos, value);
        }
        public LiveData LiveData
        {
            get => _LiveData;
            set => SetProperty(ref _LiveData, value);
        }

        public string CalibrationDate
        {
            get => _CalibrationDate;
            set => SetProperty(ref _CalibrationDate, value);
        }

        private bool _IsShowControlControlModule;
        public bool IsShowControlControlModule
        {
            get => _IsShowControlControlModule;
            set => SetProperty(ref _IsShowControlControlModule, value);
        }

        private bool _IsShowReferModule;
        public bool IsShowReferModule
        {
            get => _IsShowReferModule;
            set => SetProperty(ref _IsShowReferModule, value);
        }

        private bool _IsShowFetchButtonOnControlPannel = false;

        public bool IsShowFetchButtonOnControlPannel
        {
            get => _IsShowFetchButtonOnControlPannel;
            set => SetProperty(ref _IsShowFetchButtonOnControlPannel, value);
        }

        #endregion interface
        #region Command
        /// <summary>
        /// Each command is bound in the constructor to the private method of the same purpose.
        /// FetchPointCommand and StadardValueSelCommand take a parameter from the view.
        /// </summary>
        public System.Windows.Input.ICommand NextPointCommand { get; set; }

        public System.Windows.Input.ICommand LastPointCommand { get; set; }

        public System.Windows.Input.ICommand SaveCalCommand { get; set; }

        public System.Windows.Input.ICommand StadardValueSelCommand { get; set; }

        public System.Windows.Input.ICommand VentCommand { get; set; }

        public System.Windows.Input.ICommand MeasureCommand { get; set; }

        public System.Windows.Input.ICommand ControlCommand { get; set; }

        public System.Windows.Input.ICommand FetchPointCommand { get; set; }

        public System.Windows.Input.ICommand ExitCommand { get; set; }
        public System.Windows.Input.ICommand SetTargetControlCommand { get; set; }

        #endregion Command
        #region Contructor
        /// <summary>
        /// The order matters. Module, rows, role and flags are stored first because
        /// InitCalibrationPoint, InitValidModules and InitCorrectionAltitudePressure read them. The
        /// live-data handler is attached last, so readings reach the rows only after setup, and
        /// ExitCalibration detaches it.
        /// </summary>
        public SysCalMultipointViewModel(SysCalibrationModuleInfo module,
            ObservableCollection<MultipointCalInfo> Calinfo, CalibrationRole role, bool internalPs, HeightCorrection hc, bool isSingleCal)
        {
            CalibrationModule = module;
            // ControlModule takes the module unit so that InitCorrectionAltitudePressure converts
            // in that unit. InitValidModules later changes Unit but leaves ControlModule.Unit as
            // set here.
            ControlModule.Unit = module.Unit;
            ControlModule.RangWithoutUnit = module.RangWithoutUnit;
            LowLimit = CalibrationModule.Lrv;
            HighLimit = CalibrationModule.Urv;
            Unit = CalibrationModule.Unit;
            Role = role;
            MultipointCalInfos = Calinfo;
            IsInternalPressureSouce = internalPs;
            IsSingleCalibration = isSingleCal;
            heightCorrection = hc;
            StadardValueSelCommand = new RelayCommand<MultipointCalInfo>(StandardValueSel);
            NextPointCommand = new RelayCommand(NextPoint);
            LastPointCommand = new RelayCommand(LastPoint);
            SaveCalCommand = new RelayCommand(SaveCal);
            VentCommand = new RelayCommand(Vent);
            MeasureCommand = new RelayCommand(Measure);
            ControlCommand = new RelayCommand(Control);
            FetchPointCommand = new RelayCommand<string>(Fetch);
            ExitCommand = new RelayCommand(ExitCalibration);
            SetTargetControlCommand = new RelayCommand(SetTargetControl);

            InitCalibrationPoint();
            InitValidModules();
            InitCorrectionAltitudePressure();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;

        }

        /// <summary>
        /// Works only with the internal pressure source. The keypad is bounded by the controller's
        /// current Lrv and Urv and prefilled with its target text. A cancelled dialog changes
        /// nothing, and a rejected target shows the error for the returned code.
        /// </summary>
        private void SetTargetControl()
        {
            if (IsInternalPressureSouce)
            {
                LanguageResource lanResource = LanguageHelper.LanguageResource;
                var target = ControllerAPI.GetTargetInfo();
                string suffix = " " + target.UnitText;
                DigitalKeyboard setStageInput = new DigitalKeyboard(lanResource["LAN_SetPoint"],
                    new MaterialDesignThemesBase.ValueRangeType(target.Lrv, target.Urv, suffix), target.TargetValueText);
                if ((bool)setStageInput.ShowDialog())
                {
                    // The value is sent in the controller's current unit and pressure type as
                    // reported by GetTargetInfo.
                    var setResult = ControllerAPI.SetTarget(double.Parse(setStageInput.ReturnValue), target.UnitId, target.PType, false);
                    if (!setResult.IsSuccess)
                    {
                        ErrorInfoDialog messageDialog = new ErrorInfoDialog(lanResource["LAN_SetPoint"], NngMutualInfoHelper.GetSystemErrorMessage(setResult.Code));
                        messageDialog.ShowDialog();
                    }
                }
            }
        }
        #endregion Constructor
        /// <summary>
        /// 初始化修正气压
        /// </summary>
        private void InitCorrectionAltitudePressure()
        {
            // Uses one live-data snapshot taken at construction, so the correction does not follow
            // later changes in pressure or ambient readings.
            IXVOTRA.NngClient.Model.LiveData live = ControllerAPI.GetLiveData();

            // Height, density and gravity are stored in the heightCorrection unit system and
            // converted to metric below before the correction is computed.
            UnitsType usiFlag = heightCorrection.IsMetric ? UnitsType.MetricSystem : UnitsType.ImperialSystem;
            PressureUnit UnitController = Units.GetUnitByName(ControlModule.Unit) as PressureUnit;
            PressureUnit UnitAmbiteatAbsolute = Units.GetUnitByName(live.ATMPM_UnitText) as PressureUnit;
            TemperatureUnit UnitTemp = Units.GetUnitById(heightCorrection.TemperatureUnitId) as TemperatureUnit;
            // Ambient pressure is NaN when the ATM module is offline, and the correction service
            // receives it that way.
            double atmPressure = live.ATMIsOnline ? PressureUnit.ConverttoKPa(live.ATMPM_PValue, UnitAmbiteatAbsolute) : double.NaN;
            double height = UnitsConverter.ToHeight(heightCorrection.Height, usiFlag, UnitsType.MetricSystem);
            double density = UnitsConverter.ToDensity(heightCorrection.Density, usiFlag, UnitsType.MetricSystem);
            double gravity = UnitsConverter.ToGravity(heightCorrection.Gravity, usiFlag, UnitsType.MetricSystem);
            // The current pressure is read with the ControlModule unit, which the constructor
            // copied from the calibrated module.
            double pressure = PressureUnit.ConverttoKPa(live.Value, UnitController);
            double temperature = TemperatureUnit.ConvertToCelsius(heightCorrection.Temperature, UnitTemp);
            // Returns the correction in kPa. The last argument is true for any pressure type other
            // than Gauge.
            double correctionPressure = ServiceAPI.GetHeightCorrectionValue(ControllerAPI.IsLiquidControl, live.PType, height, density,
                gravity, temperature, pressure, atmPressure, live.PType != PressureType.Gauge);

            // Converted back to the ControlModule unit so that it can be subtracted directly from
            // standard values typed in that unit.
            CorrectionAltitudePressure = Convert.ToSingle(PressureUnit.ConvertFromKPa(correctionPressure, UnitController));
            // A NaN correction, for example from a NaN ambient pressure, becomes 0 so that written
            // reference values stay numeric.
            CorrectionAltitudePressure = double.IsNaN(CorrectionAltitudePressure) ? 0 : CorrectionAltitudePressure;
        }

        /// <summary>
        /// ID must not be null, since Equals is called on it. The IDs are tested in the order A, B,
        /// ControlModule, the first match wins, and the displayed pressure text of that module
        /// becomes the active row's standard value. Without an active row or a match, nothing
        /// changes.
        /// </summary>
        private void Fetch(string ID)
        {
            var FetchInfo = MultipointCalInfos.FirstOrDefault(o => o.IsActive);
            if (FetchInfo != null)
            {
                if (ID.Equals(ReferenceModuleInfoA.ID))
                    FetchInfo.StandardCalValue = ReferenceModuleInfoA.PressureValue;
                else if (ID.Equals(ReferenceModuleInfoB.ID))
                    FetchInfo.StandardCalValue = ReferenceModuleInfoB.PressureValue;
                else if (ID.Equals(ControlModule.ID))
                    FetchInfo.StandardCalValue = ControlModule.PressureValue;
            }

        }
        /// <summary>
        /// Puts the controller into control mode and then targets the active row's
        /// CalibrationPoint. The dialog appears if either step fails; its message comes from the
        /// SetControl code.
        /// </summary>
        private void Control()
        {
            bool IsSuccessed = false;
            var res = ControllerAPI.SetControl();
            var FetchInfo = MultipointCalInfos.FirstOrDefault(o => o.IsActive);
            // Without an active row IsSuccessed stays false, so the error dialog appears even when
            // SetControl succeeded.
            if (FetchInfo != null) IsSuccessed = SetTarget(double.Parse(FetchInfo.CalibrationPoint));
            if (!res.IsSuccess || !IsSuccessed)
            {
                LanguageResource lanResource = LanguageHelper.LanguageResource;

                ErrorInfoDialog messageDialog = new ErrorInfoDialog(lanResource["LAN_Control"].ToString(), NngMutualInfoHelper.GetSystemErrorMessage(res.Code));
                messageDialog.ShowDialog();
            }
        }

        /// <summary>
        /// SetMeasure returns a bool here; on false the Measure and Failed strings are combined
        /// into one message.
        /// </summary>
        private void Measure()
        {
            var res = ControllerAPI.SetMeasure();
            if (!res)
            {
                LanguageResource lanResource = LanguageHelper.LanguageResource;
                var s = new List<string>() { lanResource["LAN_Measure"].ToString(), lanResource["LAN_Failed"].ToString() };
                InformationDialog setStageDialog = new InformationDialog(lanResource["LAN_Measure"], CombineMultiLanguage(s));
                setStageDialog.ShowDialog();
            }
        }
        
        /// <summary>
        /// Same pattern as Measure, using SetVent and the Evacuate text.
        /// </summary>
        private void Vent()
        {
            var res = ControllerAPI.SetVent();
            if (!res)
            {
                LanguageResource lanResource = LanguageHelper.LanguageResource;
                var s = new List<string>() { lanResource["LAN_Evacuate"].ToString(), lanResource["LAN_Failed"].ToString() };
                InformationDialog setStageDialog = new InformationDialog(lanResource["LAN_Evacuate"], CombineMultiLanguage(s));
                setStageDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Sets the window title, reads the module's calibration state and starts the calibration.
        /// Any exception is swallowed and reported as false.
        /// </summary>
        private bool InitCalibrationPoint()
        {
            LanguageResource lanResource = LanguageHelper.LanguageResource;
            Title = lanResource["LAN_MultiPointsCalibration"];
            if (CalibrationModule == null) return false;
            try
            {
                var state = ModuleAPI.GetCalState(CalibrationModule.ModuleIndex, Role, CalibrationModule.IsMultiRange);
                // The point count from the device only gates this step; the mode value itself
                // comes from the number of rows.
                if (state.CalPointCount > 0 && state.CalPointCount <= 5) _CalPointMode = (CalibrationPointMode)MultipointCalInfos.Count;
                if (IsSingleCalibration)
                {
                    Title = lanResource["LAN_SinglePointsCalibration"];
                    // Mode 5 marks single-point for the view. UpdateCalibrationMode never produces
                    // 5, so a declined save turns it into 4.
                    CalibrationMode = 5;
                    _CalPointMode = CalibrationPointMode.OnePointCal;
                }
                StartCal();
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// Get live data and pass it to UI element
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {

            // Live-data events carry the controller, internal module and external module readings.
            // Each one refreshes the active row's reading and the module panels.
            if (liveData != null)
            {
                // Every active row receives the calibration module's reading. The navigation
                // methods keep a single row active, so normally one row is written.
                foreach (MultipointCalInfo item in MultipointCalInfos)
                {
                    if (item.IsActive)
                    {
                        item.RealCalValue = liveData.CalibrationPMValueText;
                    }
                }
                ControlModule.PressureValue = liveData.ValueText;
                // Reference A's type and range are overwritten on each event from the controller's
                // module, which replaces what InitValidModules set for them.
                ReferenceModuleInfoA.CalModuleType = liveData.ControllerPMType;
                ReferenceModuleInfoA.RangWithoutUnit = $"({Math.Round(liveData.LRV, 2)}~{ Math.Round(liveData.URV, 2)})";
                ReferenceModuleInfoA.PressureValue = GetModuleLiveData(liveData, ReferenceModuleInfoA.CalModuleType);
                ReferenceModuleInfoB.PressureValue = GetModuleLiveData(liveData, ReferenceModuleInfoB.CalModuleType);
                // Values are copied onto the existing LiveData object instead of replacing it, so
                // the LiveData property setter is not called here.
                LiveData.RangeText = liveData.RangeText;
                LiveData.SetPoint = liveData.TargetValue;
                LiveData.SetPointText = liveData.TargetValueText;
                LiveData.UnitID = liveData.UnitID;
                LiveData.UnitText = liveData.UnitText;
                LiveData.ValueText = liveData.ValueText;
                LiveData.ControlStatus = liveData.ControlStatus;
                LiveData.IsStabled = liveData.IsStabled;
            }
        }

        /// <summary>
        /// Maps a module type to the matching text field of the live data. PMH and PML are the
        /// internal modules and ExtA is the external one; any other type, including the unset value
        /// from InitValidModules, gives an empty string.
        /// </summary>
        private string GetModuleLiveData(IXVOTRA.NngClient.Model.LiveData liveData, BoardPMType moduleType)
        {
            if (moduleType == BoardPMType.PMH)
            {
                return liveData.IPMH_PValueText;
            }
            else if (moduleType == BoardPMType.PML)
            {
                return liveData.IPML_PValueText;
            }
            else if (moduleType == BoardPMType.ExtA || moduleType == BoardPMType.ExtA)
            {
                return liveData.ExtPM_PValueText;
            }
            return string.Empty;
        }

        /// <summary>
        /// Final step. The active row must pass the deviation check before the confirm dialog
        /// appears. If the user says yes, the last point is written (multi-point only), then the
        /// calibration is submitted and, if that succeeds, a record is stored. If the user says no,
        /// the calibration is marked finished and the mode is set to 4.
        /// </summary>
        private void SaveCal()
        {
            LanguageResource lanResource = LanguageHelper.LanguageResource;
            var info = MultipointCalInfos.FirstOrDefault(o => o.IsActive);
            if (info == null) return;

            // The write below uses this index, so it must match the active row before the point is
            // built.
            GridSelIndex = MultipointCalInfos.IndexOf(info);

            // A failing check shows its warning and returns before the confirm dialog, so nothing
            // is written or submitted.
            if (!CheckStandardDeviation(info.StandardCalValue, info.RealCalValue)) return;

            QuestionDialog setStageInput = new QuestionDialog(lanResource["LAN_Save"].ToString(), lanResource["LAN_IsSaveData"].ToString(), "", "");
            var r = setStageInput.ShowDialog();
            if (r == true)
            {
                // The last point is written here, also when the user declined once and later
                // confirms.
                if (!IsSingleCalibration)
                {
                    // RefValue is the standard value minus the altitude correction; for example a
                    // standard of "100" with a correction of 0.5 gives "99.5". PointIndex is
                    // 1-based. float.Parse throws on a standard value that is not a number.
                    NngWritePoint writeData = new NngWritePoint()
                    {
                        RefValue = (float.Parse(info.StandardCalValue) - CorrectionAltitudePressure).ToString(),
                        CalValue = info.RealCalValue,
                        PointIndex = GridSelIndex + 1,
                        ModuleIndex = CalibrationModule.ModuleIndex,
                        Role = Role,
                        PointsCount = (int)_CalPointMode,
                        IsMultiRange = CalibrationModule.IsMultiRange
                    };
                    var res = ModuleAPI.WriteCalPoint(writeData, false);
                    // On a failed write the failure dialog shows and the method returns with the
                    // row still active and nothing submitted.
                    if (!CheckCalibrationRes(res, false)) return;
                }
                // After this no row is active, so live data no longer writes readings into the
                // grid.
                MultipointCalInfos[GridSelIndex].IsActive = false;
                // The module submit and the record both use today's local date formatted as
                // yyyy-MM-dd.
                string date = DateTime.Today.ToString("yyyy-MM-dd");
                IsCalibratSaved = true;
                bool calOk;
                if (IsSingleCalibration)
                {
                    // The standard value is converted from the module unit to kPa for AbsZero_kp.
                    // The altitude correction is not subtracted on this path, and the calibration
                    // is aborted afterward whatever the result.
                    var unit =
                        Obdalio.Core.Units.GetUnitById(CalibrationModule.UnitId) as Obdalio.Core.PressureUnit;
                    float stdVal = float.Parse(info.StandardCalValue);
                    float stdKpa = Obdalio.Core.PressureUnit.ConverttoKPa(stdVal, unit);
                    calOk = CheckCalibrationRes(ModuleAPI.AbsZero_kp(CalibrationModule.ModuleIndex, stdKpa), true);
                    ModuleAPI.CalAbort(CalibrationModule.ModuleIndex, Role, CalibrationModule.IsMultiRange);
                }
                else
                {
                    // Multi-point results are committed by submitting with the date, and a success
                    // or failure dialog always appears.
                    calOk = CheckCalibrationRes(ModuleAPI.CalSubmitWithDate(CalibrationModule.ModuleIndex, Role, date, CalibrationModule.IsMultiRange), true);
                }
                // The record is stored only after a successful submit. A failed multi-point submit
                // is aborted explicitly, because IsCalibratSaved is already true and
                // ExitCalibration will not abort.
                if (calOk)
                    SaveCalibrationRecord(date);//记录保存
                else if (!IsSingleCalibration)
                    ModuleAPI.CalAbort(CalibrationModule.ModuleIndex, Role, CalibrationModule.IsMultiRange);

                // With IsCalibratSaved true, ExitCalibration goes straight to venting and closing
                // without a prompt.
                ExitCalibration();
            }
            else
            {
                IsCalibratFinished = true;
                UpdateCalibrationMode();
            }
        }

        /// <summary>
        /// Save cal record
        /// </summary>
        /// <param name="date">Calibrate date.</param>
        private bool SaveCalibrationRecord(string date)
        {
            // One value pair per row, in row order, using the displayed text of the reading and
            // the standard value, including rows never reached.
            NngCalibrationRecord record = new NngCalibrationRecord();
            foreach (MultipointCalInfo calInfo in MultipointCalInfos)
            {
                record.CalibrationValues.Add(new NngCalibrationValues()
                {
                    IndicatingValues = calInfo.RealCalValue,
                    StandardValues = calInfo.StandardCalValue
                });
            }
            record.RecordType.Value = CalibrationRecordType.Module;
            // Any role other than User is recorded as IsMfr.
            record.RecordType.IsMfr = Role == CalibrationRole.User ? false : true;
            record.CalibrationDate = date;
            record.ID = CalibrationModule.ID;
            record.Name = CalibrationModule.RangText;
            // Returns the ModuleAPI result; SaveCal calls this after a successful submit.
            return ModuleAPI.SaveCalibrationRecord(record);
        }
        /// <summary>
        /// Starts the module calibration with the single-point and multi-range flags. On success,
        /// an internal source in multi-point mode is driven to the row at GridSelIndex, which is
        /// the first row at construction.
        /// </summary>
        private void StartCal()
        {
            if (CalibrationModule == null) return;
            try
            {
                // The success dialog is suppressed here; only a failure is shown.
                if (CheckCalibrationRes(ModuleAPI.CalStart(CalibrationModule.ModuleIndex, Role, IsSingleCalibration,CalibrationModule.IsMultiRange,0.05,15),false))
                {
                    //设置控制器到校准点
                    if (IsInternalPressureSouce && !IsSingleCalibration)
                    {
                        SetTarget(double.Parse(MultipointCalInfos[GridSelIndex].CalibrationPoint));
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions, including a CalibrationPoint text that does not parse, end up only
                // in the warning log.
                ProgramLogHelper.Warn("Start calibration faild!", "UI");
            }
        }
        /// <summary>
        /// Needs an active row that is not the first. The point already written to the module for
        /// the current row is not erased; going forward again rewrites it with the same PointIndex.
        /// </summary>
        private void LastPoint()
        {
            var info = MultipointCalInfos.FirstOrDefault(o => o.IsActive);
            if (info == null) return;
            GridSelIndex = MultipointCalInfos.IndexOf(info);

            if (MultipointCalInfos.Count <= 1 || GridSelIndex < 1) return;
            // Clearing the finished flag lets a declined save be undone, and UpdateCalibrationMode
            // then picks the mode from the index again.
            IsCalibratFinished = false;
            // "---" does not parse, so this row cannot pass the deviation check again until a new
            // live reading arrives.
            MultipointCalInfos[GridSelIndex].RealCalValue = "---";
            MultipointCalInfos[GridSelIndex].IsActive = false;
            MultipointCalInfos[--GridSelIndex].IsActive = true;
            UpdateCalibrationMode();
            //设置控制器到校准点

            if (IsInternalPressureSouce && !IsSingleCalibration)
            {
                SetTarget(double.Parse(MultipointCalInfos[GridSelIndex].CalibrationPoint));
            }
        }

        /// <summary>
        /// Checks the active row, writes it to the module as point GridSelIndex + 1 and moves the
        /// active flag to the next row. For example, with 3 rows and row 0 active, point 1 is
        /// written, row 1 becomes active and the mode becomes 2.
        /// </summary>
        private void NextPoint()
        {
            var info = MultipointCalInfos.FirstOrDefault(o => o.IsActive);
            if (info == null) return;
            GridSelIndex = MultipointCalInfos.IndexOf(info);
            //验证偏差
            if (!CheckStandardDeviation(info.StandardCalValue, info.RealCalValue)) return;

            var writeData = new NngWritePoint()
            {
                RefValue = (float.Parse(info.StandardCalValue) - CorrectionAltitudePressure).ToString(),
                CalValue = info.RealCalValue,
                PointIndex = GridSelIndex + 1,
                ModuleIndex = CalibrationModule.ModuleIndex,
                Role = Role,
                PointsCount = (int)_CalPointMode,
                IsMultiRange = CalibrationModule.IsMultiRange
            };
            var res = ModuleAPI.WriteCalPoint(writeData, false);
            if (!CheckCalibrationRes(res, false)) return;
            // On the last row, or with a single row, the point is still written but the active row
            // stays. SaveCal then writes the same row again with the same PointIndex.
            if (MultipointCalInfos.Count <= 1 || GridSelIndex >= MultipointCalInfos.Count - 1)
            {
                return;
            }
            MultipointCalInfos[GridSelIndex].IsActive = false;
            MultipointCalInfos[++GridSelIndex].IsActive = true;
            //设置控制器到校准点
            if (IsInternalPressureSouce && !IsSingleCalibration)
            {
                SetTarget(double.Parse(MultipointCalInfos[GridSelIndex].CalibrationPoint));
            }
            UpdateCalibrationMode();
        }


        /// <summary>
        /// Modify current calibration point theoretical value
        /// </summary>
        /// <param name="info">Current multipoint calibration info.</param>
        private void StandardValueSel(MultipointCalInfo info)
        {
            if (!info.IsActive || CalibrationMode == 0) return;
            string suffix = "";
            // The keypad allows 5% beyond the module range. For 0 to 10, diff is 0.5 and the range
            // is -0.5 to 10.5. For a negative Lrv, each side is widened by 5% of its own distance
            // from zero: -100 to 100 gives -105 to 105.
            double diff = (HighLimit - LowLimit) * 0.05;
            double emin = LowLimit < 0 ? LowLimit - (0 - LowLimit) * 0.05 : LowLimit - diff;
            double emax = LowLimit < 0 ? HighLimit + (HighLimit - 0) * 0.05 : HighLimit + diff;
            MaterialDesignThemesBase.ValueRangeType type = new MaterialDesignThemesBase.ValueRangeType(emin, emax, suffix);
            DigitalKeyboard standardKborad = new DigitalKeyboard("", type, info.StandardCalValue.ToString(), 6);
            if (standardKborad.ShowDialog() == true)
            {
                // The typed text is stored unchanged; later checks and writes parse it as a float.
                info.StandardCalValue = standardKborad.ReturnValue;
            }
        }

        /// <summary>
        /// The finished flag overrides the index. Otherwise, with 3 rows, indexes 0, 1 and 2 give
        /// modes 1, 2 and 4. With a single row, index 0 gives 1, because the first-row test comes
        /// before the last-row test.
        /// </summary>
        private void UpdateCalibrationMode()
        {
            if (IsCalibratFinished)
            {
                CalibrationMode = 4;
                return;
            }
            else if (GridSelIndex == 0)
            {
                CalibrationMode = 1;
            }
            else if (GridSelIndex == MultipointCalInfos.Count - 1)
            {
                CalibrationMode = 4;
            }
            else
            {
                CalibrationMode = 2;
            }

        }

        /// <summary>
        /// Check calibration result, if calibration failed, prompt the result to the user
        /// </summary>
        private bool CheckCalibrationRes(bool res, bool isShowSuc = true)
        {
            // A success is returned silently when isShowSuc is false; any failure, and a success
            // with isShowSuc true, shows a dialog. The input value is returned unchanged.
            if (res && !isShowSuc) return res;
            LanguageResource lanResource = LanguageHelper.LanguageResource;
            string resStr = res ? lanResource["LAN_Successful"].ToString() : lanResource["LAN_Failed"].ToString();
            // Only a failure adds the hint to reset and retry the calibration.
            string retry = res ? string.Empty : lanResource["LAN_ResetCalibrationAndRetry"].ToString();
            InformationDialog messageDialog = new InformationDialog(lanResource["LAN_Calibration"].ToString(),
               lanResource["LAN_Calibration"].ToString() + resStr + retry, res);
            messageDialog.ShowDialog();
            return res;
        }


        /// <summary>
        /// Chooses the reference and control panels for the view. Manometer modules and
        /// single-point runs return first, leaving every panel flag false.
        /// </summary>
        private void InitValidModules()
        {
            BoardPMType type = (BoardPMType)(-1);
            if (CalibrationModule.CalModuleType == BoardPMType.BigManometer || 
                CalibrationModule.CalModuleType == BoardPMType.SmallManometer || IsSingleCalibration) return;
            //设置控制器到校准点
            if (IsInternalPressureSouce)
            {
                // With an internal source the controller goes to the active row's point; otherwise
                // it is switched to measure mode and the external source supplies pressure.
                SetTarget(double.Parse(MultipointCalInfos[GridSelIndex].CalibrationPoint));
            }
            else
            {
                ControllerAPI.SetMeasure();
            }
            var inPm = ModuleAPI.GetCurrentPM();
            NngCalibrationPM extPM = GetCalibrationPM(BoardPMType.ExtA);
            // The displayed unit becomes the controller's current module unit, replacing the
            // module unit set in the constructor.
            Unit = inPm.UnitText;
            // type holds the sibling internal module (PMH for PML and PML for PMH), so the scan
            // below skips both. For any other module it keeps the cast -1, which matches no
            // module.
            if (CalibrationModule.CalModuleType == BoardPMType.PMH) type = BoardPMType.PML;
            else if (CalibrationModule.CalModuleType == BoardPMType.PML) type = BoardPMType.PMH;
            // Gas control with an internal source while calibrating the external module: the
            // internal module is the only reference, and fetching is offered on the control panel.
            if ((!ControllerAPI.IsLiquidControl && (IsInternalPressureSouce && CalibrationModule.CalModuleType == BoardPMType.ExtA)))
            {
                IsShowControlControlModule = true;
                ReferenceModuleInfoA = GetSysCalibrationModuleInfoFromNngPM(inPm);
                IsShowFetchButtonOnControlPannel = true;
                return;
            }

            // With an internal source, A is the controller's module and B is any module that is
            // not a manometer, the calibrated type or its sibling. When several match, the last
            // one in the list wins.
            if (IsInternalPressureSouce)
            {
                ReferenceModuleInfoA = GetSysCalibrationModuleInfoFromNngPM(inPm);
                var boards = ModuleAPI.GetCalibrationPMs();
                IsShowControlControlModule = true;
                foreach (var m in boards.Modules)
                {
                    if (m.PMType == BoardPMType.BigManometer || m.PMType == BoardPMType.SmallManometer) continue;
                    if (m.PMType != CalibrationModule.CalModuleType && m.PMType != type)
                    {
                        IsShowReferModule = true;
                        ReferenceModuleInfoB = new SysCalibrationModuleInfo()
                        {
                            ID = m.Id,
                            RangText = m.InnerRangText,
                            Lrv = m.Lrv,
                            Urv = m.Urv,
                            CalModuleType = m.PMType,
                            Unit = m.UnitText,
                            RangWithoutUnit = $"({Math.Round(m.Lrv, 2)}~{Math.Round(m.Urv, 2)})"
                        };
                    }
                }
            }
            else
            {
                NngCalibrationPM secondPM = new NngCalibrationPM();
                // With an external source, B is the PMH module when the external module is
                // calibrated, and the external module otherwise.
                if (CalibrationModule.CalModuleType == BoardPMType.ExtA) ReferenceModuleInfoB = GetSysCalibrationModuleInfoFromNngPM(GetCalibrationPM(BoardPMType.PMH));
                else
                {
                    ReferenceModuleInfoB = GetSysCalibrationModuleInfoFromNngPM(extPM);
                }
                // B is shown only when the PM found has an ID that is neither null nor empty.
                if (!string.IsNullOrEmpty(ReferenceModuleInfoB.ID))
                {
                    IsShowReferModule = true;
                }
            }
        }

        /// <summary>
        /// Copies the PM fields. The range text is rounded to two decimals; for example Lrv -0.1234
        /// and Urv 100 give "(-0.12~100)".
        /// </summary>
        private SysCalibrationModuleInfo GetSysCalibrationModuleInfoFromNngPM(NngCalibrationPM nngPM)
        {
            return new SysCalibrationModuleInfo()
            {
                ID = nngPM.Id,
                RangText = nngPM.InnerRangText,
                Lrv = nngPM.Lrv,
                Urv = nngPM.Urv,
                CalModuleType = nngPM.PMType,
                Unit = nngPM.UnitText,
                RangWithoutUnit = $"({Math.Round(nngPM.Lrv, 2)}~{Math.Round(nngPM.Urv, 2)})"
            };
        }
        /// <summary>
        /// Returns the first PM of the requested type from the module list. When the list is null
        /// or has no match, it returns a new NngCalibrationPM.
        /// </summary>
        private NngCalibrationPM GetCalibrationPM(BoardPMType pMType)
        {
            NngCalibrationPM pm = new NngCalibrationPM();
            if (pMType == BoardPMType.ATM)
            {
                NngModuleInfo atmInfo = ModuleAPI.GetModuleInfoByIndex(1);
            }
            var pms = ModuleAPI.GetCalibrationPMs();
            if (pms != null)
            {
                foreach (NngCalibrationPM item in pms.Modules)
                {
                    if (item.PMType == pMType)
                    {
                        pm = item;
                        break;
                    }
                }
            }
            return pm;
        }

        /// <summary>
        /// The value is sent in the controller's current unit and pressure type, so row calibration
        /// points are taken in that unit. Any exception counts as failure.
        /// </summary>
        private bool SetTarget(double target)
        {
            try
            {
                var controlInfo = ControllerAPI.GetTargetInfo();
                return ControllerAPI.SetTarget(target, controlInfo.UnitId, controlInfo.PType, false).IsSuccess;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// Passes when two standard values differ by more than 20% of the span. For a span of 0 to
        /// 10, 1 and 4 pass with a gap of 3, while 1 and 2.5 show the warning and fail.
        /// </summary>
        private bool CheckStandardDifference(float standardVal, float lastStandard)
        {
            double diff = (CalibrationModule.Urv - CalibrationModule.Lrv) * AllowedCalibrationDifferencen;
            if (diff < Math.Abs(lastStandard - standardVal))
            {
                return true;
            }
            LanguageResource lanResource = LanguageHelper.LanguageResource;
            WarningInfoDialog warnningInfoDialog =
                new WarningInfoDialog(lanResource["LAN_Warning"].ToString(), lanResource["LAN_CalibratedPointDifferenceTooSmallWarning"].ToString());
            warnningInfoDialog.ShowDialog();
            return false;

        }

        /// <summary>
        /// "---" or empty text does not parse, so a row without a reading cannot pass this
        /// check.
        /// </summary>
        private bool CheckStandardDeviation(string strStandard, string strRef)
        {
            // Both strings are parsed with the current culture's number format.
            if (!float.TryParse(strStandard, out float standard) || !float.TryParse(strRef, out float reference))
                return false;
            //只有当预设的校准点的标示值和量值相差较小的时候才会存储。
            double deviation = (CalibrationModule.Urv - CalibrationModule.Lrv) * AllowedCalibrationDeviation;
            if (deviation > Math.Abs(reference - standard))
            {
                return true;
            }
            LanguageResource lanResource = LanguageHelper.LanguageResource;
            WarningInfoDialog warnningInfoDialog =
                new WarningInfoDialog(lanResource["LAN_Warning"].ToString(), lanResource["LAN_IndicatingValueDeviationTooLargeWarning"].ToString());
            warnningInfoDialog.ShowDialog();
            return false;

        }
        /// <summary>
        /// Called by the exit command and at the end of a confirmed save.
        /// </summary>
        private void ExitCalibration()
        {

            // If nothing was saved, the user must confirm before the module calibration is
            // aborted. Answering no returns with the window open and the calibration still
            // running.
            if (!IsCalibratSaved)
            {
                LanguageResource lanResource = LanguageHelper.LanguageResource;
                QuestionDialog operationDialog = new QuestionDialog(lanResource["LAN_Warning"].ToString(), lanResource["LAN_CalAbortWarningMsg"].ToString(), "", "");
                if (operationDialog.ShowDialog() == false) return;
                ModuleAPI.CalAbort(CalibrationModule.ModuleIndex, Role, CalibrationModule.IsMultiRange);
            }
            // The handler is detached before closing so that live data stops writing into this
            // view model's rows.
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            bool result = ControllerAPI.SetVent();
            RaiseCloseRequest(false);

        }
    }
}
