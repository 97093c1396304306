/*
 * Walks the user through an accumulator inflation wizard whose screen follows CurrentStep. Step1
 * to Step3 are instructions, Detecting runs a polled accumulator check, Step4 shows a successful
 * result and Warning a failed one. The view passes the current step's name as the command
 * parameter, and NextStep or LastStep parse it and set the next step. The check runs on a
 * background task that polls SystemAPI on the UI dispatcher and ends by cancelling the shared
 * token. Closing cancels any polling and reports success only from Step4.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels
{
    public class AccumulatorInflationViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Member names must match the command parameter strings, because NextStep and LastStep
        /// parse them with Enum.Parse, which throws on an unknown name.
        /// </summary>
        public enum InflationStep
        {
            None,
            Step1,
            Step2,
            Step3,
            Step4,
            Detecting,
            Warning,
        }

        InflationStep _CurrentStep = InflationStep.Step1;
        public InflationStep CurrentStep
        {
            get { return _CurrentStep; }
            set { SetProperty(ref _CurrentStep, value); }
        }

        private double _AccumulatorPressure = 0;
        public double AccumulatorPressure
        {
            get { return _AccumulatorPressure; }
            set { SetProperty(ref _AccumulatorPressure, value); }
        }


        private string _PressureUnit = string.Empty;
        public string PressureUnit
        {
            get { return _PressureUnit; }
            set { SetProperty(ref _PressureUnit, value); }
        }

        public RelayCommand<string> NextStepCommand { get; private set; }
        public RelayCommand<string> LastStepCommand { get; private set; }

        /// <summary>
        /// Replaced with a new source each time detection starts, so a retry after Warning is not
        /// stopped by the earlier cancel. WindowClose cancels whichever source is current.
        /// </summary>
        CancellationTokenSource _DetectionCancelTokenSource = new CancellationTokenSource();

        public AccumulatorInflationViewModel()
        {
            NextStepCommand = new RelayCommand<string>(NextStep);
            LastStepCommand = new RelayCommand<string>(LastStep);
        }

        /// <summary>
        /// Starts the check, waits 1000 ms, then polls every 500 ms on the dispatcher. When the
        /// result is finished, it shows the measured value and unit and moves to Step4 on success
        /// or Warning on failure. It then cancels the token so the loop returns at its next check.
        /// </summary>
        private void AccumulatorDetection()
        {
            SystemAPI.CheckAccumulato();
            Task.Run(() =>
            {
                Thread.Sleep(1000);
                while (true)
                {
                    if (_DetectionCancelTokenSource.IsCancellationRequested)
                        return;
                    Thread.Sleep(500);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var result = SystemAPI.GetCheckAccumulatoResult();
                        if (result.IsFinish)
                        {
                            AccumulatorPressure = result.AccumulatoValue;
                            PressureUnit = result.UnitText;
                            if (result.IsSuccess)
                            {
                                CurrentStep = InflationStep.Step4;
                            }
                            else
                            {
                                CurrentStep = InflationStep.Warning;
                            }

                            _DetectionCancelTokenSource.Cancel();
                        }
                    });
                }
            });
        }

        private void NextStep(string strStep)
        {
            // Example: "Step3" moves to Detecting with a new token and starts polling. "Warning"
            // goes back to Step1 for another attempt. A name with no case here, such as
            // "Detecting" or "None", sets None.
            InflationStep currentStep = (InflationStep)Enum.Parse(typeof(InflationStep), strStep);
            switch (currentStep)
            {
                case InflationStep.Step1:
                    {
                        // Only this step sends a controller command, and it does so before showing
                        // the next instructions.
                        ControllerAPI.OpenVinLAndVoutL();
                        CurrentStep = InflationStep.Step2;
                        break;
                    }
                case InflationStep.Step2:
                    {
                        CurrentStep = InflationStep.Step3;
                        break;
                    }
                case InflationStep.Step3:
                    {
                        CurrentStep = InflationStep.Detecting;
                        _DetectionCancelTokenSource = new CancellationTokenSource();
                        AccumulatorDetection();
                        break;
                    }
                case InflationStep.Warning:
                    {
                        CurrentStep = InflationStep.Step1;
                        break;
                    }
                case InflationStep.Step4:
                    {
                        // Step4 is the only step that finishes the wizard with a true result.
                        RaiseCloseRequest(true);
                        break;
                    }
                default:
                    {
                        CurrentStep = InflationStep.None;
                        break;
                    }
            }
        }

        /// <summary>
        /// Goes back one step from Step2 or Step3. Any other parameter, Step1 included, sets None.
        /// </summary>
        private void LastStep(string strStep)
        {
            InflationStep currentStep = (InflationStep)Enum.Parse(typeof(InflationStep), strStep);
            switch (currentStep)
            {
                case InflationStep.Step2:
                    {
                        CurrentStep = InflationStep.Step1;
                        break;
                    }
                case InflationStep.Step3:
                    {
                        CurrentStep = InflationStep.Step2;
                        break;
                    }
                default:
                    {
                        CurrentStep = InflationStep.None;
                        break;
                    }
            }
        }

        /// <summary>
        /// Closes with true only when the wizard has reached Step4; otherwise closes with false.
        /// </summary>
        public override void WindowClose()
        {
            // Cancelling makes a running poll loop return at its next check instead of polling
            // again.
            _DetectionCancelTokenSource.Cancel();
            RaiseCloseRequest(CurrentStep == InflationStep.Step4);
        }
    }
}
