/*
 * A single-button notice dialog that shows a title and message and plays the prompt sound when the
 * user setting enables it. OK is its only exit and sets DialogResult true.
 */
using System.Windows;
using Configuration;
using MaterialDesignThemesBase;

namespace Framework
{
    /// <summary>
    /// WarningInfoDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WarningInfoDialog : WindowBase
    {
        public WarningInfoDialog(string title,string message,bool isSuccess = true):base(false)
        {
            this.InitializeComponent();
            txbTitle.Text = title;
            txbMessage.Text = message;
            if (UserConfig.Instance.IsEnablePromptTone) SoundHelper.PlayShowDialog();
        }

        /// <summary>
        /// The result is set before the base window's WindowClosed runs.
        /// </summary>
        private void CloseWindow(bool result)
        {
            this.DialogResult = result;
            WindowClosed(this, null);
            
        }      

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(true);
        }
    }
}
