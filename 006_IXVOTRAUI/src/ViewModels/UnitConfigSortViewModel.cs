/*
 * Lets the user reorder a list of units shown two per row, and sends every new order to
 * SystemAPI.SetPressureUnitsConfig as a list of unit ids. The incoming list is wrapped as
 * SortedUnits and also deep-cloned into _TempUnitList so that ResetUnit can bring back the
 * starting order. At most one unit is selected, marked by Tag "Select", white colours, IsChecked
 * and _SelectUnit. The move commands shift the selected unit one column or one row through
 * MoveUnit, which renumbers SortIndex and pushes the order. RefreshTheme recolours every
 * unselected unit and is also registered as RefreshThemeAction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.Helper;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class UnitConfigSortViewModel : WindowViewModelBase
    {
        #region 私有变量

        /// <summary>
        /// The unit the move commands act on; null when nothing is selected, and then every move
        /// does nothing.
        /// </summary>
        private UnitDataInfo _SelectUnit;
        private ObservableCollection<UnitDataInfo> _SortedUnits;
        /// <summary>
        /// Deep copy of the starting order. ResetUnit clones it again rather than using it
        /// directly, so it survives repeated resets unchanged.
        /// </summary>
        private List<UnitDataInfo> _TempUnitList = new List<UnitDataInfo>();

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public UnitConfigSortViewModel(List<UnitDataInfo> units)
        {
            ResetUnitCommand = new RelayCommand(ResetUnit);
            SelectUnitCommand = new RelayCommand<UnitDataInfo>(SelectUnit);
            MoveUpUnitCommand = new RelayCommand(MoveUpUnit);
            MoveDownUnitCommand = new RelayCommand(MoveDownUnit);
            MoveLeftUnitCommand = new RelayCommand(MoveLeftUnit);
            MoveRightUnitCommand = new RelayCommand(MoveRightUnit);

            // The collection holds the caller's own unit objects, so the selection and colour
            // changes made here show on them too.
            SortedUnits = new ObservableCollection<UnitDataInfo>(units);
            _TempUnitList = (List<UnitDataInfo>)ObjectDeepCloneExtension.DeepClone(units);

            // Recolouring runs before the first item is marked, so the first item ends up with the
            // selected colours.
            RefreshTheme();
            if (SortedUnits.Count > 0)// 默认第一个Item为选中
            {
                SortedUnits[0].Tag = "Select";
                SortedUnits[0].Color = "#FFFFFF";
                SortedUnits[0].IndexColor = "#FFFFFF";
                SortedUnits[0].IsChecked = true;
                _SelectUnit = SortedUnits[0];
            }

            RefreshThemeAction = RefreshTheme;
        }

        #endregion

        #region 公开属性

        public ICommand ResetUnitCommand
        {
            get; private set;
        }

        public ICommand SelectUnitCommand
        {
            get; private set;
        }

        public ICommand MoveUpUnitCommand
        {
            get; private set;
        }

        public ICommand MoveDownUnitCommand
        {
            get; private set;
        }

        public ICommand MoveLeftUnitCommand
        {
            get; private set;
        }

        public ICommand MoveRightUnitCommand
        {
            get; private set;
        }


        public ObservableCollection<UnitDataInfo> SortedUnits
        {
            get
            {
                return _SortedUnits;
            }
            set
            {
                SetProperty(ref _SortedUnits, value);
            }
        }
        #endregion

        #region 方法

        #region 命令事件
        /// <summary>
        /// 恢复默认的单位排序
        /// </summary>
        private void ResetUnit()
        {
            // The list is rebuilt from a fresh clone of the saved order, and that order is sent
            // straight away. Any earlier selection is lost because the objects are new.
            SortedUnits = new ObservableCollection<UnitDataInfo>((List<UnitDataInfo>)ObjectDeepCloneExtension.DeepClone(_TempUnitList));

            List<string> changeList = new List<string>();
            for (int i = 0; i < SortedUnits.Count; i++)
            {
                changeList.Add(SortedUnits[i].Id.ToString());
            }
            SystemAPI.SetPressureUnitsConfig(changeList);
            RefreshTheme();

            if (SortedUnits.Count > 0)// 默认第一个Item为选中
            {
                SortedUnits[0].Tag = "Select";
                SortedUnits[0].Color = "#FFFFFF";
                SortedUnits[0].IndexColor = "#FFFFFF";
                SortedUnits[0].IsChecked = true;
                _SelectUnit = SortedUnits[0];
            }
        }

        /// <summary>
        /// 选中项目
        /// </summary>
        /// <param name="unit"></param>
        private void SelectUnit(UnitDataInfo unit)
        {
            // Clicking the selected unit deselects it, leaving no unit selected.
            if (string.Equals(unit.Tag.ToString(), "Select"))// 判断是否是原始选中的项目，是则反相选中
            {
                unit.Tag = string.Empty;
                unit.Color = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "#F7F7F7" : "#333333";
                unit.IndexColor = "#999999";
                unit.IsChecked = false;
                _SelectUnit = null;
            }
            else
            {
                // Otherwise every unit is reset before the clicked one is marked, so only one unit
                // is ever selected.
                foreach (UnitDataInfo item in SortedUnits)// 全部项目相关属性重置
                {
                    item.Tag = string.Empty;
                    if (item.IsCustom)
                        item.Color = "#02803C";// 自定义单位颜色
                    else
                        item.Color = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "#F7F7F7" : "#333333";
                    item.IndexColor = "#999999";
                    item.IsChecked = false;
                }
                unit.Tag = "Select";// 选中相关属性
                unit.Color = "#FFFFFF";
                unit.IndexColor = "#FFFFFF";
                unit.IsChecked = true;
                _SelectUnit = unit;
            }
        }

        private void MoveRightUnit()
        {
            if (_SelectUnit == null) return;
            int index = SortedUnits.ToList().FindIndex(o => o.Id == _SelectUnit.Id);
            // Right is allowed only from an even index (the left column) that is not the last
            // item. For example, index 2 moves to 3, while index 4 in a list of 5 stays where it
            // is.
            if (index % 2 == 1 || index == SortedUnits.Count - 1) return;
            MoveUnit(index + 1);
        }
        private void MoveLeftUnit()
        {
            if (_SelectUnit == null) return;
            int index = SortedUnits.ToList().FindIndex(o => o.Id == _SelectUnit.Id);
            // Left is allowed only from an odd index, the right column.
            if (index % 2 == 0) return;
            MoveUnit(index - 1);
        }
        /// <summary>
        /// 向下移動
        /// </summary>
        private void MoveDownUnit()
        {
            if (_SelectUnit == null) return;
            int index = SortedUnits.ToList().FindIndex(o => o.Id == _SelectUnit.Id);
            // Down moves two places, to the same column in the next row, and is blocked for the
            // last two positions. With 5 items, index 2 can move to 4, but indexes 3 and 4 cannot
            // move.
            if (index == SortedUnits.Count - 1 || index == SortedUnits.Count - 2) return;
            MoveUnit(index + 2);
        }

        /// <summary>
        /// 向上移動
        /// </summary>
        private void MoveUpUnit()
        {
            if (_SelectUnit == null) return;
            int index = SortedUnits.ToList().FindIndex(o => o.Id == _SelectUnit.Id);
            // The first row, indexes 0 and 1, cannot move up.
            if (index == 0 || index == 1) return;
            MoveUnit(index - 2);
        }

        /// <summary>
        /// 单位排序/移动
        /// </summary>
        /// <param name="movePosition"></param>
        private void MoveUnit(int movePosition)
        {

            System.Threading.Monitor.Enter(this);

            // Remove and then Insert shifts the units in between rather than swapping. For
            // example, in [A,B,C,D,E], moving B down to 3 gives [A,C,D,B,E].
            SortedUnits.Remove(_SelectUnit);
            SortedUnits.Insert(movePosition, _SelectUnit);

            List<string> changeList = new List<string>();
            for (int i = 0; i < SortedUnits.Count; i++)
            {
                // SortIndex is 1-based and follows the new collection order.
                SortedUnits[i].SortIndex = i + 1;
                changeList.Add(SortedUnits[i].Id.ToString());
            }
            SystemAPI.SetPressureUnitsConfig(changeList);
            System.Threading.Monitor.Exit(this);
        }
        #endregion

        private void RefreshTheme()
        {
            foreach (UnitDataInfo item in SortedUnits)
            {
                // The selected unit keeps its white colours. Other units get green if custom,
                // otherwise the background colour for the current theme.
                if (!string.Equals(item.Tag.ToString(), "Select"))
                {
                    if (item.IsCustom)
                        item.Color = "#02803C";// 自定义单位颜色
                    else
                        item.Color = UserConfig.Instance.Theme == Common.Enum.ThemeType.Light ? "#F7F7F7" : "#333333";
                    item.IndexColor = "#999999";
                    item.IsChecked = false;
                }
            }
        }

        public override void GoBack()
        {
            // Back always closes the window, passing true.
            RaiseCloseRequest(true);
        }


        #endregion

    }
}
