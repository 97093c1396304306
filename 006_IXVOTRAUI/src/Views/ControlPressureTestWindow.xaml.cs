/*
 * Builds the controlled pressure test window. It loads its XAML layout, then sets _ViewModel to a
 * new ControledPressureTestViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ControledPressureTestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ControledPressureTestWindow : SettingWindow
    {
        public ControledPressureTestWindow() : base(isNeedBackGround: false)
        {
            InitializeComponent();
            _ViewModel = new ControledPressureTestViewModel();
        }
    }
}
