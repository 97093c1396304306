/*
 * Drives the pressure leak test list: a paged view of summary rows read from the database, plus
 * Delete and Export modes in which rows are checked and then processed in bulk. Refresh is the one
 * place that reloads the current page, recomputes PageCount and re-applies check marks, and
 * paging, deletion and a finished test all go through it. Checked rows are kept in _SelectedItems
 * and matched by ID, so a selection survives page flips even though each Refresh builds new row
 * objects. Confirm runs the chosen action on a background task behind a progress dialog, and
 * GoBack leaves a selection mode before it leaves the window.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IXVOTRA.UI.Views;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.UI.ViewModels
{
    public class PressureLeakViewModel : WindowViewModelBase
    {
        private string _Title;

        private PagingConfig _PagingConfig;

        private ObservableCollection<PressureLeakTestSimpleInfo> _ItemList;

        public ICommand StartTestCommand { get; private set; }

        public ICommand ItemClickCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        public ICommand ExportCommand { get; private set; }

        public ICommand ConfirmCommand { get; private set; }

        public ICommand SelectAllCommand { get; private set; }

        public ICommand UnselectAllCommand { get; private set; }

        public ICommand SlideFlipUpCommand { get; private set; }

        public ICommand SlideFlipDownCommand { get; private set; }

        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        public PagingConfig PagingConfig
        {
            get { return _PagingConfig; }
            set { SetProperty(ref _PagingConfig, value); }
        }

        public bool IsGreater3Pages
        {
            get { return _IsGreater3Pages; }
            set { SetProperty(ref _IsGreater3Pages, value); }
        }

        /// <summary>
        /// Selected rows across all pages, matched to ItemList entries by ID rather than by
        /// reference, because Refresh replaces the row objects.
        /// </summary>
        private List<PressureLeakTestSimpleInfo> _SelectedItems = new List<PressureLeakTestSimpleInfo>();

        private bool _IsGreater3Pages = false;

        public ObservableCollection<PressureLeakTestSimpleInfo> ItemList
        {
            get { return _ItemList; }
            set { SetProperty(ref _ItemList, value); }
        }

        /// <summary>
        /// In Browse a row click opens its details; in Delete and Export a click toggles the row's
        /// check mark, and Confirm acts on the selection.
        /// </summary>
        public PressureLeakOperateMode PressureLeakOperateMode
        {
            get { return _PressureLeakOperateMode; }
            set { SetProperty(ref _PressureLeakOperateMode, value); }
        }

        /// <summary>
        /// Reflects only the rows on the current page, as recomputed by CheckIsSelectedAll.
        /// </summary>
        public bool IsSelectedAll
        {
            get { return _IsSelectedAll; }
            set { SetProperty(ref _IsSelectedAll, value); }
        }

        private PressureLeakOperateMode _PressureLeakOperateMode = PressureLeakOperateMode.Browse;

        private bool _IsSelectedAll = false;

        public PressureLeakViewModel()
        {
            StartTestCommand = new RelayCommand(StartTest);
            ItemClickCommand = new RelayCommand<PressureLeakTestSimpleInfo>(ItemClick);
            DeleteCommand = new RelayCommand(Delete);
            ExportCommand = new RelayCommand(Export);
            ConfirmCommand = new RelayCommand(Confirm);
            SelectAllCommand = new RelayCommand(SelectAll);
            UnselectAllCommand = new RelayCommand(UnselectAll);

            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);

            Title = LanguageHelper.LanguageResource["LAN_PressureLeakTest"];
            // The page-number callback also refreshes, so changing pages through it reloads rows;
            // the constructor then loads the first page.
            PagingConfig = new PagingConfig(1, 9, (int pageNumber) => { PagingConfig.PageNumber = pageNumber; Refresh(); });
            Refresh();
        }

        private void StartTest()
        {
            // A new test starts from an empty PressureLeakTestInfo and passes through the run-info
            // window and then the running window.
            PressureLeakTestInfo testInfo = new PressureLeakTestInfo();
            ShowRunInfoWindow(testInfo);
        }

        private void ItemClick(PressureLeakTestSimpleInfo pressureLeakTestSimpleInfo)
        {
            if (PressureLeakOperateMode == PressureLeakOperateMode.Browse)
            {
                // The row is re-read by ID; if it is gone from the database, the list is refreshed
                // instead of opening anything.
                DBPressureLeakTestInfo dbTestInfo = DBPressureLeakTestInfo.GetByID(pressureLeakTestSimpleInfo.ID);
                if (dbTestInfo == null)
                {
                    Refresh();
                }
                else
                {
                    PressureLeakTestInfo testInfo = PressureLeakTestInfo.Parse(dbTestInfo);
                    // A record that Parse cannot turn into a test opens nothing.
                    if (testInfo == null)
                    {
                        return;
                    }

                    testInfo.Init();
                    ShowTestInfoWindow(testInfo, pressureLeakTestSimpleInfo.ID);
                }
            }
            else
            {
                if (pressureLeakTestSimpleInfo.IsChecked)
                {
                    pressureLeakTestSimpleInfo.IsChecked = false;
                    // The entry in _SelectedItems may be an older object from an earlier Refresh,
                    // so it is found by ID before removal.
                    PressureLeakTestSimpleInfo deletePressureLeakTestSimpleInfo = _SelectedItems.FirstOrDefault(t => t.ID == pressureLeakTestSimpleInfo.ID);
                    if (deletePressureLeakTestSimpleInfo != null)
                    {
                        _SelectedItems.Remove(deletePressureLeakTestSimpleInfo);
                    }

                    // Unchecking any row means the page can no longer be fully selected, so no
                    // scan is needed.
                    SetIsSelectedAll(false);
                }
                else
                {
                    pressureLeakTestSimpleInfo.IsChecked = true;
                    _SelectedItems.Add(pressureLeakTestSimpleInfo);
                    // Checking a row may complete the page, so the whole page is scanned.
                    CheckIsSelectedAll();
                }
            }
        }

        /// <summary>
        /// In Delete or Export mode, Back cancels the mode: check marks and selection are cleared
        /// and the title and mode return to Browse, without closing the window.
        /// </summary>
        public override void GoBack()
        {
            if (PressureLeakOperateMode == PressureLeakOperateMode.Browse)
            {
                base.GoBack();
            }                
            else
            {
                ClearSelectedItem();

                Title = LanguageHelper.LanguageResource["LAN_PressureLeakTest"];
                PressureLeakOperateMode = PressureLeakOperateMode.Browse;
            }
        }

        #region Action

        /// <summary>
        /// Delete and Export only switch the mode and title; nothing is processed until Confirm.
        /// </summary>
        private void Delete()
        {
            Title = LanguageHelper.LanguageResource["LAN_Delete"];
            PressureLeakOperateMode = PressureLeakOperateMode.Delete;
        }

        private void Export()
        {
            Title = LanguageHelper.LanguageResource["LAN_Export"];
            PressureLeakOperateMode = PressureLeakOperateMode.Export;
        }


        /// <summary>
        /// Runs the mode's action for each selected ID. With nothing selected it shows a message
        /// and stops. Export also needs SystemStatusManager to report the U disk online, and its
        /// drive path is captured before the task starts.
        /// </summary>
        private void Confirm()
        {
            LanguageResource language = LanguageHelper.LanguageResource;
            if (_SelectedItems.Count == 0)
            {
                InformationDialog informationDialog = new InformationDialog(Title, language["LAN_SelectedItemIsEmpty"].ToString(), true);
                informationDialog.ShowDialog();
                return;
            }

            string tempTitle = string.Empty;
            Action<string> operateAction = null;
            Action completAction = null;
            if (PressureLeakOperateMode == PressureLeakOperateMode.Export)
            {
                if (Framework.SystemStatusManager.Instance.UDiskIsOnline == false)
                {
                    InformationDialog informationDialog = new InformationDialog(language["LAN_Export"].ToString(), language["LAN_UDiskDoesNotExist"].ToString(), true);
                    informationDialog.ShowDialog();
                    return;
                }

                string path = Framework.SystemStatusManager.Instance.UDiskDrive;

                tempTitle = language["LAN_Exporting"].ToString();
                operateAction = (string id) => { PressureLeakTestInfo.Export(id, path); };
                completAction = () => { };
            }
            else if (PressureLeakOperateMode == PressureLeakOperateMode.Delete)
            {
                tempTitle = language["LAN_Deleting"].ToString();
                // For delete, the summary row, the full record and the point-data table are
                // removed in that order; an exception stops the rest for that ID, is ignored, and
                // the loop goes on with the next one.
                operateAction = (string id) =>
                {
                    try
                    {
                        DBPressureLeakTestSimpleInfo.Delete(id);
                        DBPressureLeakTestInfo.Delete(id);
                        DBPressureLeakTestPointData.DeleteTable(id.Replace("-", ""));
                    }
                    catch
                    {

                    }
                };
                // After deleting, the selection is emptied and the list reloaded, which also
                // corrects PageCount and PageNumber if the last page emptied; export keeps both
                // the selection and the list.
                completAction = () => { _SelectedItems.Clear(); Refresh(); };
            }

            ProgressDialog dialog = new ProgressDialog(Title, tempTitle, _SelectedItems.Count);
            System.Threading.CancellationTokenSource _CancellationTokenSource = new System.Threading.CancellationTokenSource();
            // The worker reads _SelectedItems while the dialog is modal, so the list must not
            // change until task.Wait returns.
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
            {
                int i = 0;
                for (; i < _SelectedItems.Count; i++)
                {
                    // Progress fields are dialog properties, so they are posted to the
                    // dispatcher; the worker never waits on the UI thread.
                    int index = i;
                    string name = _SelectedItems[i].Name;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        dialog.CurrentNumber = index + 1;
                        dialog.Name = name;
                    }));
                    try
                    {
                        operateAction?.Invoke(_SelectedItems[i].ID);
                    }
                    catch
                    {

                    }
                    // Cancellation is checked after each item, so the item in progress always
                    // finishes first.
                    if (_CancellationTokenSource.IsCancellationRequested)
                    {
                        break;
                    }
                }
                // A cancelled run never marks the dialog completed.
                if (_CancellationTokenSource.IsCancellationRequested) return;
                Application.Current.Dispatcher.BeginInvoke(new Action(() => { dialog.SetCompleted(); }));
            }, _CancellationTokenSource.Token);
            task.Start();

            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue)
            {
                // A false result requests cancellation. With true or false the UI thread waits for
                // the worker before completAction, so Refresh never overlaps the delete loop; with
                // a null result neither happens.
                if (!dialogResult.Value) _CancellationTokenSource.Cancel();
                task.Wait();
                completAction?.Invoke();
            }
        }
        #endregion

        #region 全选、全不选
        private void SelectAll()
        {
            SetAllCheck(true);
        }

        private void UnselectAll()
        {
            SetAllCheck(false);
        }

        /// <summary>
        /// Acts on the current page only. Rows already in the requested state are skipped, which
        /// keeps _SelectedItems free of duplicates when selecting; checked rows on other pages stay
        /// selected.
        /// </summary>
        private void SetAllCheck(bool isChecked)
        {
            foreach (PressureLeakTestSimpleInfo item in ItemList)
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
                    PressureLeakTestSimpleInfo deletePressureLeakTestSimpleInfo = _SelectedItems.FirstOrDefault(t => t.ID == item.ID);
                    if (deletePressureLeakTestSimpleInfo != null)
                    {
                        _SelectedItems.Remove(deletePressureLeakTestSimpleInfo);
                    }
                }
            }

            SetIsSelectedAll(isChecked);
        }

        private void ClearSelectedItem()
        {
            // Unlike UnselectAll, this drops the selections on every page, not just the check
            // marks on this one.
            foreach (PressureLeakTestSimpleInfo item in ItemList)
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

        private void CheckIsSelectedAll()
        {
            bool isSelectedAll = true;
            // An empty page counts as not all selected; otherwise a single unchecked row is enough
            // to clear the flag.
            if (ItemList.Count == 0)
            {
                isSelectedAll = false;
            }
            else
            {
                foreach (PressureLeakTestSimpleInfo item in ItemList)
                {
                    if (item.IsChecked == false)
                    {
                        isSelectedAll = false;
                        break;
                    }
                }
            }

            SetIsSelectedAll(isSelectedAll);
        }
        #endregion


        #region 翻页

        /// <summary>
        /// Wraps around like the details window, but each move reloads the page from the database.
        /// </summary>
        private void SlideFlipUp()
        {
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
        #endregion

        #region Window

        /// <summary>
        /// Reloads the current page. Example: 20 records with an ItemsCountPerPage of 9 give
        /// PageCount ceil(20/9) = 3, so IsGreater3Pages is false; if deletions left PageNumber at
        /// 4, it is clamped to 3 before the query.
        /// </summary>
        private void Refresh()
        {
            int count = DBPressureLeakTestSimpleInfo.GetCount();
            if (count == 0)
            {
                // With no records, one empty page is kept so PageNumber never drops to 0, and the
                // selection is cleared because nothing is left to point at.
                PagingConfig.PageCount = 1;
                PagingConfig.PageNumber = 1;

                IsGreater3Pages = false;
                ItemList = new ObservableCollection<PressureLeakTestSimpleInfo>();
                _SelectedItems.Clear();
                CheckIsSelectedAll();
                return;
            }

            PagingConfig.PageCount = (int)Math.Ceiling((double)count / PagingConfig.ItemsCountPerPage);
            IsGreater3Pages = PagingConfig.PageCount > 3;
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }

            // Page 1 is requested as index 0, hence PageNumber - 1.
            var dbSimpleInfos = DBPressureLeakTestSimpleInfo.Get(PagingConfig.PageNumber - 1, PagingConfig.ItemsCountPerPage);
            if (dbSimpleInfos == null || dbSimpleInfos.Count == 0)
            {
                ItemList = new ObservableCollection<PressureLeakTestSimpleInfo>();
                CheckIsSelectedAll();
                return;
            }

            ObservableCollection<PressureLeakTestSimpleInfo> tempItemList = new ObservableCollection<PressureLeakTestSimpleInfo>();
            foreach (var dbSimpleInfo in dbSimpleInfos)
            {
                PressureLeakTestSimpleInfo testSimpleInfo = PressureLeakTestSimpleInfo.Parse(dbSimpleInfo);
                if (testSimpleInfo != null)
                {
                    tempItemList.Add(testSimpleInfo);
                    //如果是浏览，则不需要处理item是否被勾选
                    if (PressureLeakOperateMode != PressureLeakOperateMode.Browse && _SelectedItems.Count > 0)
                    {
                        // Check marks are restored from _SelectedItems by ID because the parsed
                        // rows are new objects; in Browse they stay as Parse set them.
                        PressureLeakTestSimpleInfo selectedItem = _SelectedItems.FirstOrDefault(t => t.ID == testSimpleInfo.ID);
                        testSimpleInfo.IsChecked = (selectedItem != null);
                    }
                }
            }
            // The whole collection is replaced in one assignment, so the view is notified once.
            ItemList = tempItemList;
            CheckIsSelectedAll();
        }

        private void ShowRunInfoWindow(PressureLeakTestInfo testInfo)
        {
            PressureLeakRunInfoViewModel pressureLeakRunInfoVM = new PressureLeakRunInfoViewModel(testInfo);
            PressureLeakRunInfoWindow pressureLeakRunInfoWindow = new PressureLeakRunInfoWindow(pressureLeakRunInfoVM);
            bool? dialogResult = pressureLeakRunInfoWindow.ShowDialog();
            // The running window opens only if the run-info window closes with true.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                ShowRunningWindow(testInfo);
            }
        }

        private void ShowRunningWindow(PressureLeakTestInfo testInfo)
        {
            PressureLeakRunningViewModel pressureLeakRunningVM = new PressureLeakRunningViewModel(testInfo);
            PressureLeakRunningWindow pressureLeakRunningWindow = new PressureLeakRunningWindow(pressureLeakRunningVM);
            bool? dialogResult = pressureLeakRunningWindow.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // After a finished test, the list jumps to page 1 before reloading.
                PagingConfig.PageNumber = 1;
                Refresh();
            }
        }

        private void ShowTestInfoWindow(PressureLeakTestInfo testInfo, string id)
        {
            PressureLeakTestInfoViewModel pressureLeakInfoVM = new PressureLeakTestInfoViewModel(testInfo, id);
            PressureLeakTestInfoWindow pressureLeakInfoWindow = new PressureLeakTestInfoWindow(pressureLeakInfoVM);
            bool? dialogResult = pressureLeakInfoWindow.ShowDialog();
            if (dialogResult.HasValue && dialogResult.Value)
            {
                // The new test reuses the viewed test's RunInfo and SaveInfo, so its settings
                // carry over, and it then follows the normal start path.
                PressureLeakTestInfo newTestInfo = new PressureLeakTestInfo()
                {
                    RunInfo = testInfo.RunInfo,
                    SaveInfo = testInfo.SaveInfo,
                };
                ShowRunInfoWindow(newTestInfo);
            }
        }
        #endregion
    }
}
