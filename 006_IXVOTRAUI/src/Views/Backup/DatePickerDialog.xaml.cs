/*
 * Dialog around a DatePickerDialogViewModel supplied by the caller and set before the XAML loads;
 * every button wired to Closed_Click closes it, and only the one named "Confirm" makes ShowDialog
 * return true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Framework;
using IXVOTRA.UI.ViewModels.Backup;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// DatePickerDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DatePickerDialog : WindowBase
    {
        public DatePickerDialog(DatePickerDialogViewModel vm) : base(false)
        {
            _ViewModel = vm;
            InitializeComponent();
        }

        private void CombinedCalendar_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            //当日历控件不为空时
            if (Mouse.Captured is System.Windows.Controls.Primitives.CalendarItem)
            {
                // Releasing the capture held by the calendar item lets the next click outside the
                // calendar reach its target instead of being taken by the calendar.
                Mouse.Capture(null);//释放鼠标捕获
            }
        }

        private void Closed_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null && btn.Name == "Confirm")
            {
                //点击了确认按钮
                this.DialogResult = true;
            }
            base.Close();
        }
    }
}
