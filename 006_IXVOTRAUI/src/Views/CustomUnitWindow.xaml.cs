/*
 * Loads the XAML, then gives the SettingWindow base a new CustomUnitViewModel constructed with
 * int.MinValue as its view model.
 */
using System.Windows.Controls;
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views;
/// <summary>
/// CustomUnitWindow.xaml 的交互逻辑
/// </summary>
public partial class CustomUnitWindow : SettingWindow
{
    public CustomUnitWindow() : base(false)
    {
        InitializeComponent();        
        _ViewModel = new CustomUnitViewModel(int.MinValue);
    }
}
