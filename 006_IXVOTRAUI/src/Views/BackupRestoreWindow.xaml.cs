/*
 * Code-behind for a settings window that builds its XAML controls and creates a
 * BackupRestoreViewModel for the password role it is given. It also absorbs touch boundary
 * feedback from a scroll viewer.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for BackupRestoreWindow.xaml
    /// </summary>
    public partial class BackupRestoreWindow : SettingWindow
    {
        public BackupRestoreWindow(PasswordRole role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new BackupRestoreViewModel(role);
        }

        #region Method

        /// <summary>
        /// Marking the event handled stops WPF from shifting the whole window when a touch pan
        /// reaches the end of the scroll range.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        #endregion
    }
}
