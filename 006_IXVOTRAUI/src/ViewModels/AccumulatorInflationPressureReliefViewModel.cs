/*
 * Drives the pressure-relief step before accumulator inflation. On creation it sets the controller
 * to exhaust and watches live data until the virtual process test reports 100. At exactly 100,
 * IsPressureRelief turns false. Above 100, the test stops, a failure dialog opens and the window
 * closes with false. NextStep then opens the inflation dialog. Only if that dialog returns true
 * does it set the controller to measure and close with true. Closing the window at any point stops
 * the test and closes with false.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace IXVOTRA.UI.ViewModels
{
    public class AccumulatorInflationPressureReliefViewModel : WindowViewModelBase
    {
        private bool _IsPressureRelief;
        public bool IsPressureRelief
        {
            get { return _IsPressureRelief; }
            set { SetProperty(ref _IsPressureRelief, value); }
        }

        private ControllerRunningStatus _ControlStatus;
        public ControllerRunningStatus ControlStatus
        {
            get { return _ControlStatus; }
            set { SetProperty(ref _ControlStatus, value); }
        }

        private int _ControlExecutinngProgress;
        public int ControlExecutinngProgress
        {
            get { return _ControlExecutinngProgress; }
            set { SetProperty(ref _ControlExecutinngProgress, value); }
        }

        public ICommand NextStepCommand { get; private set; }

        public AccumulatorInflationPressureReliefViewModel()
        {
            NextStepCommand = new RelayCommand(NextStep);

            ControlExecutinngProgress = 0;

            Start();
        }

        /// <summary>
        /// Lets the &gt;= 100 branch fire only once, because later live data may repeat the same
        /// progress.
        /// </summary>
        private bool isFirst = true;
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            ControlStatus = liveData.ControlStatus;

            // Progress follows live data only in VirtualProcessTest, so a value reported in
            // another status cannot end relief.
            if (ControlStatus == ControllerRunningStatus.VirtualProcessTest)
                ControlExecutinngProgress = liveData.ControlExecutinngProgress;

            if (isFirst && ControlStatus == ControllerRunningStatus.VirtualProcessTest && ControlExecutinngProgress >= 100)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ControlExecutinngProgress == 100)
                    {
                        isFirst = false;
                        // This branch leaves the live-data handler attached. Only StopTest
                        // detaches it.
                        IsPressureRelief = false;
                    }
                    else if (ControlExecutinngProgress > 100)
                    {
                        LanguageResource resource = LanguageHelper.LanguageResource;

                        StopTest();
                        isFirst = false;
                        InformationDialog dialog = new InformationDialog(resource["LAN_Tip"], resource["LAN_Failed"], false);
                        dialog.ShowDialog();
                        RaiseCloseRequest(false);
                    }
                });
            }
        }

        private void Start()
        {
            IsPressureRelief = true;
            ControllerAPI.SetExhaust();
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        private void StopTest()
        {
            ControllerAPI.SetMeasure();
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            ControlExecutinngProgress = 0;
        }

        /// <summary>
        /// If the inflation dialog returns anything but true, this window stays open and no
        /// controller command is sent.
        /// </summary>
        private void NextStep()
        {
            AccumulatorInflationWindow window = new AccumulatorInflationWindow();
            if (window.ShowDialog() == true)
            {
                ControllerAPI.SetMeasure();
                RaiseCloseRequest(true);
            }
        }

        public override void WindowClose()
        {
            StopTest();
            RaiseCloseRequest(false);
        }
    }
}
