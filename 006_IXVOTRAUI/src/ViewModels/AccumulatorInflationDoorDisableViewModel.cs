/*
 * Shows the stored accumulator reading, its unit and the date and time of its last check, and lets
 * the user open the inflation pressure-relief dialog. The values are read from SystemAPI when the
 * view model is built. They are read again after that dialog closes, whatever its result, so any
 * check done inside it shows up here. Date and time show dash placeholders until the first read.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace IXVOTRA.UI.ViewModels
{
    public class AccumulatorInflationDoorDisableViewModel : WindowViewModelBase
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


        /// <summary>
        /// Shown only until the constructor's UpdateShowData replaces it with the stored check
        /// date.
        /// </summary>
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


        public ICommand StartCommand { get; private set; }

        public AccumulatorInflationDoorDisableViewModel()
        {
            StartCommand = new RelayCommand(Start);

            UpdateShowData();
        }

        /// <summary>
        /// Opens the relief dialog modally and ignores its result. The displayed data is refreshed
        /// once the dialog closes.
        /// </summary>
        private void Start()
        {
            AccumulatorInflationPressureReliefWindow window = new AccumulatorInflationPressureReliefWindow();
            var result = window.ShowDialog();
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
    }
}
