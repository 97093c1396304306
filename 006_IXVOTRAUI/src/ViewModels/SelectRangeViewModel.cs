/*
 * Drives the controller's range selection window. Init, called from OnLoaded, reads live data and
 * range info from ControllerAPI and builds ModuleList. For non-liquid boards it also builds one
 * shared AutoRangeMenuItem, while liquid boards get an auto item inside each module. SelectItem
 * runs on each click, keeps the check marks consistent, and stores the chosen index and mode in
 * fields that Confirm later sends to the controller. In Auto mode Confirm closes the window at
 * once. In Manual mode it subscribes to LiveDataReceived and closes only when the controller
 * reports the chosen range, or it stops waiting after a change to another range or after a
 * one-second window.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Obdalio.Core;
using IXVOTRA.NngClient.Model;
using Obdalio.Log;


namespace IXVOTRA.UI.ViewModels
{
    public class SelectRangeViewModel :WindowViewModelBase
    {
        /// <summary>
        /// Bound to every range item. Its string parameter is the item's CommandParameter, either
        /// "N" or "NAuto", where N is a ControlRangeIndex.
        /// </summary>
        public ICommand SelectItemCommand { get; private set; }
        public ICommand ConfirmCommand { get; private set; }

        /// <summary>
        /// Set by the constructor. Init reads it once to decide whether the device's mode is kept
        /// or forced to Manual, and then sets it to false on every board type.
        /// </summary>
        private bool _IsAllowAutoRange;
        public bool IsAllowAutoRange
        {
            get
            {
                return _IsAllowAutoRange;
            }
            set
            {
                SetProperty(ref _IsAllowAutoRange, value);
            }
        }

        /// <summary>
        /// Init clears and refills this list, with one ModuleMenuItem per module in the order of
        /// the range info's Modules.
        /// </summary>
        private ObservableCollection<ModuleMenuItem> _ModuleList = new ObservableCollection<ModuleMenuItem>();
        public ObservableCollection<ModuleMenuItem> ModuleList
        {
            get
            {
                return _ModuleList;
            }
            set
            {
                SetProperty(ref _ModuleList, value);
            }
        }

        /// <summary>
        /// The shared auto entry, used only on non-liquid boards. Init replaces the whole object,
        /// and SelectItem checks it only on Gas boards and unchecks it on any manual click.
        /// </summary>
        private RangeMenuItem _AutoRangeMenuItem = new RangeMenuItem();
        public RangeMenuItem AutoRangeMenuItem
        {
            get
            {
                return _AutoRangeMenuItem;
            }
            set
            {
                SetProperty(ref _AutoRangeMenuItem, value);
            }
        }

        private double _RangeItemWidth = 438;
        public double RangeItemWidth
        {
            get
            {
                return _RangeItemWidth;
            }
            set
            {
                SetProperty(ref _RangeItemWidth, value);
            }
        }

        /// <summary>
        /// This default is overwritten by Init on non-liquid boards: 882 when there is more than
        /// one module, 440 otherwise.
        /// </summary>
        private double _AutoRangeItemWidth = 880;
        public double AutoRangeItemWidth
        {
            get
            {
                return _AutoRangeItemWidth;
            }
            set
            {
                SetProperty(ref _AutoRangeItemWidth, value);
            }
        }

        //控制模块正在切换的过程中
        private bool _IsEnteredCtrlModuleChanging = false;
        // 是否正在执行Confirm流程
        private bool _IsExecutingConfirm = false;
        /// <summary>
        /// The ControlRangeIndex that Confirm sends. It is parsed from a CommandParameter, and
        /// ReceiveLiveData compares it with RangeLogicalId to detect that the switch is done.
        /// </summary>
        private int _ControlRangeIndex;
        /// <summary>
        /// Set when the wait starts. ReceiveLiveData uses it to give up if no CtrlModuleChanging
        /// status arrives within one second.
        /// </summary>
        private DateTime _WaitEnterCtrlModuleChangeStartTime;
        /// <summary>
        /// The mode Confirm sends. Init starts it from the device, and each click sets it to Auto
        /// or Manual.
        /// </summary>
        private RangeSelectionMode _CurrentRangeSelectionMode;


        /// <summary>
        /// When isAllowAutoRange is false, Init ignores the device's mode and starts in Manual.
        /// </summary>
        public SelectRangeViewModel(bool isAllowAutoRange = true)
        {
            IsAllowAutoRange = isAllowAutoRange;

            SelectItemCommand = new RelayCommand<string>(SelectItem);
            ConfirmCommand = new RelayCommand(Confirm);
        }

        private void SelectItem(string tagIndex)
        {
            if (tagIndex.Contains("Auto"))
            {
                // For example, "5Auto" gives 5. int.Parse throws if the rest of the tag is not a
                // number.
                int index = int.Parse(tagIndex.Replace("Auto", ""));

                var liveData = ControllerAPI.GetLiveData();
                // Gas has one shared auto item, so all range items are cleared. Liquid has an
                // auto item per module, so only the matching tag is checked. For other board types
                // only the mode changes.
                if (liveData.BoardType == ControllerBoardType.Gas)
                {
                    // Gas takes the index from the shared auto item's tag, which is the first
                    // range of the first module.
                    AutoRangeMenuItem.IsChecked = true;
                    _ControlRangeIndex = index;
                    foreach (var moduleItem in ModuleList)
                    {
                        foreach (var rangeItem in moduleItem.RangeList)
                        {
                            rangeItem.IsChecked = false;
                        }
                    }
                }
                else if (liveData.BoardType == ControllerBoardType.Liquid)
                {
                    // Manual items' CommandParameters have no "Auto" suffix, so this loop unchecks
                    // every manual item and every other module's auto item, leaving only the
                    // clicked auto item checked.
                    foreach (var moduleItem in ModuleList)
                    {
                        foreach (var rangeItem in moduleItem.RangeList)
                        {
                            //相同量程，选中
                            if (string.Equals(rangeItem.CommandParameter, tagIndex))
                            {
                                rangeItem.IsChecked = true;
                                _ControlRangeIndex = index;
                            }
                            else
                                rangeItem.IsChecked = false;
                        }
                    }
                }
                // The mode becomes Auto for every board type. On board types other than Gas or
                // Liquid, _ControlRangeIndex and the check marks are left unchanged.
                _CurrentRangeSelectionMode = RangeSelectionMode.Auto;

            }
            else
            {
                // A manual tag is the plain ControlRangeIndex. The loop below also unchecks liquid
                // auto items, because their tags carry the "Auto" suffix.
                int index = int.Parse(tagIndex);

                AutoRangeMenuItem.IsChecked = false;
                foreach (var moduleItem in ModuleList)
                {
                    foreach (var rangeItem in moduleItem.RangeList)
                    {
                        //相同量程，选中
                        if (string.Equals(rangeItem.CommandParameter, tagIndex))
                        {
                            rangeItem.IsChecked = true;
                            _ControlRangeIndex = index;
                        }
                        else
                            rangeItem.IsChecked = false;
                    }
                }
                _CurrentRangeSelectionMode = RangeSelectionMode.Manual;
            }
        }

        /// <summary>
        /// The mode is sent before the index on every Confirm, even when no item was clicked, in
        /// which case the values loaded by Init are resent.
        /// </summary>
        private void Confirm()
        {
            // Blocks repeated clicks while a manual switch is pending. The flag is cleared in the
            // Auto branch and by ReceiveLiveData when it stops waiting without closing.
            if (_IsExecutingConfirm)
                return;
            //标记为正在切换
            _IsExecutingConfirm = true;

            ControllerAPI.SetRangeSelectionMode(_CurrentRangeSelectionMode);

            ControllerAPI.SetRangeSelectedIndex(_ControlRangeIndex);

            // Manual waits for live data to confirm the switch, while Auto closes the window with
            // a true result right away.
            if (_CurrentRangeSelectionMode == RangeSelectionMode.Manual)
            {
                WaitCtrlModuleChange();
            }
            else
            {
                _IsExecutingConfirm = false;
                this.RaiseCloseRequest(true);
            }
        }

        /// <summary>
        /// Each load rebuilds the lists and the selection state from the controller.
        /// </summary>
        public override void OnLoaded()
        {
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Check marks come from the live data's RangeSelectionMode, while the mode to send
            // comes from the range info's Mode.
            var liveData = ControllerAPI.GetLiveData();
            var boardType = liveData.BoardType;
            var rangeSelectMode = liveData.RangeSelectionMode;

            LanguageResource languageResource = LanguageHelper.LanguageResource;


            NngControlRangeInfo nngControlRangeInfo = ControllerAPI.GetRangeInfo();

            // With no modules, a tip is shown and the window closes with false. Returning here
            // also keeps the Modules[0] accesses below from running on an empty list.
            if (nngControlRangeInfo.Modules.Count == 0)
            {
                InformationDialog informationDialog = new InformationDialog(languageResource["LAN_Tip"], $"{languageResource["LAN_PressureModuleNotFound"]}", true);
                informationDialog.ShowDialog();
                RaiseCloseRequest(false);
                return;
            }

            // Starting from the device's selection means Confirm without a click resends the
            // current range.
            _ControlRangeIndex = nngControlRangeInfo.SelectedControlRangeIndex;

            // For example, with IsAllowAutoRange false and the device in Auto, the mode to send is
            // Manual, even though the auto item may still appear checked.
            _CurrentRangeSelectionMode = IsAllowAutoRange ? nngControlRangeInfo.Mode : RangeSelectionMode.Manual;

            // Liquid builds no shared auto item, so AutoRangeMenuItem keeps its earlier object.
            // The per-module auto items are added in the loop below.
            if (boardType == ControllerBoardType.Liquid)
            {
                IsAllowAutoRange = false;
                ModuleList.Clear();
            }
            else
            {
                IsAllowAutoRange = false;
                AutoRangeItemWidth = nngControlRangeInfo.Modules.Count > 1 ? 882 : 440;
                ModuleList.Clear();

                RangeMenuItem autoRangeMenuItem = new RangeMenuItem();
                // The shared item takes its unit text from the first module only.
                autoRangeMenuItem.Unit = nngControlRangeInfo.Modules[0].AutoRangePUnitText;
                autoRangeMenuItem.Range = languageResource["LAN_AutoRange"];
                autoRangeMenuItem.RangeTag = "Auto";
                autoRangeMenuItem.IsChecked = rangeSelectMode == RangeSelectionMode.Auto;
                // For example, if the first module's first range has index 0, the parameter is
                // "0Auto". This requires the first module to have at least one range.
                autoRangeMenuItem.CommandParameter = nngControlRangeInfo.Modules[0].Ranges[0].ControlRangeIndex.ToString() + "Auto";

                //第一个图标
                string IconSource = string.Empty;
                string SelectedIconSource = string.Empty;

                // The ref strings start empty, so a module type that GetIconSource does not map
                // leaves both icon keys empty.
                GetIconSource(boardType, nngControlRangeInfo.Modules[0].BoardPMType, ref IconSource, ref SelectedIconSource);

                autoRangeMenuItem.IconSource = IconSource;
                autoRangeMenuItem.SelectedIconSource = SelectedIconSource;

                // Only the first two modules get icons on the shared item; any module after the
                // second has no icon here.
                if (nngControlRangeInfo.Modules.Count > 1)
                {
                    autoRangeMenuItem.IsShowIcon2 = true;

                    //第二个图标
                    string IconSource2 = string.Empty;
                    string SelectedIconSource2 = string.Empty;

                    GetIconSource(boardType, nngControlRangeInfo.Modules[1].BoardPMType, ref IconSource2, ref SelectedIconSource2);

                    autoRangeMenuItem.IconSource2 = IconSource2;
                    autoRangeMenuItem.SelectedIconSource2 = SelectedIconSource2;
                }

                autoRangeMenuItem.Tag = "Auto";
                AutoRangeMenuItem = autoRangeMenuItem;
            }

            // Each module lists its liquid auto item first, if any, and then one manual item per
            // range, in the order of Ranges.
            for (int i = 0; i < nngControlRangeInfo.Modules.Count; i++)
            {
                ModuleMenuItem moduleMenuItem = new ModuleMenuItem();
                moduleMenuItem.PMType = nngControlRangeInfo.Modules[i].BoardPMType;

                // Liquid puts an auto item at the top of each module's list. It is checked only
                // in Auto mode and only if that module has the selected range.
                if (boardType == ControllerBoardType.Liquid)
                {
                    RangeMenuItem autoRangeMenuItem = new RangeMenuItem();
                    autoRangeMenuItem.Unit = nngControlRangeInfo.Modules[i].Ranges[0].UnitText;
                    autoRangeMenuItem.Range = languageResource["LAN_AutoRange"];
                    autoRangeMenuItem.RangeTag = "Auto";
                    // Any selected range in this module marks the module's auto item, but only
                    // when the device is in Auto mode.
                    autoRangeMenuItem.IsChecked = rangeSelectMode == RangeSelectionMode.Auto
                        && nngControlRangeInfo.Modules[i].Ranges.Where(x => x.IsSelected).Count() > 0;
                    // The index of the module's first range plus "Auto" is what SelectItem parses
                    // when this item is clicked.
                    autoRangeMenuItem.CommandParameter = nngControlRangeInfo.Modules[i].Ranges[0].ControlRangeIndex.ToString() + "Auto";

                    //图标
                    string IconSource = string.Empty;
                    string SelectedIconSource = string.Empty;
                    GetIconSource(boardType, nngControlRangeInfo.Modules[i].BoardPMType, ref IconSource, ref SelectedIconSource);

                    autoRangeMenuItem.IconSource = IconSource;
                    autoRangeMenuItem.SelectedIconSource = SelectedIconSource;

                    autoRangeMenuItem.Tag = "Auto";

                    moduleMenuItem.RangeList.Add(autoRangeMenuItem);

                }

                // Manual items are checked only in Manual mode and only for the range the
                // controller marks as selected.
                for (int j = 0; j < nngControlRangeInfo.Modules[i].Ranges.Count; j++)
                {
                    RangeMenuItem rangeMenuItem = new RangeMenuItem();

                    rangeMenuItem.Unit = nngControlRangeInfo.Modules[i].Ranges[j].UnitText;
                    rangeMenuItem.Range = nngControlRangeInfo.Modules[i].Ranges[j].RangeTextWithoutUnit;
                    rangeMenuItem.RangeTag = nngControlRangeInfo.Modules[i].Ranges[j].RangeIndexName;
                    rangeMenuItem.IsChecked = (rangeSelectMode == RangeSelectionMode.Manual) && nngControlRangeInfo.Modules[i].Ranges[j].IsSelected;
                    // A plain number with no suffix, which sends SelectItem into its manual
                    // branch.
                    rangeMenuItem.CommandParameter = nngControlRangeInfo.Modules[i].Ranges[j].ControlRangeIndex.ToString();
                    rangeMenuItem.Tag = "Manual";
                    //图标
                    string IconSource = string.Empty;
                    string SelectedIconSource = string.Empty;
                    GetIconSource(boardType, nngControlRangeInfo.Modules[i].BoardPMType, ref IconSource, ref SelectedIconSource);

                    rangeMenuItem.IconSource = IconSource;
                    rangeMenuItem.SelectedIconSource = SelectedIconSource;

                    moduleMenuItem.RangeList.Add(rangeMenuItem);
                }

                ModuleList.Add(moduleMenuItem);
            }
        }

        /// <summary>
        /// 等待原量程切换
        /// </summary>
        private void WaitCtrlModuleChange()
        {
            // Resetting the flag here means a CtrlModuleChanging status left over from an earlier
            // wait does not count for this one.
            _WaitEnterCtrlModuleChangeStartTime = DateTime.Now;

            _IsEnteredCtrlModuleChanging = false;

            RegisterEvents(true);
        }

        /// <summary>
        /// Removing the handler before adding it keeps at most one subscription, even if the wait
        /// starts twice.
        /// </summary>
        private void RegisterEvents(bool value)
        {
            if (value)
            {
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                ControllerAPI.LiveDataReceived += ReceiveLiveData;
            }
            else
            {
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            }
        }

        /// <summary>
        /// While the controller reports CtrlModuleChanging, only the flag is set. After that, a
        /// matching RangeLogicalId closes the window with true. A different range after a change,
        /// or more than one second with no change seen, stops the wait and lets Confirm run again,
        /// but the window stays open. For example, with Confirm at t=0 and samples of the old range
        /// at 0.4 s and 1.2 s, the first sample keeps waiting and the second gives up.
        /// </summary>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            if (liveData.ControlStatus == ControllerRunningStatus.CtrlModuleChanging)
            {
                _IsEnteredCtrlModuleChanging = true;
                return;
            }

            if (liveData.RangeLogicalId == _ControlRangeIndex)
            {
                RegisterEvents(false);

                //关闭页面
                RaiseCloseRequest(true);
            }
            else
            {
                //已经处于切换状态，切换完毕
                if (_IsEnteredCtrlModuleChanging)
                {
                    RegisterEvents(false);
                    _IsExecutingConfirm = false;
                }
                //处于非切换状态，并且1s未切换
                else
                {
                    if ((DateTime.Now - _WaitEnterCtrlModuleChangeStartTime).TotalSeconds > 1)
                    {
                        RegisterEvents(false);
                        _IsExecutingConfirm = false;
                    }
                    else
                    {
                        //等待中
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the icon resource keys for a module type. Unknown, LP2 and unlisted types leave
        /// both keys as the caller set them. PMH uses a different icon for Gas and Liquid
        /// boards.
        /// </summary>
        private void GetIconSource(ControllerBoardType controllerBoardType, BoardPMType boardPMType, ref string IconSource, ref string SelectedIconSource)
        {
            switch (boardPMType)
            {
                case BoardPMType.Unknown:
                case BoardPMType.LP2:
                    break;
                case BoardPMType.IP_PMI:
                    IconSource = "intModule_Range_DrawingImage";
                    SelectedIconSource = "intModule_White_Range_DrawingImage";
                    break;

                // For PMH, Liquid uses the same keys as IP_PMI, and a board type other than Gas or
                // Liquid leaves both keys unchanged.
                case BoardPMType.PMH:
                    if (controllerBoardType == ControllerBoardType.Gas)
                    {
                        IconSource = "pmhModule_Range_DrawingImage";
                        SelectedIconSource = "pmhModule_White_Range_DrawingImage";
                    }
                    else if (controllerBoardType == ControllerBoardType.Liquid)
                    {
                        IconSource = "intModule_Range_DrawingImage";
                        SelectedIconSource = "intModule_White_Range_DrawingImage";
                    }
                    break;

                case BoardPMType.PML:
                    IconSource = "pmlModule_Range_DrawingImage";
                    SelectedIconSource = "pmlModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ExtA:
                case BoardPMType.ExtB:
                    IconSource = "extModule_Range_DrawingImage";
                    SelectedIconSource = "extModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.ATM:
                case BoardPMType.BPM:
                    IconSource = "atmModule_Range_DrawingImage";
                    SelectedIconSource = "atmModule_White_Range_DrawingImage";
                    break;
            }
        }

    }
}
