/*
 * Holds one calibration reminder setting for the UI to bind to. The constructor copies the values
 * of an NngRemindTime, and ToRemindTimeConfig copies them back into a new one. Choosing a combo
 * box item runs onComboxItemSelected, which sets the reminder type and then opens either a numeric
 * keyboard for a day count or a date picker. When that dialog returns true, RefreshDisplayText
 * rebuilds the shown text from the type, the day count or date, the day-unit text and the user's
 * date format. The enable toggle flips Enable, and Enable also drives RemindTimeVisiable.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
namespace IXVOTRA.UI
{
    public class CalibrationRemindConfigModel : ObservableObject
    {
        private bool _enable;
        private string _remindTimeDisplayContext;
        private bool _remindTimeVisiable;
        /// <summary>
        /// Date format read once in the constructor from PersonalizationAPI; RefreshDisplayText
        /// uses its DateFormat for fixed dates.
        /// </summary>
        private NngDateTimeFormat DateTimeFormat;
        /// <summary>
        /// Localized day-unit text, appended to the day count for display and passed to the
        /// keyboard as its unit.
        /// </summary>
        private string UnitDays;

        public ICommand EnableToggleClickCommand { get; private set; }
        public ICommand ComboxItemMouseUpCommand { get; private set; }
        public bool Enable
        {
            get => _enable;
            set
            {
                SetProperty(ref _enable, value);
                // Ties visibility to the enable state, so the reminder time is shown only while
                // the reminder is enabled.
                RemindTimeVisiable = value;
            }
        }
        public string RemindTimeDisplayContext
        {
            get => _remindTimeDisplayContext;
            set => SetProperty(ref _remindTimeDisplayContext, value);
        }
        public bool RemindTimeVisiable
        {
            get => _remindTimeVisiable;
            set => SetProperty(ref _remindTimeVisiable, value);
        }
        public string Title { get; set; }
        public RemindType Type { get; set; }
        public DateTime RemindDate { get; set; }
        public ushort RemindDays { get; set; }
        /// <summary>
        /// Two combo box choices, each pairing a localized label with the RemindType it selects.
        /// </summary>
        public ObservableCollection<ComboItem> comboItems { get; set; } = new ObservableCollection<ComboItem>() { new ComboItem() { Display = LanguageHelper.LanguageResource["LAN_DateTimeRemid"], RemindType = RemindType.FixedDateTime },
                                                                                                                  new ComboItem() { Display = LanguageHelper.LanguageResource["LAN_PeriodRemid"], RemindType = RemindType.Period }};

        public CalibrationRemindConfigModel(NngRemindTime remindTimeConfig, string title)
        {
            Enable = remindTimeConfig.Enable;
            Type = remindTimeConfig.Type;
            RemindDate = remindTimeConfig.RemindDate;
            RemindDays = remindTimeConfig.RemindDays;
            EnableToggleClickCommand = new RelayCommand(onEnableToggleClicked);
            ComboxItemMouseUpCommand = new RelayCommand<RemindType>(onComboxItemSelected);
            this.DateTimeFormat = PersonalizationAPI.GetDateTimeFormat();
            this.UnitDays = LanguageHelper.LanguageResource["LAN_Days"];
            // DateTimeFormat and UnitDays must be set before this call, because RefreshDisplayText
            // reads both of them.
            RefreshDisplayText();
            Title = title;
        }

        /// <summary>
        /// Builds a new NngRemindTime from the four current values; Title and the display text are
        /// not carried over.
        /// </summary>
        public NngRemindTime ToRemindTimeConfig()
        {
            NngRemindTime config = new NngRemindTime();
            config.Enable = Enable;
            config.Type = Type;
            config.RemindDate = RemindDate;
            config.RemindDays = RemindDays;
            return config;
        }

        private void onEnableToggleClicked()
        {
            Enable = !Enable;
        }

        private void onComboxItemSelected(RemindType typeStr)
        {
            // The type is assigned before either dialog opens, so it changes even when the dialog
            // then returns false.
            Type = typeStr;
            bool opendSettingWindow = false;
            if (Type == RemindType.Period)
            {
                string reValue = string.Empty;
                opendSettingWindow = OpenKeyboard(ref reValue);
                // RemindDays changes only when the returned text parses as a ushort; empty or
                // non-numeric text leaves it unchanged.
                if (ushort.TryParse(reValue, out ushort days))
                    RemindDays = days;
            }
            else if (Type == RemindType.FixedDateTime)
            {
                opendSettingWindow = OpenDateTimeDialog();
            }

            // The display text is rebuilt only when the dialog reported true.
            if (opendSettingWindow)
            {
                RefreshDisplayText();
            }
        }

        private void RefreshDisplayText()
        {
            // For a Period of 30 days this gives "30" followed directly by UnitDays, with no
            // space; for any other type the date is formatted with the user's date format.
            RemindTimeDisplayContext = Type == RemindType.Period ? RemindDays.ToString() + UnitDays : RemindDate.ToString(this.DateTimeFormat.DateFormat);
        }

        private bool OpenKeyboard(ref string strReturnValue)
        {
            // Keyboard input is limited to 0 through 3650 and is labelled with UnitDays.
            ValueRangeType valueKeyboardInputType = new ValueRangeType(0, 3650, UnitDays, true, false, double.NaN);
            ushort defaultValue = RemindDays;

            // An out-of-range current value is not offered as the default: a stored 0 opens the
            // keyboard at 1.
            if (defaultValue <= 0 || defaultValue > 3650)
            {
                defaultValue = 1;
            }
            DigitalKeyboard kType = new DigitalKeyboard(LanguageHelper.LanguageResource["LAN_CalibrationRemidDays"],
                                                        valueKeyboardInputType,
                                                        defaultValue.ToString(),
                                                        0,
                                                        false,
                                                        false,
                                                        AltitudeTipInfoType.Unknow);
            bool result = (bool)kType.ShowDialog();
            // The typed text goes back through the ref parameter, and the caller decides whether
            // it parses.
            strReturnValue = kType.ReturnValue;
            return result;
        }

        private bool OpenDateTimeDialog()
        {
            DatePickerDialog dialog = new DatePickerDialog();
            dialog.SelectDate = RemindDate;
            bool result = (bool)dialog.ShowDialog();
            // The picked date is kept only when the dialog returns true.
            if (result && dialog.SelectDate != null)
            {
                RemindDate = dialog.SelectDate;
            }
            return result;
        }

        /// <summary>
        /// One combo box entry: its label and the reminder type it represents.
        /// </summary>
        public class ComboItem : ObservableObject
        {
            public string Display { get; set; }
            public RemindType RemindType { get; set; }
        }
    }
}
