/*
 * Shows a date picker that holds the chosen date in the SelectDate dependency property. The
 * window's Language is set from the current culture so that dates follow local formatting. Confirm
 * closes with DialogResult true and cancel with false, so callers read SelectDate after a true
 * result.
 */
using IXVOTRA.DataCenter;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Framework
{
    /// <summary>
    /// DatePickerDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DatePickerDialog : RangeWindowBase
    {
        /// <summary>
        /// The DateTime.Now default is evaluated once, when the property is registered. Any
        /// instance that is never given a date therefore starts with that registration time, not
        /// the time it opens.
        /// </summary>
        public static readonly DependencyProperty SelectDateProperty = DependencyProperty.Register("SelectDate", typeof(DateTime), typeof(DatePickerDialog),new PropertyMetadata(DateTime.Now));
        public DateTime SelectDate
        {
            get { return (DateTime)GetValue(SelectDateProperty); }
            set { SetValue(SelectDateProperty, value); }

        }
        public DatePickerDialog()
        {
            InitializeComponent();

            // If the culture tag cannot be mapped, the error is logged and the window keeps its
            // default language instead of failing construction.
            try 
            {
                var language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
                Language = language;
            }
            catch(Exception ex)
            {
                ProgramLogHelper.Error(ex, "UI");
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            WindowClosed(this, null);
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            WindowClosed(this, null);
        }

        private void calendar_SelectedDatesChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Releasing mouse capture after a selection lets the next click reach other controls,
            // such as the buttons, directly. The WPF Calendar otherwise keeps capture, and that
            // first click would be spent.
            Mouse.Capture(null);
        }
    }
}
