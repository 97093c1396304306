/*
 * Edits the settings of one expansion interface output in a dialog and writes them back into an
 * option object on Save. The constructor builds six fixed status check items.
 * GetInterfaceSettingOption then fills the pickers and fields from the option according to its
 * running mode. Changing the mode or active state, or editing the set or reset point, recomputes
 * CurrentStatus through RefreshSketchMap, and Zoom passes that code to a larger sketch-map window.
 * Save maps the selections back onto the same option instance and picks which fields to write from
 * the selected mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

using CommunityToolkit.Mvvm.Input;
using MaterialDesignThemesBase;

using Window = System.Windows.Window;

using Configuration;

using Framework;

using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.ExtensionInterface;
using IXVOTRA.ConfigCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views.Backup;

using Obdalio.Core.Switch;

namespace IXVOTRA.UI.ViewModels.Backup
{
    /// <summary>
    /// The ExtendInterfaceType given at construction decides the title, the mode list and whether
    /// the active state can be changed. Save is the only place the option object is modified.
    /// </summary>
    public class InterfaceSettingViewModel : WindowViewModelBase
    {
        #region 属性

        /// <summary>
        /// Read in GetInterfaceSettingOption and mutated in place by Save. Nothing loads it, so it
        /// starts from the option's defaults.
        /// </summary>
        private NngExtendInterfaceOption _NngExtendInterfaceOption = new NngExtendInterfaceOption();

        private int _PUnitId;
        private string _PUnitText = string.Empty;

        private string _Title;

        public string Title
        {
            get => _Title;
            set => SetProperty(ref _Title, value, nameof(Title));
        }

        private List<ExpansionInterfaceMode> _ExpansionInterfaceModeList;

        public List<ExpansionInterfaceMode> ExpansionInterfaceModeList
        {
            get => _ExpansionInterfaceModeList;
            set => SetProperty(ref _ExpansionInterfaceModeList, value, nameof(ExpansionInterfaceModeList));
        }

        /// <summary>
        /// The setter stores the value first, so RefreshSketchMap reads the new mode. Modes other
        /// than Switch and Window leave CurrentStatus at its previous value.
        /// </summary>
        private ExpansionInterfaceMode _SelectExpansionInterfaceMode;

        public ExpansionInterfaceMode SelectExpansionInterfaceMode
        {
            get => _SelectExpansionInterfaceMode;
            set
            {
                SetProperty(ref _SelectExpansionInterfaceMode, value, nameof(SelectExpansionInterfaceMode));
                RefreshSketchMap();
            }
        }

        private List<ActiveState> _ActiveStateList;

        public List<ActiveState> ActiveStateList
        {
            get => _ActiveStateList;
            set => SetProperty(ref _ActiveStateList, value, nameof(ActiveStateList));
        }

        /// <summary>
        /// The setter stores the value first, so RefreshSketchMap reads the new state. A null state
        /// matches no branch there.
        /// </summary>
        private ActiveState _SelectActiveState;

        public ActiveState SelectActiveState
        {
            get => _SelectActiveState;
            set
            {
                SetProperty(ref _SelectActiveState, value, nameof(SelectActiveState));
                RefreshSketchMap();
            }
        }

        private List<ReferenceValue> _ReferenceValueList;

        public List<ReferenceValue> ReferenceValueList
        {
            get => _ReferenceValueList;
            set => SetProperty(ref _ReferenceValueList, value, nameof(ReferenceValueList));
        }

        /// <summary>
        /// Save reads this only in Switch and Window modes, and only those modes load it.
        /// </summary>
        private ReferenceValue _SelectReferenceValue;

        public ReferenceValue SelectReferenceValue
        {
            get => _SelectReferenceValue;
            set => SetProperty(ref _SelectReferenceValue, value, nameof(SelectReferenceValue));
        }

        
        public string PUnitText
        {
            get => _PUnitText;
            set => SetProperty(ref _PUnitText, value, nameof(PUnitText));
        }

        /// <summary>
        /// With the start values 12.345 &gt; 9.876, Switch mode gives sketch code 1 for Close and 2
        /// for Open until either point is edited.
        /// </summary>
        private double _SetPoint = 12.345;

        public double SetPoint
        {
            get => _SetPoint;
            set => SetProperty(ref _SetPoint, value, nameof(SetPoint));
        }

        private double _ResetPoint = 9.876;

        public double ResetPoint
        {
            get => _ResetPoint;
            set => SetProperty(ref _ResetPoint, value, nameof(ResetPoint));
        }

        /// <summary>
        /// Save stores this as WindowMode_Hysteresis. It does not affect the sketch code, so
        /// editing it does not refresh the sketch.
        /// </summary>
        private double _LagValue = 4;

        public double LagValue
        {
            get => _LagValue;
            set => SetProperty(ref _LagValue, value, nameof(LagValue));
        }

        /// <summary>
        /// Edited in place rather than replaced: EditWindowRange and the Window-mode load change
        /// Lower and Upper on this same instance. Symbol is set only by that load.
        /// </summary>
        private KeyboardUnitRange _WindowRange = new ();

        public KeyboardUnitRange WindowRange
        {
            get => _WindowRange;
            set => SetProperty(ref _WindowRange, value, nameof(WindowRange));
        }


        /// <summary>
        /// Each item's position equals its SortIndex: 0 Depressurization, 1 LeakageTest, 2
        /// Pressurization, 3 StandByPressurization, 4 StandByDepressurization, 5 CrossOver. Tags
        /// are enum member names, so Save can turn them back into values with Enum.Parse.
        /// </summary>
        private ObservableCollection<ExtendInfo> _AdditionalStatusList = new ();

        public ObservableCollection<ExtendInfo> AdditionalStatusList
        {
            get => _AdditionalStatusList;
            set => SetProperty(ref _AdditionalStatusList, value, nameof(AdditionalStatusList));
        }


        /// <summary>
        /// Holds a sketch code from 1 to 4, written only by RefreshSketchMap and handed to the
        /// sketch window by Zoom. It stays 0 until a mode and an active state match there.
        /// </summary>
        private int _CurrentStatus = 0;

        public int CurrentStatus
        {
            get => _CurrentStatus;
            set => SetProperty(ref _CurrentStatus, value, nameof(CurrentStatus));
        }

        private bool _ActiveStateIsEnabled = true;

        public bool ActiveStateIsEnabled
        {
            get => _ActiveStateIsEnabled;
            set => SetProperty(ref _ActiveStateIsEnabled, value, nameof(ActiveStateIsEnabled));
        }

        #endregion

        #region ICommand

        public ICommand SelectItemCommand { get; private set; }

        public ICommand EditSetPointCommand { get; private set; }

        public ICommand EditResetPointCommand { get; private set; }

        public ICommand EditLagValueCommand { get; private set; }

        public ICommand EditWindowRangeCommand { get; private set; }

        public ICommand ZoomCommand { get; private set; }

        #endregion

        /// <summary>
        /// The status list must be filled before GetInterfaceSettingOption runs, because the load
        /// ticks items by fixed index.
        /// </summary>
        public InterfaceSettingViewModel(ExtendInterfaceType type)
        {
            SelectItemCommand = new RelayCommand<ExtendInfo>(SelectItem);
            EditSetPointCommand = new RelayCommand(EditSetPoint);
            EditResetPointCommand = new RelayCommand(EditResetPoint);
            EditLagValueCommand = new RelayCommand(EditLagValue);
            EditWindowRangeCommand = new RelayCommand(EditWindowRange);
            ZoomCommand = new RelayCommand(Zoom);


            // Both branches produce the enum member's name, so the title is that name for every
            // type; for example DO1 gives "DO1".
            Title = type == ExtendInterfaceType.CPS ? "CPS" : type.ToString();
            // The expression reduces to type != CPS, so the active-state picker is locked only for
            // CPS.
            ActiveStateIsEnabled = (type == ExtendInterfaceType.CPS ? false : true) == true;

            // Insertion order fixes the indices that SelectItem, the load loops and Save depend
            // on.
            AdditionalStatusList.Add(new ExtendInfo() { SortIndex = 0, IsChecked = false, Tag = ExtendInterfaceSystemStatus.Depressurization.ToString() });
            AdditionalStatusList.Add(new ExtendInfo() { SortIndex = 1, IsChecked = false, Tag = ExtendInterfaceSystemStatus.LeakageTest.ToString() });
            AdditionalStatusList.Add(new ExtendInfo() { SortIndex = 2, IsChecked = false, Tag = ExtendInterfaceSystemStatus.Pressurization.ToString() });
            AdditionalStatusList.Add(new ExtendInfo() { SortIndex = 3, IsChecked = false, Tag = ExtendInterfaceSystemStatus.StandByPressurization.ToString() });
            AdditionalStatusList.Add(new ExtendInfo() { SortIndex = 4, IsChecked = false, Tag = ExtendInterfaceSystemStatus.StandByDepressurization.ToString() });
            AdditionalStatusList.Add(new ExtendInfo() { SortIndex = 5, IsChecked = false, Tag = ExtendInterfaceSystemStatus.CrossOver.ToString() });

            GetInterfaceSettingOption(type);
        }

        /// <summary>
        /// Reads the mode, the active state and then the mode-specific fields from the option,
        /// converting each stored enum into its picker item. A stored value with no matching case
        /// leaves that selection null. A null mode runs none of the mode branches, so only the
        /// defaults remain.
        /// </summary>
        private void GetInterfaceSettingOption(ExtendInterfaceType type)
        {
            _PUnitId = _NngExtendInterfaceOption.PUnitId;
            PUnitText = _NngExtendInterfaceOption.PUnitText;

            // CPS gets the vent-type list; every other type gets the general list.
            ExpansionInterfaceModeList = type == ExtendInterfaceType.CPS ? ExpansionInterfaceMode.GetVentTypeList() : ExpansionInterfaceMode.GetTypeList();
            // Setting the mode here calls RefreshSketchMap before SelectActiveState is assigned,
            // so that call changes nothing. The sketch is computed later, by the active-state
            // setter and by the explicit call in the Switch branch.
            switch (_NngExtendInterfaceOption.RunningMode)
            {
                case ExtendInterfaceRunningMode.Switch:
                    SelectExpansionInterfaceMode = ExpansionInterfaceMode.SwitchMode;
                    break;
                case ExtendInterfaceRunningMode.Window:
                    SelectExpansionInterfaceMode = ExpansionInterfaceMode.WindowMode;
                    break;
                case ExtendInterfaceRunningMode.Status:
                    SelectExpansionInterfaceMode = ExpansionInterfaceMode.StatusMode;
                    break;
                case ExtendInterfaceRunningMode.Manual:
                    SelectExpansionInterfaceMode = ExpansionInterfaceMode.ManualMode;
                    break;
                case ExtendInterfaceRunningMode.ZeroReturner:
                    SelectExpansionInterfaceMode = ExpansionInterfaceMode.ZeroMode;
                    break;
            }

            ActiveStateList = ActiveState.GetTypeList();
            // Any active state other than Opened or Closed leaves SelectActiveState null.
            switch (_NngExtendInterfaceOption.ActiveState)
            {
                case SwitchStatus.Opened:
                    SelectActiveState = ActiveState.Open;
                    break;
                case SwitchStatus.Closed:
                    SelectActiveState = ActiveState.Close;
                    break;
            }

            ReferenceValueList = ReferenceValue.GetTypeList();
            // Only Switch and Window modes carry a reference value and numeric points; Status mode
            // loads the status ticks only.
            if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.SwitchMode)
            {
                switch (_NngExtendInterfaceOption.SwitchMode_RefProcessVariable)
                {
                    case ExtendInterfaceRefProcessVariable.Pressure:
                        SelectReferenceValue = ReferenceValue.RealTimePressure;
                        break;
                    case ExtendInterfaceRefProcessVariable.VSupply:
                        SelectReferenceValue = ReferenceValue.VacuumSource;
                        break;
                    case ExtendInterfaceRefProcessVariable.Supply:
                        SelectReferenceValue = ReferenceValue.PositivePressureSource;
                        break;
                }

                // Each stored status ticks the item at its fixed index. Ticks are only ever set
                // here, so an item stays unchecked when the stored list omits it; a duplicate
                // entry just ticks the same item again.
                foreach (var item in _NngExtendInterfaceOption.SwitchMode_SystemStatusOption)
                {
                    switch (item)
                    {
                        case ExtendInterfaceSystemStatus.LeakageTest:
                            AdditionalStatusList[1].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.Depressurization:
                            AdditionalStatusList[0].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.Pressurization:
                            AdditionalStatusList[2].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.StandByPressurization:
                            AdditionalStatusList[3].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.StandByDepressurization:
                            AdditionalStatusList[4].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.CrossOver:
                            AdditionalStatusList[5].IsChecked = true;
                            break;
                    }
                }

                // The SetPoint and ResetPoint setters do not refresh the sketch. The call that
                // follows recomputes it with the loaded values and the already selected active
                // state.
                SetPoint = _NngExtendInterfaceOption.SwitchMode_Setpoint;
                ResetPoint = _NngExtendInterfaceOption.SwitchMode_Resetpoint;
                RefreshSketchMap();
            }
            else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.WindowMode)
            {
                switch (_NngExtendInterfaceOption.WindowMode_RefProcessVariable)
                {
                    case ExtendInterfaceRefProcessVariable.Pressure:
                        SelectReferenceValue = ReferenceValue.RealTimePressure;
                        break;
                    case ExtendInterfaceRefProcessVariable.VSupply:
                        SelectReferenceValue = ReferenceValue.VacuumSource;
                        break;
                    case ExtendInterfaceRefProcessVariable.Supply:
                        SelectReferenceValue = ReferenceValue.PositivePressureSource;
                        break;
                }

                foreach (var item in _NngExtendInterfaceOption.WindowMode_SystemStatusOption)
                {
                    switch (item)
                    {
                        case ExtendInterfaceSystemStatus.LeakageTest:
                            AdditionalStatusList[1].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.Depressurization:
                            AdditionalStatusList[0].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.Pressurization:
                            AdditionalStatusList[2].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.StandByPressurization:
                            AdditionalStatusList[3].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.StandByDepressurization:
                            AdditionalStatusList[4].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.CrossOver:
                            AdditionalStatusList[5].IsChecked = true;
                            break;
                    }
                }

                LagValue = _NngExtendInterfaceOption.WindowMode_Hysteresis;
                // Lower, Upper and Symbol are all assigned before RefreshDesc, so the description
                // is rebuilt from the loaded values and the unit text.
                WindowRange.Lower = _NngExtendInterfaceOption.WindowMode_Lower;
                WindowRange.Upper = _NngExtendInterfaceOption.WindowMode_Upper;
                WindowRange.Symbol = PUnitText;
                WindowRange.RefreshDesc();
            }
            else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.StatusMode)
            {
                foreach (var item in _NngExtendInterfaceOption.StatusMode_SystemStatusOption)
                {
                    switch (item)
                    {
                        case ExtendInterfaceSystemStatus.LeakageTest:
                            AdditionalStatusList[1].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.Depressurization:
                            AdditionalStatusList[0].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.Pressurization:
                            AdditionalStatusList[2].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.StandByPressurization:
                            AdditionalStatusList[3].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.StandByDepressurization:
                            AdditionalStatusList[4].IsChecked = true;
                            break;
                        case ExtendInterfaceSystemStatus.CrossOver:
                            AdditionalStatusList[5].IsChecked = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the item found by SortIndex, which equals its list position only because the
        /// constructor adds the items in index order. A SortIndex outside 0–5 makes the indexer
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        private void SelectItem(ExtendInfo extendInfo)
        {
            AdditionalStatusList[extendInfo.SortIndex].IsChecked = !AdditionalStatusList[extendInfo.SortIndex].IsChecked;
        }

        /// <summary>
        /// Opens the on-screen keyboard titled with the set-point text, limited to 0–1000 with the
        /// unit suffix, and prefilled with the current value. A confirmed entry is parsed with the
        /// current culture. If it equals ResetPoint, the value is still stored, but a warning is
        /// shown instead of refreshing the sketch. For example, with ResetPoint 9.876, entering
        /// 9.876 keeps CurrentStatus at its old code.
        /// </summary>
        private void EditSetPoint()
        {
            var language = LanguageHelper.LanguageResource;
            DigitalKeyboard keyboard = new(
                language["LAN_SetPoint"],
                new ValueRangeType(0, 1000, $" {PUnitText}"),
                SetPoint.ToString());

            // Only a true dialog result applies the entry; cancelling leaves every field
            // unchanged.
            if (keyboard.ShowDialog().Value)
            {
                SetPoint = double.Parse(keyboard.ReturnValue);
                if (SetPoint == ResetPoint)
                {
                    WarningInfoDialog dialog = new(language["LAN_Tip"], language["LAN_AfterSetOrResetPointTip"], true);
                    dialog.ShowDialog();
                }
                else
                {
                    RefreshSketchMap();
                }
            }
        }

        /// <summary>
        /// Mirrors EditSetPoint for the reset point, with the same equality rule: the value is
        /// stored, the warning is shown and the sketch is not refreshed.
        /// </summary>
        private void EditResetPoint()
        {
            var language = LanguageHelper.LanguageResource;
            DigitalKeyboard keyboard = new(
                language["LAN_ResetPoint"],
                new ValueRangeType(0, 1000, $" {PUnitText}"),
                ResetPoint.ToString());

            if (keyboard.ShowDialog().Value)
            {
                ResetPoint = double.Parse(keyboard.ReturnValue);
                if (SetPoint == ResetPoint)
                {
                    WarningInfoDialog dialog = new(language["LAN_Tip"], language["LAN_AfterSetOrResetPointTip"], true);
                    dialog.ShowDialog();
                }
                else
                {
                    RefreshSketchMap();
                }
            }
        }

        /// <summary>
        /// Stores the confirmed lag value without touching the sketch code.
        /// </summary>
        private void EditLagValue()
        {
            var language = LanguageHelper.LanguageResource;
            DigitalKeyboard keyboard = new(
                language["LAN_Lag"],
                new ValueRangeType(0, 1000, $" {PUnitText}"),
                LagValue.ToString());

            if (keyboard.ShowDialog().Value)
            {
                LagValue = double.Parse(keyboard.ReturnValue);
            }
        }

        /// <summary>
        /// Passes WindowRange itself to the keyboard to supply the starting bounds. On confirm it
        /// copies the returned Lower and Upper into that same object and rebuilds its description.
        /// Symbol is left as it was.
        /// </summary>
        private void EditWindowRange()
        {
            var language = LanguageHelper.LanguageResource;
            DigitalKeyboard keyboard = new(
                language["LAN_SetpointLimit"],
                WindowRange,
                new ValueRangeType(0, 1000, $" {PUnitText}"));

            if (keyboard.ShowDialog().Value)
            {
                WindowRange.Lower = keyboard.RangeUnitKeyBoardReturnValue.Lower;
                WindowRange.Upper = keyboard.RangeUnitKeyBoardReturnValue.Upper;
                WindowRange.RefreshDesc();
            }
        }

        /// <summary>
        /// Only Switch and Window modes open the sketch window; the other modes do nothing. The
        /// title, mode and current CurrentStatus are set on the window's view model before the
        /// modal ShowDialog, so the window opens showing the state computed here.
        /// </summary>
        private void Zoom()
        {
            var language = LanguageHelper.LanguageResource;
            if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.SwitchMode)
            {
                SketchMapWindow sketchMapWindow = new();
                (sketchMapWindow._ViewModel as SketchMapViewModel).Title = language["LAN_SwitchModeHint"];
                (sketchMapWindow._ViewModel as SketchMapViewModel).ExpansionInterfaceMode = ExpansionInterfaceMode.SwitchMode;
                (sketchMapWindow._ViewModel as SketchMapViewModel).CurrentStatus = CurrentStatus;
                sketchMapWindow.ShowDialog();
            }
            else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.WindowMode)
            {
                SketchMapWindow sketchMapWindow = new();
                (sketchMapWindow._ViewModel as SketchMapViewModel).Title = language["LAN_WindowModeHint"];
                (sketchMapWindow._ViewModel as SketchMapViewModel).ExpansionInterfaceMode = ExpansionInterfaceMode.WindowMode;
                (sketchMapWindow._ViewModel as SketchMapViewModel).CurrentStatus = CurrentStatus;
                sketchMapWindow.ShowDialog();
            }
        }

        #region 重写

        /// <summary>
        /// options and _NngExtendInterfaceOption refer to the same instance, so a write through
        /// either name lands in the same object. The active state is written for every mode, and
        /// only the selected mode's fields are overwritten. Manual and ZeroReturner store nothing
        /// but RunningMode, and the fields of other modes keep their earlier values.
        /// </summary>
        public override void Save()
        {
            NngExtendInterfaceOption options = _NngExtendInterfaceOption;

            if (SelectActiveState == ActiveState.Close)
                options.ActiveState = SwitchStatus.Closed;
            else if (SelectActiveState == ActiveState.Open)
                options.ActiveState = SwitchStatus.Opened;

            if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.SwitchMode)
            {
                options.RunningMode = ExtendInterfaceRunningMode.Switch;

                if (SelectReferenceValue == ReferenceValue.RealTimePressure)
                    options.SwitchMode_RefProcessVariable = ExtendInterfaceRefProcessVariable.Pressure;
                else if (SelectReferenceValue == ReferenceValue.VacuumSource)
                    options.SwitchMode_RefProcessVariable = ExtendInterfaceRefProcessVariable.VSupply;
                else if (SelectReferenceValue == ReferenceValue.PositivePressureSource)
                    options.SwitchMode_RefProcessVariable = ExtendInterfaceRefProcessVariable.Supply;

                // Clearing before rebuilding keeps repeated saves from adding duplicates. Only
                // indices 0–2 (Depressurization, LeakageTest, Pressurization) are read here. For
                // example, items 1 and 4 ticked give just [LeakageTest].
                options.SwitchMode_SystemStatusOption.Clear();
                for (int i = 0; i < 3; i++)
                {
                    if (AdditionalStatusList[i].IsChecked)
                    {
                        ExtendInterfaceSystemStatus extendInterfaceSystemStatus =
                        (ExtendInterfaceSystemStatus)Enum.Parse(typeof(ExtendInterfaceSystemStatus), AdditionalStatusList[i].Tag);
                        options.SwitchMode_SystemStatusOption.Add(extendInterfaceSystemStatus);
                    }
                }

                _NngExtendInterfaceOption.SwitchMode_Setpoint = SetPoint;
                _NngExtendInterfaceOption.SwitchMode_Resetpoint = ResetPoint;
            }
            else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.WindowMode)
            {
                options.RunningMode = ExtendInterfaceRunningMode.Window;

                if (SelectReferenceValue == ReferenceValue.RealTimePressure)
                    options.WindowMode_RefProcessVariable = ExtendInterfaceRefProcessVariable.Pressure;
                else if (SelectReferenceValue == ReferenceValue.VacuumSource)
                    options.WindowMode_RefProcessVariable = ExtendInterfaceRefProcessVariable.VSupply;
                else if (SelectReferenceValue == ReferenceValue.PositivePressureSource)
                    options.WindowMode_RefProcessVariable = ExtendInterfaceRefProcessVariable.Supply;

                // As in Switch mode, the list is cleared and rebuilt from indices 0–2 only.
                options.WindowMode_SystemStatusOption.Clear();
                for (int i = 0; i < 3; i++)
                {
                    if (AdditionalStatusList[i].IsChecked)
                    {
                        ExtendInterfaceSystemStatus extendInterfaceSystemStatus =
                        (ExtendInterfaceSystemStatus)Enum.Parse(typeof(ExtendInterfaceSystemStatus), AdditionalStatusList[i].Tag);
                        options.WindowMode_SystemStatusOption.Add(extendInterfaceSystemStatus);
                    }
                }

                _NngExtendInterfaceOption.WindowMode_Hysteresis = LagValue;
                _NngExtendInterfaceOption.WindowMode_Lower = WindowRange.Lower;
                _NngExtendInterfaceOption.WindowMode_Upper = WindowRange.Upper;
            }
            else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.StatusMode)
            {
                options.RunningMode = ExtendInterfaceRunningMode.Status;

                options.StatusMode_SystemStatusOption.Clear();
                // Status mode considers all six items, in index order.
                foreach (var item in AdditionalStatusList)
                {
                    if (item.IsChecked)
                    {
                        ExtendInterfaceSystemStatus extendInterfaceSystemStatus =
                        (ExtendInterfaceSystemStatus)Enum.Parse(typeof(ExtendInterfaceSystemStatus), item.Tag);
                        options.StatusMode_SystemStatusOption.Add(extendInterfaceSystemStatus);
                    }
                }
            }
            else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.ManualMode)
            {
                options.RunningMode = ExtendInterfaceRunningMode.Manual;
            }
            else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.ZeroMode)
            {
                options.RunningMode = ExtendInterfaceRunningMode.ZeroReturner;
            }

            var isSuccess = false;

            if (!isSuccess)
            {
                var language = LanguageHelper.LanguageResource;
                InformationDialog informationDialog = new(language["LAN_Save"],
                    CombineMultiLanguage(new List<string>() { language["LAN_Save"], language["LAN_Failed"] }), false);
                informationDialog.ShowDialog();
            }
            else
            {
                RaiseCloseRequest(true);
            }
        }

        #endregion

        /// <summary>
        /// Maps the mode and active state to a sketch code. In Switch mode, Close gives 1 when
        /// SetPoint &gt; ResetPoint and 3 otherwise; Open gives 2 or 4 in the same way. In Window
        /// mode, Close gives 2 and Open gives 1. Because the comparison is strict, equal points
        /// fall to 3 or 4. For example, with the start values 12.345 &gt; 9.876 and Close, the code
        /// is 1; raising ResetPoint to 15 makes it 3. Any other mode, or a null state, leaves
        /// CurrentStatus unchanged.
        /// </summary>
        private void RefreshSketchMap()
        {
            if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.SwitchMode)
            {
                if (SelectActiveState == ActiveState.Close)
                {
                    CurrentStatus = SetPoint > ResetPoint ? 1 : 3;
                }
                else if (SelectActiveState == ActiveState.Open)
                {
                    CurrentStatus = SetPoint > ResetPoint ? 2 : 4;
                }
            }
            else if (SelectExpansionInterfaceMode == ExpansionInterfaceMode.WindowMode)
            {
                if (SelectActiveState == ActiveState.Close)
                {
                    CurrentStatus = 2;
                }
                else if (SelectActiveState == ActiveState.Open)
                {
                    CurrentStatus = 1;
                }
            }
        }
    }
}
