/*
 * Lists the stored diagnosis records for the current role (manufacturer or user) as CCItemInfo
 * rows. It can open a detail window for one record, copy the role's diagnosis folder to a chosen
 * path, or empty that folder. Loading runs in a background task that marshals each list change
 * onto the UI dispatcher. Once the list is filled, the first and last rows get their corner and
 * divider settings. _Role picks the factory or user SystemAPI call in every operation. IsDeleting
 * blocks copying and back or home navigation until the delete work has returned.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.DataCenter;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class HistoricalNotificationsViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Window title text, assigned by whoever opens the window; the historical warnings command
        /// sets it after construction.
        /// </summary>
        private string _Title = string.Empty;
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        /// <summary>
        /// Item Info List
        /// </summary>
        private ObservableCollection<CCItemInfo> _ItemInfoList = new ObservableCollection<CCItemInfo>();
        public ObservableCollection<CCItemInfo> ItemInfoList
        {
            get { return _ItemInfoList; }
            set { SetProperty(ref _ItemInfoList, value); }
        }

        /// <summary>
        /// Is Deleting
        /// </summary>
        private bool _IsDeleting = false;
        public bool IsDeleting
        {
            get { return _IsDeleting; }
            set { SetProperty(ref _IsDeleting, value); }
        }

        /// <summary>
        /// Is Loading
        /// </summary>
        private bool _IsLoading = false;
        public bool IsLoading
        {
            get { return _IsLoading; }
            set { SetProperty(ref _IsLoading, value); }
        }

        /// <summary>
        /// Is System Operation Log
        /// </summary>
        public bool _IsSystemOperationLog { get; set; } = false;

        /// <summary>
        /// Current role
        /// </summary>
        public NngCalibrationRole _Role = NngCalibrationRole.User;

        /// <summary>
        /// Delete Suncommand
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Check Diagnose Info command
        /// </summary>
        public IRelayCommand<CCItemInfo> CheckDiagnoseInfoCommand { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public HistoricalNotificationsViewModel()
        {
            DeleteCommand = new RelayCommand(Delete);
            CheckDiagnoseInfoCommand = new RelayCommand<CCItemInfo>(CheckDiagnoseInfo);

            // Loading starts as soon as the view model exists. Because the method is async void,
            // the constructor returns before the list is filled.
            GetDiagnosisInfoList();
        }

        /// <summary>
        /// Get Diagnosis information list
        /// </summary>
        public async void GetDiagnosisInfoList()
        {
            var rd = LanguageHelper.LanguageResource;
            // Set on the calling thread before the background work, so a bound busy indicator
            // shows for the whole load.
            IsLoading = true;

            await Task.Run(() =>
            {
                // Locks on this view model, so a second load that starts while one runs waits
                // instead of mixing its rows into the same list.
                Monitor.Enter(this);
                // ItemInfoList is bound to the view, so its changes are made on the UI thread;
                // Invoke blocks the background task until each change is done.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ItemInfoList.Clear();
                });

                var diags = _Role == NngCalibrationRole.Manufacturer ? SystemAPI.GetFactorysDiagnosis() : SystemAPI.GetUsersDiagnosis();

                // A null result leaves the list empty; the flag and corner steps below then see
                // zero rows.
                if (diags != null)
                {
                    for (int i = 0; i < diags.DiagnosisList.Count; i++)
                    {
                        CCItemInfo itemInfo = new CCItemInfo();
                        var info = NngMutualInfoHelper.GetSystemWarningInfo(diags.DiagnosisList[i]);
                        // Index is the record's zero-based position in DiagnosisList;
                        // CheckDiagnoseInfo turns it back into a position when opening details.
                        itemInfo.Index = i;
                        itemInfo.Title = info.ExceptionCode.ToString();
                        itemInfo.Time = info.TimeText;
                        itemInfo.Content = info.TitleText;

                        // Rows are added one at a time through a blocking dispatcher call, so each
                        // appears in the view as soon as it is built.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ItemInfoList.Add(itemInfo);
                        });
                    }
                }

                Monitor.Exit(this);
            });

            // Runs after the await in the caller's context. Loads started from the constructor or
            // from Delete's dispatcher call resume on the UI thread, and the list edits below need
            // that.
            IsLoading = false;
            if (ItemInfoList.Count > 0)
            {
                // A single row gets all four corners rounded and no divider. With three rows, row
                // 0 gets "5,5,0,0" and row 2 gets "0,0,5,5" and hides its divider. Row 1 keeps a
                // null radius and its default divider.
                if (ItemInfoList.Count == 1)
                {
                    ItemInfoList[0].StrCornerRadius = "5,5,5,5";
                    ItemInfoList[0].IsShowSplitOffline = false;
                }
                else
                {
                    ItemInfoList[0].StrCornerRadius = "5,5,0,0";
                    ItemInfoList[ItemInfoList.Count - 1].StrCornerRadius = "0,0,5,5";
                    ItemInfoList[ItemInfoList.Count - 1].IsShowSplitOffline = false;
                }
            }
        }

        /// <summary>
        /// Copy To Usb
        /// </summary>
        /// <param name="path"></param>
        public async void Copy(string path)
        {
            // Nothing is copied when the list is empty or a delete is in progress.
            if (ItemInfoList.Count == 0 || IsDeleting)
                return;

            var rd = LanguageHelper.LanguageResource;
            string copyPath = _Role == NngCalibrationRole.Manufacturer ?
                            SystemAPI.GetFactoryDiagnosisPath() : SystemAPI.GetUsersDiagnosisPath();
            // The destination is a new subfolder of the chosen path, named with a 14-digit
            // year-to-second stamp from SystemAPI's clock, so repeated copies land in separate
            // folders.
            string newPath = Path.Combine(path, "HistoricalNotifications_" + SystemAPI.GetDateTime().DateTimeNow.ToString("yyyyMMddHHmmss"));

            bool result = false;
            IsLoading = true;

            await Task.Run(() =>
            {
                // The lambda writes result through the closure; it is read only after the await,
                // when the task has finished.
                result = CopyFolder(copyPath, newPath);
            });

            IsLoading = false;

            if (result)
            {
                // The success text depends on _IsSystemOperationLog; both texts are taken from the
                // language resources.
                InformationDialog informationDialog = new InformationDialog(rd["LAN_Tip"],
                _IsSystemOperationLog ? rd["LAN_CopyUDiskSuccessTip_SystemOperationLog"] : rd["LAN_CopyUDiskSuccessTip"], true);
                informationDialog.ShowDialog();
            }
            else
            {
                ProgramLogHelper.Warn("Copy UDisk Failed.", "UI");

                // The failure message passes the "copy" and "failed" resource texts to
                // CombineMultiLanguage.
                InformationDialog informationDialog = new InformationDialog(rd["LAN_Tip"], CombineMultiLanguage(new List<string>() { rd["LAN_Copy"], rd["LAN_Failed"] }), false);
                informationDialog.ShowDialog();
            }
        }

        /// <summary>
        /// 拷贝文件夹至指定目录
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <param name="destFolder"></param>
        /// <returns></returns>
        public bool CopyFolder(string sourceFolder, string destFolder)
        {
            // Creates the destination, copies the top-level files, then recurses into each
            // subfolder. The first failure returns false and leaves already-copied files in place.
            // File.Copy is called without overwrite, so it throws if a destination file already
            // exists; that exception, or a missing source folder, is logged and yields false.
            try
            {
                // 创建目标文件夹
                if (!Directory.Exists(destFolder))
                {
                    Directory.CreateDirectory(destFolder);
                }

                string[] files = Directory.GetFiles(sourceFolder);
                foreach (string file in files)
                {
                    string fileName = Path.GetFileName(file);
                    string destFile = Path.Combine(destFolder, fileName);
                    File.Copy(file, destFile);
                }

                string[] folders = Directory.GetDirectories(sourceFolder);
                foreach (string folder in folders)
                {
                    string folderName = Path.GetFileName(folder);
                    string destSubFolder = Path.Combine(destFolder, folderName);
                    // A failed subfolder stops the walk at once, and later siblings are not
                    // copied.
                    if (!CopyFolder(folder, destSubFolder))
                        return false;
                }

                return true;
            }
            catch (Exception e)
            {
                ProgramLogHelper.Error(e.Message, "UI");
                return false;
            }
        }

        /// <summary>
        ///  Delete Notices Info
        /// </summary>
        private async void Delete()
        {
            var rd = LanguageHelper.LanguageResource;

            //选择不删除
            QuestionDialog questionDialog = new QuestionDialog(rd["LAN_DiagnosticCenter"], rd["LAN_DeleteHistoricalNotificationsTip"], "", "");
            // ShowDialog returns a nullable bool, so closing the dialog without confirming counts
            // the same as declining.
            var result = questionDialog.ShowDialog();
            if (result != true)
                return;

            // Raised before the background work, so Copy, GoBack and GoHomepage are refused while
            // the delete runs.
            IsDeleting = true;

            await Task.Run(() =>
            {
                string deletePath = _Role == NngCalibrationRole.Manufacturer ?
                                   SystemAPI.GetFactoryDiagnosisPath() : SystemAPI.GetUsersDiagnosisPath();

                // The whole delete and the reload run inside a dispatcher call, so the file work
                // runs on the UI thread. The reload's await therefore resumes there too.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                    DirectoryInfo directoryInfo = new DirectoryInfo(deletePath);
                    // Only the folder's contents are removed; the diagnosis folder itself stays.
                    // If the folder is missing, nothing is deleted and the list is still reloaded.
                    if (directoryInfo.Exists)
                    {
                        FileSystemInfo[] subDirAndFiles = directoryInfo.GetFileSystemInfos();//获取遍历目录里的子目录和文件
                        foreach (FileSystemInfo subDirOrFile in subDirAndFiles)
                        {
                            if (subDirOrFile is DirectoryInfo)
                            {
                                DirectoryInfo subDirectory = new DirectoryInfo(subDirOrFile.FullName);
                                subDirectory.Delete(true);//通过递归删除目录
                            }
                            else
                            {
                                File.Delete(subDirOrFile.FullName);
                            }
                        }
                    }
                    }
                    catch (Exception e)
                    {
                        ProgramLogHelper.Error(e.Message, "UI");
                    }

                    // The reload is async void and returns at its first await, so IsDeleting is
                    // cleared before the reloaded list is complete.
                    GetDiagnosisInfoList();
                });

                IsDeleting = false;
            });
        }

        /// <summary>
        /// check diagnose info
        /// </summary>
        /// <param name="itemInfo"></param>
        private void CheckDiagnoseInfo(CCItemInfo itemInfo)
        {
            // The detail window takes a one-based position, so the row with Index 0 opens as
            // record 1. The record list is fetched again for the current role, and the whole list
            // is passed along with that position.
            int i = itemInfo.Index + 1;
            var diags = _Role == NngCalibrationRole.Manufacturer ? SystemAPI.GetFactorysDiagnosis() : SystemAPI.GetUsersDiagnosis();
            var nngDiagnoses = diags.DiagnosisList;
            HistoricalWarningDetailWindow historicalWarningDetailWindow = new HistoricalWarningDetailWindow(i, nngDiagnoses);
            historicalWarningDetailWindow.ShowDialog();
        }

        /// <summary>
        /// Avoid multiple operations
        /// </summary>
        public override void GoBack()
        {
            // Navigation is ignored while a delete is running.
            if (!IsDeleting)
                base.GoBack();
        }

        public override void GoHomepage()
        {
            if (!IsDeleting)
                base.GoHomepage();
        }
    }
}
