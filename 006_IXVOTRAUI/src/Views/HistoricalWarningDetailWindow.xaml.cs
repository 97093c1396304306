/*
 * Opens a detail view of a list of diagnoses at a chosen page. The list goes to the view model,
 * and startIndex becomes plWarningDetail's PageIndex once the XAML has created that control.
 */
using Framework;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.ViewModels;
using System.Collections.Generic;

namespace IXVOTRA.UI.Views;
/// <summary>
/// HistoricalWarningDetailWindow.xaml 的交互逻辑
/// </summary>
public partial class HistoricalWarningDetailWindow : SettingWindow
{

    public HistoricalWarningDetailWindow(int startIndex, List<NngDiagnosis> nngDiagnoses) : base(false)
    {
        InitializeComponent();
        _ViewModel = new HistoricalWarningDetailViewModel(nngDiagnoses);
        plWarningDetail.PageIndex = startIndex;
    }
}
