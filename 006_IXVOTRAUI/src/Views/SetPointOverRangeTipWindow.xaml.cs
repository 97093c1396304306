/*
 * Shows the set-point-over-range message in a popup that binds to its own SetPointOverRangeTip
 * property; pressing OK ends ShowDialog with a true result.
 */
using Framework;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 设定点超出量程提示
    /// </summary>
    public partial class SetPointOverRangeTipWindow : RangeWindowBase
    {
        public SetPointOverRangeTipWindow() : base(false)
        {
            InitializeComponent();
            DataContext = this;
        }

        public string SetPointOverRangeTip { get; set; }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
