/*
 * Code-behind for a settings window that loads its markup, then assigns a new argument-free
 * VoiceViewModel to _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// VoiceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VoiceWindow : SettingWindow
    {
        #region # 构造函数

        public VoiceWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new VoiceViewModel();
        }

        #endregion 构造函数
    }
}
