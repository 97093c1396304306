/*
 * Shows a diagnosis result with title, message and code text, plus one of two icons chosen by
 * isSuccess. When the user setting allows, it plays a prompt sound at construction. Its single OK
 * button closes with DialogResult true.
 */
using Configuration;
using MaterialDesignThemesBase;
using System.Windows;

namespace Framework
{
    /// <summary>
    /// DiagnosisTipDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DiagnosisTipDialog : WindowBase
    {


        public DiagnosisTipDialog(string title, string message, bool isSuccess = true, string code = "") : base(false)
        {
            InitializeComponent();

            txbTitle.Text = title;
            txbMessage.Text = message;
            txbCode.Text = code;

            // Exactly one icon is visible: isSuccess false collapses the success image and shows
            // the error image.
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

            // The sound plays when the dialog is constructed, not when it is shown, and only if
            // prompt tones are enabled.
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
