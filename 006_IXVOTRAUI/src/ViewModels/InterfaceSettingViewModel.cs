/*
 * Backs the settings screen for one extension interface port: CPS, DRV1/DRV2 or DO1–DO3. The
 * constructor fixes the port type and builds eight status check entries. It then loads the port's
 * current option from SystemAPI into the option lists and the current selections. Choosing an
 * output mode runs RefreshActiveState, which picks the active state remembered for that mode from
 * a cached option object; setting the active state runs RefreshNngOptionValue, which writes it
 * back into that cache, so switching modes back and forth restores each mode's last choice. GoBack
 * and GoHomepage call SaveSetting, which builds a fresh option from the current selections and
 * sends it through SystemAPI, then report any failure in a dialog before navigating. Every load
 * maps a switch status of Opened to ActiveState.Close and any other status to ActiveState.Open,
 * and every save maps Close back to Opened and anything else to Closed.
 */
using Configuration;
using CommunityToolkit.Mvvm.Input;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 扩展接口设定ViewModel
    /// </summary>
    public class InterfaceSettingViewModel : WindowViewModelBase
    {
        #region 属性
        /// <summary>
        /// 扩展接口类型
        /// </summary>
        private IXVOTRA.Common.Enum.ExtendInterfaceType _ExtendInterfaceType;

        /// <summary>
        /// 设备Id
        /// </summary>
        private int _PUnitId;

        /// <summary>
        /// 扩展接口类型标题
        /// </summary>
        private string _Title;
        /// <summary>
        /// 扩展接口类型标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        /// <summary>
        /// 扩展接口输出类型可选项
        /// </summary>
        private List<ExpansionInterfaceMode> _ExpansionInterfaceModeList;
        /// <summary>
        /// 扩展接口输出类型可选项
        /// </summary>
        public List<ExpansionInterfaceMode> ExpansionInterfaceModeList
        {
            get { return _ExpansionInterfaceModeList; }
            set { SetProperty(ref _ExpansionInterfaceModeList, value); }
        }

        /// <summary>
        /// 当前所选扩展接口输出类型
        /// </summary>
        private ExpansionInterfaceMode _SelectExpansionInterfaceMode;
        /// <summary>
        /// 当前所选扩展接口输出类型
        /// </summary>
        public ExpansionInterfaceMode SelectExpansionInterfaceMode
        {
            get { return _SelectExpansionInterfaceMode; }
            set
            {
                SetProperty(ref _SelectExpansionInterfaceMode, value);
                // SetProperty runs first so that RefreshActiveState, which reads the backing
                // field, sees the new mode. That refresh then sets SelectActiveState for the mode,
                // which chains on into RefreshNngOptionValue.
                RefreshActiveState();
            }
        }

        /// <summary>
        /// 有效状态可选项
        /// </summary>
        private List<ActiveState> _ActiveStateList;
        /// <summary>
        /// 有效状态可选项
        /// </summary>
        public List<ActiveState> ActiveStateList
        {
            get { return _ActiveStateList; }
            set { SetProperty(ref _ActiveStateList, value); }
        }

        /// <summary>
        /// 当前所选有效状态
        /// </summary>
        private ActiveState _SelectActiveState;
        /// <summary>
        /// 当前所选有效状态
        /// </summary>
        public ActiveState SelectActiveState
        {
            get { return _SelectActiveState; }
            set
            {
                SetProperty(ref _SelectActiveState, value);
                // Runs after the field is updated so that RefreshNngOptionValue stores the new
                // selection into the cached option field belonging to the mode currently selected.
                RefreshNngOptionValue();
            }
        }

        /// <summary>
        /// 数据选择键值对集合
        /// </summary>
        private List<ReferenceValue> _ReferenceValueList;
        /// <summary>
        /// 数据选择种类集合
        /// </summary>
        public List<ReferenceValue> ReferenceValueList
        {
            get { return _ReferenceValueList; }
            set { SetProperty(ref _ReferenceValueList, value); }
        }

        /// <summary>
        /// 当前所选数据方式
        /// </summary>
        private ReferenceValue _SelectReferenceValue;
        /// <summary>
        /// 当前所选数据方式
        /// </summary>
        public ReferenceValue SelectReferenceValue
        {
            get { return _SelectReferenceValue; }
            set { SetProperty(ref _SelectReferenceValue, value); }
        }

        /// <summary>
        /// 真空单位文本
        /// </summary>
        private string _PUnitText = string.Empty;
        /// <summary>
        /// 真空单位文本
        /// </summary>
        public string PUnitText
        {
            get { return _PUnitText; }
            set { SetProperty(ref _PUnitText, value); }
        }

        /// <summary>
        /// 真空单位下限输出设定值
        /// </summary>
        private double _VacuumUpperLimit = -10;
        /// <summary>
        /// 真空单位下限输出设定值
        /// </summary>
        public double VacuumUpperLimit
        {
            get { return _VacuumUpperLimit; }
            set { SetProperty(ref _VacuumUpperLimit, value); }
        }

        /// <summary>
        /// 真空单位上限输出设定值
        /// </summary>
        private double _VacuumLowerLimit = -90;
        /// <summary>
        /// 真空单位上限输出设定值
        /// </summary>
        public double VacuumLowerLimit
        {
            get { return _VacuumLowerLimit; }
            set { SetProperty(ref _VacuumLowerLimit, value); }
        }

        /// <summary>
        /// 附加状态列表
        /// </summary>
        private ObservableCollection<ExtendInfo> _AdditionalStatusList = new ObservableCollection<ExtendInfo>();
        /// <summary>
        /// 附加状态列表
        /// </summary>
        public ObservableCollection<ExtendInfo> AdditionalStatusList
        {
            get { return _AdditionalStatusList; }
            set { SetProperty(ref _AdditionalStatusList, value); }
        }

        /// <summary>
        /// 扩展接口输出有效状态是否可更改
        /// </summary>
        private bool _ActiveStateIsEnabled = true;
        /// <summary>
        /// 扩展接口输出有效状态是否可更改
        /// </summary>
        public bool ActiveStateIsEnabled
        {
            get { return _ActiveStateIsEnabled; }
            set { SetProperty(ref _ActiveStateIsEnabled, value); }
        }

        /// <summary>
        /// 是否是气体接口配置板类型
        /// </summary>
        private bool _IsGasBoard=false;
        /// <summary>
        /// /是否是气体接口配置板类型
        /// </summary>
        public bool IsGasBoard
        {
            get { return _IsGasBoard; }
            set { SetProperty(ref _IsGasBoard, value); }
        }

        /// <summary>
        /// 扩展接口CPS选项值
        /// </summary>
        private NngExtendInterfaceCPSOption _NngExtendInterfaceCPSOption = new NngExtendInterfaceCPSOption();
        /// <summary>
        /// 扩展接口DRV选项值
        /// </summary>
        private NngExtendInterfaceDRVOption _NngExtendInterfaceDRVOption = new NngExtendInterfaceDRVOption();
        /// <summary>
        /// 扩展接口DO选项值
        /// </summary>
        private NngExtendInterfaceDOOption _NngExtendInterfaceDOOption = new NngExtendInterfaceDOOption();
        #endregion

        #region 命令
        /// <summary>
        /// 选择列表项命令
        /// </summary>
        public ICommand SelectItemCommand { get; private set; }

        /// <summary>
        /// 编辑真空单位下限命令
        /// </summary>
        public ICommand EditVacuumUpperLimitCommand { get; private set; }

        /// <summary>
        /// 编辑真空单位上限命令
        /// </summary>
        public ICommand EditVacuumLowerLimitCommand { get; private set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// 扩展接口设定ViewModel
        /// </summary>
        public InterfaceSettingViewModel(IXVOTRA.Common.Enum.ExtendInterfaceType type)
        {
            // The generic command receives the clicked status entry as its parameter and toggles
            // it through SelectItem.
            SelectItemCommand = new RelayCommand<ExtendInfo>(SelectItem);
            EditVacuumUpperLimitCommand = new RelayCommand(EditVacuumUpperLimit);
            EditVacuumLowerLimitCommand = new RelayCommand(EditVacuumLowerLimit);
            // The port type must be stored before loading starts. GetInterfaceSettingOption sets
            // the selections through their setters, and the refresh methods those setters call
            // both switch on this field.
            _ExtendInterfaceType = type;
            // Other types show their enum name as the title, so DO2 shows "DO2".
            Title = type == IXVOTRA.Common.Enum.ExtendInterfaceType.CPS ? "CPS" : type.ToString();
            // Each entry's SortIndex equals its position in the list, from 0 to 7, and Tag holds
            // the enum member name. SelectItem indexes the list by SortIndex, the load loop writes
            // to fixed positions in this same order, and SaveSetting parses Tag back into the
            // status. Reordering these lines or changing a Tag breaks those three places.
            AdditionalStatusList.Add(new ExtendInfo { SortIndex = 0, IsChecked = false, Tag = IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Run.ToString() });
            AdditionalStatusList.Add(new ExtendInfo { SortIndex = 1, IsChecked = false, Tag = IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Idle.ToString() });
            AdditionalStatusList.Add(new ExtendInfo { SortIndex = 2, IsChecked = false, Tag = IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Ready.ToString() });
            AdditionalStatusList.Add(new ExtendInfo { SortIndex = 3, IsChecked = false, Tag = IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Gauge.ToString() });
            AdditionalStatusList.Add(new ExtendInfo { SortIndex = 4, IsChecked = false, Tag = IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Argon.ToString() });
            AdditionalStatusList.Add(new ExtendInfo { SortIndex = 5, IsChecked = false, Tag = IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Oxygen.ToString() });
            AdditionalStatusList.Add(new ExtendInfo { SortIndex = 6, IsChecked = false, Tag = IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Nitrogen.ToString() });
            AdditionalStatusList.Add(new ExtendInfo { SortIndex = 7, IsChecked = false, Tag = IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.PausedByUser.ToString() });
            // Loading runs last because the DO branch writes into AdditionalStatusList by index,
            // so the eight entries must already exist.
            GetInterfaceSettingOption(type);
        }
        #endregion

        #region 方法

        /// <summary>
        /// 获取扩展接口设定项
        /// </summary>
        /// <param name="type"></param>
        private void GetInterfaceSettingOption(IXVOTRA.Common.Enum.ExtendInterfaceType type)
        {
            // Filled for every port type, before the type-specific lists are chosen.
            ReferenceValueList = ReferenceValue.GetTypeList();
            switch (type)
            {
                case IXVOTRA.Common.Enum.ExtendInterfaceType.CPS:
                    ActiveStateList = ActiveState.GetChargeTypeList();
                    ExpansionInterfaceModeList = ExpansionInterfaceMode.GetCPSTypeList();
                    // The fetched option supplies the reported output mode and the active state
                    // stored for each mode.
                    var cpsNngValue = SystemAPI.GetExtendInterfaceCPSOption();
                    if (cpsNngValue.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.Manual)
                    {
                        // Setting the mode fires RefreshActiveState while
                        // _NngExtendInterfaceCPSOption still holds its initial instance, because
                        // the fetched value is cached only at the end of this case. The state that
                        // refresh picks is therefore overwritten on the next line with the one
                        // read from cpsNngValue.
                        SelectExpansionInterfaceMode = ExpansionInterfaceMode.ManualOutput;
                        // A stored ManualActiveState of Opened shows as Close; any other value
                        // shows as Open.
                        SelectActiveState = cpsNngValue.ManualActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                        ActiveStateIsEnabled = false;
                    }
                    else if (cpsNngValue.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.CPSOutput)
                    {
                        SelectExpansionInterfaceMode = ExpansionInterfaceMode.CPSControlOutput;
                        // In CPS control output the state is fixed at Close and the selector is
                        // locked.
                        SelectActiveState = ActiveState.Close;
                        ActiveStateIsEnabled = false;
                    }
                    // The fetched value is cached only here, after the selections are made, and it
                    // replaces the initial instance that the setters wrote into during loading.
                    // From now on RefreshActiveState reads the per-mode states from this object
                    // and RefreshNngOptionValue writes into it.
                    _NngExtendInterfaceCPSOption = cpsNngValue;
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV1:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV2:
                    ActiveStateList = ActiveState.GetChargeTypeList();
                    var drvNngValue = SystemAPI.GetExtendInterfaceDRVOption(type);
                    // When ExistVacuumPumpAndPositiveSupply is true the gas DRV mode list is
                    // offered; otherwise the plain DRV list is offered.
                    ExpansionInterfaceModeList = drvNngValue.ExistVacuumPumpAndPositiveSupply ? ExpansionInterfaceMode.GetGasDRVTypeList() : ExpansionInterfaceMode.GetDRVTypeList();
                    // Each DRV output mode keeps its own active-state field, and each branch reads
                    // the field matching the reported mode. An OutputMode that matches none of the
                    // four branches leaves both selections as they were.
                    if (drvNngValue.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.Manual)
                    {
                        // All four DRV modes lock the active-state selector. The explicit
                        // SelectActiveState after each mode assignment is needed for the same
                        // reason as in the CPS case: the cache is still the initial instance.
                        ActiveStateIsEnabled = false;
                        SelectExpansionInterfaceMode = ExpansionInterfaceMode.ManualOutput;
                        SelectActiveState = drvNngValue.ManualActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    else if (drvNngValue.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.VacuumPump)
                    {
                        ActiveStateIsEnabled = false;
                        SelectExpansionInterfaceMode = ExpansionInterfaceMode.VacuumPumpControlOutput;
                        SelectActiveState = drvNngValue.VacuumPumpActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    else if (drvNngValue.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.RemoteControl)
                    {
                        ActiveStateIsEnabled = false;
                        SelectExpansionInterfaceMode = ExpansionInterfaceMode.RemoteControl;
                        SelectActiveState = drvNngValue.RemoteControlActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    else if (drvNngValue.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.PositiveSupply)
                    {
                        ActiveStateIsEnabled = false;
                        SelectExpansionInterfaceMode = ExpansionInterfaceMode.SupplySwitch;
                        SelectActiveState = drvNngValue.PositiveSupplyActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    // Cached after the selections, as in the CPS case.
                    _NngExtendInterfaceDRVOption = drvNngValue;
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO1:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO2:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO3:
                    // DO ports use the full active-state list rather than the charge-type list
                    // given to CPS and DRV.
                    ActiveStateList = ActiveState.GetTypeList();
                    ExpansionInterfaceModeList = ExpansionInterfaceMode.GetDOTypeList();
                    var doNngValue = SystemAPI.GetExtendInterfaceDOOption(type);
                    // Gas board detection only affects the DO ports; CPS and DRV ports leave
                    // IsGasBoard false.
                    IsGasBoard = doNngValue.StatusModeExistVaccumAndSupply;
                    if (doNngValue.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.Manual)
                    {
                        SelectExpansionInterfaceMode = ExpansionInterfaceMode.ManualOutput;
                        SelectActiveState = doNngValue.ManualActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                        ActiveStateIsEnabled = false;
                    }
                    else if (doNngValue.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.Status)
                    {
                        // Status output is the only mode in which the active-state selector is
                        // left enabled.
                        SelectExpansionInterfaceMode = ExpansionInterfaceMode.StatusOutput;
                        SelectActiveState = doNngValue.StatusModeActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                        ActiveStateIsEnabled = true;
                    }
                    // Copies each reported status's Selected flag onto the entry at its fixed
                    // constructor position. The loop runs whatever the output mode is. Statuses
                    // not reported keep false, a status reported twice keeps its last flag, and
                    // statuses outside these eight are ignored.
                    foreach (var item in doNngValue.StatusModeSystemStatusList)
                    {
                        switch (item.Status)
                        {
                            case IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Idle:
                                AdditionalStatusList[1].IsChecked = item.Selected;
                                break;
                            case IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Run:
                                AdditionalStatusList[0].IsChecked = item.Selected;
                                break;
                            case IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Ready:
                                AdditionalStatusList[2].IsChecked = item.Selected;
                                break;
                            case IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Gauge:
                                AdditionalStatusList[3].IsChecked = item.Selected;
                                break;
                            case IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Argon:
                                AdditionalStatusList[4].IsChecked = item.Selected;
                                break;
                            case IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Oxygen:
                                AdditionalStatusList[5].IsChecked = item.Selected;
                                break;
                            case IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.Nitrogen:
                                AdditionalStatusList[6].IsChecked = item.Selected;
                                break;
                            case IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus.PausedByUser:
                                AdditionalStatusList[7].IsChecked = item.Selected;
                                break;
                        }
                    }
                    // Cached last; the writes made during loading went into the initial instance
                    // that this assignment replaces.
                    _NngExtendInterfaceDOOption = doNngValue;
                    break;
            }
        }

        /// <summary>
        /// 选择列表项
        /// </summary>
        /// <param name="extendInfo"></param>
        private void SelectItem(ExtendInfo extendInfo)
        {
            // Toggles rather than sets, and indexes by SortIndex instead of searching, so it
            // relies on SortIndex equalling the entry's position. For example, clicking the Gauge
            // entry (SortIndex 3) flips AdditionalStatusList[3].
            AdditionalStatusList[extendInfo.SortIndex].IsChecked = !AdditionalStatusList[extendInfo.SortIndex].IsChecked;
        }

        /// <summary>
        /// 编辑真空单位下限输出设定值
        /// </summary>
        private void EditVacuumUpperLimit()
        {
            var language = LanguageHelper.LanguageResource;
            // The keypad limits entry to the range -1000 to 1000 and shows PUnitText after a
            // space; while PUnitText is still its initial empty string, the suffix is just the
            // space. The current value is passed in as the starting text.
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(language["LAN_VacuumUpperLimit"], new ValueRangeType(-1000, 1000, " " + PUnitText), VacuumUpperLimit.ToString());
            var result = digitalKeyboard.ShowDialog();
            // result is the dialog's nullable result, and only a true result applies the entered
            // text.
            if (result.Value)
            {
                // The parsed value is stored before the comparison, so an equal pair is kept and
                // only produces a warning. For example, with VacuumLowerLimit at -90, entering -90
                // here sets both limits to -90 and then shows the tip dialog.
                VacuumUpperLimit = double.Parse(digitalKeyboard.ReturnValue);
                if (VacuumUpperLimit == VacuumLowerLimit)
                {
                    WarningInfoDialog warningInfoDialog = new WarningInfoDialog(language["LAN_Tip"], language["LAN_EditVacuumLimitTip"]);
                    warningInfoDialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 编辑真空单位上限输出设定值
        /// </summary>
        private void EditVacuumLowerLimit()
        {
            var language = LanguageHelper.LanguageResource;
            // Mirrors EditVacuumUpperLimit for the other limit, with the same range, unit suffix
            // and starting text.
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(language["LAN_VacuumLowerLimit"], new ValueRangeType(-1000, 1000, " " + PUnitText), VacuumLowerLimit.ToString());
            var result = digitalKeyboard.ShowDialog();
            if (result.Value)
            {
                // As above, the value is kept even when it matches. For example, with
                // VacuumUpperLimit at -10, entering -10 leaves both limits at -10 and shows the
                // warning.
                VacuumLowerLimit = double.Parse(digitalKeyboard.ReturnValue);
                if (VacuumUpperLimit == VacuumLowerLimit)
                {
                    WarningInfoDialog warningInfoDialog = new WarningInfoDialog(language["LAN_Tip"], language["LAN_EditVacuumLimitTip"]);
                    warningInfoDialog.ShowDialog();
                }
            }
        }

        /// <summary>
        ///  保存设定项
        /// </summary>
        /// <returns></returns>
        private bool SaveSetting()
        {
            // Stays false for any port type outside the switch, which makes GoBack and GoHomepage
            // report a failed save.
            var flag = false;
            switch (_ExtendInterfaceType)
            {
                case IXVOTRA.Common.Enum.ExtendInterfaceType.CPS:
                    // A new option object is built instead of the cached one, so only Type,
                    // OutputMode and the state field of the chosen mode are filled. Every other
                    // field is left as the new object has it.
                    var cpsOption = new NngExtendInterfaceCPSOption();
                    cpsOption.Type = _ExtendInterfaceType;
                    if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualOutput)
                    {
                        cpsOption.OutputMode = IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.Manual;
                        // This reverses the load mapping: Close is saved as Opened, and any other
                        // selection as Closed.
                        cpsOption.ManualActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.CPSControlOutput)
                        cpsOption.OutputMode = IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.CPSOutput;
                    // CPS control output sends no active state. If the selected mode matches
                    // neither branch, OutputMode is left as constructed. The result of the
                    // SystemAPI call becomes the return value.
                    flag = SystemAPI.SetExtendInterfaceCPSOption(cpsOption);
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV1:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV2:
                    var drvOption = new NngExtendInterfaceDRVOption();
                    drvOption.Type = _ExtendInterfaceType;
                    // Only the state field belonging to the selected mode is set, matching the
                    // single field the load read for that mode.
                    if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualOutput)
                    {
                        drvOption.OutputMode = IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.Manual;
                        drvOption.ManualActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.VacuumPumpControlOutput)
                    {
                        drvOption.OutputMode = IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.VacuumPump;
                        drvOption.VacuumPumpActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.RemoteControl)
                    {
                        drvOption.OutputMode = IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.RemoteControl;
                        drvOption.RemoteControlActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.SupplySwitch)
                    {
                        drvOption.OutputMode = IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.PositiveSupply;
                        drvOption.PositiveSupplyActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    // If no branch matched, the option goes out with only Type set.
                    flag = SystemAPI.SetExtendInterfaceDRVOption(drvOption);
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO1:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO2:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO3:
                    var doOption = new NngExtendInterfaceDOOption();
                    doOption.Type = _ExtendInterfaceType;
                    if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualOutput)
                    {
                        doOption.OutputMode = IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.Manual;
                        doOption.ManualActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.StatusOutput)
                    {
                        doOption.OutputMode = IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.Status;
                    }
                    // Unlike the mode-specific fields above, StatusModeActiveState is written in
                    // every mode. A save in manual output therefore also sends the current
                    // selection as the status-mode state.
                    doOption.StatusModeActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    // The list is cleared before it is refilled, so the list sent holds one entry
                    // per AdditionalStatusList item, in list order, with both checked and
                    // unchecked statuses.
                    doOption.StatusModeSystemStatusList.Clear();
                    foreach (var item in AdditionalStatusList)
                    {
                        var statusModeSystemStatus = new NngStatusModeSystemStatus();
                        statusModeSystemStatus.Selected = item.IsChecked;
                        // Tag came from the enum member's ToString in the constructor, so
                        // Enum.Parse turns it back into the same status. A Tag that is not a
                        // member name makes Enum.Parse throw ArgumentException.
                        statusModeSystemStatus.Status = (IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus)Enum.Parse(typeof(IXVOTRA.Common.Enum.ExtendInterfaceSystemStatus), item.Tag);
                        doOption.StatusModeSystemStatusList.Add(statusModeSystemStatus);
                    }
                    flag = SystemAPI.SetExtendInterfaceDOOption(doOption);
                    break;
            }
            return flag;
        }
        #endregion


        #region 重写父类方法
        /// <summary>
        /// Saves first. On failure it shows a modal message built from the Save and Failed texts.
        /// It then closes the window in either case, so a failed save does not keep the user on
        /// this screen.
        /// </summary>
        public override void GoBack()
        {
            if (!SaveSetting())
            {
                var language = LanguageHelper.LanguageResource;
                InformationDialog informationDialog = new InformationDialog(language["LAN_Save"],
                    CombineMultiLanguage(new List<string> { language["LAN_Save"], language["LAN_Failed"] }), false);
                informationDialog.ShowDialog();
            }
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// The same save-and-report step as GoBack, after which navigation is handed to the base
        /// implementation instead of closing the window.
        /// </summary>
        public override void GoHomepage()
        {
            if (!SaveSetting())
            {
                var language = LanguageHelper.LanguageResource;
                InformationDialog informationDialog = new InformationDialog(language["LAN_Save"],
                    CombineMultiLanguage(new List<string> { language["LAN_Save"], language["LAN_Failed"] }), false);
                informationDialog.ShowDialog();
            }
            base.GoHomepage();
        }

        /// <summary>
        /// 刷新有效状态
        /// </summary>
        private void RefreshActiveState()
        {
            // Switches on the backing field, which the SelectExpansionInterfaceMode setter has
            // already updated. Each SelectActiveState assignment here triggers
            // RefreshNngOptionValue, which writes the value just read back into the same cache
            // field. A cached Opened or Closed therefore survives the round trip unchanged.
            switch (_ExtendInterfaceType)
            {
                case IXVOTRA.Common.Enum.ExtendInterfaceType.CPS:
                    if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.CPSControlOutput)
                    {
                        ActiveStateIsEnabled = false;
                        // Forcing Close here also makes RefreshNngOptionValue store Opened into
                        // the cache's CPSActiveState.
                        SelectActiveState = ActiveState.Close;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualOutput)
                    {
                        ActiveStateIsEnabled = false;
                        SelectActiveState = _NngExtendInterfaceCPSOption.ManualActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV1:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV2:
                    // For DRV and DO, a mode matching no branch leaves both the selector's enabled
                    // flag and the selected state as they were.
                    if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.RemoteControl)
                    {
                        ActiveStateIsEnabled = false;
                        SelectActiveState = _NngExtendInterfaceDRVOption.RemoteControlActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualOutput)
                    {
                        ActiveStateIsEnabled = false;
                        SelectActiveState = _NngExtendInterfaceDRVOption.ManualActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.VacuumPumpControlOutput)
                    {
                        ActiveStateIsEnabled = false;
                        SelectActiveState = _NngExtendInterfaceDRVOption.VacuumPumpActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.SupplySwitch)
                    {
                        ActiveStateIsEnabled = false;
                        SelectActiveState = _NngExtendInterfaceDRVOption.PositiveSupplyActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO1:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO2:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO3:
                    // DO status output is the one case in this method that re-enables the selector
                    // after manual output has locked it.
                    if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.StatusOutput)
                    {
                        ActiveStateIsEnabled = true;
                        SelectActiveState = _NngExtendInterfaceDOOption.StatusModeActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualOutput)
                    {
                        ActiveStateIsEnabled = false;
                        SelectActiveState = _NngExtendInterfaceDOOption.ManualActiveState == Obdalio.Core.Switch.SwitchStatus.Opened ? ActiveState.Close : ActiveState.Open;
                    }
                    break;
            }
        }

        /// <summary>
        /// 刷新Nng连接下位机选项值
        /// </summary>
        private void RefreshNngOptionValue()
        {
            // Stores the chosen state into the cached field of the current mode, so that
            // RefreshActiveState can restore it when the user switches away and back. For example,
            // on DRV1 in remote control, picking Open stores Closed in RemoteControlActiveState.
            // Switching to manual and then back to remote control reads Closed and shows Open
            // again.
            switch (_ExtendInterfaceType)
            {
                case IXVOTRA.Common.Enum.ExtendInterfaceType.CPS:
                    if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.CPSControlOutput)
                    {
                        // CPSActiveState is written only here; SaveSetting does not send it.
                        _NngExtendInterfaceCPSOption.CPSActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualOutput)
                    {
                        _NngExtendInterfaceCPSOption.ManualActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV1:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DRV2:
                    if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.RemoteControl)
                    {
                        _NngExtendInterfaceDRVOption.RemoteControlActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualOutput)
                    {
                        _NngExtendInterfaceDRVOption.ManualActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.VacuumPumpControlOutput)
                    {
                        _NngExtendInterfaceDRVOption.VacuumPumpActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.SupplySwitch)
                    {
                        _NngExtendInterfaceDRVOption.PositiveSupplyActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    break;
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO1:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO2:
                case IXVOTRA.Common.Enum.ExtendInterfaceType.DO3:
                    if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.StatusOutput)
                    {
                        // This field is written only in status output, but SaveSetting sends
                        // StatusModeActiveState from the current selection in every mode.
                        _NngExtendInterfaceDOOption.StatusModeActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    else if (_SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualOutput)
                    {
                        // Manual output writes ManualActiveState in the DO cache, which
                        // RefreshActiveState reads when manual output is chosen again.
                        _NngExtendInterfaceDOOption.ManualActiveState = SelectActiveState == ActiveState.Close ? Obdalio.Core.Switch.SwitchStatus.Opened : Obdalio.Core.Switch.SwitchStatus.Closed;
                    }
                    break;
            }
        }
        #endregion
    }
}
