/*
 * Unit selection window. All three constructor arguments are optional and go unchanged to the view
 * model, so a call with no arguments sends an empty range id, int.MinValue and true.
 */
using Framework;
using IXVOTRA.UI.Models;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views;

/// <summary>
/// SelectUnitWindow.xaml 的交互逻辑
/// </summary>
public partial class SelectUnitWindow : SettingWindow
{
    public SelectUnitWindow(string rangeId = "", int unitId = int.MinValue, bool isShowCustPUnit = true) : base(false)
    {
        InitializeComponent();
        _ViewModel = new SelectUnitViewModel(rangeId, unitId, isShowCustPUnit);
    }

}
