/*
 * Shows an informational title and message with a success or error icon, optionally plays the
 * prompt sound, and closes with DialogResult true from OK.
 */
using Configuration;
using MaterialDesignThemesBase;
using System.Windows;

namespace Framework
{
    /// <summary>
    /// 信息弹窗
    /// </summary>
    public partial class InformationDialog : WindowBase
    {
        public InformationDialog(string title, string message, bool isSuccess = true) : base(false)
        {
            InitializeComponent();

            txbTitle.Text = title;
            txbMessage.Text = message;

            // The default isSuccess true shows the success icon; passing false swaps in the error
            // icon and collapses the other.
            if (isSuccess)
            {
                imgSuccess.Visibility = Visibility.Visible;
                imgError.Visibility = Visibility.Collapsed;
            }
            else
            {
                imgSuccess.Visibility = Visibility.Collapsed;
                imgError.Visibility = Visibility.Visible;
            }

            // The tone is checked and played at construction, so a dialog created but never shown
            // still plays it.
            if (UserConfig.Instance.IsEnablePromptTone)
                SoundHelper.PlayShowDialog();
        }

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
