/*
 * Builds the front door settings window. It loads the XAML layout, then sets _ViewModel to a new
 * FonrtDoorSettingsViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// FrontDoorSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FrontDoorSettingWindow : SettingWindow
    {
        public FrontDoorSettingWindow() : base(isNeedBackGround: false)
        {
            InitializeComponent();
            _ViewModel = new FonrtDoorSettingsViewModel();
        }
    }
}
