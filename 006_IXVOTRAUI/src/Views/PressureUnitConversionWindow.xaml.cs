/*
 * Hosts pressure unit conversion as a tool window and creates its own view model once the XAML has
 * loaded.
 */
using Framework;
using IXVOTRA.UI.ViewModels;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 压力单位换算：输入一个单位的数值，换算为其他单位
    /// </summary>
    public partial class PressureUnitConversionWindow : ToolWindow
    {
        public PressureUnitConversionWindow() : base(false)
        {
            InitializeComponent();
            _ViewModel = new PressureUnitConversionViewModel();
        }
    }
}
