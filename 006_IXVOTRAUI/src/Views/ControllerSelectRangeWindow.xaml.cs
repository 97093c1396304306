using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.ViewModels;
using IXVOTRA.UI.WindowModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 选择控制量程（用于方案，不切换控制器）：调用方填好菜单与当前选择，
    /// 点选后 CurrentSelectRange / CurrentRangeSelectionMode 即为所选。
    /// </summary>
    public partial class ControllerSelectRangeWindow : RangeWindowBase
    {
        public ControllerSelectRangeWindow() : base(false)
        {
            InitializeComponent();
            SelectItemCommand = new RelayCommand<RangeMenuItem>(SelectItem);
            _ViewModel = new ControllerSelectRangeViewModel();
        }

        public StepRangeInfo CurrentSelectRange { get; set; }

        public RangeSelectionMode CurrentRangeSelectionMode { get; set; }

        public bool IsShowAutoRangeMenu { get; set; }

        public double AutoRangeItemWidth { get; set; }

        /// <summary>
        /// The automatic-range item shared by all modules (shown when IsShowAutoRangeMenu).
        /// </summary>
        public RangeMenuItem AutoRangeMenuItem { get; set; }

        public ObservableCollection<ModuleMenuItem> MenuItemList { get; } = new ObservableCollection<ModuleMenuItem>();

        public ICommand SelectItemCommand { get; }

        /// <summary>
        /// The item's parameter is its control range index, with "Auto" appended for an
        /// automatic-range item; the shared automatic item belongs to the first module.
        /// </summary>
        private void SelectItem(RangeMenuItem item)
        {
            ModuleMenuItem module = MenuItemList.FirstOrDefault(m => m.RangeList.Contains(item)) ?? MenuItemList.FirstOrDefault();
            CurrentRangeSelectionMode = item.CommandParameter.EndsWith("Auto") ? RangeSelectionMode.Auto : RangeSelectionMode.Manual;
            CurrentSelectRange = new StepRangeInfo
            {
                RangeIndex = int.Parse(item.CommandParameter.Replace("Auto", string.Empty)),
                RangeText = item.Range + item.Unit,
                PMType = module?.PMType ?? default,
            };
            DialogResult = true;
        }
    }
}
