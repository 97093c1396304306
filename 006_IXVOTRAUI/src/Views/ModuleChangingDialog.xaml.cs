/*
 * Loads the dialog's XAML and attaches a new ModuleChangingDialogViewModel as the view model held
 * by the WindowBase base.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// ModuleChangingDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ModuleChangingDialog : WindowBase
    {
        public ModuleChangingDialog() : base(false)
        {
            InitializeComponent();
            _ViewModel = new ModuleChangingDialogViewModel();
        }
    }
}
