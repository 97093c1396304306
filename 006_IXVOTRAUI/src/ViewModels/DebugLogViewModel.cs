/*
 * Backs a log viewer window that lists program log entries from the database, sorted into six
 * level tabs (Trace, Debug, Info, Warn, Error, Fatal), and lets the user open, select, delete or
 * export them and change the NLog output level. SetProgramLogType picks which log type ("UI",
 * "BLL" or "Remote") is shown and rebuilds the six collections through LoadLogFiles; the
 * collections stay null until then. IsOperationModel switches clicks on an entry between opening
 * its content and toggling its selection, and delete and export act only on checked entries. The
 * level checkboxes and CurrentLevel are read from the first NLog logging rule at construction and
 * replaced by a single new rule when the user picks a level.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Windows.Input;
using NLog;
using NLog.Config;
using IXVOTRA.UI.MasterStyle;
using Configuration;
using System.Windows.Documents;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.DataCenter;
using System.ComponentModel.DataAnnotations;
namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// The six level collections, their IsXxxLogsListEmpty flags and the shared _LogType are the
    /// state that all commands read and rewrite.
    /// </summary>
    public class DebugLogViewModel : WindowViewModelBase
    {
        #region 命令

        /// <summary>
        /// 显示日志内容命令
        /// </summary>
        public ICommand ShowLogCommand
        {
            // Bound to a click on an entry; the entry itself is the command parameter.
            get; set;
        }



        /// <summary>
        /// 工程模式更改命令
        /// </summary>
        public ICommand OperationModelChangeCommand
        {
            get; set;
        }

        /// <summary>
        /// 删除日志命令
        /// </summary>
        public ICommand DeleteLogCommand
        {
            get; set;
        }

        /// <summary>
        /// 下载日志文件命令
        /// </summary>
        public ICommand DownLoadCommand
        {
            get; set;
        }

        /// <summary>
        /// Opens the level picker and rewrites the NLog rules through ModifyLogOuatputLeverAsync.
        /// </summary>
        public ICommand ModifyLogOuatputLeverCommand
        {
            get; set;
        }

        /// <summary>
        /// Bound to AddLog, which writes one sample entry at each of five levels.
        /// </summary>
        public ICommand AddLogCommand
        {
            get; set;
        }

        #endregion

        #region 属性

        #region Tab结合

        /// <summary>
        /// Tab中的选项调数据，Trace 跟踪
        /// </summary>
        public ObservableCollection<MaintenanceInformation> _traceLogsList;

        /// <summary>
        /// Tab中的选项调数据，Error 错误
        /// </summary>
        public ObservableCollection<MaintenanceInformation> _errorLogsList;

        /// <summary>
        /// Tab中的选项调数据，Info 信息
        /// </summary>
        public ObservableCollection<MaintenanceInformation> _infoLogsList;

        /// <summary>
        /// Tab中的选项调数据，Debug 调试
        /// </summary>
        public ObservableCollection<MaintenanceInformation> _debugLogsList;

        /// <summary>
        /// Tab中的选项调数据，Warn 警告
        /// </summary>
        public ObservableCollection<MaintenanceInformation> _warnLogsList;

        /// <summary>
        /// Tab中的选项调数据，Fatal 错误
        /// </summary>
        public ObservableCollection<MaintenanceInformation> _fatalLogsList;

        /// <summary>
        /// Each list property raises a change notification only when a new collection instance is
        /// assigned, which is why LoadLogFiles and UpdateLog replace the collections rather than
        /// clearing them.
        /// </summary>
        public ObservableCollection<MaintenanceInformation> TraceLogsList
        {
            get { return _traceLogsList; }
            set { SetProperty(ref _traceLogsList, value); }
        }

        public ObservableCollection<MaintenanceInformation> ErrorLogsList
        {
            get { return _errorLogsList; }
            set { SetProperty(ref _errorLogsList, value); }
        }

        public ObservableCollection<MaintenanceInformation> InfoLogsList
        {
            get { return _infoLogsList; }
            set { SetProperty(ref _infoLogsList, value); }
        }

        public ObservableCollection<MaintenanceInformation> DebugLogsList
        {
            get { return _debugLogsList; }
            set { SetProperty(ref _debugLogsList, value); }
        }

        public ObservableCollection<MaintenanceInformation> WarnLogsList
        {
            get { return _warnLogsList; }
            set { SetProperty(ref _warnLogsList, value); }
        }
        public ObservableCollection<MaintenanceInformation> FatalLogsList
        {
            get { return _fatalLogsList; }
            set { SetProperty(ref _fatalLogsList, value); }
        }

        #endregion

        #region 输出登记结合

        /// <summary>
        /// 输出日志等级Trace
        /// </summary>
        private bool _traceLogIsChecked;

        /// <summary>
        /// 输出日志等级Debug
        /// </summary>
        private bool _debugLogIsChecked;
        /// <summary>
        /// 输出日志等级Info
        /// </summary>
        private bool _infoLogIsChecked;
        /// <summary>
        /// 输出日志等级Warn
        /// </summary>
        private bool _warnLogIsChecked;

        /// <summary>
        /// 输出日志等级Error
        /// </summary>
        private bool _errorLogIsChecked;

        /// <summary>
        /// 输出日志等级Fatal
        /// </summary>
        private bool _fatalLogIsChecked;

        /// <summary>
        /// Lowest level of the active logging rule; it also preselects the choice in the level
        /// dialog.
        /// </summary>
        private LogLevel _currentLevel;
        /// <summary>
        /// In the shown code these six flags are set only by SetDefaultTab, which sets at most one
        /// of them to true.
        /// </summary>
        public bool TraceLogIsChecked
        {
            get { return _traceLogIsChecked; }
            set { SetProperty(ref _traceLogIsChecked , value); }
        }

        public bool DebugLogIsChecked
        {
            get { return _debugLogIsChecked; }
            set { SetProperty(ref _debugLogIsChecked, value); }
        }
        public bool InfoLogIsChecked
        {
            get { return _infoLogIsChecked; }
            set { SetProperty(ref _infoLogIsChecked, value); }
        }
        public bool WarnLogIsChecked
        {
            get { return _warnLogIsChecked; }
            set { SetProperty(ref _warnLogIsChecked, value); }
        }

        public bool ErrorLogIsChecked
        {
            get { return _errorLogIsChecked; }
            set { SetProperty(ref _errorLogIsChecked, value); }
        }
        public bool FatalLogIsChecked
        {
            get { return _fatalLogIsChecked; }
            set { SetProperty(ref _fatalLogIsChecked, value); }
        }

        public LogLevel CurrentLevel
        {
            get { return _currentLevel; }
            set { SetProperty(ref _currentLevel, value); }
        }
        #endregion


        #region 当前界面控制
        /// <summary>
        /// Each empty flag is recomputed after every load or update so the view can show an empty
        /// state per tab.
        /// </summary>
        private bool _isInfoLogsListEmpty;
        public bool IsInfoLogsListEmpty
        {
            get => _isInfoLogsListEmpty;
            set => SetProperty(ref _isInfoLogsListEmpty, value);
        }

        private bool _isWarnLogsListEmpty;
        public bool IsWarnLogsListEmpty
        {
            get => _isWarnLogsListEmpty;
            set => SetProperty(ref _isWarnLogsListEmpty, value);
        }

        private bool _isErrorLogsListEmpty;
        public bool IsErrorLogsListEmpty
        {
            get => _isErrorLogsListEmpty;
            set => SetProperty(ref _isErrorLogsListEmpty, value);
        }

        private bool _isFatalLogsListEmpty;
        public bool IsFatalLogsListEmpty
        {
            get => _isFatalLogsListEmpty;
            set => SetProperty(ref _isFatalLogsListEmpty, value);
        }


        private bool _isDebugLogsListEmpty;
        public bool IsDebugLogsListEmpty
        {
            get => _isDebugLogsListEmpty;
            set => SetProperty(ref _isDebugLogsListEmpty, value);
        }

        private bool _isTraceLogsListEmpty;
        public bool IsTraceLogsListEmpty
        {
            get => _isTraceLogsListEmpty;
            set => SetProperty(ref _isTraceLogsListEmpty, value);
        }


         /// <summary>
        /// 工程模型
        /// </summary>
        private bool _isOperationModel;

        /// <summary>
        /// When true, clicking an entry toggles its IsChecked instead of opening it; delete and a
        /// successful export set it back to false.
        /// </summary>
        public bool IsOperationModel
        {
            get => _isOperationModel;
            set => SetProperty(ref _isOperationModel, value);
        }

        #endregion


        /// <summary>
        /// 标题
        /// </summary>

        private string _Title = string.Empty;

        public string Title
        {
            get => _Title;
            set => SetProperty(ref _Title, value);
        }


        #endregion
        #region 字段
        //日志基础地址
        string LogPath = System.IO.Path.Combine("..\\..\\..\\", "Logs/UI");

        /// <summary>
        /// Selects both the database query in LoadLogFiles and the sub-folder used as copy source
        /// and export target; LogPath is relative, so the source folder depends on the working
        /// directory.
        /// </summary>
        string _LogType = "UI";

        #endregion

        #region 构造函数
        /// <summary>
        /// Commands are wired before SetDefaultTab so the level checkbox matches the NLog
        /// configuration as soon as the window opens.
        /// </summary>
        public DebugLogViewModel()
        {
            ShowLogCommand = new RelayCommand<MaintenanceInformation>(ShowLogAsync);
            OperationModelChangeCommand = new RelayCommand(OperationModelChange);
            DeleteLogCommand = new RelayCommand(DeleteLog);
            this.DownLoadCommand = new RelayCommand(DownLoadAsync);
            this.AddLogCommand = new RelayCommand(AddLog);
            this.ModifyLogOuatputLeverCommand = new RelayCommand(ModifyLogOuatputLeverAsync);
            // The log lists are not filled here; a caller must call SetProgramLogType first, or
            // the commands will see null collections.
            SetDefaultTab();

        }

        #endregion

        #region 方法


        /// <summary>
        /// Maps a tab key to a log type, e.g. "ProgramLog_BLL" gives "BLL"; any other string leaves
        /// the previous type in place, and the lists are reloaded in every case.
        /// </summary>
        public void SetProgramLogType(string type)
        {
            if (string.Equals(type, "ProgramLog_UI"))
            {
                _LogType = "UI";
            }
            else if (string.Equals(type, "ProgramLog_BLL"))
            {
                _LogType = "BLL";
            }
            else if (string.Equals(type, "ProgramLog_Remote"))
            {
                _LogType = "Remote";
            }

            LoadLogFiles();

        }

        /// <summary>
        /// 加载日志记录
        /// </summary>
        private void LoadLogFiles()
        {
            // Fresh collections are created on each load so stale entries from the previous type
            // vanish and the bound tabs are notified.
            TraceLogsList = new ObservableCollection<MaintenanceInformation>();
            DebugLogsList = new ObservableCollection<MaintenanceInformation>();
            InfoLogsList = new ObservableCollection<MaintenanceInformation>();
            WarnLogsList = new ObservableCollection<MaintenanceInformation>();
            ErrorLogsList = new ObservableCollection<MaintenanceInformation>();
            FatalLogsList = new ObservableCollection<MaintenanceInformation>();




            // These name lists drop duplicate rows, so each file name appears at most once per
            // level.
            List<string> InfoList = new List<string>();
            List<string> DebugList = new List<string>();
            List<string> ErrorList = new List<string>();
            List<string> WarnList = new List<string>();
            List<string> TraceList = new List<string>();
            List<string> FatalList = new List<string>();



            // Each record carries a file name and a tick value; records whose name matches none of
            // the branches below are not shown.
            var ResList = DataCenter.Data.DB.DBProgramLogInfo.GetByType(_LogType);
            foreach (var item in ResList)
            {
                // IsMatch is unanchored and the trailing * repeats only the last letter, so
                // "Error*" matches any name containing "Erro"; the first matching branch wins, in
                // the order Error, Info, Fatal, Warn, Debug, Trace.
                if (String.IsNullOrEmpty(item.Name))//排除掉空行
                {
                    continue;
                }

                else if (Regex.IsMatch(item.Name, "Error*") && !ErrorList.Contains(item.Name))//只筛选出错误信息
                {
                    // Name and record time, converted from ticks by ProgramLogHelper, become one
                    // MaintenanceInformation entry.
                    ErrorList.Add(item.Name);
                    this.ErrorLogsList.Add(new MaintenanceInformation(item.Name, ProgramLogHelper.ConvertLongToDateTime(item.DateTimeTicks)));
                    // Re-sets the icon on every entry in the list after each add, so all entries
                    // of one level share the same icon resource key.
                    foreach (var item1 in this.ErrorLogsList)
                    {
                        item1.IconPath = "journal_error_iconDrawingImage";
                    }
                }
                else if (Regex.IsMatch(item.Name, "Info*") && !InfoList.Contains(item.Name))//只筛选出重要信息
                {

                    InfoList.Add(item.Name);
                    this.InfoLogsList.Add(new MaintenanceInformation(item.Name, ProgramLogHelper.ConvertLongToDateTime(item.DateTimeTicks)));
                    foreach (var item1 in this.InfoLogsList)
                    {
                        item1.IconPath = "journal_information_iconDrawingImage";
                    }
                }
                else if (Regex.IsMatch(item.Name, "Fatal*") && !FatalList.Contains(item.Name))//只筛出致命的错误
                {

                    FatalList.Add(item.Name);
                    this.FatalLogsList.Add(new MaintenanceInformation(item.Name, ProgramLogHelper.ConvertLongToDateTime(item.DateTimeTicks)));
                    foreach (var item1 in this.FatalLogsList)
                    {
                        item1.IconPath = "journal_deadly_iconDrawingImage";
                    }
                }
                else if (Regex.IsMatch(item.Name, "Warn*") && !WarnList.Contains(item.Name))//只筛选出警告信息
                {

                    WarnList.Add(item.Name);
                    this.WarnLogsList.Add(new MaintenanceInformation(item.Name, ProgramLogHelper.ConvertLongToDateTime(item.DateTimeTicks)));
                    foreach (var item1 in this.WarnLogsList)
                    {
                        item1.IconPath = "journal_warning_iconDrawingImage";
                    }
                }
                else if (Regex.IsMatch(item.Name, "Debug.*") && !DebugList.Contains(item.Name))//只筛选出调试信息
                {

                    DebugList.Add(item.Name);
                    this.DebugLogsList.Add(new MaintenanceInformation(item.Name, ProgramLogHelper.ConvertLongToDateTime(item.DateTimeTicks)));
                    foreach (var item1 in this.DebugLogsList)
                    {
                        item1.IconPath = "journal_debugging_iconDrawingImage";
                    }
                }
                else if (Regex.IsMatch(item.Name, "Trace*") && !TraceList.Contains(item.Name))//只筛选出跟踪信息
                {

                    TraceList.Add(item.Name);
                    this.TraceLogsList.Add(new MaintenanceInformation(item.Name, ProgramLogHelper.ConvertLongToDateTime(item.DateTimeTicks)));
                    foreach (var item1 in this.TraceLogsList)
                    {
                        item1.IconPath = "journal_ordinary_iconDrawingImage";
                    }
                }
            }
            // Computed once after the whole loop, from the final counts.
            this.IsInfoLogsListEmpty = this.InfoLogsList.Count == 0;
            this.IsErrorLogsListEmpty = this.ErrorLogsList.Count == 0;
            this.IsDebugLogsListEmpty = this.DebugLogsList.Count == 0;
            this.IsFatalLogsListEmpty = this.FatalLogsList.Count == 0;
            this.IsWarnLogsListEmpty = this.WarnLogsList.Count == 0;
            this.IsTraceLogsListEmpty = this.TraceLogsList.Count == 0;


        }

        /// <summary>
        /// 根据记录配置文件的日志等级调整布局，使日志布局与配置文件的规则一致
        /// </summary>
        public void SetDefaultTab()
        {
            // Only the first rule is read; its lowest-ordinal level decides the checkbox, e.g. a
            // rule enabling Info through Fatal gives ordinal 2 and checks Info.
            var logConfiguration = LogManager.Configuration.LoggingRules;
            if (logConfiguration.Count > 0)
            {
                // OrderBy on Ordinal picks the minimum enabled level; if the rule has no levels,
                // FirstOrDefault yields null.
                CurrentLevel = logConfiguration[0].Levels.OrderBy(p => p.Ordinal).FirstOrDefault();
            }
            // NLog ordinals run Trace 0, Debug 1, Info 2, Warn 3, Error 4, Fatal 5; any other
            // ordinal checks nothing.
            switch (CurrentLevel.Ordinal)
            {
                case 0:
                    TraceLogIsChecked = true;
                    break;
                case 1:
                    DebugLogIsChecked = true;
                    break;
                case 2:
                    InfoLogIsChecked = true;
                    break;
                case 3:
                    WarnLogIsChecked = true;
                    break;
                case 4:
                    ErrorLogIsChecked = true;
                    break;
                case 5:
                    FatalLogIsChecked = true;
                    break;

            }
        }

        /// <summary>
        /// Writes the same text to the "UI" log at Trace, Debug, Info, Warn and Fatal, with no
        /// Error entry.
        /// </summary>
        private void AddLog()
        {
            ProgramLogHelper.Trace("sadas", "UI");
            ProgramLogHelper.Debug("sadas", "UI");
            ProgramLogHelper.Info("sadas", "UI");
            ProgramLogHelper.Warn("sadas", "UI");
            ProgramLogHelper.Fatal("sadas", "UI");

        }
        /// <summary>
        /// 通知 UI 日志的显示
        /// </summary> 
        private void UpdateLog()
        {
            // Wrapping each list in a new ObservableCollection with the same items makes the
            // setters fire, so bindings refresh after removals.
            InfoLogsList = new ObservableCollection<MaintenanceInformation>(InfoLogsList);
            ErrorLogsList = new ObservableCollection<MaintenanceInformation>(ErrorLogsList);
            TraceLogsList = new ObservableCollection<MaintenanceInformation>(TraceLogsList);
            DebugLogsList = new ObservableCollection<MaintenanceInformation>(DebugLogsList);
            WarnLogsList = new ObservableCollection<MaintenanceInformation>(WarnLogsList);
            FatalLogsList = new ObservableCollection<MaintenanceInformation>(FatalLogsList);
            // Empty flags are refreshed after deletion may have emptied a tab.
            this.IsInfoLogsListEmpty = this.InfoLogsList.Count == 0;
            this.IsErrorLogsListEmpty = this.ErrorLogsList.Count == 0;
            this.IsDebugLogsListEmpty = this.DebugLogsList.Count == 0;
            this.IsFatalLogsListEmpty = this.FatalLogsList.Count == 0;
            this.IsWarnLogsListEmpty = this.WarnLogsList.Count == 0;
            this.IsTraceLogsListEmpty = this.TraceLogsList.Count == 0;
        }

        /// <summary>
        /// 删除日志
        /// </summary>
        private void DeleteLog()
        {
            // Checked entries are deleted from every tab, not only the visible one.
            DeleteLog(ErrorLogsList);
            DeleteLog(InfoLogsList);
            DeleteLog(TraceLogsList);
            DeleteLog(DebugLogsList);
            DeleteLog(WarnLogsList);
            DeleteLog(FatalLogsList);
            // UpdateLog runs after all six deletions so the view refreshes once with final counts.
            UpdateLog();
            // Leaves selection mode whether or not every delete succeeded.
            IsOperationModel = false;

        }
        /// <summary>
        /// Deletes the checked entries of one collection from the database and removes them from
        /// that collection.
        /// </summary>
        public void DeleteLog(ObservableCollection<MaintenanceInformation> List)
        {
            if (List.Count > 0)
            {
                // ToList takes a snapshot, so removing from List inside the loop does not change
                // the sequence being enumerated.
                var DeleteList = List.Where(p => p.IsChecked == true).ToList();
                foreach (var item in DeleteList)
                {
                    // An entry leaves the list only when the database reports at least one deleted
                    // row; otherwise it stays, still checked.
                    if (DataCenter.Data.DB.DBProgramLogInfo.DeleteByName(item.Name) > 0)
                        List.Remove(item);
                }
            }
        }

        /// <summary>
        /// 工程模式更改
        /// </summary>
        private void OperationModelChange()
        {
            // Toggles between opening entries and selecting them.
            this.IsOperationModel = !IsOperationModel;
        }
        /// <summary>
        /// 将日志导出到U盘
        /// </summary>
        private async void DownLoadAsync()
        {
            // These queries are lazy: they are evaluated again for each Count() and once more
            // inside CopyLog.
            var selectData1 = InfoLogsList.Where(x => x.IsChecked);
            var selectData2 = ErrorLogsList.Where(x => x.IsChecked);
            var selectData3 = TraceLogsList.Where(x => x.IsChecked);
            var selectData4 = DebugLogsList.Where(x => x.IsChecked);
            var selectData5 = WarnLogsList.Where(x => x.IsChecked);
            var selectData6 = FatalLogsList.Where(x => x.IsChecked);

            // Returns without any dialog when no entry is checked in any tab.
            if ((selectData1 == null || selectData1.Count() == 0) &&
          (selectData2 == null || selectData2.Count() == 0) &&
          (selectData3 == null || selectData3.Count() == 0) &&
          (selectData4 == null || selectData4.Count() == 0) &&
          (selectData5 == null || selectData5.Count() == 0) &&
          (selectData6 == null || selectData6.Count() == 0))
            {
                return;
            }

            var LanRes = Configuration.LanguageHelper.LanguageResource;
            // Export requires a USB disk; if it is offline a warning dialog is shown and nothing
            // is copied.
            if (!SystemStatusManager.Instance.UDiskIsOnline)
            {
                WarningInfoDialog dialog = new WarningInfoDialog(LanRes["LAN_Tip"], LanRes["LAN_CopyUDiskIsOfflineTip"], true);
                dialog.ShowDialog();
                return;
            }

            try
            {
            // Target folder is the disk root, then "Model_SN", then the log type.
            var exportPath = SystemStatusManager.Instance.UDiskDrive;

            var productInfo = SystemAPI.GetProductInfo();
            var productModel = productInfo.Host.Model;
            var productSN = productInfo.Host.SN;
            // Invalid file name characters are removed, e.g. model "A/B" with SN "12" gives
            // "AB_12" on Windows.
            var productName = GetValidFileName(productModel + "_" + productSN);

            // Exported files are grouped by log type, e.g. the drive followed by AB_12 and then
            // BLL.
            exportPath = Path.Combine(exportPath, productName, _LogType);

            // DirectoryInfo.Create also creates missing parent folders, so the product folder and
            // type folder appear in one step.
            if (!Directory.Exists(exportPath))
            {
                DirectoryInfo TheFolder = new DirectoryInfo(exportPath);
                TheFolder.Create();

            }
                // Copies run tab by tab; if one throws, files already copied stay on the disk and
                // their entries are already unchecked.
                CopyLog(selectData1, exportPath);
                CopyLog(selectData2, exportPath);
                CopyLog(selectData3, exportPath);
                CopyLog(selectData4, exportPath);
                CopyLog(selectData5, exportPath);
                CopyLog(selectData6, exportPath);
                var dlg = new Framework.InformationDialog(LanRes["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanRes["LAN_Export"], LanRes["LAN_Successful"] }), true);
                dlg.ShowDialog();
                // Selection mode ends only after a successful export; on failure the remaining
                // selection is kept.
                IsOperationModel = false;
            }
            catch (Exception e)
            {
                // Any failure, including reading product info or creating folders, is logged to
                // the "UI" log and reported as an export failure.
                ProgramLogHelper.Error(e, "UI");
                var dlg = new Framework.InformationDialog(LanRes["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanRes["LAN_Export"], LanRes["LAN_Failed"] }), false);
                dlg.ShowDialog();
            }

        }

        /// <summary>
        /// Removes every character the platform rejects in file names, leaving all others in order;
        /// an empty input stays empty.
        /// </summary>
        public string GetValidFileName(string str)
        {

            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                str = str.Replace(c.ToString(), string.Empty);
            }

            return str;
        }

        /// <summary>
        /// Copies each entry's file by name into filePath, overwriting existing files, and unchecks
        /// the entry once it is copied.
        /// </summary>
        public void CopyLog(IEnumerable<MaintenanceInformation> fileList, string filePath)
        {
            foreach (var data in fileList)
            {
                string destName = Path.Combine(filePath, data.Name);
                // Source is the parent of LogPath plus the log type, e.g. a relative Logs\BLL
                // folder for type "BLL", plus the entry name.
                File.Copy(Path.Combine(Path.GetDirectoryName(LogPath), _LogType, data.Name), destName, true);
                // Clearing the flag during enumeration is allowed because only item state changes,
                // not the collection.
                data.IsChecked = false;
            }
        }
        /// <summary>
        /// 查看文件内容
        /// </summary>
        private void ShowLogAsync(MaintenanceInformation obj)
        {
            // Outside selection mode a click opens a modal window for the file name and current
            // log type.
            if (!IsOperationModel)
            {
                Views.LogContentWindow dp = new Views.LogContentWindow(obj.Name, _LogType);

                dp.ShowDialog();
            }
            else
            {
                // In selection mode the same click only flips the check mark.
                obj.IsChecked = !obj.IsChecked;
            }



        }

        /// <summary>
        /// 修改日志等级
        /// </summary>
        private async void ModifyLogOuatputLeverAsync()
        {

            // Ordinals below 6 give Trace through Fatal, leaving out Off.
            List<LogLevel> Loglevel = LogLevel.AllLevels.Where(p => p.Ordinal < 6).ToList();
            // The dialog lists those levels with the current level preselected.
            var VM = new SelectItemDialogViewModel<LogLevel>(Loglevel, CurrentLevel, "Log Level");

            var dlg = new Views.SelectItemDialog(VM);
            var res = dlg.ShowDialog();
            // Rules change only when the dialog returns true; cancel or close leaves logging as it
            // is.
            if (res.HasValue && res.GetValueOrDefault())
            {
                var logLevel = VM.Result;
                List<LogLevel> LogLevels = new List<LogLevel>();

                // The rules are copied first so removing them does not alter the collection being
                // enumerated; every existing rule is removed, including any that fed other
                // targets.
                var valueNow = new List<LoggingRule>(LogManager.Configuration.LoggingRules);
                foreach (var item in valueNow)
                {
                    LogManager.Configuration.LoggingRules.Remove(item);
                }
                // One rule replaces them: the chosen level through Fatal for all loggers ("*"),
                // written to the "fileLogByArchiveFileSize" target, e.g. picking Warn enables
                // Warn, Error and Fatal.
                LogManager.Configuration.AddRule(logLevel, LogLevel.Fatal, "fileLogByArchiveFileSize", "*");
                // Loggers already created keep their old rules until this call applies the new
                // configuration to them.
                LogManager.ReconfigExistingLoggers();
                // Only CurrentLevel is updated here; the level checkboxes keep their values from
                // SetDefaultTab.
                CurrentLevel = logLevel;
            }


        }
        #endregion

    }
}
