/*
 * Code-behind for a WindowBase window, built with false, that loads its XAML and then attaches a
 * new SketchMapViewModel.
 */
using IXVOTRA.UI.ViewModels.Backup;
using Framework;


namespace IXVOTRA.UI.Views.Backup
{
    /// <summary>
    /// 补偿示意图窗口
    /// </summary>
    public partial class SketchMapWindow : WindowBase
    {
        public SketchMapWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new SketchMapViewModel();
        }
    }
}
