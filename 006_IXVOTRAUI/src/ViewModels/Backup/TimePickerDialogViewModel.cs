/*
 * Backs a time-picker dialog. Is24Hours defaults to true, and a missing starting time (default
 * DateTime) is replaced by the current time.
 */
using CommunityToolkit.Mvvm.Input;
using MaterialDesignThemes.Wpf;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Windows;

namespace IXVOTRA.UI.ViewModels.Backup
{
    public class TimePickerDialogViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Key string of this view model, fixed to "TimePickerDialog".
        /// </summary>
        public string ViewKey => "TimePickerDialog";


        private DateTime _SelectTime;

        public DateTime SelectTime
        {
            get => _SelectTime;
            set { SetProperty(ref _SelectTime, value); }
        }

        private bool _Is24Hours = true;
        public bool Is24Hours
        {
            get => _Is24Hours;
            set { SetProperty(ref _Is24Hours, value); }
        }

        /// <summary>
        /// 构造时间选择ViewModel
        /// </summary>
        /// <param name="selectTime">默认选中时间</param>
        public TimePickerDialogViewModel(DateTime selectTime = default)
        {
            //当选中时间不满足条件时 使用当前时间
            if (object.Equals(selectTime, default(DateTime)))
            {
                selectTime = DateTime.Now;
            }
            SelectTime = selectTime;
        }
    }
}
