/*
 * Drives a step-by-step accumulator charging dialog. View buttons pass the name of the step being
 * left to NextStepCommand or LastStepCommand, and the handlers move CurrentStep on from there.
 * Leaving Step1 opens the flow paths. Leaving Step3 starts a device check, and its background poll
 * moves the dialog to Step4 on success or to Warning on failure. Live data is watched throughout,
 * and a reported closed front door cancels any poll and closes the window with false.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using CommunityToolkit.Mvvm.Input;
using System.Windows;
using Configuration;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngClient.Model;


namespace Framework
{
    public class AccumulatorChargingViewModel : WindowViewModelMainBase
    {
        #region 字段
        private bool _IsFrontDoorOpened = false;
        /// <summary>
        /// Cancelling this source ends the poll loop in AccumulatorDetection. A new one is created
        /// for every check because a cancelled source stays cancelled.
        /// </summary>
        private CancellationTokenSource _DetectionCancelTokenSource = new CancellationTokenSource();
        private InflationStep _CurrentStep = InflationStep.Step1;
        private double _AccumulatorPressure = 0;
        private string _PressureUnit = string.Empty;
        /// <summary>
        /// 儲能器充氣步驟
        /// </summary>
        public enum InflationStep
        {
            /// <summary>
            /// Detecting covers the time the poll loop runs, and Warning is set when the check
            /// finishes without success. None is what the handlers fall back to for a step they
            /// don't map.
            /// </summary>
            None,
            Step1,
            Step2,
            Step3,
            Step4,
            Detecting,
            Warning
        }

        /// <summary>
        /// 当前步骤
        /// </summary>
        public InflationStep CurrentStep
        {
            get { return _CurrentStep; }
            set { SetProperty(ref _CurrentStep, value); }
        }

        /// <summary>
        /// 儲能器壓力
        /// </summary>
        public double AccumulatorPressure
        {
            get { return _AccumulatorPressure; }
            set { SetProperty(ref _AccumulatorPressure, value); }
        }

        /// <summary>
        /// 壓力單位
        /// </summary>
        public string PressureUnit
        {
            get { return _PressureUnit; }
            set { SetProperty(ref _PressureUnit, value); }
        }
        #endregion

        #region 命令
        /// <summary>
        /// 下一步
        /// </summary>
        public RelayCommand<string> NextStepCommand { get; private set; }
        /// <summary>
        /// 上一步
        /// </summary>
        public RelayCommand<string> LastStepCommand { get; private set; }
        #endregion

        public AccumulatorChargingViewModel() 
        {
            NextStepCommand = new RelayCommand<string>(NextStep);
            LastStepCommand = new RelayCommand<string>(LastStep);
            // The subscription is removed in three places: when the door closes, when Step4 is
            // confirmed and when GoBack is accepted.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }
        /// <summary>
        /// 处理接收到得數據
        /// </summary>
        /// <param name="liveData"></param>
        private void ReceiveLiveData(LiveData liveData)
        { 
            _IsFrontDoorOpened = liveData.FrontDoorIsOpened;
            // A closed door ends the procedure at any step: the poll stops, and the handler
            // unsubscribes itself so later packets don't repeat the close. The window then closes
            // with false.
            if (!_IsFrontDoorOpened) 
            {
                _DetectionCancelTokenSource.Cancel();
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                RaiseCloseRequest(false);
                return;
            }
        }
        /// <summary>
        /// 儲能器檢測
        /// </summary>
        private void AccumulatorDetection() 
        {
            // Starts the check on the device side; the loop below only reads its result.
            SystemAPI.CheckAccumulato();

            Task.Run(() => 
            {
                // The first read comes after 1 s, and after that the result is read about every
                // 500 ms on the UI thread until the token is cancelled.
                Thread.Sleep(1000);
                while (true)
                {
                    if (_DetectionCancelTokenSource.IsCancellationRequested)
                        return;
                    Thread.Sleep(500);

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var result = SystemAPI.GetCheckAccumulatoResult();
                        // While IsFinish is false nothing changes and polling goes on. Once it is
                        // set, pressure and unit are shown and the token is cancelled, so the next
                        // pass returns.
                        if (result.IsFinish)
                        {
                            AccumulatorPressure = result.AccumulatoValue;
                            PressureUnit = result.UnitText;
                            if (result.IsSuccess)
                            {
                                CurrentStep = InflationStep.Step4;
                                _DetectionCancelTokenSource.Cancel();
                            }
                            else
                            {
                                CurrentStep = InflationStep.Warning;
                                _DetectionCancelTokenSource.Cancel();
                            }
                        }
                    });
                }
            });
        }
        
        /// <summary>
        /// 下一步
        /// </summary>
        private void NextStep(string strStep) 
        {
            // strStep is the step being left, e.g. "Step2", not necessarily CurrentStep. A string
            // that is not an InflationStep name makes Enum.Parse throw.
            var step = (InflationStep)Enum.Parse(typeof(InflationStep), strStep);
            switch (step)
            {
                case InflationStep.Step1:
                    //流路全開
                    ControllerAPI.OpenVinLAndVoutL();
                    CurrentStep = InflationStep.Step2;
                    break;
                case InflationStep.Step2:
                    CurrentStep = InflationStep.Step3;
                    break;
                case InflationStep.Step3:
                    //檢知
                    CurrentStep = InflationStep.Detecting;
                    // A fresh source is needed because the previous check cancelled the old one,
                    // and reusing it would end the new loop on its first pass.
                    _DetectionCancelTokenSource = new CancellationTokenSource();
                    AccumulatorDetection();
                    break;
                // Warning returns to Step1 so the procedure can be repeated from the start.
                case InflationStep.Warning:
                    CurrentStep = InflationStep.Step1;
                    break;
                // Confirming Step4 drops the live-data subscription and closes the dialog with
                // true.
                case InflationStep.Step4:
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    RaiseCloseRequest(true);
                    break;
                // None and Detecting land here and reset the step to None.
                default:
                    CurrentStep = InflationStep.None;
                    break;
            }
        }
        /// <summary>
        /// 上一步
        /// </summary>
        private void LastStep(string strStep) 
        {
            // Only Step2 and Step3 have a previous step; every other name resets to None.
            var step = (InflationStep)Enum.Parse(typeof(InflationStep), strStep);
            switch (step)
            {
                case InflationStep.Step2:
                    CurrentStep = InflationStep.Step1;
                    break;
                case InflationStep.Step3:
                    CurrentStep = InflationStep.Step2;
                    break;
                default:
                    CurrentStep = InflationStep.None;
                    break;
            }
        }
        public override void GoBack()
        {
            //提示用户要退出检测
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            // On yes the controller vents, the handler is removed and base GoBack closes with
            // false. On no nothing changes.
            QuestionDialog questionDialog = new QuestionDialog(languageResource["LAN_Tip"],
                languageResource["LAN_DoYouWantToExit"], "", "");
            if ((bool)questionDialog.ShowDialog())
            {
                ControllerAPI.SetVent();
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                base.GoBack();
            }
        }
    }
}
