/*
 * Builds the list of diagnostic and maintenance entries the current role may open, shows it a page
 * at a time, and acts on whichever entry is clicked. The constructor stores the role and has
 * InitDatas pick entries by role and by ControllerAPI.IsLiquidControl. RefreshData then fixes the
 * page count, and RefreshShowDataList cuts the visible slice into ShowDatas. Paging state lives in
 * PagingConfig and is changed by the page callback and by the two wrap-around flip commands, each
 * followed by a fresh slice. Click switches on an entry's CommandParameter string and mostly opens
 * a modal window; a few keys instead call ScreenCheckAPI, start an external program, or, after
 * confirmation, open Explorer and end processes by name.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 诊断测试视图模型
    /// </summary>
    public class DiagnoseTestViewModel : WindowViewModelBase
    {
        #region 字段
        /// <summary>
        /// Role chosen by the caller. InitDatas keys the entry list on it, and Click passes it on
        /// to the system log window and the maintenance window.
        /// </summary>
        NngCalibrationRole _Role;
        /// <summary>
        /// Paging state shared by the page callback, the flip commands and the slicing code.
        /// PageNumber is read as 1-based, and 0 only appears when the list is empty.
        /// </summary>
        PagingConfig _PagingConfig;
        /// <summary>
        /// Every entry the role may see, in display order. It is only replaced as a whole, by
        /// RefreshData.
        /// </summary>
        ObservableCollection<ShowSetting> _AllDatas;
        /// <summary>
        /// The slice of AllDatas for the current page. It is rebuilt as a new collection on each
        /// refresh rather than edited in place.
        /// </summary>
        ObservableCollection<ShowSetting> _ShowDatas;
        #endregion

        #region 属性
        /// <summary>
        /// 点击事件
        /// </summary>
        public ICommand ClickCommand { get; private set; }
        /// <summary>
        /// 向上翻页(转盘模式)
        /// </summary>
        public ICommand SlideFlipUpCommand { get; private set; }
        /// <summary>
        /// 向下翻页(转盘模式)
        /// </summary>
        public ICommand SlideFlipDownCommand { get; private set; }
        /// <summary>
        /// 分页设置
        /// </summary>
        public PagingConfig PagingConfig { get => _PagingConfig; set => SetProperty(ref _PagingConfig, value); }
        /// <summary>
        /// 所有设置
        /// </summary>
        public ObservableCollection<ShowSetting> AllDatas { get => _AllDatas; set => SetProperty(ref _AllDatas, value); }
        /// <summary>
        /// 设置显示在界面上
        /// </summary>
        public ObservableCollection<ShowSetting> ShowDatas { get => _ShowDatas; set => SetProperty(ref _ShowDatas, value); }
        #endregion

        #region 构造函数
        /// <summary>
        /// 诊断测试视图模型
        /// </summary>
        public DiagnoseTestViewModel(NngCalibrationRole role)
        {
            // The generic command hands the clicked entry to Click as its parameter; the two flip
            // commands take no parameter.
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);

            // _Role must be set before InitDatas runs, because that method switches on it.
            // Swapping these lines would build the list from whatever value the field still held.
            _Role = role;
            var showSettings = InitDatas();
            // PagingConfig must exist before RefreshData runs, because RefreshData reads
            // ItemsCountPerPage and writes PageCount and PageNumber. The callback reads the
            // PagingConfig property, so it relies on being invoked after this assignment
            // completes. When it runs, it stores the chosen page index and rebuilds the visible
            // slice.
            PagingConfig = new PagingConfig(1, 6, (pageIndex) =>
            {
                PagingConfig.PageNumber = pageIndex;
                RefreshShowDataList();
            });
            // Loads the list, computes the page count, clamps the page number and fills ShowDatas
            // for the first view.
            RefreshData(showSettings);
        }
        #endregion

        #region 方法

        #region 初始化界面参数
        /// <summary>
        /// Returns a new list of entries for the current role and controller kind. Each entry's
        /// CommandParameter is the key Click switches on, while Name and Icon only drive the
        /// display, so a label can differ from its key. For example, the warning log entry opens
        /// through "SystemOperationLog", and the system debugging entry opens through
        /// "AssemblyManualTest". A role other than the three handled ones gets an empty list.
        /// </summary>
        List<ShowSetting> InitDatas()
        {
            // The language resource is fetched once and indexed by key for each label. A few
            // entries, such as the remote instruct log and the touch test, use fixed English names
            // instead.
            var r = LanguageHelper.LanguageResource;

            var Datas = new List<ShowSetting>();
            // Liquid controllers get the fluid circuit entry. Otherwise the gas circuit entry
            // takes its place, with the same icon and its own key.
            if (ControllerAPI.IsLiquidControl)
            {
                switch (_Role)
                {
                    // Ten entries. If ItemsCountPerPage is 6, they make two pages, and the second
                    // page holds four entries.
                    case NngCalibrationRole.Engineer:
                        {
                            Datas.Add(new ShowSetting() { Name = r["LAN_FluidCircuitDebugging"], Icon = "fluidCircuitRouteMap_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "FluidCircuitDebugging" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_OvervoltageRecord"], Icon = "overvoltageRecord_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "OvervoltageRecord" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_RealTimeParameters"], Icon = "realTimeParameters_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RealTimeControlStatus" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SystemOperationStatistics"], Icon = "operationStatistics_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SystemOperationStatistics" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_WarningLog"], Icon = "warningLog_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SystemOperationLog" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SystemDebugging"], Icon = "debuggingTool_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "AssemblyManualTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ElectromagneticValveAgingTest"], Icon = "electromagneticValve_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ElectromagneticValveAgingTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SpecialUpgrade"], Icon = "firmwareUpgrade_disk_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SpecialUpgrade" });
                            Datas.Add(new ShowSetting() { Name = "Remote Instruct Logs", Icon = "programLog_Remote_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "InstructLog_Remote" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_RunningDataInfo"], Icon = "Calibration_Record_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RunningDataInfo" });
                            break;
                        }
                    // Manufacturer sees only the running data entry, so there is a single page.
                    case NngCalibrationRole.Manufacturer:
                        {
                            Datas.Add(new ShowSetting() { Name = r["LAN_RunningDataInfo"], Icon = "Calibration_Record_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RunningDataInfo" });
                            break;
                        }
                    // The longest list, with nineteen entries. It adds desktop exit, the three
                    // program logs, icon preview, the screen and touch tests, the forwarding tool
                    // and the controlled pressure test. At six per page that is four pages, and
                    // the last page holds one entry.
                    case NngCalibrationRole.高级:
                        {
                            Datas.Add(new ShowSetting() { Name = r["LAN_FluidCircuitDebugging"], Icon = "fluidCircuitRouteMap_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "FluidCircuitDebugging" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_OvervoltageRecord"], Icon = "overvoltageRecord_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "OvervoltageRecord" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_RealTimeParameters"], Icon = "realTimeParameters_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RealTimeControlStatus" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SystemOperationStatistics"], Icon = "operationStatistics_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SystemOperationStatistics" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_WarningLog"], Icon = "warningLog_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SystemOperationLog" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SystemDebugging"], Icon = "debuggingTool_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "AssemblyManualTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ElectromagneticValveAgingTest"], Icon = "electromagneticValve_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ElectromagneticValveAgingTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SpecialUpgrade"], Icon = "firmwareUpgrade_disk_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SpecialUpgrade" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ReturnToTheSystemDesktop"], Icon = "returnToDesktop_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ReturnToTheSystemDesktop" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ProgramLog_UI"], Icon = "programLog_UI_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ProgramLog_UI" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ProgramLog_BLL"], Icon = "programLog_BLL_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ProgramLog_BLL" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ProgramLog_Remote"], Icon = "programLog_Remote_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ProgramLog_Remote" });
                            Datas.Add(new ShowSetting() { Name = "Remote Instruct Logs", Icon = "programLog_Remote_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "InstructLog_Remote" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_RunningDataInfo"], Icon = "Calibration_Record_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RunningDataInfo" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_IconPreview"], Icon = "iconPreview_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "IconPreview" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ScreenTest"], Icon = "screenTest_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ScreenTest" });
                            Datas.Add(new ShowSetting() { Name = "Touch Test", Icon = "screenTest_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "TouchTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ForwardTool"], Icon = "debuggingTool_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ForwardTool" });
                            // Only this entry carries OpenMaintenance_ControledPressureTest as its
                            // SettingPageCommand. Click reads only CommandParameter, so this entry
                            // reaches its window through the "ControledPressureTest" case like any
                            // other entry.
                            Datas.Add(new ShowSetting() { Name = r["LAN_ControlledPressureTest"], Icon = "debuggingTool_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_ControledPressureTest, CommandParameter = "ControledPressureTest" });
                            break;
                        }
                }
            }
            else
            {
                // The gas branch mirrors the liquid one, with the gas circuit entry in place of
                // the fluid circuit entry.
                switch (_Role)
                {
                    case NngCalibrationRole.Engineer:
                        {
                            // Click maps "GasCircuitDebugging" to the gas circuit window, separate
                            // from the fluid circuit window opened by the liquid branch.
                            Datas.Add(new ShowSetting() { Name = r["LAN_GasCircuitDebugging"], Icon = "fluidCircuitRouteMap_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "GasCircuitDebugging" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_OvervoltageRecord"], Icon = "overvoltageRecord_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "OvervoltageRecord" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_RealTimeParameters"], Icon = "realTimeParameters_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RealTimeControlStatus" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SystemOperationStatistics"], Icon = "operationStatistics_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SystemOperationStatistics" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_WarningLog"], Icon = "warningLog_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SystemOperationLog" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SystemDebugging"], Icon = "debuggingTool_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "AssemblyManualTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ElectromagneticValveAgingTest"], Icon = "electromagneticValve_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ElectromagneticValveAgingTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SpecialUpgrade"], Icon = "firmwareUpgrade_disk_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SpecialUpgrade" });
                            Datas.Add(new ShowSetting() { Name = "Remote Instruct Logs", Icon = "programLog_Remote_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "InstructLog_Remote" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_RunningDataInfo"], Icon = "Calibration_Record_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RunningDataInfo" });
                            break;
                        }
                    case NngCalibrationRole.Manufacturer:
                        {
                            Datas.Add(new ShowSetting() { Name = r["LAN_RunningDataInfo"], Icon = "Calibration_Record_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RunningDataInfo" });
                            break;
                        }
                    // The liquid advanced list without the controlled pressure test, which leaves
                    // eighteen entries. At six per page that is exactly three full pages.
                    case NngCalibrationRole.高级:
                        {
                            Datas.Add(new ShowSetting() { Name = r["LAN_GasCircuitDebugging"], Icon = "fluidCircuitRouteMap_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "GasCircuitDebugging" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_OvervoltageRecord"], Icon = "overvoltageRecord_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "OvervoltageRecord" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_RealTimeParameters"], Icon = "realTimeParameters_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RealTimeControlStatus" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SystemOperationStatistics"], Icon = "operationStatistics_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SystemOperationStatistics" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_WarningLog"], Icon = "warningLog_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SystemOperationLog" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SystemDebugging"], Icon = "debuggingTool_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "AssemblyManualTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ElectromagneticValveAgingTest"], Icon = "electromagneticValve_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ElectromagneticValveAgingTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_SpecialUpgrade"], Icon = "firmwareUpgrade_disk_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SpecialUpgrade" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ReturnToTheSystemDesktop"], Icon = "returnToDesktop_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ReturnToTheSystemDesktop" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ProgramLog_UI"], Icon = "programLog_UI_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ProgramLog_UI" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ProgramLog_BLL"], Icon = "programLog_BLL_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ProgramLog_BLL" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ProgramLog_Remote"], Icon = "programLog_Remote_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ProgramLog_Remote" });
                            Datas.Add(new ShowSetting() { Name = "Remote Instruct Logs", Icon = "programLog_Remote_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "InstructLog_Remote" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_RunningDataInfo"], Icon = "Calibration_Record_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RunningDataInfo" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_IconPreview"], Icon = "iconPreview_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "IconPreview" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ScreenTest"], Icon = "screenTest_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ScreenTest" });
                            Datas.Add(new ShowSetting() { Name = "Touch Test", Icon = "screenTest_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "TouchTest" });
                            Datas.Add(new ShowSetting() { Name = r["LAN_ForwardTool"], Icon = "debuggingTool_Diagnosis_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "ForwardTool" });
                            break;
                        }
                }
            }
            return Datas;
        }
        #endregion
        #region 分页设置
        /// <summary>
        /// Dispatches on the string form of the entry's CommandParameter, so neither obj nor that
        /// parameter may be null. Window cases use ShowDialog, which blocks until the user closes
        /// the window, so Click returns only afterwards. Each click builds a new window instance,
        /// so no state carries over between openings. Keys that match no case reach the default
        /// branch and change nothing.
        /// </summary>
        private void Click(ShowSetting obj)
        {
            switch (obj.CommandParameter.ToString())
            {
                case "PumpUnitTest":
                    // Opens the host test start window with the parameter "PumpTest" rather than
                    // with the key itself.
                    OpenDiagnoseTest("PumpTest");
                    break;
                case "ValveUnitTest":
                    break;
                case "PressurizeUnitTest":
                    break;
                case "IsolationValveUnitTest":
                    break;
                case "SystemOperationLog":
                    // The log window receives the role, as does the maintenance window opened by
                    // the "SystemDebugging" case.
                    SystemLogWindow systemLogWindow = new SystemLogWindow(_Role);
                    systemLogWindow.ShowDialog();
                    break;
                case "AssemblyManualTest":
                    AssemblyManualTestWindow assemblyTestView = new AssemblyManualTestWindow();
                    assemblyTestView.ShowDialog();
                    break;
                case "RealTimeControlStatus":
                    ControlRealTimeStatusWindow realTimeStatusView = new ControlRealTimeStatusWindow();
                    realTimeStatusView.ShowDialog();

                    break;
                case "FluidCircuitDebugging":
                    FluidCircuitInfoWindow fluidCircuitView = new FluidCircuitInfoWindow();
                    fluidCircuitView.ShowDialog();

                    break;
                case "GasCircuitDebugging":
                    GasCircuitInfoWindow gasCircuitView = new GasCircuitInfoWindow();
                    gasCircuitView.ShowDialog();

                    break;
                case "SystemOperationStatistics":
                    break;
                case "SystemDebugging":
                    MaintenanceMoreWindow maintenanceMoreView = new MaintenanceMoreWindow(_Role);
                    maintenanceMoreView.ShowDialog();

                    break;
                case "ElectromagneticValveAgingTest":
                    ElectromagneticValveAgingTestWindow electromagneticValveAgingTestView = new ElectromagneticValveAgingTestWindow();
                    electromagneticValveAgingTestView.ShowDialog();
                    break;
                case "OvervoltageRecord":
                    break;

                case "ScreenTest":
                    // No window is created here; the screen check is started through
                    // ScreenCheckAPI.
                    ScreenCheckAPI.StartUpScreenCheck();
                    break;

                case "ProgramLog_UI":
                    // Each program log case reuses DebugLogWindow and sets its view model's title
                    // and log type before ShowDialog. Because ShowDialog blocks until the window
                    // closes, setting them afterwards would come too late for the open window.
                    var debugWind = new DebugLogWindow();
                    (debugWind._ViewModel as DebugLogViewModel).Title = LanguageHelper.LanguageResource["LAN_ProgramLog_UI"];
                    (debugWind._ViewModel as DebugLogViewModel).SetProgramLogType("ProgramLog_UI");
                    debugWind.ShowDialog();
                    break;
                case "ProgramLog_BLL":
                    // Same window as the UI log, configured with the log type "ProgramLog_BLL" and
                    // its matching title.
                    var debugWind2 = new DebugLogWindow();
                    (debugWind2._ViewModel as DebugLogViewModel).Title = LanguageHelper.LanguageResource["LAN_ProgramLog_BLL"];
                    (debugWind2._ViewModel as DebugLogViewModel).SetProgramLogType("ProgramLog_BLL");
                    debugWind2.ShowDialog();
                    break;
                case "ProgramLog_Remote":
                    // Same window again, configured with the log type "ProgramLog_Remote".
                    var debugWind3 = new DebugLogWindow();
                    (debugWind3._ViewModel as DebugLogViewModel).Title = LanguageHelper.LanguageResource["LAN_ProgramLog_Remote"];
                    (debugWind3._ViewModel as DebugLogViewModel).SetProgramLogType("ProgramLog_Remote");
                    debugWind3.ShowDialog();
                    break;
                case "InstructLog_Remote":
                    // The remote instruct log has a window of its own and needs no setup before it
                    // is shown.
                    var instructWind = new InstructLogWindow();
                    instructWind.ShowDialog();
                    break;

                case "IconPreview":
                    var iconWind = new IconPreviewWindow();
                    iconWind.ShowDialog();
                    break;
                case "ReturnToTheSystemDesktop":
                    var r3 = LanguageHelper.LanguageResource;
                    // The question dialog shows the exit title and tip from the language resource;
                    // its last two arguments are passed as empty strings.
                    QuestionDialog dlg = new QuestionDialog(r3["LAN_ExitToDesktop"].ToString(), r3["LAN_ExitToDesktopTip"].ToString(), "", "");
                    // Any result other than true cancels the exit before anything is started or
                    // ended. This includes a dialog closed without a choice, which returns null.
                    if (dlg.ShowDialog() != true)
                    { return; }

                    // Explorer is opened at the root of drive C before any process is ended.
                    Process.Start("explorer.exe", "C:\\");
                    // The processes are killed in this order. Matching is a case-insensitive
                    // substring test, so "IXVOTRA" also matches every name that contains it,
                    // including the ones named in the other calls.
                    KillProcess("IXVOTRA.Remote");
                    KillProcess("IXVOTRA.BLL");
                    KillProcess("IXVOTRA");
                    KillProcess("IXVOTRA.UI");
                    break;

                case "TouchTest":
                    var touchWind = new TouchTestWindow();
                    touchWind.ShowDialog();
                    break;


                case "ForwardTool":
                    // Starts the external transmission tool; OpenForwardTool shows how.
                    OpenForwardTool();
                    break;

                case "SpecialUpgrade":
                    // Opens the special upgrade file window modally.
                    var spupWind = new SpecialUpgradeFileWindow();
                    spupWind.ShowDialog();
                    break;
                case "RunningDataInfo":
                    // Both roles' lists include this entry, so it is the only one Manufacturer can
                    // open.
                    var runningInfodWind = new RunningDataInfoWindow();
                    runningInfodWind.ShowDialog();
                    break;
                case "ControledPressureTest":
                    // Reached only from the liquid advanced list, the only list that carries this
                    // key.
                    var controledPressureWind = new ControledPressureTestWindow();
                    controledPressureWind.ShowDialog();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 向上翻页
        /// </summary>
        private void SlideFlipUp()
        {
            // Wraps around. From page 1 this goes to the last page, for example 1 → 4 when
            // PageCount is 4; from any higher page it steps back by one, for example 3 → 2. A
            // PageNumber below 1, such as 0 after RefreshData clamps an empty list, matches
            // neither branch, and nothing changes.
            if (PagingConfig.PageNumber == 1)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
                RefreshShowDataList();
            }
            else if (PagingConfig.PageNumber > 1)
            {
                PagingConfig.PageNumber -= 1;
                RefreshShowDataList();
            }
        }
        /// <summary>
        /// 向下翻页
        /// </summary>
        private void SlideFlipDown()
        {
            // Mirror of SlideFlipUp: the last page wraps to page 1 (4 → 1), and any lower page
            // steps forward (2 → 3). With an empty list, PageCount and PageNumber are both 0, so
            // the first branch moves to page 1 and the slice stays empty.
            if (PagingConfig.PageNumber == PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = 1;
                RefreshShowDataList();
            }
            else if (PagingConfig.PageNumber < PagingConfig.PageCount)
            {
                PagingConfig.PageNumber += 1;
                RefreshShowDataList();
            }
        }
        /// <summary>
        /// 更新显示数据
        /// </summary>
        private void RefreshShowDataList()
        {
            // Collects the entries whose zero-based index lies in the half-open range from
            // startIndex up to, but not including, endIndex.
            List<ShowSetting> showSettings = new List<ShowSetting>();
            // For page 4 at six per page, startIndex is 18 and endIndex is 24. With nineteen
            // entries only index 18 is taken, because the loop stops at AllDatas.Count, so an
            // endIndex past the end simply selects fewer items.
            int startIndex = (PagingConfig.PageNumber - 1) * PagingConfig.ItemsCountPerPage;
            int endIndex = PagingConfig.PageNumber * PagingConfig.ItemsCountPerPage;
            for (int i = 0; i < AllDatas.Count; ++i)
            {
                if (startIndex <= i && i < endIndex)
                {
                    showSettings.Add(AllDatas[i]);
                }
            }
            // A new collection is assigned through the ShowDatas setter instead of editing the old
            // one, so SetProperty receives a different instance on every refresh.
            ShowDatas = new ObservableCollection<ShowSetting>(showSettings);
        }
        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="showSettings"></param>
        private void RefreshData(List<ShowSetting> showSettings)
        {
            // Replaces the full list, then derives the page count by rounding up. Nineteen entries
            // at six per page give ceil(3.17) = 4, ten give 2, and zero give 0.
            AllDatas = new ObservableCollection<ShowSetting>(showSettings);
            PagingConfig.PageCount = (int)Math.Ceiling(AllDatas.Count / (double)PagingConfig.ItemsCountPerPage);
            // Keeps the current page within range when the list shrinks. For an empty list this
            // sets PageNumber to 0, and the slice computed from it is empty.
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
            RefreshShowDataList();
        }
        #endregion

        /// <summary>
        /// 打开主机检测调试窗体
        /// </summary>
        private void OpenDiagnoseTest(string param)
        {
            // Opens the modal start window with the given test name and blocks until it closes.
            DiagnoseStartWindow diagnoseStartWindow = new DiagnoseStartWindow(param);
            diagnoseStartWindow.ShowDialog();
        }
        #region 退出桌面
        /// <summary>
        /// Walks a snapshot of all running processes taken by GetProcesses. ProcessName carries no
        /// ".exe" extension, so the given text is compared against bare names.
        /// </summary>
        void KillProcess(string strProcessesByName)
        {
            foreach (Process currentPs in Process.GetProcesses())
            {
                // Both sides are upper-cased, so "ixvotra.ui" and "IXVOTRA.UI" match alike. Any
                // process whose name merely contains the text is also killed.
                if (currentPs.ProcessName.ToUpper().Contains(strProcessesByName.ToUpper()))
                {
                    try
                    {
                        // Calling WaitForExit after Kill makes each process finish exiting before
                        // the next match is tried, so the calls in Click take effect in the order
                        // they are written. A failure on one process, such as one that has already
                        // exited or cannot be accessed, is logged under "UI", and the loop carries
                        // on with the rest.
                        currentPs.Kill();
                        currentPs.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        ProgramLogHelper.Error(ex, "UI");
                    }
                }
            }
        }
        #endregion

        #region 打开数传工具
        private void OpenForwardTool()
        {
            // The executable is looked up inside the folder given by ConfigDefine.ForwardToolPath.
            string realPath = Path.Combine(ConfigDefine.ForwardToolPath, "IXVOTRA.Tools.Transmission.exe");
            string cmd = "Topmost=true";
            var processStartInfo = new ProcessStartInfo(realPath);
            processStartInfo.WindowStyle = ProcessWindowStyle.Maximized;
            // The working directory is set to the tool's own folder, so relative paths used by the
            // started process resolve against that folder rather than this application's
            // directory.
            processStartInfo.WorkingDirectory = ConfigDefine.ForwardToolPath;
            // "Topmost=true" is passed as the raw command-line argument string, and the window
            // style asks for a maximized start.
            processStartInfo.Arguments = cmd;
            // Process.Start does not wait for the tool to exit, so Click returns right after the
            // launch.
            Process.Start(processStartInfo);
        }
        #endregion

        #endregion
    }
}
