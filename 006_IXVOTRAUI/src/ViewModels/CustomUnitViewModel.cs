/*
 * Loads the custom pressure units from ModuleAPI and shows each as a row of four cells: factor,
 * name, reference factor and reference unit name. Tapping a cell opens a numeric keyboard, a text
 * keyboard or a unit picker, then saves through ModuleAPI.SetCustomPressurUnit. Rows and cells
 * share GroupId, the row's 1-based position in the loaded list, and cells within a row are found
 * by TypeId 1 to 4. Each save sends the edited value together with the current contents of the
 * other cells, so the TypeId 1 and 3 cells must hold text that double.Parse accepts. A theme
 * refresh rebuilds every row.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.UI.Views;
using IXVOTRA.Common.Enum;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.DataCenter;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 自定义单位ViewModel
    /// </summary>
    public class CustomUnitViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// 选择的自定义单位Id
        /// </summary>
        public int SelectUnitID { get; set; }

        /// <summary>
        /// Keeps the constructor argument so RefreshTheme can pass the same value to GetNngData
        /// again when it rebuilds the rows.
        /// </summary>
        private int _UnitId;

        private ObservableCollection<CustomUnitItem> _ItemList;
        /// <summary>
        /// 列表数据
        /// </summary>
        public ObservableCollection<CustomUnitItem> ItemList
        {
            get { return this._ItemList; }
            // SetProperty raises change notification, so when GetNngData replaces the whole
            // collection the bound view switches to the new rows.
            set { this.SetProperty(ref this._ItemList, value); }
        }


        #region Command

        /// <summary>
        /// 选择自定义信息Command
        /// </summary>
        public ICommand SelectCustomInfoCommand { get; set; }

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomUnitViewModel(int unitId = int.MinValue)
        {
            // The command receives the tapped cell as its parameter, and SelectCustomInfo locates
            // that cell's row through the cell's GroupId.
            SelectCustomInfoCommand = new RelayCommand<CustomUnitInfo>(SelectCustomInfo);
            // RefreshTheme rebuilds every row, and each rebuilt cell takes a colour based on the
            // theme that is active at that moment.
            RefreshThemeAction = new Action(RefreshTheme);
            _UnitId = unitId;
            // Runs the load in the constructor, so ItemList is already filled when the view binds
            // to it.
            GetNngData(unitId);
        }

        #region

        /// <summary>
        /// 获取NNG数据
        /// </summary>
        private void GetNngData(int unitId)
        {
            // Each load starts from a new collection, so rows and Tag marks from an earlier load
            // are dropped.
            ItemList = new ObservableCollection<CustomUnitItem>();
            // A null result leaves ItemList empty, and the else branch logs a warning.
            var result = ModuleAPI.GetCustomPressurUnitList();
            if (result != null)
            {
                for (int i = 0; i < result.List.Count; i++)
                {
                    CustomUnitItem dicNumber = new CustomUnitItem();
                    // GroupId is the 1-based list position. For example, the third unit returned
                    // gets GroupId 3, and so do all four of its cells.
                    dicNumber.GroupId = i + 1;
                    dicNumber.UnitId = result.List[i].Id;
                    dicNumber.RefId = result.List[i].RefId;
                    dicNumber.RefName = result.List[i].RefName;
                    dicNumber.IsUsed = result.List[i].IsUsed;
                    dicNumber.InfoList = new ObservableCollection<CustomUnitInfo>();
                    // The factor cell stores the number as text from ToString. The save branches
                    // turn it back into a number with double.Parse, and both calls use the current
                    // culture.
                    CustomUnitInfo dicInfo1 = new CustomUnitInfo();
                    dicInfo1.GroupId = i + 1;
                    dicInfo1.TypeId = 1;
                    dicInfo1.Content = result.List[i].Factor.ToString();
                    // The Light theme gives #FFFFFF and any other theme gives #1A1A1A. The
                    // reference cells below use the same rule.
                    dicInfo1.Color = UserConfig.Instance.Theme == ThemeType.Light ? "#FFFFFF" : "#1A1A1A";
                    dicNumber.InfoList.Add(dicInfo1);
                    CustomUnitInfo dicInfo2 = new CustomUnitInfo();
                    dicInfo2.GroupId = i + 1;
                    dicInfo2.TypeId = 2;
                    dicInfo2.Content = result.List[i].Name;
                    dicInfo2.TypeId = 2;
                    // The name cell is always green, whatever the theme.
                    dicInfo2.Color = "#02803C";
                    dicNumber.InfoList.Add(dicInfo2);
                    CustomUnitInfo dicInfo3 = new CustomUnitInfo();
                    dicInfo3.GroupId = i + 1;
                    dicInfo3.TypeId = 3;
                    // Only the two reference cells carry the reference unit id in UnitId. The
                    // factor and name cells keep the default -1.
                    dicInfo3.UnitId = result.List[i].RefId;
                    dicInfo3.Content = result.List[i].RefFactor.ToString();
                    dicInfo3.Color = UserConfig.Instance.Theme == ThemeType.Light ? "#FFFFFF" : "#1A1A1A";
                    dicNumber.InfoList.Add(dicInfo3);
                    CustomUnitInfo dicInfo4 = new CustomUnitInfo();
                    dicInfo4.GroupId = i + 1;
                    dicInfo4.TypeId = 4;
                    dicInfo4.UnitId = result.List[i].RefId;
                    dicInfo4.Content = result.List[i].RefName;
                    dicInfo4.Color = UserConfig.Instance.Theme == ThemeType.Light ? "#FFFFFF" : "#1A1A1A";
                    dicNumber.InfoList.Add(dicInfo4);
                    // After the loop each row holds exactly four cells with TypeId 1, 2, 3 and 4.
                    // The FirstOrDefault lookups in SelectCustomInfo rely on each TypeId being
                    // present.
                    ItemList.Add(dicNumber);
                }
            }
            else
            {
                ProgramLogHelper.Warn("Get custom pressure unit failed.", "UI");
            }
        }
        #endregion

        #region private method

        /// <summary>
        /// 选择自定义信息
        /// </summary>
        private void SelectCustomInfo(CustomUnitInfo customInfo)
        {
            //判断是使用中
            var customItem = ItemList.FirstOrDefault(x => x.GroupId == customInfo.GroupId);
            // A row that is in use cannot be edited. Its tip appears and the method returns before
            // any Tag is cleared, so the earlier selection mark stays.
            if (customItem.IsUsed)
            {
                //增加提示
                var dialog = new InformationDialog(LanguageHelper.LanguageResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanguageHelper.LanguageResource["LAN_Being"], LanguageHelper.LanguageResource["LAN_Use"] }),false);
                dialog.ShowDialog();
                return;
            }

            // Clears every cell's Tag so that, at the end of the method, only the tapped cell
            // carries "Select".
            foreach (var item in ItemList)
            {
                foreach (var inner in item.InfoList)
                {
                    inner.Tag = string.Empty;
                }
            }

            //获取该组数据
            var lge = LanguageHelper.LanguageResource;

            // Finds the same row as the in-use check above, by matching GroupId.
            var unitInfo = ItemList.FirstOrDefault(x => x.GroupId == customInfo.GroupId);
            if (customInfo.TypeId == 1)
            {
                //打开数字键盘
                string beforValue = unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 1).Content;

                // Limits the numeric keyboard to values from 0 to 1000000.
                var valueRange = new ValueRangeType(0, 1000000, "", true);

                var dig = new DigitalKeyboard(lge["LAN_Coefficient"], valueRange, beforValue);
                // ShowDialog returns a nullable bool. Only true continues, so a cancelled dialog
                // changes nothing apart from the selection mark.
                bool? digResult = dig.ShowDialog();
                if (digResult != null && digResult.Value)
                {
                    string unitName = unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 4).Content;
                    // Sends the keyboard value as the new factor, with the row's current name and
                    // reference factor. For example, entering 2.5 sends factor 2.5, and the cell
                    // shows "2.5" only after the service reports success.
                    var result = ModuleAPI.SetCustomPressurUnit(unitInfo.UnitId, unitInfo.RefId, unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 2).Content, double.Parse(dig.ReturnValue), double.Parse(unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 3).Content));
                    if (!result.IsSuccess)
                    {
                        // The service's result code is turned into a localized message for the
                        // error dialog.
                        var rejectDialog = new ErrorInfoDialog(LanguageHelper.LanguageResource["LAN_Tip"], NngMutualInfoHelper.GetSystemErrorMessage(result.Code));
                        rejectDialog.ShowDialog();
                    }
                    else
                    {
                        // The cell is updated only on success, so after a rejection it still shows
                        // the previous factor.
                        unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 1).Content = dig.ReturnValue;
                    }
                }
            }
            else if (customInfo.TypeId == 2)
            {
                //打开键盘
                string beforValue = unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 2).Content;
                // Opens the text keyboard seeded with the current name.
                var input = new AlphabetKeyBoard(lge["LAN_Name"], beforValue, 12, isPassWord: false, isOnlyEnglish: false);
                bool? inputResult = input.ShowDialog();
                // An empty result is treated like a cancel, so the name cannot be cleared from
                // here.
                if (inputResult != null && inputResult.Value && !string.IsNullOrEmpty(input.Result))
                {
                    // Sends the new name along with the current factor and reference factor, both
                    // read back from their cells.
                    var result = ModuleAPI.SetCustomPressurUnit(unitInfo.UnitId, unitInfo.RefId, input.Result, double.Parse(unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 1).Content), double.Parse(unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 3).Content));

                    if (!result.IsSuccess)
                    {
                        // A rejected name is reported through an InformationDialog, while the
                        // numeric and reference branches use an ErrorInfoDialog.
                        var rejectDialog = new InformationDialog(LanguageHelper.LanguageResource["LAN_Tip"], NngMutualInfoHelper.GetSystemErrorMessage(result.Code),true);
                        rejectDialog.ShowDialog();
                    }
                    else
                    {
                        unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 2).Content = input.Result; 
                    }
                }
            }
            else if (customInfo.TypeId == 3)
            {
                //打开数字键盘
                string beforValue = unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 3).Content;

                var valueRange = new ValueRangeType(0, 1000000, "", true);

                // Uses the same 0 to 1000000 range and the same prompt as the factor branch,
                // seeded with the current reference factor.
                var dig = new DigitalKeyboard(lge["LAN_Coefficient"], valueRange, beforValue);
                bool? digResult = dig.ShowDialog();
                if (digResult != null && digResult.Value)
                {
                    // Like the factor and name branches, this one writes the new reference
                    // factor into the row only after the service accepts it.
                    var result = ModuleAPI.SetCustomPressurUnit(unitInfo.UnitId, unitInfo.RefId, unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 2).Content,double.Parse(unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 1).Content), double.Parse(dig.ReturnValue));
                    if(!result.IsSuccess)
                    {
                        var rejectDialog = new ErrorInfoDialog(LanguageHelper.LanguageResource["LAN_Tip"], NngMutualInfoHelper.GetSystemErrorMessage(result.Code));
                        rejectDialog.ShowDialog();
                    }
                    else
                    {
                        unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 3).Content = dig.ReturnValue;
                    }
                }
            }
            else if (customInfo.TypeId == 4)
            {
                //通过单位选择
                var unit = unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 3);
                // The picker is given the row's current RefId, and its custom-unit button is
                // hidden.
                var selectWindow = new SelectUnitWindow("", unitInfo.RefId, false);
                (selectWindow._ViewModel as SelectUnitViewModel).IsShowCustomUnitButton = false;
                //如果选择了单位 此设置单位
                if (selectWindow.ShowDialog().Value)
                {
                    // The chosen unit's id and name are read from the picker's view model after it
                    // closes with true.
                    var selectUnitViewModel = selectWindow.DataContext as SelectUnitViewModel;
                    // RefId and RefName on the row are updated before the save is tried, and they
                    // are rolled back if it fails. The TypeId 4 entry's UnitId is not changed
                    // here, so it keeps the reference id from load time.
                    int oldRefId = unitInfo.RefId;
                    string oldRefName = unitInfo.RefName;
                    string oldRefContent = unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 4).Content;
                    unitInfo.RefId = selectUnitViewModel.SelectUnitID;
                    unitInfo.RefName = selectUnitViewModel.SelectUnit;
                    string valueUnit = unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 1).Content;
                    unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 4).Content = unitInfo.RefName;
                    // Both factors are sent unchanged, so picking a new reference unit does not
                    // recalculate them.
                    var result = ModuleAPI.SetCustomPressurUnit(unitInfo.UnitId, unitInfo.RefId, unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 2).Content, double.Parse(unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 1).Content), double.Parse(unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 3).Content));
                    if (!result.IsSuccess)
                    {
                        // Restores the three values captured above, so the row looks as it did
                        // before the pick.
                        unitInfo.RefId = oldRefId;
                        unitInfo.RefName = oldRefName;
                        unitInfo.InfoList.FirstOrDefault(y => y.TypeId == 4).Content = oldRefContent;
                        var rejectDialog = new ErrorInfoDialog(LanguageHelper.LanguageResource["LAN_Tip"], NngMutualInfoHelper.GetSystemErrorMessage(result.Code));
                        rejectDialog.ShowDialog();
                    }
                }
            }

            // The tapped cell is marked as selected even when the dialog was cancelled or the save
            // was rejected.
            customInfo.Tag = "Select";
        }        

        #endregion

        #region BaseVirtual

        /// <summary>
        /// 返回事件
        /// </summary>
        public override void GoBack()
        {
            // Asks the hosting window to close, passing true.
            this.RaiseCloseRequest(true);
        }

        #endregion

        /// <summary>
        /// 刷新皮肤
        /// </summary>
        private void RefreshTheme()
        {
            // Reloads from the service, which also resets every Tag and picks up any changes the
            // service holds.
            GetNngData(_UnitId);
        }
    }

    /// <summary>
    /// 自定义单位项
    /// </summary>
    public class CustomUnitItem : ObservableObject
    {
        /// <summary>
        /// Holds one unit row. UnitId and RefId are the ids sent with each save, and the reference
        /// branch changes RefId and RefName on the row and rolls them back if the save fails.
        /// </summary>
        private int _GroupId;
        private int _UnitId;
        private int _RefId;
        private string _RefName;
        private bool _IsUsed;

        /// <summary>
        /// 组Id
        /// </summary>
        public int GroupId
        {
            get { return this._GroupId; }
            set { SetProperty(ref this._GroupId, value); }
        }

        /// <summary>
        /// 单位ID
        /// </summary>
        public int UnitId
        {
            get { return this._UnitId; }
            set { SetProperty(ref this._UnitId, value); }
        }

        /// <summary>
        /// 参考单位Id
        /// </summary>
        public int RefId
        {
            get { return this._RefId; }
            set { SetProperty(ref this._RefId, value); }
        }

        /// <summary>
        /// 参考单位名称
        /// </summary>
        public string RefName
        {
            get { return this._RefName; }
            set { SetProperty(ref this._RefName, value); }
        }

        /// <summary>
        /// 是否正在使用中
        /// </summary>
        public bool IsUsed
        {
            get { return this._IsUsed; }
            set { SetProperty(ref this._IsUsed, value); }
        }

        /// <summary>
        /// Holds the row's four cells, which the view binds to and which the edit handlers look up
        /// by TypeId.
        /// </summary>
        private ObservableCollection<CustomUnitInfo> _InfoList;
        /// <summary>
        /// 详细信息列表
        /// </summary>
        public ObservableCollection<CustomUnitInfo> InfoList
        {
            get { return this._InfoList; }
            set { this.SetProperty(ref this._InfoList, value); }
        }
    }

    /// <summary>
    /// 自定义单位详细信息
    /// </summary>
    public class CustomUnitInfo : ObservableObject
    {
        private int _TypeId;
        private int _GroupId;
        /// <summary>
        /// A value of -1 means the cell is not linked to a reference unit. GetNngData replaces it
        /// only for TypeId 3 and 4.
        /// </summary>
        private int _UnitId = -1;
        private bool _IsChecked = false;
        private string _Content;
        /// <summary>
        /// This default is overwritten for every cell when GetNngData builds the rows.
        /// </summary>
        private string _Color = "#333333";
        /// <summary>
        /// Set to "Select" on the cell tapped last and to empty on the others. The in-use path
        /// leaves it unchanged.
        /// </summary>
        private string _Tag = string.Empty;

        /// <summary>
        /// 类型
        /// 1：系数
        /// 2：名称
        /// 3：参考单位系数
        /// 4：参考单位名称
        /// </summary>
        public int TypeId
        {
            get { return this._TypeId; }
            set { SetProperty(ref this._TypeId, value); }
        }

        /// <summary>
        /// 组Id 用于做业务处理
        /// </summary>
        public int GroupId
        {
            get { return this._GroupId; }
            set { SetProperty(ref this._GroupId, value); }
        }

        /// <summary>
        /// 类型是参考单位时 表示单位Id
        /// </summary>
        public int UnitId
        {
            get { return this._UnitId; }
            set { SetProperty(ref this._UnitId, value); }
        }

        /// <summary>
        /// 是否选中状态
        /// </summary>
        public bool IsChecked
        {
            get { return this._IsChecked; }
            set { SetProperty(ref this._IsChecked, value); }
        }

        /// <summary>
        /// 展示的内容
        /// </summary>
        public string Content
        {
            get { return this._Content; }
            set { SetProperty(ref this._Content, value); }
        }

        /// <summary>
        /// 内容对应的前景色
        /// </summary>
        public string Color
        {
            get { return this._Color; }
            set { SetProperty(ref this._Color, value); }
        }

        /// <summary>
        /// 标签
        /// </summary>
        public string Tag
        {
            get { return this._Tag; }
            set { SetProperty(ref this._Tag, value); }
        }
    }
}
