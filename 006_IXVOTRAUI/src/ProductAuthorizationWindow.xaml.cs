/*
 * Code-behind for a RangeWindowBase window that builds its own ProductAuthorizationViewModel from
 * the NngAuthorizationInfo it receives, instead of taking a ready view model.
 */
using System.Windows;
using System.Windows.Controls;
using Framework;
using IXVOTRA.UI.ViewModels;
using Configuration;
using IXVOTRA.NngComm.BusinessModel.SysData;

namespace IXVOTRA.UI
{
    /// <summary>
    /// ProductAuthorizationWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ProductAuthorizationWindow : RangeWindowBase
    {
        public ProductAuthorizationWindow(NngAuthorizationInfo am)
        {
            InitializeComponent();
            this._ViewModel = new ProductAuthorizationViewModel(am);
        }
    }
}
