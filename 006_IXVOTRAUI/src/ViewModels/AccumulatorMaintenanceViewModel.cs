/*
 * Shows the stored accumulator reading, its unit and the last check date and time. It offers two
 * flows that both end in the detection dialog. Replacement opens the replacement dialog first and
 * goes on to detection only if that returns true; testing opens detection directly. After the
 * detection dialog closes, the values are read again from SystemAPI, so a new check result
 * appears. A cancelled replacement skips both detection and the reread.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.ViewModels
{
    public  class AccumulatorMaintenanceViewModel : WindowViewModelBase
    {
        private double _AccumulatorValue = 0;
        public double AccumulatorValue
        {
            get { return _AccumulatorValue; }
            set { SetProperty(ref _AccumulatorValue, value); }
        }

        private string _PUnitText = string.Empty;
        public string PUnitText
        {
            get { return _PUnitText; }
            set { SetProperty(ref _PUnitText, value); }
        }

        private string _UpdateDate = "----/--/--";
        public string UpdateDate
        {
            get { return _UpdateDate; }
            set { SetProperty(ref _UpdateDate, value); }
        }

        private string _UpdateTime = "--:--:--";
        public string UpdateTime
        {
            get { return _UpdateTime; }
            set { SetProperty(ref _UpdateTime, value); }
        }

        public IRelayCommand AccumulatorReplacementCommand { get; private set; }

        public IRelayCommand AccumulatorTestingCommand { get; private set; }

        public AccumulatorMaintenanceViewModel()
        {
            AccumulatorReplacementCommand = new RelayCommand(AccumulatorReplacement);
            AccumulatorTestingCommand = new RelayCommand(AccumulatorTesting);

            UpdateShowData();
        }

        private void UpdateShowData()
        {
            NngAccumulatoInfo info = SystemAPI.GetAccumulatoInfo();
            AccumulatorValue = info.AccumulatoValue;
            PUnitText = info.PUnitText;
            UpdateDate = info.CheckDate;
            UpdateTime = info.CheckTime;
        }

        /// <summary>
        /// A replacement dialog that returns anything but true ends the flow without detection or
        /// refresh.
        /// </summary>
        private void AccumulatorReplacement()
        {
            AccumulatorReplacementWindow window = new AccumulatorReplacementWindow();
            if (window.ShowDialog() == true)
            {
                AccumulatorDetectionWindow accumulatorDetectionWindow = new AccumulatorDetectionWindow();
                accumulatorDetectionWindow.ShowDialog();

                UpdateShowData();
            }
        }

        /// <summary>
        /// The display is refreshed after detection, whatever result the detection dialog returns.
        /// </summary>
        private void AccumulatorTesting()
        {
            AccumulatorDetectionWindow window = new AccumulatorDetectionWindow();
            window.ShowDialog();

            UpdateShowData();
             
        }
    }
}
