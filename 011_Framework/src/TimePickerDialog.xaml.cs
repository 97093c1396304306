/*
 * A dialog for picking a time of day. The caller sets Is24Hours and SelectTime, then calls
 * InitTimeList, which fills the hour, minute and second lists and selects the current values. In
 * 12-hour mode, InitTimeList maps the hour to 0–11 and sets the AM/PM radio buttons. Confirm
 * rebuilds SelectTime on its original date from the three selections and closes with DialogResult
 * true. Cancel closes with false and leaves SelectTime unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Framework
{
    /// <summary>
    /// 时间选择对话框
    /// </summary>
    public partial class TimePickerDialog : RangeWindowBase
    {
        public TimePickerDialog()
        {
            this.InitializeComponent();            
        }

        public static readonly DependencyProperty Is24HoursProperty = DependencyProperty.Register("Is24Hours", typeof(bool), typeof(TimePickerDialog), new PropertyMetadata(true));
        public bool Is24Hours
        {
            get
            {
                return (bool)this.GetValue(Is24HoursProperty);
            }

            set
            {
                this.SetValue(Is24HoursProperty, value);
            }
        }

        /// <summary>
        /// Both the initial selection and the date kept on confirm come from this value.
        /// </summary>
        public DateTime SelectTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Kept in step by InitTimeList and the AM/PM click handlers; it is only read in 12-hour
        /// mode.
        /// </summary>
        public bool IsSelectPM { get; set; } = false;

        public void InitTimeList()
        {
            this.hourNumberList.NumberList = new List<TimeNumber>();

            if (this.Is24Hours)
            {
                for (int i = 0; i < 24; i++)
                {
                    // Labels are zero-padded to two digits, for example 7 becomes "07".
                    this.hourNumberList.NumberList.Add(new TimeNumber() { Number = i, NumberText = i <= 9 ? "0" + i.ToString() : i.ToString() });
                }
            }
            else
            {
                // The 12-hour list runs from 00 to 11, so noon and midnight both show as 00 and
                // are told apart by AM/PM.
                for (int i = 0; i < 12; i++)
                {
                    this.hourNumberList.NumberList.Add(new TimeNumber() { Number = i, NumberText = i <= 9 ? "0" + i.ToString() : i.ToString() });
                }

                if (SelectTime.Hour >= 12)
                {
                    IsSelectPM = true;
                    this.rbPM.IsChecked = true;
                }
                else
                {
                    IsSelectPM = false;
                    this.rbAM.IsChecked = true;
                }
            }

            // In 12-hour mode, 15:40 selects 3 with PM checked, and 00:10 selects 0 with AM
            // checked.
            this.hourNumberList.SelectNumber = Is24Hours ? this.SelectTime.Hour : SelectTime.Hour >= 12 ? SelectTime.Hour - 12 : SelectTime.Hour;

            this.minuteNumberList.NumberList = new List<TimeNumber>();

            for (int i = 0; i < 60; i++)
            {
                this.minuteNumberList.NumberList.Add(new TimeNumber() { Number = i, NumberText = i <= 9 ? "0" + i.ToString() : i.ToString() });
            }

            this.minuteNumberList.SelectNumber = this.SelectTime.Minute;

            this.secondNumberList.NumberList = new List<TimeNumber>();

            for (int i = 0; i < 60; i++)
            {
                this.secondNumberList.NumberList.Add(new TimeNumber() { Number = i, NumberText = i <= 9 ? "0" + i.ToString() : i.ToString() });
            }

            this.secondNumberList.SelectNumber = SelectTime.Second;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            WindowClosed(this, null);
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            int year = this.SelectTime.Year;

            int Month = this.SelectTime.Month;

            int Day = this.SelectTime.Day;

            // Maps back to a 0–23 hour: 3 with PM gives 15, and 0 with AM gives 0.
            int Hour = Is24Hours ? hourNumberList.SelectNumber : IsSelectPM ? hourNumberList.SelectNumber + 12 : hourNumberList.SelectNumber;

            int Minute = minuteNumberList.SelectNumber;
            int Second = secondNumberList.SelectNumber;

            // Year, month and day are carried over unchanged, so only the time of day can change
            // here.
            SelectTime = new DateTime(year, Month, Day, Hour, Minute, Second);

            DialogResult = true;
            WindowClosed(this, null);
        }

        private void rbAM_Click(object sender, RoutedEventArgs e)
        {
            IsSelectPM = false;
        }

        private void rbPM_Click(object sender, RoutedEventArgs e)
        {
            IsSelectPM = true;
        }
    }
}
