/*
 * Code-behind that loads the XAML for a WindowBase window and attaches a new SketchMapViewModel as
 * its view model.
 */
using Framework;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// SketchMapWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SketchMapWindow : WindowBase
    {
        public SketchMapWindow()
            : base(false)
        {
            InitializeComponent();

            _ViewModel = new ViewModels.SketchMapViewModel();
        }
    }
}
