/*
 * Dialog bound to a caller-supplied TimePickerDialogViewModel, set before the XAML loads.
 */
using System.Windows;
using System.Windows.Controls;
using Framework;
using IXVOTRA.UI.ViewModels.Backup;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// TimePickerDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TimePickerDialog : WindowBase
    {
        public TimePickerDialog(TimePickerDialogViewModel vm) : base(false)
        {
            _ViewModel = vm;
            InitializeComponent();
        }

        /// <summary>
        /// Shared by the dialog's buttons: each one closes the window, but only the button named
        /// "Confirm" sets DialogResult true; the others leave it unset, so ShowDialog returns
        /// false.
        /// </summary>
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
