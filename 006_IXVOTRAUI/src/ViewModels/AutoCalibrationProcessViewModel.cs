/*
 * Runs automatic calibration of the detected modules on a background thread while the window shows
 * progress. For each module the worker builds its point rows, computes a height correction, starts
 * calibration on the device and refreshes the reference module. Then, for each row, it sets the
 * controller target, waits for the stable flag and writes the point. ReceiveLiveData, raised by
 * the controller, feeds the stable flag and the readings that the worker reads back. A
 * manual-reset event gates the loop between rows and a cancellation source stops it. At the end
 * the save window receives the rows gathered from all modules.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Obdalio.Core;
using Obdalio.Business.Config;
using IXVOTRA.DataCenter;
using IXVOTRA.NngComm.BusinessModel.Module;

namespace IXVOTRA.UI.ViewModels
{
    public class AutoCalibrationProcessViewModel : WindowViewModelBase
    {
        public CalibrationRole Role = CalibrationRole.User;

        /// <summary>
        /// Cancelled by CancelAutoCalibration; the worker checks it before each module and after
        /// each row.
        /// </summary>
        private CancellationTokenSource _CancellationToken;
        /// <summary>
        /// Height, density, gravity and temperature settings read by
        /// InitCorrectionAltitudePressure.
        /// </summary>
        private HeightCorrection heightCorrection;

        #region 内部字段
        /// <summary>
        /// Created once by StartAutoCalibration; because it is non-null afterwards, a second call
        /// does not start another worker.
        /// </summary>
        private Thread _AutoCalibrationThread = null;
        /// <summary>
        /// Starts unsignalled and is set by StartAutoCalibration. While it is reset, the worker
        /// blocks after the current row in WaitOne until ContinueAutoCal or ResumeAutoCalibration
        /// sets it again.
        /// </summary>
        private ManualResetEvent _PauseEvent = new ManualResetEvent(false);
        /// <summary>
        /// Seconds SyncSetTarget waits for stabilization; the constructor replaces it with the
        /// model's TimeoutInterval.
        /// </summary>
        private int _TimeoutInterval = 15;
        /// <summary>
        /// One entry per module that had edited points, added as each module starts; handed to the
        /// save window at the end.
        /// </summary>
        private ObservableCollection<AutoCalibrationSavePoints> _SaveCalPointsinfo = new ObservableCollection<AutoCalibrationSavePoints>();
        private List<AutoCalibrationEditPoints> DetectedCalPMPointList;
        /// <summary>
        /// Height-correction offset in the current module's unit, subtracted from each reference
        /// value written for that module.
        /// </summary>
        private float CorrectionAltitudePressure = 0F;
        #endregion

        #region 绑定属性
        private ObservableCollection<SysCalibrationModuleInfo> _DetectedCalibrationModules = new ObservableCollection<SysCalibrationModuleInfo>();
        public ObservableCollection<SysCalibrationModuleInfo> DetectedCalibrationModules
        {
            get => _DetectedCalibrationModules;
            set => SetProperty(ref _DetectedCalibrationModules, value);
        }

        private SysCalibrationModuleInfo _CurrentDetectedModule = new SysCalibrationModuleInfo();
        public SysCalibrationModuleInfo CurrentDetectedModule
        {
            get => _CurrentDetectedModule;
            set => SetProperty(ref _CurrentDetectedModule, value);
        }

        private SysCalibrationModuleInfo _StandardCalibrationModule = new SysCalibrationModuleInfo();
        public SysCalibrationModuleInfo StandardCalibrationModule
        {
            get => _StandardCalibrationModule;
            set
            {
                SetProperty(ref _StandardCalibrationModule, value);
            }
        }

        private ObservableCollection<MultipointCalInfo> _MultipointCalInfos = new ObservableCollection<MultipointCalInfo>();
        public ObservableCollection<MultipointCalInfo> MultipointCalInfos
        {
            get { return _MultipointCalInfos; }
            set { SetProperty(ref _MultipointCalInfos, value); }
        }

        private bool _IsCalibratFinished = false;
        public bool IsCalibratFinished
        {
            get => _IsCalibratFinished;
            set => SetProperty(ref _IsCalibratFinished, value);
        }

        private int _GridSelIndex = 0;
        public int GridSelIndex
        {
            get => _GridSelIndex;
            set => SetProperty(ref _GridSelIndex, value);
        }

        private LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get => _LiveData;
            set => SetProperty(ref _LiveData, value);
        }

        /// <summary>
        /// Set to 2 by PauseAutoCal and back to 1 by ContinueAutoCal; PauseAutoCalibration and
        /// ResumeAutoCalibration change only the event, not this value.
        /// </summary>
        private int _CalibrationMode = 1;
        public int CalibrationMode
        {
            get => _CalibrationMode;
            set => SetProperty(ref _CalibrationMode, value);
        }
        #endregion

        #region 绑定命令
        public ICommand StopAuto_CalCommand { get; set; }

        public ICommand ExitCommand { get; set; }

        public ICommand ContinueAutoCalCommand { get; set; }


        #endregion

        public AutoCalibrationProcessViewModel(AutoCalibrationModel model)
        {
            this.Role = model.Role;
            this.DetectedCalibrationModules = new ObservableCollection<SysCalibrationModuleInfo>(model.DetectedCalPMs);
            this.StandardCalibrationModule = model.StandardCalPM;
            this.DetectedCalPMPointList = model.DetectedCalPMPoints;
            StopAuto_CalCommand = new RelayCommand(StopAutoCal);
            ExitCommand = new RelayCommand(ExitCalibration);
            ContinueAutoCalCommand = new RelayCommand(ContinueAutoCal);
            // int.Parse throws for a non-numeric TimeoutInterval, before the handler is subscribed
            // or the worker is started.
            this._TimeoutInterval = int.Parse(model.TimeoutInterval);
            this.heightCorrection = model.HeightCorrection;
            this._CancellationToken = new CancellationTokenSource();
            // Subscribed before the worker starts so the stable flag and the readings update while
            // targets are set; CancelAutoCalibration removes the handler.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
            StartAutoCalibration();
        }

        /// <summary>
        /// Runs on the thread that raises LiveDataReceived, alongside the worker. It reaches both
        /// modules through the properties, so after UpdateStandardModuleInfo replaces the standard
        /// module, the new object receives the readings.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            this.LiveData.IsStabled = liveData.CalibrationIsStabled;
            CurrentDetectedModule.PressureValue = GetModuleLiveData(liveData, CurrentDetectedModule.CalModuleType);
            StandardCalibrationModule.PressureValue = GetModuleLiveData(liveData, StandardCalibrationModule.CalModuleType);
            // The bounds check covers GridSelIndex equal to Count at the end of a module. Only the
            // active row takes the calibration reading, so a row stops changing once
            // WriteCalPointByStep clears IsActive.
            if (GridSelIndex < MultipointCalInfos.Count && MultipointCalInfos[GridSelIndex].IsActive)
            {
                MultipointCalInfos[GridSelIndex].RealCalValue = liveData.CalibrationPMValueText;
            }
        }

        private void PauseAutoCal()
        {
            CalibrationMode = 2;
            _PauseEvent.Reset();
        }

        private void ContinueAutoCal()
        {
            CalibrationMode = 1;
            _PauseEvent.Set();
        }

        private void StopAutoCal()
        {
            var language = LanguageHelper.LanguageResource;
            QuestionDialog dialog = new QuestionDialog(language["LAN_Tip"], language["LAN_StopOrNot"], "", "");
            if (dialog.ShowDialog().Value)
                this.CancelAutoCalibration();
        }

        private void SaveAutoCal()
        {
            // Invoked on the UI thread because the worker calls this method. It blocks the worker
            // until the save window is closed and then closes this window.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var saw = new Views.AutoCalibrationSaveWindow(_SaveCalPointsinfo, Role);
                saw.ShowDialog();
                this.Cancel();
            });
        }

        #region 自动校准执行
        public void StartAutoCalibration()
        {
            // Only the first call creates the thread; later calls just set the pause event and so
            // act as a resume.
            if (_AutoCalibrationThread == null)
            {
                _AutoCalibrationThread = new Thread(AutoCalibrationExecute);
                // A background thread does not keep the process alive if the application exits
                // during a run.
                _AutoCalibrationThread.IsBackground = true;
                _AutoCalibrationThread.Priority = ThreadPriority.AboveNormal;
                _AutoCalibrationThread.Start();
            }
            this._PauseEvent.Set();
        }

        private void AutoCalibrationExecute()
        {
            try
            {
                #region 线程执行
                foreach (SysCalibrationModuleInfo module in this.DetectedCalibrationModules)
                {
                    // Checked before each module, so a cancellation ends the run before the next
                    // module starts.
                    if (this._CancellationToken.IsCancellationRequested)
                        return;
                    this.InitCalibraitonPoint(module);
                    // Called after InitCalibraitonPoint because it converts into
                    // CurrentDetectedModule's unit.
                    this.InitCorrectionAltitudePressure();
                    GridSelIndex = 0;
                    int retryCount = 0;

                    #region 启动校准
                    // If the device does not start, the worker returns at once: the remaining
                    // modules are skipped and the save step at the end is not reached.
                    bool calStartSuccess = ModuleAPI.CalStart(CurrentDetectedModule.ModuleIndex, Role, false, CurrentDetectedModule.IsMultiRange, 0.05, 15);
                    if (!calStartSuccess)
                        return;
                    #endregion
                    // Takes the reference module from the device's current list, so this module's
                    // reference readings come from it.
                    this.UpdateStandardModuleInfo();
                    while (!this._CancellationToken.IsCancellationRequested && GridSelIndex < this.MultipointCalInfos.Count)
                    {
                        MultipointCalInfos[GridSelIndex].IsActive = true;
                        // CalibrationPoint was written from a parsed double in
                        // InitCalibraitonPoint, so this parse round-trips.
                        double calpoint = double.Parse(MultipointCalInfos[GridSelIndex].CalibrationPoint);
                        // WriteCalPointByStep runs only when the target stabilized in time; either
                        // failure counts as one attempt for this row.
                        if (SyncSetTarget(calpoint) && WriteCalPointByStep(GridSelIndex))
                        {
                            GridSelIndex++;
                            retryCount = 0;//每个校准点重试计数
                        }
                        else
                        {
                            // Because of the post-increment, the first failure silently retries
                            // the same row (retryCount 0 becomes 1). The second failure shows the
                            // dialog and pauses (1 >= 1). The pause does not reset retryCount, so
                            // after Continue one more failure pauses again.
                            if (retryCount++ >= 1)//最多尝试次数
                            {
                                MultipointCalInfos[GridSelIndex].IsActive = false;
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    var language = LanguageHelper.LanguageResource;
                                    InformationDialog informationDialog = new InformationDialog(language["LAN_Calibration"].ToString(), language["LAN_ControlCalibrationPointFailed"].ToString(), false);
                                    informationDialog.ShowDialog();
                                });
                                this.PauseAutoCal();
                            }
                        }

                        // Returns at once unless a pause reset the event; after a failure pause
                        // the loop resumes on the same row.
                        this._PauseEvent.WaitOne();//检测暂停
                        // A cancellation made during the row or the pause stops the loop before
                        // the next row.
                        if (this._CancellationToken.IsCancellationRequested)
                        {
                            break;
                        }
                    }
                }
                // GridSelIndex and MultipointCalInfos now belong to the last module processed, so
                // this compares that module's row index with its point count. Reaching it switches
                // the controller to measure and opens the save window.
                if (GridSelIndex == MultipointCalInfos.Count())
                {
                    IsCalibratFinished = true;
                    ControllerAPI.SetMeasure();
                    SaveAutoCal();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception, including one rethrown by WriteCalPointByStep, cancels the run
                // and then shows a failure dialog on the UI thread.
                ProgramLogHelper.Warn("Auto calibration executsion failed," + ex.ToString(), "UI");
                this.CancelAutoCalibration();
               
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var language = LanguageHelper.LanguageResource;
                    InformationDialog informationDialog = new InformationDialog(language["LAN_Calibration"].ToString(), language["LAN_Calibration"].ToString() + language["LAN_Failed"].ToString(), true);
                    informationDialog.ShowDialog();
                });
            }
        }

        /// <summary>
        /// Called from StopAutoCal, from the worker's exception handler and from the standard-value
        /// failure dialog. It aborts calibration for CurrentDetectedModule, removes the live-data
        /// handler and switches the controller to measure before asking the window to close.
        /// </summary>
        public void CancelAutoCalibration()
        {
            if (_CancellationToken != null)
                _CancellationToken.Cancel();
            ModuleAPI.CalAbort(CurrentDetectedModule.ModuleIndex, Role, CurrentDetectedModule.IsMultiRange);
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            bool setVentResult = ControllerAPI.SetMeasure();
            RaiseCloseRequest(false);
        }

        /// <summary>
        /// Pauses between rows like PauseAutoCal, but leaves CalibrationMode unchanged;
        /// ResumeAutoCalibration is its counterpart.
        /// </summary>
        public void PauseAutoCalibration()
        {
            _PauseEvent.Reset();
        }

        public void ResumeAutoCalibration()
        {
            _PauseEvent.Set();
        }
        #endregion

        #region 内部函数
        /// <summary>
        /// 初始化校准点
        /// </summary>
        /// <param name="module"></param>
        private void InitCalibraitonPoint(SysCalibrationModuleInfo module)
        {
            // Looks up the edited points by module ID; a module with no match leaves
            // MultipointCalInfos and the save list as they were.
            if(module != null)
            {
                this.CurrentDetectedModule = module;
                var CalPoints = this.DetectedCalPMPointList.FirstOrDefault(o => o.ID == module.ID);
                if (CalPoints != null)
                {
                    // Dispatcher.Invoke runs synchronously on the UI thread, where the bound
                    // collections belong, so the rows exist before the worker's row loop starts.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.MultipointCalInfos.Clear();
                        foreach (var point in CalPoints.EditPoints)
                        {
                            // Points whose text does not parse, such as empty text, are dropped,
                            // so there can be fewer rows than edited points.
                            if(double.TryParse(point.Value, out var pt))
                            {
                                // StandardCalValue starts as the set point and is overwritten with
                                // the reference reading when the row is written.
                                this.MultipointCalInfos.Add(new MultipointCalInfo
                                {
                                    CalibrationPoint = pt.ToString(),
                                    StandardCalValue = pt.ToString(),
                                    RealCalValue = "---"
                                });
                            }
                        }
                        // The saved collection is a new list holding the same MultipointCalInfo
                        // objects, so readings written later into these rows also appear in the
                        // save entry.
                        _SaveCalPointsinfo.Add(new AutoCalibrationSavePoints
                        {
                            ID = CurrentDetectedModule.ID,
                            MultipointCalInfos = new ObservableCollection<MultipointCalInfo>(this.MultipointCalInfos),
                            ModuleIndex = CurrentDetectedModule.ModuleIndex,
                            IsMultiRange = CurrentDetectedModule.IsMultiRange,
                            RangeText = CurrentDetectedModule.RangText,
                            RangeText1 = CurrentDetectedModule.RangText1,
                            RangeText2 = CurrentDetectedModule.RangText2,
                            Unit = CurrentDetectedModule.Unit,
                            CalModuleType = CurrentDetectedModule.CalModuleType
                        });
                    });
                }
            }
        }
        
        //设定目标
        private bool SetTareget(double target)
        {
            try
            {
                // The new target keeps the controller's current unit and pressure type.
                var current = ControllerAPI.GetTargetInfo();

                return ControllerAPI.SetTarget(target, current.UnitId, current.PType, false).IsSuccess;
            }
            catch (Exception)
            {
                // Any exception from either call is reported as failure instead of reaching the
                // worker.
                return false;
            }
        } 

        /// <summary>
        /// Returns true once LiveData.IsStabled reads true, and false once _TimeoutInterval seconds
        /// have passed since the call. The 1 s sleep counts toward that time, e.g. with 15 the flag
        /// must appear within 14 s after the sleep. Only stabilization decides the result;
        /// SetTareget's return value is not used.
        /// </summary>
        private bool SyncSetTarget(double target)
        {
            DateTime setTime = DateTime.Now;
            this.SetTareget(target);
            Thread.Sleep(1000); //在设定时等待控制稳定
            bool setTargetOk = false;//此变量可能一直为false
            while (!setTargetOk)
            {
                // IsStabled is written by ReceiveLiveData on the live-data thread while this loop
                // reads it.
                setTargetOk = LiveData.IsStabled;
                TimeSpan ts = DateTime.Now.Subtract(setTime);
                if (ts.TotalSeconds > _TimeoutInterval)//超时设定
                {
                    //超时，判定设定目标失败
                    return false;
                }
            }
            return setTargetOk;
        }

        //逐点写入校准记录
        private bool WriteCalPointByStep(int index)
        {
            // Returns false without writing when the reference reading does not parse; the caller
            // then counts an attempt. Clearing IsActive first stops ReceiveLiveData from changing
            // RealCalValue, so the calibration reading and the reference reading are captured
            // together. GridSelIndex and index address the same row, because the caller passes
            // GridSelIndex.
            bool writeSuccess = false;
            try
            {
                if (MultipointCalInfos != null && index < MultipointCalInfos.Count)
                {
                    MultipointCalInfos[GridSelIndex].IsActive = false;
                    MultipointCalInfos[GridSelIndex].StandardCalValue = StandardCalibrationModule.PressureValue;
                    if (float.TryParse(MultipointCalInfos.ElementAt(index).StandardCalValue, out float cvid))
                    {
                        NngWritePoint point = new NngWritePoint
                        {
                            ModuleIndex = CurrentDetectedModule.ModuleIndex,
                            Role = Role,
                            PointIndex = index + 1,
                            PointsCount = MultipointCalInfos.Count,
                            RefValue = (cvid - CorrectionAltitudePressure).ToString(),
                            CalValue = MultipointCalInfos.ElementAt(index).RealCalValue,
                            IsMultiRange = CurrentDetectedModule.IsMultiRange
                        };
                        writeSuccess = ModuleAPI.WriteCalPoint(point, CurrentDetectedModule.IsMultiRange);
                    }
                    else
                    {
                        // A missing or non-numeric reference reading, such as empty text, shows a
                        // dialog. Confirming it cancels the whole run; otherwise the row is
                        // retried.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            var language = LanguageHelper.LanguageResource;

                            InformationDialog informationDialog = new InformationDialog(language["LAN_Calibration"].ToString(), language["LAN_StandardValueGetFailed"].ToString(), true);
                            if (informationDialog.ShowDialog().GetValueOrDefault())
                                this.CancelAutoCalibration();
                        });
                    }
                }

            }
            catch (Exception)
            {
                // Rethrown to AutoCalibrationExecute, whose handler cancels the run.
                throw;
            }
            return writeSuccess;
        }

        /// <summary>
        /// ExtA and ExtB both map to the external reading; any other type gives empty text, which
        /// WriteCalPointByStep cannot parse as a reference.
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
            else if (moduleType == BoardPMType.ExtA || moduleType == BoardPMType.ExtB)
            {
                return liveData.ExtPM_PValueText;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Computed at the start of each module, in the current module's unit; a NaN result becomes 0 so the
        /// reference values go through uncorrected.
        /// </summary>
        private void InitCorrectionAltitudePressure()
        {
            // Reads live data once, so the correction stays fixed for all of the module's rows.
            var liveData = ControllerAPI.GetLiveData();
            UnitsType unitsType = heightCorrection.IsMetric ? UnitsType.SI : UnitsType.CSTM;
            PressureUnit outputPUnit = Units.GetUnitById(CurrentDetectedModule.UnitId) as PressureUnit;
            PressureUnit atmPUnit = Units.GetUnitByName(liveData.ATMPM_UnitText) as PressureUnit;
            TemperatureUnit sysTUnit = Units.GetUnitById(heightCorrection.TemperatureUnitId) as TemperatureUnit;

            // With the atmospheric sensor offline the value is NaN and is passed on as such.
            double atmPressure = liveData.ATMIsOnline ? PressureUnit.ConverttoKPa(liveData.ATMPM_PValue, atmPUnit) : double.NaN;
            double height = UnitsConverter.ToHeight(heightCorrection.Height, unitsType, UnitsType.SI);
            double density = UnitsConverter.ToDensity(heightCorrection.Density, unitsType, UnitsType.SI);
            double gravity = UnitsConverter.ToGravity(heightCorrection.Gravity, unitsType, UnitsType.SI);
            double pressure = PressureUnit.ConverttoKPa(liveData.Value, outputPUnit);
            double temperature = TemperatureUnit.ConvertToCelsius(heightCorrection.Temperature, sysTUnit);

            // Inputs are first converted to SI, kPa and Celsius; the last argument is true for
            // every pressure type except vacuum.
            double correctionValue = ServiceAPI.GetHeightCorrectionValue(ControllerAPI.IsLiquidControl, liveData.PType, height, density, gravity, temperature, pressure, atmPressure, liveData.PType != PressureType.Vacuum);
            CorrectionAltitudePressure = Convert.ToSingle(PressureUnit.ConvertFromKPa(correctionValue, outputPUnit));
            CorrectionAltitudePressure = double.IsNaN(CorrectionAltitudePressure) ? 0 : CorrectionAltitudePressure;
        }

        /// <summary>
        /// Exit uses the same confirmation and cancel path as Stop.
        /// </summary>
        private void ExitCalibration()
        {
            this.StopAutoCal();
        }

        /// <summary>
        ///更新参考的标压模块的信息
        /// </summary>
        private void UpdateStandardModuleInfo()
        {
            // If the device reports no modules or no ExtA module, the previous
            // StandardCalibrationModule stays.
            var calibrationPMs = ModuleAPI.GetCalibrationPMs();
            if(calibrationPMs != null)
            {
                var refModule = calibrationPMs.Modules.FirstOrDefault(o => o.PMType == BoardPMType.ExtA);
                if(refModule != null)
                {
                    // For PressureType.Vacuum the bounds are shifted down by 100 kPa, in the module's
                    // unit, e.g. Lrv 0 kPa becomes -100, while RangWithoutUnit still shows the
                    // unshifted values.
                    double offset = PressureUnit.ConvertFromKPa(100, Units.GetUnitById(refModule.UnitID) as PressureUnit);
                    double lrv = refModule.InnerPType == PressureType.Vacuum ? refModule.Lrv - offset : refModule.Lrv;
                    double urv = refModule.InnerPType == PressureType.Vacuum ? refModule.Urv - offset : refModule.Urv;
                    // An empty Accuracy counts as 0; non-numeric text throws, which ends the run
                    // through the worker's handler.
                    double Accur = String.IsNullOrEmpty(refModule.Accuracy) ? 0 : double.Parse(refModule.Accuracy);
                    this.StandardCalibrationModule = new SysCalibrationModuleInfo()
                    {
                        ID = refModule.Id,
                        RangText = refModule.InnerRangText,
                        RangText1 = GetRangeTextFromMultiRange(refModule.InnerRangText, 0),
                        RangText2 = GetRangeTextFromMultiRange(refModule.InnerRangText, 1),
                        CalModuleType = refModule.PMType,
                        ModuleIndex = refModule.ModuleIndex,
                        Unit = refModule.UnitText,
                        Lrv = lrv,
                        Urv = urv,
                        UnitId = refModule.UnitID,
                        IsMultiRange = refModule.IsMultiRange,
                        RangWithoutUnit = $"({Math.Round(refModule.Lrv, 2)}~{Math.Round(refModule.Urv, 2)})",
                        PMType = refModule.PMType,
                        IsShowSplitOffline = false,
                        Accuracy = Accur,
                    };
                }
            }
        }

        /// <summary>
        /// 从多量程规格中获取子范围
        /// </summary>
        /// <param name="rangeText"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private string GetRangeTextFromMultiRange(string rangeText, int index)
        {
            // Splits on the 、 separator and labels the requested sub-range, e.g. "0~100kPa、0~1MPa"
            // with index 1 gives "R2: 0~1MPa " with a trailing space. An index past the last part
            // gives empty text, so a single range yields an empty RangText2.
            string[] subRanges = rangeText.Split("、");

            if (subRanges.Count() > 0 && index < subRanges.Count())
            {
                return $"R{index + 1}: {subRanges[index]} ";
            }
            return String.Empty;
        }
        #endregion
    }
}
