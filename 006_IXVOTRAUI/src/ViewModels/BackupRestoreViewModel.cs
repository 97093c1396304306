/*
 * Drives a backup window that switches among browse, restore, export, import and delete modes over
 * lists of backup configuration names. BackupConfigList holds the local backups read through
 * BackupHelper.GetBackupNameList. ConfigList is what the view shows: it is the same collection
 * except in import mode, where it is rebuilt from the names found on the removable drive. The mode
 * commands only change Title and BackupConfigOperateMode, and ItemClick only toggles check marks.
 * Confirm does the work on the checked items, running export, import or delete on a background
 * task behind a modal progress dialog, then reloading the local list after import and delete.
 * GoBack leaves a mode by restoring ConfigList and clearing the checks, and closes the window only
 * when already browsing.
 */
using Framework;
using IXVOTRA.Common;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class BackupRestoreViewModel : WindowViewModelBase
    {
        #region 私有变量
        /// <summary>
        /// Passed on to ConfigBrowseViewModel when browsing and to BackupHelper.Restore; the
        /// constructor overwrites this default.
        /// </summary>
        private IXVOTRA.Common.Enum.PasswordRole _Role = IXVOTRA.Common.Enum.PasswordRole.User;
        private string _Title;
        private ObservableCollection<BackupConfigInfo> _ConfigList;
        /// <summary>
        /// Local backup list. Outside import mode ConfigList refers to this same instance, so
        /// checks made on the displayed list are checks on this one.
        /// </summary>
        private ObservableCollection<BackupConfigInfo> _BackupConfigList;
        /// <summary>
        /// Selects how ItemClick treats a click and which branch Confirm runs.
        /// </summary>
        private BackupConfigOperateMode _BackupConfigOperateMode = BackupConfigOperateMode.Browse;

        /// <summary>
        /// True only when every displayed item is checked; it is kept in step by ItemClick and
        /// SetAllCheck through SetSelectedAll.
        /// </summary>
        private bool _IsSelectedAll = false;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public BackupRestoreViewModel(IXVOTRA.Common.Enum.PasswordRole role)
        {
            _Role = role;

            RestoreCommand = new RelayCommand(Restore);
            ExportCommand = new RelayCommand(Export);
            ImportCommand = new RelayCommand(Import);
            DeleteCommand = new RelayCommand(Delete);

            ItemClickCommand = new RelayCommand<BackupConfigInfo>(ItemClick);
            ConfirmCommand = new RelayCommand(Confirm);
            SelectAllCommand = new RelayCommand(SelectAll);
            UnselectAllCommand = new RelayCommand(UnselectAll);

            var languageRes = Configuration.LanguageHelper.LanguageResource;
            Title = languageRes["LAN_BackupRestore"].ToString();

            // Loads the local list while the mode is still Browse, so ConfigList is set to the
            // same collection before the view binds to it.
            GetBackupConfigList();
        }
        #endregion

        #region 公开属性

        #region 公开命令
        /// <summary>
        /// 恢复
        /// </summary>
        public ICommand RestoreCommand { get; private set; }

        /// <summary>
        /// 导出
        /// </summary>
        public ICommand ExportCommand { get; private set; }

        /// <summary>
        /// 导入
        /// </summary>
        public ICommand ImportCommand { get; private set; }

        /// <summary>
        /// 删除
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// 项目被单击
        /// </summary>
        public ICommand ItemClickCommand { get; private set; }

        /// <summary>
        /// 确认
        /// </summary>
        public ICommand ConfirmCommand { get; private set; }

        /// <summary>
        /// 全选
        /// </summary>
        public ICommand SelectAllCommand { get; private set; }

        /// <summary>
        /// 取消全选
        /// </summary>
        public ICommand UnselectAllCommand { get; private set; }
        #endregion

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { SetProperty<string>(ref _Title, value); }
        }

        /// <summary>
        /// 配置列表
        /// </summary>
        public ObservableCollection<BackupConfigInfo> ConfigList
        {
            get { return _ConfigList; }
            set { SetProperty<ObservableCollection<BackupConfigInfo>>(ref _ConfigList, value); }
        }

        /// <summary>
        /// 备份配置列表（Delete、Export用的，如果修改了ConfigList就要Refresh ConfigList）
        /// </summary>
        public ObservableCollection<BackupConfigInfo> BackupConfigList
        {
            get { return _BackupConfigList; }
            set { SetProperty<ObservableCollection<BackupConfigInfo>>(ref _BackupConfigList, value); }
        }

        /// <summary>
        /// 备份配置操作模式
        /// </summary>
        public BackupConfigOperateMode BackupConfigOperateMode
        {
            get { return _BackupConfigOperateMode; }
            set { SetProperty(ref _BackupConfigOperateMode, value); }
        }

        /// <summary>
        /// 是否全选所有
        /// </summary>
        public bool IsSelectedAll
        {
            get { return _IsSelectedAll; }
            set { SetProperty(ref _IsSelectedAll, value); }
        }
        #endregion

        #region Override
        public override void GoBack()
        {
            // Back from browse closes the window; back from any other mode returns to browse and
            // keeps the window open.
            if (BackupConfigOperateMode == BackupConfigOperateMode.Browse)
            {
                base.GoBack();
            }
            else
            {
                // ConfigList is pointed back at the local list before the checks are cleared, so
                // SetAllCheck clears the local items. After an import, the drive list and its
                // checks are simply dropped.
                ConfigList = BackupConfigList;
                SetAllCheck(false);
                var languageRes = Configuration.LanguageHelper.LanguageResource;
                Title = languageRes["LAN_BackupRestore"].ToString();

                BackupConfigOperateMode = BackupConfigOperateMode.Browse;
            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 恢复
        /// </summary>
        private void Restore()
        {
            var languageRes = Configuration.LanguageHelper.LanguageResource;
            Title = languageRes["LAN_Restore"].ToString();
            // Restore, Export and Delete only relabel the window and switch mode; the list stays
            // as it is and the selected items are acted on in Confirm.
            BackupConfigOperateMode = BackupConfigOperateMode.Restore;
        }

        /// <summary>
        /// 导出
        /// </summary>
        private void Export()
        {
            var languageRes = Configuration.LanguageHelper.LanguageResource;
            Title = languageRes["LAN_Export"].ToString();
            BackupConfigOperateMode = BackupConfigOperateMode.Export;
        }

        /// <summary>
        /// 导入
        /// </summary>
        private void Import()
        {
            var languageRes = Configuration.LanguageHelper.LanguageResource;

            // At most 20 local backups are allowed. With 20 already present, import is refused
            // before the drive is even checked.
            if (BackupConfigList.Count >= 20)
            {
                InformationDialog informationDialog = new InformationDialog(languageRes["LAN_Import"].ToString(),
                    languageRes["LAN_FileNumberIsFull"].ToString(), true);
                informationDialog.ShowDialog();
                return;
            }

            if (!SystemStatusManager.Instance.UDiskIsOnline)
            {
                InformationDialog informationDialog = new InformationDialog(languageRes["LAN_Import"].ToString(),
                    languageRes["LAN_UDiskDoesNotExist"].ToString(), true);
                informationDialog.ShowDialog();
                return;
            }

            var udiskDrive = SystemStatusManager.Instance.UDiskDrive;
            // Only ConfigList is replaced, with names read from the drive; BackupConfigList keeps
            // the local backups, which Confirm needs for the limit check. The mode is set after
            // the list is built.
            var names = BackupHelper.GetBackupNameList(udiskDrive);
            ConfigList = new ObservableCollection<BackupConfigInfo>();
            foreach (var item in names)
            {
                ConfigList.Add(new BackupConfigInfo(item));
            }
            Title = languageRes["LAN_Import"].ToString();
            BackupConfigOperateMode = BackupConfigOperateMode.Import;
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void Delete()
        {
            var languageRes = Configuration.LanguageHelper.LanguageResource;
            Title = languageRes["LAN_Delete"].ToString();
            BackupConfigOperateMode = BackupConfigOperateMode.Delete;
        }

        /// <summary>
        /// 项目被选中
        /// </summary>
        /// <param name="backupConfigInfo"></param>
        private void ItemClick(BackupConfigInfo backupConfigInfo)
        {
            if (BackupConfigOperateMode == BackupConfigOperateMode.Browse)
            {
                // Browsing unpacks the backup by name and then opens it modally in a
                // ConfigBrowseWindow; no check marks change in this mode.
                BackupHelper.UnZip(backupConfigInfo.Name);
                ConfigBrowseWindow configBrowseWindow
                    = new ConfigBrowseWindow(new ConfigBrowseViewModel(_Role, ConfigType.BackupConfig, backupConfigInfo.Name, false));
                configBrowseWindow.ShowDialog();
            }
            else if (BackupConfigOperateMode == BackupConfigOperateMode.Restore)
            {
                // Restore is single-select. Clicking the checked item unchecks it; clicking any
                // other item clears all checks first (which also clears IsSelectedAll), so at most
                // one stays checked.
                if (backupConfigInfo.IsChecked)
                {
                    backupConfigInfo.IsChecked = false;
                }
                else
                {
                    SetAllCheck(false);
                    backupConfigInfo.IsChecked = true;
                }
            }
            else
            {
                // Export, import and delete are multi-select. Unchecking always clears
                // IsSelectedAll. Checking scans the displayed list and sets IsSelectedAll only
                // when no item is left unchecked: with 3 items and 2 already checked, checking the
                // third sets it to true.
                if (backupConfigInfo.IsChecked)
                {
                    backupConfigInfo.IsChecked = false;
                    SetSelectedAll(false);
                }
                else
                {
                    backupConfigInfo.IsChecked = true;

                    bool isSelectedAll = true;
                    foreach (var item in ConfigList)
                    {
                        if (!item.IsChecked)
                        {
                            isSelectedAll = false;
                            break;
                        }
                    }
                    if (isSelectedAll)
                    {
                        SetSelectedAll(true);
                    }
                }
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void Confirm()
        {
            var languageRes = Configuration.LanguageHelper.LanguageResource;

            // With nothing checked, only a tip is shown and no branch below runs.
            if (GetSelectedCount() == 0)
            {
                InformationDialog informationDialog = new InformationDialog(Title, languageRes["LAN_SelectedItemIsEmpty"].ToString(), true);
                informationDialog.ShowDialog();
            }

            else if (BackupConfigOperateMode == BackupConfigOperateMode.Restore)
            {
                // Takes the name of the last checked item in list order. If several are checked,
                // for example through SelectAll, the last one wins.
                var name = string.Empty;
                foreach (var item in ConfigList)
                {
                    if (item.IsChecked)
                    {
                        name = item.Name;
                    }
                }


                // A false result shows a failure dialog; success shows nothing here.
                var result = BackupHelper.Restore(name, _Role);
                if (!result)
                {
                    var tip = languageRes["LAN_RestoreConfigFailed"].ToString();
                    InformationDialog informationDialog = new InformationDialog(languageRes["LAN_Restore"].ToString(), tip, true);
                    informationDialog.ShowDialog();
                }
            }
            else
            {
                // Checked names are collected in display order, which is also the order the
                // progress loop processes them.
                var names = new List<string>();
                foreach (var item in ConfigList)
                {
                    if (item.IsChecked)
                    {
                        names.Add(item.Name);
                    }
                }

                if (names.Count == 0)
                {
                    InformationDialog informationDialog = new InformationDialog(languageRes["LAN_Tip"].ToString(), languageRes["LAN_SelectedItemIsEmpty"].ToString(), true);
                    informationDialog.ShowDialog();
                    return;
                }

                // Each mode branch below fills these three values, and one shared progress loop
                // then uses them. In a mode no branch matches, they stay empty or null, and the
                // loop only advances the progress dialog.
                var title = string.Empty;
                System.Action<string> operateAction = null;
                System.Action actionAfterFinish = null;

                if (BackupConfigOperateMode == BackupConfigOperateMode.Export)
                {
                    if (!SystemStatusManager.Instance.UDiskIsOnline)
                    {
                        InformationDialog informationDialog = new InformationDialog(languageRes["LAN_Export"].ToString(),
                            languageRes["LAN_UDiskDoesNotExist"].ToString(), true);
                        informationDialog.ShowDialog();
                        return;
                    }


                    var path = SystemStatusManager.Instance.UDiskDrive;


                    #region 文件存在时覆盖提示，Export/Backup目录下的文件则直接overwrite
                    // The conflict check looks at the drive root for name plus ".IXVOTRAConfig",
                    // the same folder that Export is given as its path.
                    var existFileNames = new List<string>();
                    foreach (var item in names)
                    {
                        var filePath = Path.Combine(path, item + ".IXVOTRAConfig");
                        if (File.Exists(filePath))
                            existFileNames.Add(item);
                    }

                    if (existFileNames.Count > 0)
                    {
                        var tip = string.Format(languageRes["LAN_FileExistTip"], string.Join("、", existFileNames.ToArray()));
                        QuestionDialog questionDialog = new QuestionDialog(languageRes["LAN_Tip"], tip, "", "");
                        // Declining keeps only the names that do not conflict, and returns without
                        // a progress dialog if none are left. Accepting keeps every name.
                        if (!questionDialog.ShowDialog().Value)
                        {
                            names.RemoveAll(p => existFileNames.Contains(p));
                            if (names.Count == 0)
                                return;
                        }
                    }
                    #endregion


                    title = languageRes["LAN_Exporting"].ToString();
                    // This runs on the background task, so a failure dialog is marshalled to the
                    // UI thread. Invoke is synchronous, so the loop waits until that dialog is
                    // closed before the next item starts.
                    operateAction = name =>
                    {
                        var operateResult = BackupHelper.Export(name, path);
                        if (!operateResult)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                var tip = CombineMultiLanguage(new List<string>() { languageRes["LAN_Export"].ToString(), languageRes["LAN_Failed"].ToString() });
                                InformationDialog informationDialog = new InformationDialog(languageRes["LAN_Tip"].ToString(), tip, false);
                                informationDialog.ShowDialog();
                            });
                        }
                    };
                    // Export leaves the local backups unchanged, so nothing is reloaded
                    // afterwards.
                    actionAfterFinish = () => { };
                }
                else if (BackupConfigOperateMode == BackupConfigOperateMode.Import)
                {
                    // The limit counts every selected item, including ones that would overwrite an
                    // existing backup. For example, 18 local backups plus 3 selected gives 21 and
                    // is rejected, while 18 plus 2 is allowed.
                    if (GetSelectedCount() + BackupConfigList.Count > 20)
                    {
                        InformationDialog informationDialog = new InformationDialog(languageRes["LAN_Import"].ToString(),
                            languageRes["LAN_TooManyItemsSelected"].ToString(), true);
                        informationDialog.ShowDialog();
                        return;
                    }

                    // The drive is checked again because the check in Import only covered the
                    // moment the list was read.
                    if (!SystemStatusManager.Instance.UDiskIsOnline)
                    {
                        InformationDialog informationDialog = new InformationDialog(languageRes["LAN_Import"].ToString(),
                            languageRes["LAN_UDiskDoesNotExist"].ToString(), true);
                        informationDialog.ShowDialog();
                        return;
                    }
                    var udiskDrive = SystemStatusManager.Instance.UDiskDrive;
                    string path = udiskDrive;

                    #region 参数里的文件名是不带'.IXVOTRAConfig'后缀的，要注意在这里处理
                    var existFileNames = new List<string>();
                    foreach (var item in names)
                    {
                        // 判断的话，不包括Export/Backup目录下的文件（因为可以overwrite）
                        var filePath = Path.Combine(ConfigDefine.ConfigPath_Backup, item + ".IXVOTRAConfig");// 已经存在的文件名
                        if (File.Exists(filePath))
                            existFileNames.Add(item);
                    }

                    if (existFileNames.Count > 0)
                    {
                        var tip = string.Format(languageRes["LAN_FileExistTip"], string.Join("、", existFileNames.ToArray()));
                        QuestionDialog questionDialog = new QuestionDialog(languageRes["LAN_Tip"], tip, "", "");

                        // 选择了覆盖的话，则把覆盖的文件继续保留，如果不覆盖，则将该文件从names中移除，不允许导入
                        if (!questionDialog.ShowDialog().Value)
                        {
                            names.RemoveAll(p => existFileNames.Contains(p));
                            if (names.Count == 0)
                                return;
                        }
                    }
                    #endregion

                    title = languageRes["LAN_Importing"].ToString();
                    // Imports each name from the drive root. The result is not checked, so a
                    // failed item gives no message.
                    operateAction = name =>
                    {
                        BackupHelper.Import(name, path);
                    };
                    // The mode is still Import when this runs, so GetBackupConfigList refreshes
                    // only BackupConfigList, and the drive list stays on screen.
                    actionAfterFinish = () => { GetBackupConfigList(); };
                }
                else if (BackupConfigOperateMode == BackupConfigOperateMode.Delete)
                {
                    title = languageRes["LAN_Deleting"].ToString();
                    operateAction = name =>
                    {
                        BackupHelper.Delete(name);
                    };
                    // In delete mode the reload also replaces ConfigList, so deleted items
                    // disappear from view.
                    actionAfterFinish = () => { GetBackupConfigList(); };
                }

                // The total is taken after any declined overwrites have been removed from names.
                ProgressDialog progressDialog = new ProgressDialog(Title, title, names.Count);
                CancellationTokenSource _CancellationTokenSource = new CancellationTokenSource();
                // The token is checked only between items, so cancelling never interrupts an item
                // that is in progress.
                Task task = new Task(() =>
                {
                    for (int i = 0; i < names.Count; i++)
                    {
                        // The lambda captures the loop variable i. Because Invoke blocks until the
                        // UI thread has run it, the value it reads is still the current
                        // iteration's value.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            progressDialog.CurrentNumber = i + 1;
                            progressDialog.Name = names[i];
                        });

                        operateAction?.Invoke(names[i]);

                        // 有外部指令取消则终止
                        if (_CancellationTokenSource.IsCancellationRequested)
                        {
                            break;
                        }
                    }

                    // 任务主动取消
                    if (_CancellationTokenSource.IsCancellationRequested)
                        return;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        progressDialog.SetCompleted();
                    });

                }, _CancellationTokenSource.Token);
                // The task is started before ShowDialog because ShowDialog blocks this method
                // until the dialog closes.
                task.Start();
                var dialogResult = progressDialog.ShowDialog();
                if (dialogResult.HasValue)
                {
                    // False means the user cancelled, so the loop stops after the current item.
                    // The dispatcher is then pumped until the task has actually finished, so the list is
                    // reloaded only after file work has ended.
                    if (!dialogResult.Value)
                        _CancellationTokenSource.Cancel();

                    // Waiting with a nested dispatcher frame keeps the UI thread processing the
                    // task's Dispatcher.Invoke calls. A bare task.Wait on the UI thread would
                    // deadlock against them.
                    var waitFrame = new System.Windows.Threading.DispatcherFrame();
                    task.ContinueWith(t => { waitFrame.Continue = false; });
                    System.Windows.Threading.Dispatcher.PushFrame(waitFrame);
                    // By this point the task has ended; Wait rethrows any exception from the loop
                    // as an AggregateException.
                    task.Wait();

                    // The list is reloaded only when the dialog returned a value, whether true or
                    // false; a null result skips the reload.
                    actionAfterFinish?.Invoke();
                }
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        private void SelectAll()
        {
            // Select-all is not limited by mode; in restore mode, Confirm then uses the last
            // checked item.
            SetAllCheck(true);
        }

        /// <summary>
        /// 取消全选
        /// </summary>
        private void UnselectAll()
        {
            SetAllCheck(false);
        }

        private void GetBackupConfigList()
        {
            // The overload without a drive argument lists the local backups, unlike the drive
            // listing used in Import.
            var names = BackupHelper.GetBackupNameList();
            // A fresh collection is built each time, so every reloaded item starts unchecked.
            BackupConfigList = new ObservableCollection<BackupConfigInfo>();
            foreach (var name in names)
            {
                BackupConfigList.Add(new BackupConfigInfo(name));
            }
            // In import mode ConfigList must keep showing the drive list, so only the local list
            // is refreshed.
            if (BackupConfigOperateMode != BackupConfigOperateMode.Import)
                ConfigList = BackupConfigList;
        }

        /// <summary>
        /// 设置全选或全不选状态
        /// </summary>
        /// <param name="isChecked"></param>
        private void SetAllCheck(bool isChecked)
        {
            // Acts only on the displayed list, which in import mode is the drive list, not the
            // local one.
            foreach (var item in ConfigList)
            {
                item.IsChecked = isChecked;
            }
            SetSelectedAll(isChecked);
        }

        /// <summary>
        /// 设置全选或全不选状态
        /// </summary>
        /// <param name="isSelectedAll"></param>
        private void SetSelectedAll(bool isSelectedAll)
        {
            IsSelectedAll = isSelectedAll;
        }

        /// <summary>
        /// 获取选中数量
        /// </summary>
        /// <returns></returns>
        private int GetSelectedCount()
        {
            var count = 0;
            // Counts the displayed list, so in import mode this is the number of drive items
            // chosen.
            foreach (var item in ConfigList)
            {
                if (item.IsChecked) count++;
            }
            return count;
        }

        #endregion
    }

}
