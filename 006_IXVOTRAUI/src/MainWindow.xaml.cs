/*
 * Code-behind for the main tool window, with two step-mode value types and a manual step view
 * model defined beside it. On load, the window closes any self-test window passed to the
 * constructor, then checks module calibration dates and shows a warning dialog for online modules
 * whose reminder is due. Clicking the range switch reads live data and range info from
 * ControllerAPI once. It then builds range menu items per module, with icon keys from
 * GetIconSource, and shows a modal liquid or gas range menu. StepMode and StepTripMode are struct
 * enumerations whose localized names are read again from the language resources each time their
 * type list is fetched, and their equality depends only on Id.
 */
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ToolWindow = Framework.ToolWindow;


namespace IXVOTRA.UI
{

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : ToolWindow
    {
        /// <summary>
        /// Held only until this window has loaded; MainWindow_Loaded closes it and clears the
        /// reference, so it stays open until then.
        /// </summary>
        private SelfTestWindow _SelfTestWindow = null;
        /// <summary>
        /// The view model is created together with the window; a null selfTestWindow leaves nothing
        /// to close on load.
        /// </summary>
        public MainWindow(SelfTestWindow selfTestWindow = null)
        {
            InitializeComponent();
            _ViewModel = new MainViewModel(this);
            if (selfTestWindow != null)
                _SelfTestWindow = selfTestWindow;
            // Closing the self-test window and the calibration check wait for Loaded instead of
            // running in the constructor.
            this.Loaded += MainWindow_Loaded ;
        }
        /// <summary>
        /// Because the reference is cleared after closing, the self-test window is closed at most
        /// once, even if Loaded is raised again; the calibration check runs on every Loaded.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_SelfTestWindow != null)
            {
                _SelfTestWindow.Close();
                _SelfTestWindow = null;
            }
            // This may show a modal dialog, so the handler does not return until the user
            // dismisses it.
            CheckCalibrationRemind();
        }
        /// <summary>
        /// Every menu item takes its state from the single snapshot read at the start of the click.
        /// Auto items can be checked only in Auto mode, and manual items only in Manual mode when
        /// their range is selected.
        /// </summary>
        private void bdSwitchRange_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The key tone plays before the module check, so a click still makes a sound when no
            // menu is shown.
            if (UserConfig.Instance.IsEnableButtonTone) MaterialDesignThemesBase.SoundHelper.PlayKeyTone();
            // Board type and selection mode are read once here and used for every item, so the
            // menu reflects one live-data state.
            IXVOTRA.NngClient.Model.LiveData liveData = ControllerAPI.GetLiveData();
            var controllerType = liveData.BoardType;
            var rangeSelectionMode = liveData.RangeSelectionMode;
            NngControlRangeInfo rangeInfo = ControllerAPI.GetRangeInfo();
            // With no modules, no menu is built, and the Modules[0] lookups in the gas branch
            // below are never reached.
            if (rangeInfo.Modules.Count == 0) return;
           
            // Both menus are built on every click but only one is filled and shown: Liquid boards
            // use the liquid menu, every other board type uses the gas menu.
            SelectRangeMenuLiquidWindow selectRangeMenu = new SelectRangeMenuLiquidWindow();
            SelectRangeMenuGasWindow selectRangeMenuGas = new SelectRangeMenuGasWindow();

