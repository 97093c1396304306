/*
 * Setting window for editing the points of an automatic calibration model: the constructor wraps
 * the model in an edit view model, and a button handler routes each click into that view model's
 * edit command.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.Views;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    public partial class AutoCalibrationPointEditWindow : SettingWindow
    {
        public AutoCalibrationPointEditWindow(IXVOTRA.UI.ViewModels.AutoCalibrationModel model)
            : base(false)
        {
            InitializeComponent();
            this._ViewModel = new AutoCalibrationPointEditViewModel(model);
        }

        /// <summary>
        /// 编辑校准主窗口的单个移动项
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The item to edit travels as the button's CommandParameter; the cast below depends on
            // the constructor having set an AutoCalibrationPointEditViewModel.
            var item = sender as System.Windows.Controls.Button;
            (this._ViewModel as AutoCalibrationPointEditViewModel).EditCommand.Execute(item.CommandParameter);
        }

        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {

        }
    }
}
