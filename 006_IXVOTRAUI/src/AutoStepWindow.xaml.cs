/*
 * Code-behind for a ToolWindow whose constructor loads the XAML layout and then creates and
 * assigns a new AutoStepViewModel as the window's view model.
 */
using System.Windows;
using System.Windows.Controls;
using Configuration;
using Framework;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.UI.ViewModels;
namespace IXVOTRA.UI
{
    /// <summary>
    /// AutoStepWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AutoStepWindow : ToolWindow
    {
        public AutoStepWindow()
        {
            InitializeComponent();
            this._ViewModel = new AutoStepViewModel();
        }
    }
}
