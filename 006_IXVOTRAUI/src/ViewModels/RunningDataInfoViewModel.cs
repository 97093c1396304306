/*
 * Lists the operation-data databases reported by OperationDataHelper and copies the ones the user
 * checks to a new folder on the removable drive. Clicking an item toggles its check mark. Export
 * checks the selection and the drive on the UI thread, copies on a thread-pool task, then reports
 * the result through the dispatcher. While IsLoading is set, Export does nothing and GoBack and
 * GoHomepage show a tip instead of navigating.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.OperationDataModel;
using IXVOTRA.DataCenter;
using IXVOTRA.DataCenter.Helper;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace IXVOTRA.UI.ViewModels
{
    public class RunningDataInfoViewModel : WindowViewModelBase
    {
        private ObservableCollection<RunningDataInfo> _ItemList;
        public IRelayCommand ItemClickCommand { get; private set; }
        public IRelayCommand ExportCommand { get; private set; }
        public ObservableCollection<RunningDataInfo> ItemList
        {
            get { return _ItemList; }
            set { SetProperty(ref _ItemList, value); }
        }
        private bool _IsLoading = false;
        public bool IsLoading
        {
            get { return _IsLoading; }
            set { SetProperty(ref _IsLoading, value); }
        }

        public RunningDataInfoViewModel()
        {
            ItemClickCommand = new RelayCommand<RunningDataInfo>(ItemClick);
            ExportCommand = new RelayCommand(Export);

            GetItemList();
        }

        private void ItemClick(RunningDataInfo runningDataInfo)
        {
            runningDataInfo.IsChecked = !runningDataInfo.IsChecked;
        }

        private void Export()
        {
            // While an export is already running, another request does nothing.
            if (IsLoading)
                return;

            LanguageResource rd = LanguageHelper.LanguageResource;
            // The checks run in order: first no checked item, then drive offline. Each shows its
            // own tip and stops before any copying.
            if (ItemList.Where(x => x.IsChecked).Count() == 0)
            {
                InformationDialog informationDialog = new InformationDialog(rd["LAN_Tip"], rd["LAN_SelectedItemIsEmpty"], false);
                informationDialog.ShowDialog();
                return;
            }

            if (!SystemStatusManager.Instance.UDiskIsOnline)
            {
                InformationDialog informationDialog = new InformationDialog(rd["LAN_Tip"], rd["LAN_CopyUDiskIsOfflineTip"], false);
                informationDialog.ShowDialog();
                return;
            }

            Task.Run(() =>
            {
                IsLoading = true;
                // The folder name is the prefix plus the current local time. The pattern has five
                // y's, so the year is written zero-padded to five digits.
                string exportPath = System.IO.Path.Combine(SystemStatusManager.Instance.UDiskDrive, "Operation-" + DateTime.Now.ToString("yyyyyMMdd-HHmmss"));
                // Only the paths of checked items are passed, and they are read from the worker
                // thread. CopyOperationDB reports success as a single bool.
                bool result = OperationDataHelper.CopyOperationDB(ItemList.Where(o => o.IsChecked).Select(o => o.Path).ToList(), exportPath);

                // WPF dialogs have to be created on the UI thread, so this part runs through the
                // dispatcher. IsLoading is cleared before the dialog opens.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    IsLoading = false;
                    if (result)
                    {
                        // On success the message adds the export folder after a line break so the
                        // user can find the files.
                        InformationDialog informationDialog = new InformationDialog(rd["LAN_Tip"], rd["LAN_Completed"] + "\n\r" + exportPath, true);
                        informationDialog.ShowDialog();
                    }
                    else
                    {
                        InformationDialog informationDialog = new InformationDialog(rd["LAN_Tip"], rd["LAN_Failed"], false);
                        informationDialog.ShowDialog();
                    }
                });
            });
        }

        /// <summary>
        /// Rebuilds the list from scratch with one unchecked entry per database, keeping its name
        /// and full path.
        /// </summary>
        private void GetItemList()
        {
            ItemList = new ObservableCollection<RunningDataInfo>();
            List<OperationDataDBInfo> operationDataDBInfos = OperationDataHelper.GetOperationDataDBInfo();
            for (int i = 0; i < operationDataDBInfos.Count; i++)
            {
                ItemList.Add(new RunningDataInfo { Name = operationDataDBInfos[i].Name, Path = operationDataDBInfos[i].FullPath });
            }
        }

        /// <summary>
        /// Leaving is refused while IsLoading is set; the user gets a tip and stays on this page.
        /// </summary>
        public override void GoBack()
        {
            if (IsLoading)
            {
                LanguageResource rd = LanguageHelper.LanguageResource;
                InformationDialog informationDialog = new InformationDialog(rd["LAN_Tip"], rd["LAN_Exporting"], false);
                informationDialog.ShowDialog();
                return;
            }

            base.GoBack();
        }

        public override void GoHomepage()
        {
            if (IsLoading)
            {
                LanguageResource rd = LanguageHelper.LanguageResource;
                InformationDialog informationDialog = new InformationDialog(rd["LAN_Tip"], rd["LAN_Exporting"], false);
                informationDialog.ShowDialog();
                return;
            }

            base.GoHomepage();
        }



        /// <summary>
        /// One row in the export list. Path is the full file path handed to CopyOperationDB when
        /// IsChecked is true.
        /// </summary>
        public class RunningDataInfo : ObservableObject
        {
            private string _Name = string.Empty;
            public string Name
            {
                get { return _Name; }
                set { SetProperty(ref _Name, value); }
            }

            private bool _IsChecked = false;
            public bool IsChecked
            {
                get { return _IsChecked; }
                set { SetProperty(ref _IsChecked, value); }
            }

            private string _Path = string.Empty;
            public string Path
            {
                get { return _Path; }
                set { SetProperty(ref _Path, value); }
            }

        }
    }
}
