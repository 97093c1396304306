using CommunityToolkit.Mvvm.Input;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// The set of pressure units offered for switching: every unit is listed and checked when it
    /// is in the set; the set is kept in its stored order and can be sorted or reset.
    /// </summary>
    public class UnitCollectionConfigViewModel : WindowViewModelBase
    {
        private ObservableCollection<UnitDataInfo> _Units;
        public ObservableCollection<UnitDataInfo> Units
        {
            get => _Units;
            set => SetProperty(ref _Units, value);
        }

        public ICommand SelectUnitCommand { get; private set; }
        public ICommand SortUnitCommand { get; private set; }
        public ICommand ResetUnitCommand { get; private set; }

        public UnitCollectionConfigViewModel()
        {
            SelectUnitCommand = new RelayCommand<UnitDataInfo>(SelectUnit);
            SortUnitCommand = new RelayCommand(SortUnit);
            ResetUnitCommand = new RelayCommand(ResetUnit);

            LoadUnits();
        }

        private void LoadUnits()
        {
            NngUnits allUnits = SystemAPI.GetAllPressureUnits();
            NngUnits configUnits = SystemAPI.GetPressureUnitsConfig();
            var configIds = configUnits?.Units.Select(u => u.Id).ToList() ?? new System.Collections.Generic.List<int>();

            Units = new ObservableCollection<UnitDataInfo>((allUnits?.Units ?? new System.Collections.Generic.List<NngUnit>()).Select(u => new UnitDataInfo
            {
                Id = u.Id,
                Unit = u.Name,
                IsCustom = u.IsCustomized,
                IsEnabled = u.Enable,
                IsChecked = configIds.Contains(u.Id),
                SortIndex = configIds.IndexOf(u.Id) + 1,
            }));
        }

        /// <summary>
        /// The units in the set, in their stored order.
        /// </summary>
        private System.Collections.Generic.List<UnitDataInfo> GetConfigUnits()
        {
            return Units.Where(u => u.IsChecked).OrderBy(u => u.SortIndex == 0 ? int.MaxValue : u.SortIndex).ToList();
        }

        /// <summary>
        /// Only enabled units toggle; a unit added to the set goes to its end.
        /// </summary>
        private void SelectUnit(UnitDataInfo unit)
        {
            if (unit == null || !unit.IsEnabled)
                return;

            unit.IsChecked = !unit.IsChecked;
            unit.SortIndex = unit.IsChecked ? Units.Max(u => u.SortIndex) + 1 : 0;
            SystemAPI.SetPressureUnitsConfig(GetConfigUnits().Select(u => u.Id.ToString()).ToList());
        }

        private void SortUnit()
        {
            UnitConfigSortWindow window = new UnitConfigSortWindow(GetConfigUnits());
            window.ShowDialog();
            LoadUnits();
        }

        private void ResetUnit()
        {
            SystemAPI.ResetPressureUnitsConfig();
            LoadUnits();
        }
    }
}
