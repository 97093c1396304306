/*
 * Settings window listing system calibration commands. The CalibrationRole and module info given
 * to the constructor are passed unchanged to a SysCalCommandListViewModel, which is kept in
 * _ViewModel.
 */
using Framework;
using IXVOTRA.UI.ViewModels;
using System.Windows;
using System.Windows.Controls;
using Obdalio.Core;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SysCalCommandListWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SysCalCommandListWindow : SettingWindow
    {
        public SysCalCommandListWindow(CalibrationRole Role,SysCalibrationModuleInfo info) : base(false)
        {
            InitializeComponent();
            _ViewModel = new SysCalCommandListViewModel(Role,info);
        }
    }
}
