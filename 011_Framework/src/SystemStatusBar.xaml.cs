/*
 * User control whose mouse-up handler forwards a left-button release on its grid to the bound
 * ControlCenterCommand.
 */
using IXVOTRA;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Framework
{
    /// <summary>
    /// SystemStatusBar.xaml 的交互逻辑
    /// </summary>
    public partial class SystemStatusBar : UserControl
    {
        public static readonly DependencyProperty ControlCenterCommandProperty =
            DependencyProperty.Register("ControlCenterCommand", typeof(ICommand), typeof(SystemStatusBar), new PropertyMetadata(default(ICommand)));


        public ICommand ControlCenterCommand
        {
            get { return (ICommand)GetValue(ControlCenterCommandProperty); }
            set { SetValue(ControlCenterCommandProperty, value); }
        }

        public SystemStatusBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Executes with a null parameter, and only when a command is bound and its
        /// CanExecute(null) returns true.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {

            if (ControlCenterCommand == null) {
                return;
            }
            if (ControlCenterCommand.CanExecute(null)) {
                ControlCenterCommand.Execute(null);
            }

        }
    }
}
