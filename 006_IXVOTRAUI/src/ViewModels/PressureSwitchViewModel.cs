/*
 * Lists stored pressure-switch test summaries page by page and switches between browse, delete and
 * export modes. In browse mode a click loads the full test and opens its detail window. In delete
 * or export mode clicks toggle check marks, and _SelectedItems keeps the selection across pages by
 * record ID. Confirm runs the chosen operation for each selected ID on a worker task while a modal
 * progress dialog shows progress. Refresh reloads the current page from the database after paging,
 * deletion or a finished test run.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.Views;
using System;
using System.Windows;
using System.Windows.Input;

using System.Linq;
using IXVOTRA.DataCenter.Data.DB;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Threading;



namespace IXVOTRA.UI.ViewModels
{
    public class PressureSwitchViewModel : MasterStyle.WindowViewModelBase
    {
        private string _Title;
        private PagingConfig _PagingConfig;
        /// <summary>
        /// Set by Refresh whenever the record count needs more than three pages.
        /// </summary>
        private bool _IsGreater3Pages = false;
        private ObservableCollection<PressureSwitchTestSimpleInfo> _ItemList;
        /// <summary>
        /// Selection that survives paging. Refresh builds new item objects each time, so entries
        /// are matched by ID, not by reference.
        /// </summary>
        private List<PressureSwitchTestSimpleInfo> _SelectedItems = new List<PressureSwitchTestSimpleInfo>();
        private PressureSwitchOperateMode _PressureSwitchOperateMode = PressureSwitchOperateMode.Browse;
        private bool _IsSelectedAll = false;

        public ICommand StartTestCommand { get; private set; }
        public ICommand ItemClickCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public ICommand ExportCommand { get; private set; }
        public ICommand ConfirmCommand { get; private set; }
        public ICommand SelectAllCommand { get; private set; }
        public ICommand UnselectAllCommand { get; private set; }
        public ICommand SlideFlipUpCommand { get; private set; }
        public ICommand SlideFlipDownCommand { get; private set; }
        public string Title { get => _Title; set => SetProperty(ref _Title, value); }
        public PagingConfig PagingConfig { get => _PagingConfig; set => SetProperty(ref _PagingConfig, value); }
        public bool IsGreater3Pages { get => _IsGreater3Pages; set => SetProperty(ref _IsGreater3Pages, value); }
        public ObservableCollection<PressureSwitchTestSimpleInfo> ItemList { get => _ItemList; set => SetProperty(ref _ItemList, value); }
        public PressureSwitchOperateMode PressureSwitchOperateMode { get => _PressureSwitchOperateMode; set => SetProperty(ref _PressureSwitchOperateMode, value); }
        public bool IsSelectedAll { get => _IsSelectedAll; set => SetProperty(ref _IsSelectedAll, value); }

        public PressureSwitchViewModel()
        {
            StartTestCommand = new RelayCommand(StartTest);
            ItemClickCommand = new RelayCommand<PressureSwitchTestSimpleInfo>(ItemClick);
            DeleteCommand = new RelayCommand(Delete);
            ExportCommand = new RelayCommand(Export);
            ConfirmCommand = new RelayCommand(Confirm);
            SelectAllCommand = new RelayCommand(SelectAll);
            UnselectAllCommand = new RelayCommand(UnselectAll);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);
            Title = Configuration.LanguageHelper.LanguageResource["LAN_PressureSwitchTest"];

            // The callback jumps to a page picked in the view and reloads it, keeping the page
            // number and the list in step.
            PagingConfig = new PagingConfig(1, 9, (int pageNumber) =>
            {
                PagingConfig.PageNumber = pageNumber;
                Refresh();
            });

            Refresh();
        }

        /// <summary>
        /// A new, empty test goes through the run-info window and then the running window
        /// (ShowRunInfoWindow).
        /// </summary>
        private void StartTest()
        {
            PressureSwitchTestInfo testInfo = new PressureSwitchTestInfo();

            ShowRunInfoWindow(testInfo);
        }

        private void ItemClick(PressureSwitchTestSimpleInfo pressureSwitchTestSimpleInfo)
        {
            if (PressureSwitchOperateMode == PressureSwitchOperateMode.Browse)
            {
                var dbPressureSwitchTestInfo = DBPressureSwitchTestInfo.GetByID(pressureSwitchTestSimpleInfo.ID);
                // The record may have been deleted since the page was loaded. Reloading drops the
                // stale row.
                if (dbPressureSwitchTestInfo == null)
                {
                    Refresh();
                    return;
                }
                var testInfo = PressureSwitchTestInfo.Parse(dbPressureSwitchTestInfo);
                // A record that cannot be parsed is ignored without any message.
                if (testInfo == null)
                {
                    return;
                }
                testInfo.Init();
                ShowTestInfoWindow(testInfo);
            }
            else
            {
                if (pressureSwitchTestSimpleInfo.IsChecked)
                {
                    pressureSwitchTestSimpleInfo.IsChecked = false;
                    // Lookup by ID, because the selected entry may be an older instance from
                    // before a Refresh.
                    PressureSwitchTestSimpleInfo item = _SelectedItems.FirstOrDefault(t => t.ID == pressureSwitchTestSimpleInfo.ID);
                    if (item != null)
                    {
                        _SelectedItems.Remove(item);
                    }
                    SetIsSelectedAll(false);
                }
                else
                {
                    pressureSwitchTestSimpleInfo.IsChecked = true;
                    _SelectedItems.Add(pressureSwitchTestSimpleInfo);
                    CheckIsSelectedAll();
                }
            }
        }

        public override void GoBack()
        {
            // Outside browse mode, Back leaves selection mode and clears the selection instead of
            // leaving the window.
            if (PressureSwitchOperateMode == PressureSwitchOperateMode.Browse)
            {
                base.GoBack();
            }
            else
            {
                ClearSelectedItem();
                Title = LanguageHelper.LanguageResource["LAN_PressureSwitchTest"];
                PressureSwitchOperateMode = PressureSwitchOperateMode.Browse;
            }
        }

        private void Delete()
        {
            // Delete and Export only switch mode and title. The work runs in Confirm once items
            // are picked.
            Title = LanguageHelper.LanguageResource["LAN_Delete"];
            PressureSwitchOperateMode = PressureSwitchOperateMode.Delete;
        }

        private void Export()
        {
            Title = LanguageHelper.LanguageResource["LAN_Export"];
            PressureSwitchOperateMode = PressureSwitchOperateMode.Export;
        }

        private void Confirm()
        {

            var lan = LanguageHelper.LanguageResource;

            // With nothing selected, a tip is shown and no dialog or task is created.
            if (_SelectedItems.Count == 0)
            {
                InformationDialog informationDialog = new InformationDialog(Title, lan["LAN_SelectedItemIsEmpty"].ToString());
                informationDialog.ShowDialog();
                return;
            }
            string tipText = String.Empty;
            Action<string> operateAction = null;
            Action onCompleteAction = null;

            switch (PressureSwitchOperateMode)
            {
                case PressureSwitchOperateMode.Export:
                    // 导出前检验U盘是否在线
                    if (!SystemStatusManager.Instance.UDiskIsOnline)
                    {
                        InformationDialog informationDialog = new InformationDialog(lan["LAN_Export"].ToString(), lan["LAN_UDiskDoesNotExist"].ToString());
                        informationDialog.ShowDialog();
                        return;
                    }
                    // 执行导出
                    var driveName = SystemStatusManager.Instance.UDiskDrive;
                    tipText = lan["LAN_Exporting"].ToString();
                    operateAction = (id) =>
                    {                   
                        PressureSwitchTestInfo.Export(id, driveName);                     
                    };
                    // Export completion does nothing, so the selection stays in place after an
                    // export.
                    onCompleteAction = () =>
                    {
                    };
                    break;
                case PressureSwitchOperateMode.Delete:
                    tipText = lan["LAN_Deleting"].ToString();
                    operateAction = (id) =>
                    {
                        // The summary row is removed before the full row. Any exception is
                        // swallowed so the loop goes on to the next ID.
                        try
                        {
                            DBPressureSwitchTestSimpleInfo.Delete(id);
                            DBPressureSwitchTestInfo.Delete(id);
                        }
                        catch
                        {
                        }                        
                    };
                    // Runs only after the worker has stopped (see task.Wait). The list is then
                    // reloaded without the deleted rows.
                    onCompleteAction = () =>
                    {
                        _SelectedItems.Clear();
                        Refresh();
                    };
                    break;
                default:
                    break;
            }


            var dialog = new ProgressDialog(Title, tipText, _SelectedItems.Count);


            var cs = new CancellationTokenSource();
            // Items are processed on a worker task while the modal progress dialog runs on the UI
            // thread. Dialog updates are posted asynchronously, so the worker never waits on the
            // UI thread.
            var task = new Task(() =>
            {
                for (int i = 0; i < _SelectedItems.Count; i++)
                {
                    // Index and name are copied into locals so each posted update shows this
                    // iteration's values, even if it runs after the loop has moved on.
                    int index = i;
                    string name = _SelectedItems[i].Name;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        dialog.CurrentNumber = index + 1;
                        dialog.Name = name;
                    }));
                    operateAction?.Invoke(_SelectedItems[i].ID);
                    // Cancellation is checked after each item, so the item in progress always
                    // finishes. For example, cancelling during item 3 of 5 stops after item 3.
                    if (cs.IsCancellationRequested)
                    {
                        break;
                    }
                }

                // After a cancel the dialog is not marked completed, since it is already closing.
                if (cs.IsCancellationRequested)
                    return;

                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    dialog.SetCompleted();
                }));
            }, cs.Token);

            task.Start();

            // A false result cancels the worker. Either way the UI thread waits for the worker
            // before running the completion action, so Refresh never overlaps running deletes. A
            // null result skips the wait and the completion action.
            var ret = dialog.ShowDialog();
            if (ret != null && ret.HasValue)
            {
                if (!ret.Value)
                    cs.Cancel();
                task.Wait();
                onCompleteAction?.Invoke();
            }
        }

        private void SelectAll()
        {
            SetAllCheck(true);
        }

        private void UnselectAll()
        {
            SetAllCheck(false);
        }

        /// <summary>
        /// Works only on the current page's rows. Rows already in the wanted state are skipped, so
        /// select-all never adds the same item to _SelectedItems twice. Selections made on other
        /// pages stay as they are.
        /// </summary>
        private void SetAllCheck(bool isChecked)
        {
            foreach (var item in ItemList)
            {
                if (item.IsChecked == isChecked)
                {
                    continue;
                }
                item.IsChecked = isChecked;
                if (isChecked)
                {
                    _SelectedItems.Add(item);
                }
                else
                {
                    PressureSwitchTestSimpleInfo testInfo = _SelectedItems.FirstOrDefault(t => t.ID == item.ID);
                    if (testInfo != null)
                    {
                        _SelectedItems.Remove(testInfo);
                    }
                }
            }
            SetIsSelectedAll(isChecked);
        }

        private void ClearSelectedItem()
        {
            // Unchecks the visible rows but clears the whole selection, including items from other
            // pages.
            foreach (var item in ItemList)
            {
                item.IsChecked = false;
            }
            _SelectedItems.Clear();
            SetIsSelectedAll(false);
        }

        private void SetIsSelectedAll(bool isSelectedAll)
        {
            IsSelectedAll = isSelectedAll;
        }

        /// <summary>
        /// 检查是否已选择所有
        /// </summary>
        private void CheckIsSelectedAll()
        {
            // Only the current page counts. For example, all visible rows checked gives true even
            // if other pages have nothing selected. An empty page gives false.
            bool isSelectedAll = true;
            if (ItemList.Count == 0)
            {
                isSelectedAll = false;
            }
            else
            {
                foreach (var item in ItemList)
                {
                    if (!item.IsChecked)
                    {
                        isSelectedAll = false;
                        break;
                    }
                }
            }
            SetIsSelectedAll(isSelectedAll);
        }

        private void SlideFlipUp()
        {
            // Paging wraps, for example from page 1 up to the last page. Each move reloads the
            // rows, unlike the test-info view.
            if (PagingConfig.PageNumber == 1)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
                Refresh();
            }
            else if (PagingConfig.PageNumber > 1)
            {
                PagingConfig.PageNumber -= 1;
                Refresh();
            }
        }

        private void SlideFlipDown()
        {
            if (PagingConfig.PageNumber == PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = 1;
                Refresh();
            }
            else if (PagingConfig.PageNumber < PagingConfig.PageCount)
            {
                PagingConfig.PageNumber += 1;
                Refresh();
            }
        }

        private void Refresh()
        {
            // With no records at all, the view resets to one empty page and the selection is
            // emptied too.
            int count = DBPressureSwitchTestSimpleInfo.GetCount();
            if (count == 0)
            {
                PagingConfig.PageCount = 1;
                PagingConfig.PageNumber = 1;
                IsGreater3Pages = false;
                ItemList = new ObservableCollection<PressureSwitchTestSimpleInfo>();
                _SelectedItems.Clear();
                CheckIsSelectedAll();
                return;
            }
            // Page count is rounded up. With ItemsCountPerPage of 9, 19 records give ceil(2.11) =
            // 3 pages.
            PagingConfig.PageCount = (int)Math.Ceiling((double)count / PagingConfig.ItemsCountPerPage);
            IsGreater3Pages = PagingConfig.PageCount > 3 ? true : false;
            // Clamps the page after the count shrinks. For example, on page 3 of 3, deleting 10 of
            // 19 records leaves 9, one page, so page 1 is shown.
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
            // Get is passed the zero-based page index, hence PageNumber - 1.
            var dbTestSimpleInfos = DBPressureSwitchTestSimpleInfo.Get(PagingConfig.PageNumber - 1, PagingConfig.ItemsCountPerPage);
            if (dbTestSimpleInfos == null || dbTestSimpleInfos.Count == 0)
            {
                ItemList = new ObservableCollection<PressureSwitchTestSimpleInfo>();
            }
            else
            {
                ObservableCollection<PressureSwitchTestSimpleInfo> pressureSwitchTestSimpleInfos = new ObservableCollection<PressureSwitchTestSimpleInfo>();
                foreach (var dbTestSimpleInfo in dbTestSimpleInfos)
                {
                    var testSimpleInfo = PressureSwitchTestSimpleInfo.Parse(dbTestSimpleInfo);
                    if (testSimpleInfo != null)
                    {
                        pressureSwitchTestSimpleInfos.Add(testSimpleInfo);
                        // In delete or export mode, check marks are restored from _SelectedItems
                        // by ID, since the parsed objects are new.
                        if (PressureSwitchOperateMode != PressureSwitchOperateMode.Browse && _SelectedItems.Count > 0)
                        {
                            PressureSwitchTestSimpleInfo item = _SelectedItems.FirstOrDefault(t => t.ID == testSimpleInfo.ID);
                            testSimpleInfo.IsChecked = item != null ? true : false;
                        }
                    }
                }
                ItemList = pressureSwitchTestSimpleInfos;
            }
            CheckIsSelectedAll();
        }

        private void ShowRunInfoWindow(PressureSwitchTestInfo testInfo)
        {
            var vc = new PressureSwitchRunInfoViewModel(testInfo);
            var view = new PressureSwitchRunInfoWindow(vc);
            // Only a true result from the run-info window moves on to the running window.
            if (view.ShowDialog() == true)
            {
                ShowRunningWindow(testInfo);
            }
        }

        private void ShowRunningWindow(PressureSwitchTestInfo testInfo)
        {
            var vc = new PressureSwitchRunningViewModel(testInfo);
            var view = new PressureSwitchRunningWindow(vc);
            if (view.ShowDialog() == true)
            {
                // After a completed run, the list returns to the first page and reloads.
                PagingConfig.PageNumber = 1;
                Refresh();
            }
        }

        private void ShowTestInfoWindow(PressureSwitchTestInfo testInfo)
        {
            var vc = new PressureSwitchTestInfoViewModel(testInfo);
            var view = new PressureSwitchTestInfoWindow(vc);
            if (view.ShowDialog() == true)
            {
                // A true result from the detail window starts a new test that takes over the
                // viewed test's RunInfo and SaveInfo and goes through the same run-info and
                // running chain.
                PressureSwitchTestInfo returnTestInfo = new PressureSwitchTestInfo()
                {
                    RunInfo = testInfo.RunInfo,
                    SaveInfo = testInfo.SaveInfo,
                };
                ShowRunInfoWindow(returnTestInfo);
            }
        }
    }

}
