/*
 * Lets the user view and edit a list of set-point strings, 20 to a page. The list passed to the
 * constructor is kept as _DataInfos and edited in place, so the caller's list reflects every
 * change. Each edit rebuilds AllDatas and the page count through RefreshData, and
 * RefreshShowDataList cuts the current page into ShowDatas.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels.Backup
{
    public class SetPointsViewModel : WindowViewModelMainBase
    {
        private ObservableCollection<string> _AllDatas;//全部数据
        private ObservableCollection<string> _ShowDatas;
        private PagingConfig _PagingConfig;

        /// <summary>
        /// The same list instance the caller passed in.
        /// </summary>
        public List<string> _DataInfos;
        public ObservableCollection<string> AllDatas
        {
            get { return _AllDatas; }
            set { SetProperty(ref _AllDatas, value); }
        }
        public ObservableCollection<string> ShowDatas
        {
            get { return _ShowDatas; }
            set { SetProperty(ref _ShowDatas, value); }
        }
        public PagingConfig PagingConfig
        {
            get { return _PagingConfig; }
            set { SetProperty(ref _PagingConfig, value); }
        }
        public ICommand ClickCommand { get; private set; }
        public ICommand SlideFlipUpCommand { get; private set; }
        public ICommand AddPointCommand { get; private set; }
        public ICommand DeletePointCommand { get; private set; }
        public ICommand SlideFlipDownCommand { get; private set; }
        public SetPointsViewModel(List<string> setPointList)
        {
            ClickCommand = new RelayCommand<string>(Click);
            AddPointCommand = new RelayCommand(AddPoint);
            DeletePointCommand = new RelayCommand(DeletePoint);
            SlideFlipUpCommand = new RelayCommand(SlideFlipUp);
            SlideFlipDownCommand = new RelayCommand(SlideFlipDown);


            ////默认页面
            _DataInfos = setPointList;
            // Page callback that stores the chosen page and redraws it.
            PagingConfig = new PagingConfig(1, 20, (int pageIndex) =>
            {
                PagingConfig.PageNumber = pageIndex;
                RefreshShowDataList();
            });
            RefreshData(_DataInfos);
        }
        private void RefreshShowDataList()
        {
            List<string> dataInfos = new List<string>();
            // Page 2 with 20 per page shows indices 20 to 39. With an empty list the page is
            // clamped to 0, giving the range −20 to 0, so nothing is shown.
            int startIndex = (PagingConfig.PageNumber - 1) * PagingConfig.ItemsCountPerPage;
            int endIndex = PagingConfig.PageNumber * PagingConfig.ItemsCountPerPage;
            for (int i = 0; i < AllDatas.Count; i++)
            {
                if (startIndex <= i && i < endIndex)
                {
                    dataInfos.Add(AllDatas[i]);
                }
            }
            ShowDatas = new ObservableCollection<string>(dataInfos);
        }
        private void RefreshData(List<string> setPoints)
        {
            AllDatas = new ObservableCollection<string>(setPoints);
            // Rounds up so a partial page counts. Example: 45 points give 3 pages.
            PagingConfig.PageCount = (int)Math.Ceiling(AllDatas.Count / (double)PagingConfig.ItemsCountPerPage);
            // Keeps the current page valid after deletions shrink the list.
            if (PagingConfig.PageNumber > PagingConfig.PageCount)
            {
                PagingConfig.PageNumber = PagingConfig.PageCount;
            }
            RefreshShowDataList();
        }
        private void Click(string setPoint)
        {
            Configuration.LanguageResource Resource = Configuration.LanguageHelper.LanguageResource;
            // IndexOf finds the first equal string, so with duplicate values the first matching
            // entry is the one replaced.
            int index = _DataInfos.IndexOf(setPoint);
            DigitalKeyboard window = new DigitalKeyboard(Resource["LAN_SetPoint"],
                new MaterialDesignThemesBase.ValueRangeType(-1000, 1000, string.Empty, true, true, double.NaN),
                setPoint);
            // Only a confirmed keyboard entry changes the list.
            if ((bool)window.ShowDialog())
            {
                _DataInfos[index] = window.ReturnValue;
                RefreshData(_DataInfos);
            }
        }
        private void AddPoint()
        {
            Configuration.LanguageResource Resource = Configuration.LanguageHelper.LanguageResource;
            DigitalKeyboard window = new DigitalKeyboard(Resource["LAN_SetPoint"],
                new MaterialDesignThemesBase.ValueRangeType(-1000, 1000, string.Empty, true, true, double.NaN),
                string.Empty);
            if ((bool)window.ShowDialog())
            {
                _DataInfos.Add(window.ReturnValue);
                RefreshData(_DataInfos);
            }
        }
        private void DeletePoint()
        {
            Configuration.LanguageResource Resource = Configuration.LanguageHelper.LanguageResource;
            // Confirmation clears every point, not just a selected one.
            QuestionDialog dialog = new QuestionDialog(Resource["LAN_Tip"], "是否清空？");
            if ((bool)dialog.ShowDialog())
            {
                _DataInfos.Clear();
                RefreshData(_DataInfos);
            }
        }
        private void SlideFlipUp()
        {
            // Paging wraps around: up from the first page goes to the last page.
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
        private void SlideFlipDown()
        {
            // Down from the last page wraps to the first page.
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
        public override void GoBack()
        {
            // Closes the dialog with a true result, so edits already made to the shared list are
            // kept.
            this.RaiseCloseRequest(true);
        }
    }
}
