using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace IXVOTRA.UI.Views
{
    /// <summary>
    /// 量程选择菜单（气体控制器）：一个公共的自动量程项，加各模块的量程。
    /// The caller fills the menu and its layout before ShowDialog; a tapped item switches the
    /// controller's range at once and closes the menu.
    /// </summary>
    public partial class SelectRangeMenuGasWindow : RangeWindowBase
    {
        public SelectRangeMenuGasWindow() : base(false)
        {
            InitializeComponent();
            SelectItemCommand = new RelayCommand<string>(SelectItem);
            DataContext = this;
        }

        /// <summary>
        /// Distance of the menu from the top of the screen (below the identify bar).
        /// </summary>
        public double TopMargin { get; set; }

        public double RangeItemWidth { get; set; }

        public double AutoRangeItemWidth { get; set; }

        /// <summary>
        /// The one automatic-range item shared by all modules.
        /// </summary>
        public RangeMenuItem AutoRangeMenuItem { get; set; }

        public ObservableCollection<ModuleMenuItem> MenuItemList { get; } = new ObservableCollection<ModuleMenuItem>();

        public ICommand SelectItemCommand { get; }

        /// <summary>
        /// The parameter is "&lt;index&gt;Auto" for automatic ranging, else the control range
        /// index to use by hand.
        /// </summary>
        private void SelectItem(string commandParameter)
        {
            bool isAuto = commandParameter.EndsWith("Auto");
            ControllerAPI.SetRangeSelectionMode(isAuto ? RangeSelectionMode.Auto : RangeSelectionMode.Manual);
            ControllerAPI.SetRangeSelectedIndex(int.Parse(commandParameter.Replace("Auto", string.Empty)));
            Close();
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }
    }
}
