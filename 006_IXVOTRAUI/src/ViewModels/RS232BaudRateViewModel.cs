/*
 * View models for the RS232 serial settings screen and its four picker dialogs: baud rate, data
 * bits, stop bits and parity. RS232ViewModel loads the current settings from
 * CommunicationAPI.GetRS232 and opens one picker window per setting, passing the current value as
 * a string. When a picker closes with a true result, RS232ViewModel reads the choice from the
 * window's DataContext. It then pushes the full settings through SaveData, and restores the
 * previous value if SetRS232 reports failure. Each picker closes itself as soon as a value is
 * chosen. Stop bits and parity are held as System.IO.Ports enum names and converted back with
 * Enum.TryParse when saving.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.Windows;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient;
using API = IXVOTRA.NngClient.API;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 波特率
    /// </summary>
    public class RS232BaudRateViewModel : WindowViewModelBase
    {
        /// <summary>
        /// baudRate must be an integer string, because int.Parse throws on anything else. The
        /// setter also derives CustomIsChecked from this value.
        /// </summary>
        public RS232BaudRateViewModel(string baudRate)
        {
            SetBaudRateCommand = new RelayCommand<string>(SetBaudRate);
            SetCustomBaudRateCommand = new RelayCommand(SetCustomBaudRate);

            this.COMBaudRate = int.Parse(baudRate);
        }
        private bool _CustomIsChecked = false;

        public bool CustomIsChecked
        {
            get { return _CustomIsChecked; }
            set { SetProperty(ref _CustomIsChecked, value); }
        }
        /// <summary>
        /// Also sets CustomIsChecked. The five listed rates clear it, and any other value sets it.
        /// For example, 115200 gives false and 4800 gives true.
        /// </summary>
        private int _COMBaudRate = 9600;

        public int COMBaudRate
        {
            get { return _COMBaudRate; }
            set
            {
                if (value == 9600 ||
                    value == 19200 ||
                    value == 38400 ||
                    value == 57600 ||
                    value == 115200
                    )
                { _CustomIsChecked = false; }
                else
                { _CustomIsChecked = true; }
                SetProperty(ref _COMBaudRate, value);
            }
        }

        public IRelayCommand SetBaudRateCommand { get; private set; }
        public IRelayCommand SetCustomBaudRateCommand { get; private set; }

        /// <summary>
        /// baudRate comes from the command parameter, and Convert.ToInt32 throws on non-numeric
        /// text. The dialog closes right after the value is chosen.
        /// </summary>
        public void SetBaudRate(string baudRate)
        {
            this.COMBaudRate = Convert.ToInt32(baudRate);
            GoBack();
        }

        public void SetCustomBaudRate()
        {
            var rd = LanguageHelper.LanguageResource;
            // Ask for a baud rate on the numeric keyboard, labelled with the localised
            // LAN_BaudRate text.
            DigitalKeyboard digitalKeyboardWin = new DigitalKeyboard(rd["LAN_BaudRate"], String.Empty, 0, false, false, false, false, null, true, "");

            // The window closes only when the keyboard is accepted. Cancelling leaves the rate
            // unchanged and the picker stays open.
            if (digitalKeyboardWin.ShowDialog().Value)
            {
                // The text is parsed as a double and then truncated to int. For example, "2400.7"
                // becomes 2400.
                COMBaudRate = (int)double.Parse(digitalKeyboardWin.ReturnValue);
                GoBack();
            }
        }

        public override void GoBack()
        {
            RaiseCloseRequest(true);
        }
    }

    /// <summary>
    /// 数据位
    /// </summary>
    public class RS232DataBitsViewModel : WindowViewModelBase
    {


        /// <summary>
        /// dataBits is kept as text. RS232ViewModel parses it to int after the dialog closes.
        /// </summary>
        public RS232DataBitsViewModel(string dataBits)
        {
            SetDataBitsCommand = new RelayCommand<string>(SetDataBits);
            DataBitsStr = dataBits;
        }

        private string _DataBitsStr = "8";

        public string DataBitsStr
        {
            get { return _DataBitsStr; }
            set { SetProperty(ref _DataBitsStr, value); }
        }

        public IRelayCommand SetDataBitsCommand { get; private set; }

        /// <summary>
        /// Stores the chosen text and closes at once. The caller skips values that do not parse as
        /// int.
        /// </summary>
        public void SetDataBits(string dataBitsStr)
        {

            DataBitsStr = dataBitsStr;
            GoBack();
        }

        public override void GoBack()
        {
            RaiseCloseRequest(true);
        }
    }

    /// <summary>
    /// 结束位
    /// </summary>
    public class RS232StopBitsViewModel : WindowViewModelBase
    {


        /// <summary>
        /// stopBits is the StopBits enum name, such as "One", because that is what RS232ViewModel
        /// passes in.
        /// </summary>
        public RS232StopBitsViewModel(string stopBits)
        {
            SetStopBitsCommand = new RelayCommand<string>(SetStopBits);
            StopbitsStr = stopBits;
        }

        private string _StopbitsStr = "One";

        public string StopbitsStr
        {
            get { return _StopbitsStr; }
            set { SetProperty(ref _StopbitsStr, value); }
        }

        public IRelayCommand SetStopBitsCommand { get; private set; }

        /// <summary>
        /// The chosen text must be a StopBits enum name for SaveData to apply it.
        /// </summary>
        public void SetStopBits(string stopbitsStr)
        {
            StopbitsStr = stopbitsStr;
            GoBack();
        }

        public override void GoBack()
        {
            RaiseCloseRequest(true);
        }
    }
    /// <summary>
    /// 校验位
    /// </summary>
    public class RS232ParityViewModel : WindowViewModelBase
    {


        /// <summary>
        /// parity is the Parity enum name, such as "None", as passed by RS232ViewModel.
        /// </summary>
        public RS232ParityViewModel(string parity)
        {
            SetParityCommand = new RelayCommand<string>(SetParity);
            ParityStr = parity;
        }

        private string _ParityStr = "None";

        public string ParityStr
        {
            get { return _ParityStr; }
            set { SetProperty(ref _ParityStr, value); }
        }

        public IRelayCommand SetParityCommand { get; private set; }

        /// <summary>
        /// The chosen text must be a Parity enum name for SaveData to apply it.
        /// </summary>
        public void SetParity(string paritysStr)
        {
            ParityStr = paritysStr;
            GoBack();
        }

        public override void GoBack()
        {
            RaiseCloseRequest(true);
        }
    }

    public class RS232ViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Commands are created before the settings are read, so the buttons stay usable even when
        /// loading fails.
        /// </summary>
        public RS232ViewModel()
        {
            BaudRateCommand = new RelayCommand(SetBaudRate);
            DataBitsCommand = new RelayCommand(SetDataBits);
            StopBitsCommand = new RelayCommand(SetStopBits);
            ParityCommand = new RelayCommand(SetParity);

            var value = API.CommunicationAPI.GetRS232();
            // If GetRS232 returns null, a warning is logged and all fields keep their defaults:
            // 9600, 8, One and None. COMParityText stays empty.
            if (value == null)
            {
                ProgramLogHelper.Warn("CommunicationAPI.GetRS232 Error", "UI");
                return;
            }

            BaudRate = value.BaudRate;
            DataBits = value.DataBits;
            // Enum names are stored for the round trip through Enum.TryParse. The separate *Text
            // properties hold what is displayed.
            COMStopBits = value.COMStopBits.ToString();
            COMParity = value.COMParity.ToString();

            COMStopBitsText = GetStopBitsText(value.COMStopBits);
            COMParityText = GetParityText(value.COMParity);
        }

        private int _BaudRate = 9600;

        public int BaudRate
        {
            get { return _BaudRate; }
            set { SetProperty(ref _BaudRate, value); }
        }
        private int _DataBits = 8;

        public int DataBits
        {
            get { return _DataBits; }
            set { SetProperty(ref _DataBits, value); }
        }
        /// <summary>
        /// Holds a StopBits enum name. COMStopBitsText holds its display form, such as "1.5" for
        /// "OnePointFive".
        /// </summary>
        private string _COMStopBits = System.IO.Ports.StopBits.One.ToString();

        public string COMStopBits
        {
            get { return _COMStopBits; }
            set { SetProperty(ref _COMStopBits, value); }
        }

        private string _COMStopBitsText = "1";

        public string COMStopBitsText
        {
            get { return _COMStopBitsText; }
            set { SetProperty(ref _COMStopBitsText, value); }
        }

        /// <summary>
        /// Holds a Parity enum name. COMParityText holds the localised label.
        /// </summary>
        private string _COMParity = System.IO.Ports.Parity.None.ToString();

        public string COMParity
        {
            get { return _COMParity; }
            set { SetProperty(ref _COMParity, value); }
        }

        private string _COMParityText = string.Empty;

        public string COMParityText
        {
            get { return _COMParityText; }
            set { SetProperty(ref _COMParityText, value); }
        }

        public IRelayCommand BaudRateCommand { get; private set; }
        public IRelayCommand DataBitsCommand { get; private set; }
        public IRelayCommand StopBitsCommand { get; private set; }
        public IRelayCommand ParityCommand { get; private set; }

        /// <summary>
        /// Maps the enum to display text. None, and any value not listed, give an empty string.
        /// </summary>
        private string GetStopBitsText(System.IO.Ports.StopBits stopBits)
        {
            string stopBitsString = string.Empty;
            switch (stopBits)
            {
                case System.IO.Ports.StopBits.None:
                    break;
                case System.IO.Ports.StopBits.One:
                    stopBitsString = "1";
                    break;
                case System.IO.Ports.StopBits.Two:
                    stopBitsString = "2";
                    break;
                case System.IO.Ports.StopBits.OnePointFive:
                    stopBitsString = "1.5";
                    break;
                default:
                    break;
            }
            return stopBitsString;
        }

        /// <summary>
        /// Only None, Odd and Even have localised labels. Mark, Space and any other value give an
        /// empty string.
        /// </summary>
        private string GetParityText(System.IO.Ports.Parity parity)
        {
            string parityString = string.Empty;

            var rd = LanguageHelper.LanguageResource;
            switch (parity)
            {
                case System.IO.Ports.Parity.None:
                    parityString = rd["LAN_ParityNone"];
                    break;
                case System.IO.Ports.Parity.Odd:
                    parityString = rd["LAN_ParityOdd"];
                    break;
                case System.IO.Ports.Parity.Even:
                    parityString = rd["LAN_ParityEven"];
                    break;
                case System.IO.Ports.Parity.Mark:
                    break;
                case System.IO.Ports.Parity.Space:
                    break;
                default:
                    break;
            }
            return parityString;
        }

        public void SetBaudRate()
        {
            IXVOTRA.UI.Views.RS232BaudRateWindow win = new IXVOTRA.UI.Views.RS232BaudRateWindow(this.BaudRate.ToString());
            var result = win.ShowDialog();
            // ShowDialog returns a nullable bool, and .Value reads it directly.
            if (result.Value)
            {
                var oldValue = this.BaudRate;
                // Relies on the window's DataContext being an RS232BaudRateViewModel.
                var vm = win.DataContext as RS232BaudRateViewModel;
                this.BaudRate = vm.COMBaudRate;
                // SaveData sends all four settings at once. If the send fails, only this field is
                // rolled back, so the screen matches what the device last accepted.
                if (!SaveData())
                {
                    this.BaudRate = oldValue;
                }
            }
        }

        public void SetDataBits()
        {
            IXVOTRA.UI.Views.RS232DataBitsWindow win = new IXVOTRA.UI.Views.RS232DataBitsWindow(this.DataBits.ToString());
            var result = win.ShowDialog();
            if (result.Value)
            {
                int b;
                // Text that does not parse as int is dropped, and nothing is saved.
                if (int.TryParse((win.DataContext as RS232DataBitsViewModel).DataBitsStr, out b))
                {
                    var oldValue = this.DataBits;
                    this.DataBits = b;
                    if (!SaveData())
                    {
                        this.DataBits = oldValue;
                    }
                }
            }
        }

        public void SetStopBits()
        {
            IXVOTRA.UI.Views.RS232StopBitsWindow win = new IXVOTRA.UI.Views.RS232StopBitsWindow(this.COMStopBits);
            var result = win.ShowDialog();
            if (result.Value)
            {
                var oldValue = this.COMStopBits;

                this.COMStopBits = (win.DataContext as RS232StopBitsViewModel).StopbitsStr;
                if (!SaveData())
                {
                    this.COMStopBits = oldValue;
                }

                // This runs after any rollback, so the label follows the value actually kept.
                // Unknown names leave the old label.
                switch (COMStopBits)
                {
                    case "One":
                        COMStopBitsText = "1";
                        break;
                    case "Two":
                        COMStopBitsText = "2";
                        break;
                    case "OnePointFive":
                        COMStopBitsText = "1.5";
                        break;
                    default:
                        break;
                }
            }
        }

        public void SetParity()
        {
            IXVOTRA.UI.Views.RS232ParityWindow win = new IXVOTRA.UI.Views.RS232ParityWindow(this.COMParity);
            var result = win.ShowDialog();
            if (result.Value)
            {
                var oldValue = this.COMParity;

                this.COMParity = (win.DataContext as RS232ParityViewModel).ParityStr;
                if (!SaveData())
                {
                    this.COMParity = oldValue;
                }

                var rd = LanguageHelper.LanguageResource;

                // Labels are picked by enum name after any rollback. Names other than None, Odd
                // and Even leave the previous label.
                switch (COMParity)
                {
                    case "None":
                        COMParityText = rd["LAN_ParityNone"];
                        break;
                    case "Odd":
                        COMParityText = rd["LAN_ParityOdd"];
                        break;
                    case "Even":
                        COMParityText = rd["LAN_ParityEven"];
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the full RS232 settings from the current fields and sends them with SetRS232. On
        /// failure it shows a localised "save failed" dialog and returns false.
        /// </summary>
        private bool SaveData()
        {
            NngRS232 nngRS232 = new NngRS232();
            nngRS232.BaudRate = BaudRate;
            nngRS232.DataBits = DataBits;
            // A stop bits name is applied only if it parses and is a defined enum value. Otherwise
            // the field is left unset on the new object.
            if (Enum.TryParse(COMStopBits, out System.IO.Ports.StopBits stopBits) && Enum.IsDefined(typeof(System.IO.Ports.StopBits), stopBits))
            {
                nngRS232.COMStopBits = stopBits;
            }
            // Parity is handled the same way: it is applied only when the name parses to a defined
            // Parity value.
            if (Enum.TryParse(COMParity, out System.IO.Ports.Parity pairty) && Enum.IsDefined(typeof(System.IO.Ports.Parity), pairty))
            {
                nngRS232.COMParity = pairty;
            }

            var isSucceed = API.CommunicationAPI.SetRS232(nngRS232);
            if (!isSucceed)
            {
                var rd = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string>() { rd["LAN_Save"], rd["LAN_Failed"], }), false);
                dialog.ShowDialog();
            }
            return isSucceed;
        }

        /// <summary>
        /// Sends the same data as SaveData, but closes the window only when the send succeeds. On
        /// failure the window stays open after the dialog.
        /// </summary>
        public override void Save()
        {
            NngRS232 nngRS232 = new NngRS232();
            nngRS232.BaudRate = BaudRate;
            nngRS232.DataBits = DataBits;
            if (Enum.TryParse(COMStopBits, out System.IO.Ports.StopBits stopBits) && Enum.IsDefined(typeof(System.IO.Ports.StopBits), stopBits))
            {
                nngRS232.COMStopBits = stopBits;
            }
            if (Enum.TryParse(COMParity, out System.IO.Ports.Parity pairty) && Enum.IsDefined(typeof(System.IO.Ports.Parity), pairty))
            {
                nngRS232.COMParity = pairty;
            }

            var isSucceed = API.CommunicationAPI.SetRS232(nngRS232);
            if (!isSucceed)
            {
                var rd = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string>() { rd["LAN_Save"], rd["LAN_Failed"], }), false);
                dialog.ShowDialog();
            }
            else
            {
                RaiseCloseRequest(true);
            }
        }
        /// <summary>
        /// Saves, then closes whether or not the save succeeded. A failure still shows its dialog
        /// first.
        /// </summary>
        public override void GoBack()
        {
            SaveData();
            RaiseCloseRequest(true);
        }
        /// <summary>
        /// Saves, then navigates home regardless of the result.
        /// </summary>
        public override void GoHomepage()
        {
            SaveData();
            base.GoHomepage();
        }
    }
}
