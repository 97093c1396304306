/*
 * Backs a date-picker dialog. It replaces a missing or sentinel starting date with the current
 * time and offers a command that clears the selection and closes the hosting dialog.
 */
using CommunityToolkit.Mvvm.Input;
using MaterialDesignThemes.Wpf;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels.Backup
{
    public class DatePickerDialogViewModel : WindowViewModelBase
    {
        public ICommand ClearDateCommand { get; private set; }
        public string ViewKey => "DatePickerDialog";

        private bool _IsShowDeleteButton;
        public bool IsShowDeleteButton
        {
            get { return _IsShowDeleteButton; }
            set { SetProperty(ref _IsShowDeleteButton, value); }
        }

        private DateTime? _selectDate;
        public DateTime? SelectDate
        {
            get => _selectDate;
            set { SetProperty(ref _selectDate, value); }
        }

        /// <summary>
        /// 构造日期选择ViewModel 默认不显示删除按钮
        /// </summary>
        /// <param name="selectDate">默认选中时间</param>
        public DatePickerDialogViewModel(DateTime selectDate = default, bool isShowDeleteButton = false)
        {
            ClearDateCommand = new RelayCommand(ClearDate);
            //当选中时间不满足条件时 使用当前时间
            if (object.Equals(selectDate, default(DateTime)) || object.Equals(selectDate, DateTime.Parse(DateTime.MinValue.ToShortDateString()))
                || object.Equals(selectDate, DateTime.MaxValue))
            {
                selectDate = DateTime.Now;
            }
            SelectDate = selectDate;
            IsShowDeleteButton = isShowDeleteButton;
        }

        /// <summary>
        /// Setting null before closing lets the caller read an empty selection. The dialog host is
        /// closed with true as its result.
        /// </summary>
        private void ClearDate()
        {
            SelectDate = null;
            DialogHost.CloseDialogCommand.Execute(true, null);
        }

    }
}
