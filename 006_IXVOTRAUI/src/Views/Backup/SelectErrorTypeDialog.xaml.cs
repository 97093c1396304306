/*
 * Dialog that binds to itself, plays the prompt tone when enabled, and on OK opens an
 * ErrorRangeKeyboard for a 0 to 100 range in kPa, closing with that keyboard's result.
 */
using System.Windows;
using System.Windows.Controls;

namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// SelectErrorTypeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SelectErrorTypeDialog : Framework.WindowBase
    {
        public int _UnitId { get; set; } = -1;
        public string _UnitText { get; set; } = string.Empty;
        public double _RangeLower { get; set; } = 0;
        public double _RangeUpper { get; set; } = 0;


        public static readonly DependencyProperty IsAbsErrorProperty =
       DependencyProperty.Register("IsAbsError", typeof(bool), typeof(SelectErrorTypeDialog), new PropertyMetadata(false));

        /// <summary>
        /// 是否为绝对误差
        /// </summary>
        public bool IsAbsError
        {
            get { return (bool)GetValue(IsAbsErrorProperty); }
            set { SetValue(IsAbsErrorProperty, value); }
        }

        /// <summary>
        /// DataContext is the dialog itself so the XAML binds straight to IsAbsError; the title
        /// text is read from the language resource at construction.
        /// </summary>
        public SelectErrorTypeDialog(bool isAbsError = false):base(false)
        {
            InitializeComponent();
            DataContext = this;
            if (Configuration.UserConfig.Instance.IsEnablePromptTone) MaterialDesignThemesBase.SoundHelper.PlayShowDialog();
            var language = Configuration.LanguageHelper.LanguageResource;
            txbTitle.Text = language["LAN_NewlyAdded"];

            IsAbsError = isAbsError;
        }

        /// <summary>
        /// Setting DialogResult only works while the window was shown with ShowDialog; WindowClosed
        /// is then invoked with a null event argument.
        /// </summary>
        private void CloseWindow(bool result)
        {
            this.DialogResult = result;
            this.WindowClosed(this, null);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var language = Configuration.LanguageHelper.LanguageResource;
            Framework.KeyboardUnitRange rang = new Framework.KeyboardUnitRange();
            rang.Lower = 0;
            rang.Upper = 100;
            var defaultUnitId = Obdalio.Core.PressureUnit.kPa.Id;
            var defaultUnitText = Obdalio.Core.PressureUnit.kPa.Name;
            // The keyboard receives this dialog's IsAbsError, so the choice made here carries into
            // range entry; a keyboard result of false or null both close this dialog with false.
            ErrorRangeKeyboard frm = new ErrorRangeKeyboard(language["LAN_InstrumentRange"], rang, defaultUnitId, defaultUnitText, true, -1, IsAbsError);
            bool? result = frm.ShowDialog();
            if (result == true)
            {

            }

            CloseWindow(result == true);
        }
    }
}
