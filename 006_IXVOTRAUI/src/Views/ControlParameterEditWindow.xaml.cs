/*
 * Code-behind for a settings window that loads its markup, builds a ControlParameterEditViewModel
 * from the caller's password role, and suppresses touch-scroll boundary feedback.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using System;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ControlParameterEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ControlParameterEditWindow : SettingWindow
    {
        #region # 构造函数

        public ControlParameterEditWindow(PasswordRole role) : base(false)
        {
            InitializeComponent();
            _ViewModel = new ControlParameterEditViewModel(role);
        }

        #endregion 构造函数

        #region # 屏蔽滚动边界反馈

        /// <summary>
        /// Marking the event handled stops WPF's default boundary feedback, in which the whole
        /// window shifts when a touch pan scrolls past the content's end.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(Object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        #endregion # 屏蔽滚动边界反馈
    }
}
