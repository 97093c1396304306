/*
 * Asks a yes/no question with a title and message, and the two button captions can be overridden.
 * Cancel closes with DialogResult false and OK with true, so callers branch on the result.
 */
using Configuration;
using MaterialDesignThemesBase;
using System.Windows;

namespace Framework
{
    /// <summary>
    /// 问题弹窗
    /// </summary>
    public partial class QuestionDialog : WindowBase
    {
        public QuestionDialog(string title, string message, string confirmText = "", string cancelText = "") : base(false)
        {
            InitializeComponent();
            var languageResurce = Configuration.LanguageHelper.LanguageResource;
            txbTitle.Text = title;
            txbMessage.Text = message;
            // A null or empty confirmText falls back to the localized LAN_OK string. For example,
            // QuestionDialog(t, m) shows resource text on both buttons, while QuestionDialog(t, m,
            // "Delete") replaces only the OK caption.
            btnOK.Content = string.IsNullOrEmpty(confirmText) ? languageResurce["LAN_OK"] : confirmText;
            btnCancel.Content = string.IsNullOrEmpty(cancelText) ? languageResurce["LAN_Cancel"] : cancelText;

            if (UserConfig.Instance.IsEnablePromptTone)
                SoundHelper.PlayShowDialog();
        }

        private void CloseWindow(bool result)
        {
            this.DialogResult = result;
            WindowClosed(this, null);
        }

        /// <summary>
        /// Cancel maps to false, so a caller that tests DialogResult == true treats it as a
        /// decline.
        /// </summary>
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
