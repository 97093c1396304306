/*
 * Communication settings window that attaches its view model. Unlike the sibling setting windows,
 * it derives from ToolWindow and uses the parameterless base constructor.
 */
using Framework;
using System.Runtime.ConstrainedExecution;
using System.Windows;

using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// Interaction logic for CommSettingWindow.xaml
    /// </summary>
    public partial class CommSettingWindow : ToolWindow
    {
        public CommSettingWindow()
        {
            InitializeComponent();
            _ViewModel = new CommSettingViewModel();
        }
    }
}
