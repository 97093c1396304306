/*
 * A yes/no confirmation dialog that shows the given title and message and plays a prompt sound
 * when the user setting enables it. OK closes with DialogResult true and Cancel closes with false.
 */
using System.Windows;
using Configuration;
using MaterialDesignThemesBase;

namespace Framework
{
    /// <summary>
    /// TimeQuestionDialog.xaml 的交互逻辑
    /// </summary>
    public partial class TimeQuestionDialog : WindowBase
    {
        public TimeQuestionDialog(string title,string message):base(false)
        {
            this.InitializeComponent();
            txbTitle.Text = title;
            txbMessage.Text = message;
            if (UserConfig.Instance.IsEnablePromptTone) SoundHelper.PlayShowDialog();
        }

        /// <summary>
        /// Sets the result first, then notifies the base window through WindowClosed.
        /// </summary>
        private void CloseWindow(bool result)
        {
            this.DialogResult = result;
            WindowClosed(this, null);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(true);
        }
    }
}
