/*
 * Presents the units of a measuring range as a paged picker of 20 rows and closes with the chosen
 * unit's name and ID. The constructor loads units through InitMethodUnits, which marks the
 * preselected unit and reports its index, and turns that index into a start page. It then hands
 * the list to RefreshData, which stores every unit in AllDatas, computes the page count and fills
 * ShowDatas through RefreshShowDataList. Paging through the control's callback or the two slide
 * commands changes PagingConfig.PageNumber and rebuilds ShowDatas, and the slide commands wrap
 * around at either end. Creating a custom unit reloads the list for the same range, and a theme
 * change recolours rows through RefreshTheme.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class SelectUnitViewModel : WindowViewModelMainBase
    {


        /// <summary>
        /// Hold the clicked unit until SaveUnit copies them into SelectUnit and SelectUnitID.
        /// </summary>
        private string _TempUnit;
        private int _TempUnitID;
        private string _RangeId = "";

        /// <summary>
        /// 选择的单位
        /// </summary>
        public  string SelectUnit { get; set; }
        /// <summary>
        /// 选择的单位的ID
        /// </summary>
        public int SelectUnitID { get; set; }
        private List<UnitDataInfo> unitDataInfos;


        private ObservableCollection<UnitDataInfo> _AllDatas;
        /// <summary>
        /// 所有单位
        /// </summary>
        public ObservableCollection<UnitDataInfo> AllDatas
        {
            get { return _AllDatas; }
            set
            {
                SetProperty(ref _AllDatas, value);
            }
        }


        private ObservableCollection<UnitDataInfo> _ShowDatas;
        /// <summary>
        /// 显示的单位
        /// </summary>
        public ObservableCollection<UnitDataInfo> ShowDatas
        {
            get { return _ShowDatas; }
            set
            {
                SetProperty(ref _ShowDatas, value);
            }
        }

        private PagingConfig _PagingConfig;
        /// <summary>
        /// 分页控件
        /// </summary>
        public PagingConfig PagingConfig
        {
            get { return _PagingConfig; }
            set
            {
                SetProperty(ref _PagingConfig, value);
            }
        }

        /// <summary>
        /// int.MinValue means no unit was passed; InitMethodUnits then preselects the range's own
        /// SelectedUnitId.
        /// </summary>
        private int _UnitId = int.MinValue;
        /// <param name="rangeId">范围Id</param>
        /// <param name="unitId">单位Id</param>
        /// <param name="isShowCustPUnit">是否显示自定义压力单位</param>
        public SelectUnitViewModel(string rangeId = "", int unitId = int.MinValue, bool isShowCustPUnit = true)
        {
            CustomUnitCommand = new RelayCommand(CustomUnit);
            ClickCommand = new RelayCommand<UnitDataInfo>(Click);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);
            RefreshThemeAction = RefreshTheme;

            // These fields must be set before InitMethodUnits runs, because it reads
            // _IsShowCustPUnit and _UnitId.
            _IsShowCustPUnit = isShowCustPUnit;
            _UnitId = unitId;
            _RangeId = rangeId;

            int selectIndex = 0;
            unitDataInfos = InitMethodUnits(ref selectIndex, rangeId);
            // Start page from a zero-based index at 20 rows per page: index 45 gives 45 / 20 + 1 =
            // page 3, which holds indices 40 to 59.
            int pageIndex = selectIndex / 20 + 1;

            // The page-change callback stores the new page number and rebuilds the visible rows.
            PagingConfig = new PagingConfig(pageIndex, 20, (pageIndex) =>
              {
                  PagingConfig.PageNumber = pageIndex;
                  RefreshShowDataList();
              });

            RefreshData(unitDataInfos);
        }


        /// <summary> 初始化压力单位
        /// 
        /// </summary>
        private List<UnitDataInfo> InitMethodUnits(ref int selectIndex, string rangeId)
        {
            List<UnitDataInfo> infos = new List<UnitDataInfo>();
            // An empty rangeId loads the current range; any other value loads the named range. A
            // null result is logged and gives an empty list, leaving selectIndex at 0.
            var units = rangeId == "" ? ModuleAPI.GetCurrentRangeUnits() : ModuleAPI.GetRangeUnits(rangeId);
            if (units == null)
            {
                ProgramLogHelper.Warn("CommonAPI.GetPressureUnits Error", "UI");
                return infos;
            }
            if (units.Units.Count > 0)
            {
                // Customized units are removed from units.Units itself, on the object the API
                // returned, before any row is built.
                if (!_IsShowCustPUnit)
                {
                    var deleteDatas = units.Units.Where(o => o.IsCustomized).ToList();
                    foreach (var deleteData in deleteDatas)
                    {
                        units.Units.Remove(deleteData);
                    }
                }
            }
            var unitIdRelust = _UnitId;
            if (unitIdRelust == int.MinValue) unitIdRelust = units.SelectedUnitId;
            // One row is added per unit in order, so infos[i] matches units.Units[i]. If several
            // units share the preselected ID, the last one's index wins; if none matches,
            // selectIndex stays 0 and the first page opens.
            for (int i = 0; i < units.Units.Count; i++)
            {
                infos.Add(new UnitDataInfo()
                {
                    Id = units.Units[i].Id,
                    Unit = units.Units[i].Name,
                    IsChecked = unitIdRelust == units.Units[i].Id,
                    IsEnabled = units.Units[i].Enable,
                    IsCustom = units.Units[i].IsCustomized,
                    Color = GetUnitColor(units.Units[i].IsCustomized),
                });
                if (infos[i].IsChecked) selectIndex = i;
            }
            return infos;
        }
        /// <summary>
        /// Custom units get the same colour in both themes, and other units get a theme-specific
        /// colour. RefreshTheme applies the same rules to rows that already exist.
        /// </summary>
        public string GetUnitColor(bool isCustom)
        {
            string color = "#333333";
            if (Configuration.UserConfig.Instance.Theme == IXVOTRA.Common.Enum.ThemeType.Dark)
            {
                color = isCustom ? "#02803C" : "#F7F7F7";
            }
            else
            {
                color = isCustom ? "#02803C" : "#333333";
            }
            return color;
        }


        private void RefreshShowDataList()
        {
            List<UnitDataInfo> pressureUnitDataInfos = new List<UnitDataInfo>();
            // Half-open window [first, last): page 2 at 20 per page keeps indices 20 to 39.
            // ShowDatas is replaced rather than edited and holds the same UnitDataInfo objects as
            // AllDatas.
            int frist = ((PagingConfig.PageNumber - 1) * PagingConfig.ItemsCountPerPage);
            int last = (PagingConfig.PageNumber * PagingConfig.ItemsCountPerPage);
            for (int i = 0; i < AllDatas.Count; i++)
            {
                if (frist <= i && i < last)
                {
                    pressureUnitDataInfos.Add(AllDatas[i]);
                }
            }
            ShowDatas = new ObservableCollection<UnitDataInfo>(pressureUnitDataInfos);
        }


        /// <summary>
        /// 刷新数据配置
        /// </summary>
        /// <param name="pressureUnits"></param>
        private void RefreshData(List<UnitDataInfo> pressureUnits)
        {
            AllDatas = new ObservableCollection<UnitDataInfo>(pressureUnits);
            // Example: 45 units at 20 per page give Ceiling(2.25) = 3 pages. A page past the end
            // is pulled back to the last page; with no units, PageCount and PageNumber both become
            // 0 and ShowDatas is empty.
            PagingConfig.PageCount = (int)Math.Ceiling((double)AllDatas.Count / PagingConfig.ItemsCountPerPage);
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
            RefreshShowDataList();
        }

        #region 自定义单位

        public ICommand CustomUnitCommand { get; set; }
        /// <summary>
        /// 自定义单位
        /// </summary>
        private void CustomUnit()
        {
            CustomUnitWindow customUnitWindow = new CustomUnitWindow();
            // Only a true dialog result reloads the list; RefreshData keeps the current page,
            // clamped to the new page count.
            if (customUnitWindow.ShowDialog().Value)
            {
                int selectIndex = 0;
                unitDataInfos = InitMethodUnits(ref selectIndex, _RangeId);
                int pageIndex = selectIndex / 25 + 1;
                RefreshData(unitDataInfos);
            }

        }
        #endregion


        public ICommand ClickCommand { get; private set; }
        public ICommand SlideFlipUpCommand { get; private set; }
        public ICommand SlideFlipDownCommand { get; private set; }

        private bool _IsShowCustomUnitButton = true;
        public bool IsShowCustomUnitButton
        {
            get { return _IsShowCustomUnitButton; }
            set
            {
                SetProperty(ref _IsShowCustomUnitButton, value);
            }
        }

        private bool _IsShowPagingButton = true;
        public bool IsShowPagingButton
        {
            get { return _IsShowPagingButton; }
            set
            {
                SetProperty(ref _IsShowPagingButton, value);
            }
        }


        #region 是否显示自定义压力单位
        private bool _IsShowCustPUnit { get; set; }
        #endregion

        /// <summary>
        /// SelectUnit and SelectUnitID are set before the close request, so they hold the choice
        /// once the window has closed with true.
        /// </summary>
        private void SaveUnit()
        {
            SelectUnit = _TempUnit;
            SelectUnitID = _TempUnitID;
            RaiseCloseRequest(true);
        }

        private void Click(UnitDataInfo unitDataInfo)
        {
            _TempUnit = unitDataInfo.Unit;
            _TempUnitID = unitDataInfo.Id;
            SaveUnit();
        }


        private void SlideFlipUp()
        {
            // From page 1 this wraps to the last page.
            if (PagingConfig.PageNumber == 1)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
                RefreshShowDataList();
            }
            else
            if (PagingConfig.PageNumber > 1)
            {
                PagingConfig.PageNumber -= 1;
                RefreshShowDataList();
            }

        }

        private void SlideFlipDown()
        {
            // From the last page this wraps to page 1. With no units PageCount is 0, so this
            // branch also runs, sets page 1 and shows nothing.
            if (PagingConfig.PageNumber == PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = 1;
                RefreshShowDataList();
            }
            else
            if (PagingConfig.PageNumber < PagingConfig.PageCount)
            {
                PagingConfig.PageNumber += 1;
                RefreshShowDataList();
            }
        }
        private void RefreshTheme()
        {
            // Only AllDatas is walked; ShowDatas holds the same objects, so the visible rows get
            // the new colour as well.
            foreach (var all in AllDatas)
            {
                if (Configuration.UserConfig.Instance.Theme == IXVOTRA.Common.Enum.ThemeType.Dark)
                {
                    all.Color = all.IsCustom ? "#02803C" : "#F7F7F7";
                }
                else
                {
                    all.Color = all.IsCustom ? "#02803C" : "#333333";
                }
            }
        }

    }
}