            var resourceDic = LanguageHelper.LanguageResource;
            //PM XIGA
            if (controllerType == Common.Enum.ControllerBoardType.Liquid)
            {
                // Each menu is placed under the identify bar and sized to the switch button's
                // current rendered width.
                selectRangeMenu.TopMargin = gdIdentifyBar.ActualHeight;
                selectRangeMenu.RangeItemWidth = bdSwitchRange.ActualWidth; ;
                selectRangeMenu.MenuItemList.Clear();
            }
            else
            {
                selectRangeMenuGas.TopMargin = gdIdentifyBar.ActualHeight;
                selectRangeMenuGas.RangeItemWidth = bdSwitchRange.ActualWidth;
                // The gas Auto item gets one of two fixed widths: with 2 or more modules it is
                // 882, with exactly 1 module it is 440.
                selectRangeMenuGas.AutoRangeItemWidth = (rangeInfo.Modules.Count > 1 ? 882 : 440);
                selectRangeMenuGas.MenuItemList.Clear();

                // On non-Liquid boards, one Auto item serves the whole menu. Its unit and command
                // come from the first module and its first range. For example, a ControlRangeIndex
                // of 3 gives the command parameter "3Auto".
                RangeMenuItem autoRange = new RangeMenuItem();
                autoRange.Unit = rangeInfo.Modules[0].AutoRangePUnitText;
                autoRange.Range = resourceDic["LAN_AutoRange"];
                autoRange.RangeTag = "Auto";
                // This item is checked from the selection mode alone, while each Liquid Auto item
                // also needs a selected range in its module.
                autoRange.IsChecked = rangeSelectionMode == Common.Enum.RangeSelectionMode.Auto;
                autoRange.CommandParameter = rangeInfo.Modules[0].Ranges[0].ControlRangeIndex.ToString() + "Auto";
                string IconSource = string.Empty,
                    SelectedIconSource = string.Empty;
                GetIconSource(controllerType, rangeInfo.Modules[0].BoardPMType, ref IconSource, ref SelectedIconSource);
                autoRange.IconSource = IconSource;
                autoRange.SelectedIconSource = SelectedIconSource;
                // Only the second module adds a second icon, so a third or later module is not
                // shown on the shared Auto item.
                if (rangeInfo.Modules.Count > 1)
                {
                    autoRange.IsShowIcon2 = true;
                    string IconSource2 = string.Empty,
                        SelectedIconSource2 = string.Empty;
                    GetIconSource(controllerType, rangeInfo.Modules[1].BoardPMType, ref IconSource2, ref SelectedIconSource2);
                    autoRange.IconSource2 = IconSource2;
                    autoRange.SelectedIconSource2 = SelectedIconSource2;
                }

                autoRange.Tag = "Auto";
                selectRangeMenuGas.AutoRangeMenuItem = autoRange;

            }
            // One ModuleMenuItem is built per module, in Modules order, and added to whichever
            // menu matches the board type.
            for (int i = 0; i < rangeInfo.Modules.Count; i++)
            {
                ModuleMenuItem item = new ModuleMenuItem();
                //PM XIGA
                if (controllerType == Common.Enum.ControllerBoardType.Liquid)
                {
                    // On Liquid, each module gets its own Auto item at the top of its list, built
                    // from that module's first range. It is checked only in Auto mode, and only
                    // for a module that has a selected range.
                    RangeMenuItem autoRange = new RangeMenuItem();
                    autoRange.Unit = rangeInfo.Modules[i].Ranges[0].UnitText;
                    autoRange.Range = resourceDic["LAN_AutoRange"];
                    autoRange.RangeTag = "Auto";
                    autoRange.IsChecked = rangeSelectionMode == Common.Enum.RangeSelectionMode.Auto && rangeInfo.Modules[i].Ranges.Where(x => x.IsSelected).Count() > 0;
                    autoRange.CommandParameter = rangeInfo.Modules[i].Ranges[0].ControlRangeIndex.ToString() + "Auto";
                    string IconSource = string.Empty,
                        SelectedIconSource = string.Empty;
                    GetIconSource(controllerType, rangeInfo.Modules[i].BoardPMType, ref IconSource, ref SelectedIconSource);
                    autoRange.IconSource = IconSource;
                    autoRange.SelectedIconSource = SelectedIconSource;
                    autoRange.Tag = "Auto";
                    item.RangeList.Add(autoRange);
                }

                // Manual items carry the bare ControlRangeIndex, such as "3", and the tag
                // "Manual", which keeps them apart from Auto items whose parameter ends in "Auto".
                for (int j = 0; j < rangeInfo.Modules[i].Ranges.Count; j++)
                {
                    RangeMenuItem subItem = new RangeMenuItem();
                    subItem.Unit = rangeInfo.Modules[i].Ranges[j].UnitText;
                    subItem.Range = rangeInfo.Modules[i].Ranges[j].RangeTextWithoutUnit;
                    subItem.RangeTag = rangeInfo.Modules[i].Ranges[j].RangeIndexName;
                    subItem.IsChecked = rangeSelectionMode == Common.Enum.RangeSelectionMode.Manual && rangeInfo.Modules[i].Ranges[j].IsSelected;
                    subItem.CommandParameter = rangeInfo.Modules[i].Ranges[j].ControlRangeIndex.ToString();
                    subItem.Tag = "Manual";
                    string IconSource = string.Empty,
                        SelectedIconSource = string.Empty;
                    // The icon depends only on the module and the board type, so every range of
                    // one module gets the same icon pair.
                    GetIconSource(controllerType, rangeInfo.Modules[i].BoardPMType, ref IconSource, ref SelectedIconSource);
                    subItem.IconSource = IconSource;
                    subItem.SelectedIconSource = SelectedIconSource;
                    item.RangeList.Add(subItem);
                }

                if (controllerType == Common.Enum.ControllerBoardType.Liquid)  
                {
                    selectRangeMenu.MenuItemList.Add(item);
                }
                else
                {
                    selectRangeMenuGas.MenuItemList.Add(item);
                }
            }
            //PM XIGA
            if (controllerType == Common.Enum.ControllerBoardType.Liquid)
            {
                // ShowDialog is modal, so the click handler returns only after the menu closes;
                // the other menu window built above is never shown.
                selectRangeMenu.ShowDialog();
            }
            else
            {
                selectRangeMenuGas.ShowDialog();
            }
        }

        /// <summary>
        /// Icon names are resource keys. PMX and PMXIG modules, and any unlisted type, leave both
        /// refs unchanged, so callers start them as empty strings. PMH depends on the
        /// controller board type as well.
        /// </summary>
        private void GetIconSource(ControllerBoardType controllerBoardType,BoardPMType boardPMType,ref string IconSource, ref string SelectedIconSource)
        {
            switch (boardPMType)
            {
                case BoardPMType.PMX:
                    break;
                case BoardPMType.PMXIG:
                    break;
                // PMHC gets the int keys on every board type, the same keys PMH gets on Liquid
                // boards.
                case BoardPMType.PMHC:
                    IconSource = "intModule_Range_DrawingImage";
                    SelectedIconSource = "intModule_White_Range_DrawingImage";
                    break;
                case BoardPMType.PMH:
                    // For example, a PMH module on a Gas board gets the pmh keys and on a Liquid
                    // board the int keys; on any other board type, both refs keep the values they
                    // came in with.
                    if(controllerBoardType == ControllerBoardType.Gas)
                    {
                        IconSource = "pmhModule_Range_DrawingImage";
                        SelectedIconSource = "pmhModule_White_Range_DrawingImage";
                    }
                    else if(controllerBoardType == ControllerBoardType.Liquid)
                    {
                        IconSource = "intModule_Range_DrawingImage";
                        SelectedIconSource = "intModule_White_Range_DrawingImage";
                    }
                    break;
                case BoardPMType.PML:
                    IconSource = "pmlModule_Range_DrawingImage";
                    SelectedIconSource = "pmlModule_White_Range_DrawingImage";
                    break;
                // ExtA and ExtB share the ext keys, and ATM and BPM share the atm keys, with no
                // dependence on board type.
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

        /// <summary>
        /// Collects the online modules whose calibration reminder is due and, if there are any,
        /// lists them in a modal warning. A null reminder config from ModuleAPI skips the whole
        /// check.
        /// </summary>
        private void CheckCalibrationRemind()
        {
            var remindConfig = ModuleAPI.GetModuleCalibrationRemindConfig();
            if (remindConfig == null)
                return;

            // Decides whether one reminder setting is due. A disabled setting never fires.
            // FixedDateTime fires once the current time reaches RemindDate, whatever the
            // calibration date. Period fires when the whole days since calibration reach
            // RemindDays. For example, calibration 30 days and 5 hours ago with RemindDays 30
            // fires. An unparsable date, or any other remind type, gives false.
            Func<string, NngRemindTime, bool> checkCaliDateSxpire = (dateStr, config) =>
            {
                if (!config.Enable)
                    return false;
                if (config.Type == RemindType.FixedDateTime)
                {
                    return DateTime.Now >= config.RemindDate;
                }
                else
                {
                    // TryParse is given no format or culture, so the date string is read with the
                    // current culture's rules.
                    if (!DateTime.TryParse(dateStr, out var caliDateTime))
                        return false;

                    if (config.Type == RemindType.Period)
                    {
                        // TimeSpan.Days is truncated toward zero, so 29 days and 23 hours counts
                        // as 29; a calibration date in the future gives a negative count and never
                        // fires.
                        return (DateTime.Now - caliDateTime).Days >= config.RemindDays;
                    }
                }
                return false;
            };
            // Same icon keys as GetIconSource, but only the unselected variant. This one reads the
            // live board type on every call, and unlike GetIconSource, it maps PML to the
            // int icon on Liquid boards.
            Func<BoardPMType, string> getPMIcon = t => 
            {
                // If the live-data call returns null, the board type is null, which is not Liquid,
                // so PMH and PML fall back to their gas icons.
                var lastControllBoardType = ControllerAPI.GetNngLiveData()?.BoardType; 
                switch (t)
                {
                    case BoardPMType.PMH:
                        return lastControllBoardType == ControllerBoardType.Liquid ? $"intModule_Range_DrawingImage" : $"pmhModule_Range_DrawingImage";
                    case BoardPMType.PML:
                        return lastControllBoardType == ControllerBoardType.Liquid ? $"intModule_Range_DrawingImage" : $"pmlModule_Range_DrawingImage";
                    case BoardPMType.ExtA:
                    case BoardPMType.ExtB:
                        return $"extModule_Range_DrawingImage";
                    case BoardPMType.ATM:
                    case BoardPMType.BPM:
                        return $"atmModule_Range_DrawingImage";
                    // PMX, PMXIG, PMHC and any other value get an empty icon key.
                    default:
                        return $"";
                };

            };

            // Every BoardPMType value is probed by its integer index. A module is kept only if it
            // has a calibration date and is online; ExtB and any unlisted type are never
            // reminded.
            var itemList = Enum.GetValues<BoardPMType>().Select(x => ( ModuleAPI.GetModuleInfoByIndex((int)x), ModuleAPI.GetCalDateWithoutRole((int)x), x, getPMIcon(x))).Where(x =>
            {
                // In the tuple, Item1 is the module info, Item2 the calibration date string, x the
                // enum value and Item4 the icon key. A null date drops the module before IsOnline
                // is read.
                if (x.Item2 == null || !x.Item1.IsOnline)
                    return false;

                // PMH and PML share the inner-module setting, ExtA uses the external-module
                // setting, and ATM and BPM share the ATM setting.
                switch (x.x)
                {
                    case BoardPMType.PMH:
                    case BoardPMType.PML:
                        return checkCaliDateSxpire(x.Item2, remindConfig.InnerModuleRemindTime);
                    case BoardPMType.ExtB:
                        return false;
                    case BoardPMType.ExtA:
                        return checkCaliDateSxpire(x.Item2, remindConfig.ExterModuleRemindTime);
                    case BoardPMType.ATM:
                    case BoardPMType.BPM:
                        return checkCaliDateSxpire(x.Item2, remindConfig.ATMModuleRemindTime);
                }
                return false;
            }).ToList();

            // The warning dialog appears only when at least one module is due.
            if (itemList != null && itemList.Count > 0)
            {
                CalibrationRemindWarningDialog warningInfo = new CalibrationRemindWarningDialog();
                itemList.ForEach(x => 
                {
                    // Each due module becomes one row with its icon key, serial number, the text
                    // of all its ranges and its date. An empty date reaches this point only
                    // through a FixedDateTime setting, because Period needs a date that parses,
                    // and it is shown as "------".
                    warningInfo.RemindWarningInfos.Add(new CalibrationRemindWarningDialog.RemindWarningInfo() 
                    {
                        Icon = x.Item4,
                        SN = x.Item1.SN,
                        RangeList = x.Item1.Ranges.Select(r=>r.RangeText).ToList(),
                        CalibrationDate = string.IsNullOrEmpty(x.Item2)? "------" : x.Item2
                    });
                });
                // The reminder settings window opens only when the password keyboard returns true;
                // a false or null result does nothing.
                warningInfo.RemindButtonClickedAction = () => 
                {
                    string s = string.Empty;
                    var ret = OpenPasswordKeyboard(ref s);
                    if (ret.HasValue && ret.Value)
                    {
                        CalibrationRemindWindow remindSettingWindow = new CalibrationRemindWindow();
                        var ret2 = remindSettingWindow.ShowDialog();
                    }
                };
                // The dialog is modal, so CheckCalibrationRemind and the Loaded handler wait here
                // until the warning closes.
                warningInfo.ShowDialog();
            }
        }
        /// <summary>
        /// Shows the digital keyboard with the localized password label, the configured password
        /// list and the localized error text. It copies the keyboard's ReturnValue into
        /// strReturnValue whatever the dialog result is, and passes on the nullable result from
        /// ShowDialog unchanged.
        /// </summary>
        private bool? OpenPasswordKeyboard(ref string strReturnValue)
        {
            var resourceDic = LanguageHelper.LanguageResource;
            string mode = resourceDic["LAN_Password"];
            List<string> passwords = Configuration.SystemConfig.Instance.Passwords;
            string passwordErrorstr = resourceDic["LAN_PasswordIsError"];
            DigitalKeyboard KeyBoard = new DigitalKeyboard(mode, string.Empty, 0, false, true, false, false, passwords, true, passwordErrorstr);
            var ret = KeyBoard.ShowDialog();
            strReturnValue = KeyBoard.ReturnValue;
            return ret;
        }
    }

    /// <summary>
    /// Struct enumeration of step modes with fixed integer ids and localized names. The cached
    /// instances are rebuilt from LanguageResource by the static constructor and by every
    /// GetTypeList call, so names follow a language change only after such a call.
    /// </summary>
    public struct StepMode
    {
        #region mode define
        public const int UNKNOWN = 0;
        public const int STEPPOINT = 1;
        public const int PERCENTAGE = 2;
        public const int ENGINEERINGUNIT = 3;
        public const int CUSTOM = 4;
        #endregion

        private static StepMode _Unknown;
        private static StepMode _StepPoint;
        private static StepMode _Percentage;
        private static StepMode _EngineeringUnit;
        private static StepMode _Custom;
        /// <summary>
        /// Only Id defines identity; Name is display text, and ==, Equals and GetHashCode ignore
        /// it.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Returns the instance cached by the most recent RefreshList, so its Name is from the
        /// language active at that time.
        /// </summary>
        public static StepMode Unknown
        {
            get { return _Unknown; }
        }

        public static StepMode StepPoint
        {
            get{ return _StepPoint; }
        }
        public static StepMode Percentage
        {
            get { return _Percentage; }
        }
        public static StepMode EngineeringUnit
        {
            get { return _EngineeringUnit; }
        }
        public static StepMode Custom
        {
            get { return _Custom; }
        }
        
        /// <summary>
        /// Fills the cached instances before any static member is used; if LanguageResource throws
        /// here, the type fails with a TypeInitializationException.
        /// </summary>
        static StepMode()
        {
            RefreshList();
        }

        private StepMode(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
        /// <summary>
        /// Unknown is left out of the list, so Parse never returns it by lookup. Each call rebuilds
        /// every cached instance first.
        /// </summary>
        public static List<StepMode> GetTypeList()
        {
            RefreshList();
            var list = new List<StepMode>() { _StepPoint, _Percentage, _EngineeringUnit, _Custom };
            return list;
        }

        private static void RefreshList()
        {
            var resourceDic = LanguageHelper.LanguageResource;
            _Unknown = new StepMode(UNKNOWN, resourceDic["LAN_Unknown"]);
            _StepPoint = new StepMode(STEPPOINT,resourceDic["LAN_StepPoint"]);
            _Percentage = new StepMode(PERCENTAGE,resourceDic["LAN_Percentage"]);
            _EngineeringUnit = new StepMode(ENGINEERINGUNIT,resourceDic["LAN_EngineeringUnit"]);
            _Custom = new StepMode(CUSTOM,resourceDic["LAN_Custom"]);
        }

        /// <summary>
        /// Returns the localized Name, so bindings and string formatting show it directly.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// A default(StepMode) has Id 0 and so compares equal to Unknown, even though its Name is
        /// null.
        /// </summary>
        public static bool operator ==(StepMode p1, StepMode p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(StepMode p1, StepMode p2)
        {
            return p1.Id != p2.Id;
        }
        /// <summary>
        /// A null or non-StepMode argument makes the unboxing cast throw; the exception is caught
        /// and the result is false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                var ret = (StepMode)obj;
                return this.Id == ret.Id;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// True for Id 0, which also covers default(StepMode) and the result of Parse for an id
        /// that is not in the list.
        /// </summary>
        public bool IsUnknown()
        {
            return this.Id == Unknown.Id;
        }
        /// <summary>
        /// Hashing by Id keeps GetHashCode consistent with Equals and ==.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Id;
        }
        /// <summary>
        /// Looks the id up in a freshly refreshed list. Parse(2) returns Percentage, while Parse(0)
        /// or Parse(5) returns default(StepMode), with Id 0 and a null Name.
        /// </summary>
        public static StepMode Parse(int id)
        {
            var _list = StepMode.GetTypeList();
            return _list.FirstOrDefault(t => t.Id == id);
        }
    }
    /// <summary>
    /// Follows the same pattern as StepMode for trip direction: Round and Single with localized
    /// names, and Unknown at 0.
    /// </summary>
    public struct StepTripMode
    {
        #region step mode define
        public const int UNKNOWN = 0;
        public const int ROUND = 1;
        public const int SINGLE = 2;

        #endregion

        private static StepTripMode _Unknown;
        private static StepTripMode _Round;
        private static StepTripMode _Single;
        public int Id { get; set; }
        public string Name { get; set; }

        public static StepTripMode Unknown
        {
            get { return _Unknown; }
        }

        public static StepTripMode Round
        {
            get{ return _Round; }
        }
        
        public static StepTripMode Single
        {
            get{ return _Single; }
        }
     
        static StepTripMode()
        {
            RefreshList();
        }

        private StepTripMode(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }
        /// <summary>
        /// Lists only Round and Single, so Parse with any id other than 1 or 2 gives
        /// default(StepTripMode), whose Id 0 makes IsUnknown true.
        /// </summary>
        public static List<StepTripMode> GetTypeList()
        {
            RefreshList();
            var list = new List<StepTripMode>() {_Round, _Single};
            return list;
        }

        private static void RefreshList()
        {
            var resourceDic = LanguageHelper.LanguageResource;
            _Unknown = new StepTripMode(UNKNOWN, resourceDic["LAN_Unknown"]);
            _Round = new StepTripMode(ROUND,resourceDic["LAN_RoundTrip"]);
            _Single = new StepTripMode(SINGLE,resourceDic["LAN_OneWay"]);
        }

        public override string ToString()
        {
            return Name;
        }

        public static bool operator ==(StepTripMode p1, StepTripMode p2)
        {
            return p1.Id == p2.Id;
        }
        public static bool operator !=(StepTripMode p1, StepTripMode p2)
        {
            return p1.Id != p2.Id;
        }
        public override bool Equals(object obj)
        {
            try
            {
                var ret = (StepTripMode)obj;
                return this.Id == ret.Id;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public bool IsUnknown()
        {
            return this.Id == Unknown.Id;
        }
        public override int GetHashCode()
        {
            return this.Id;
        }
        /// <summary>
        /// For example, Parse(1) returns Round with a newly localized name, because GetTypeList
        /// refreshes first.
        /// </summary>
        public static StepTripMode Parse(int id)
        {
            var _list = StepTripMode.GetTypeList();
            return _list.FirstOrDefault(t => t.Id == id);
        }
    }


    /// <summary>
    /// Bindable texts for manual custom stepping. The previous and next point texts start empty,
    /// while index and count show "---" until they are set. Each setter raises PropertyChanged only
    /// when the value changes.
    /// </summary>
    public class ManualCustomStep : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        private string _NextPointText = string.Empty;
        public string NextPointText
        {
            set
            {
                SetProperty(ref _NextPointText, value);
            }
            get
            {
                return _NextPointText;
            }
        }

        private string _PreviousPointText = string.Empty ;
        public string PreviousPointText
        {
            set
            {
                SetProperty(ref _PreviousPointText,value);
            }
            get
            {
                return _PreviousPointText;
            }
        }

        /// <summary>
        /// "---" is what binding shows before any index is assigned; CountText uses the same
        /// placeholder.
        /// </summary>
        private string _IndexText = "---";
        public string IndexText
        {
            set
            {
                SetProperty(ref _IndexText ,value);
            }
            get
            {
                return _IndexText;
            }
        }

        private string _CountText = "---";
        public string CountText
        {
            set
            {
                SetProperty(ref _CountText ,value);
            }
            get
            {
                return _CountText;
            }
        }
    }
}
