/*
 * Shows an error title and message, plays the prompt sound at construction when the user setting
 * enables it, and closes with DialogResult true from its only button.
 */
using Configuration;
using MaterialDesignThemesBase;
using System.Windows;

namespace Framework
{
    /// <summary>
    /// 错误信息弹窗
    /// </summary>
    public partial class ErrorInfoDialog : WindowBase
    {
        public ErrorInfoDialog(string title, string message) : base(false)
        {
            InitializeComponent();

            txbTitle.Text = title;
            txbMessage.Text = message;
            if (UserConfig.Instance.IsEnablePromptTone)
                SoundHelper.PlayShowDialog();
        }

        /// <summary>
        /// Its one caller passes true, so DialogResult carries no choice for callers.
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
