/*
 * Pages through the recorded points of one pressure leak test and shows one page at a time as
 * ItemList. The page count comes from the test's start and end pressure times, at one point per
 * second. Each Refresh loads the current page from the database by Id. It also rebuilds each
 * point's time from the test start. The two flip commands and the PagingConfig callback all change
 * PageNumber and then call Refresh. The wrap-around lets either direction cycle through every
 * page.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using Framework;
using System.Collections.ObjectModel;
using System.Windows.Input;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    /// <summary>
    /// 压力点浏览
    /// </summary>
    public class PressureLeakBrowseViewModel : WindowViewModelBase
    {
        public ICommand SlideFlipUpCommand { get; private set; }

        public ICommand SlideFlipDownCommand { get; private set; }

        public PressureLeakTestInfo TestInfo { get; set; }

        public string Id { get; set; }

        #region 属性

        private PagingConfig _PagingConfig = null;
        public PagingConfig PagingConfig
        {
            get { return _PagingConfig; }
            set { SetProperty(ref _PagingConfig, value); }
        }

        private bool _IsGreater3Pages = false;
        public bool IsGreater3Pages
        {
            get { return _IsGreater3Pages; }
            set { SetProperty(ref _IsGreater3Pages, value); }
        }

        private ObservableCollection<PressureLeakPointData> _ItemList = null;
        public ObservableCollection<PressureLeakPointData> ItemList
        {
            get { return _ItemList; }
            set { SetProperty(ref _ItemList, value); }
        }

        #endregion

        public PressureLeakBrowseViewModel(PressureLeakTestInfo testInfo, string id)
        {
            this.TestInfo = testInfo;
            this.Id = id;

            this.SlideFlipUpCommand = new RelayCommand(this.SlideFlipUp);
            this.SlideFlipDownCommand = new RelayCommand(this.SlideFlipDown);

            // InitPagingConfig must run before Refresh, because Refresh reads PageNumber and
            // ItemsCountPerPage from the PagingConfig it creates.
            this.InitPagingConfig();
            this.Refresh();
        }

        /// <summary>
        /// Wraps around: from page 1 it jumps to the last page, otherwise it steps back one page.
        /// </summary>
        private void SlideFlipUp()
        {
            if (this.PagingConfig.PageNumber == 1)
            {
                this.PagingConfig.PageNumber = this.PagingConfig.PageCount;
                this.Refresh();
            }
            else if (this.PagingConfig.PageNumber > 1)
            {
                this.PagingConfig.PageNumber -= 1;
                this.Refresh();
            }
        }

        /// <summary>
        /// Wraps around: from the last page it jumps back to page 1, otherwise it steps forward one
        /// page.
        /// </summary>
        private void SlideFlipDown()
        {
            if (this.PagingConfig.PageNumber == this.PagingConfig.PageCount)
            {
                this.PagingConfig.PageNumber = 1;
                this.Refresh();
            }
            else if (this.PagingConfig.PageNumber < this.PagingConfig.PageCount)
            {
                this.PagingConfig.PageNumber += 1;
                this.Refresh();
            }
        }

        private void InitPagingConfig()
        {
            // The callback lets the paging control set a page directly; it stores the number and
            // reloads that page.
            this.PagingConfig = new PagingConfig(1, 7, (PageNumber) =>
            {
                this.PagingConfig.PageNumber = PageNumber;
                this.Refresh();
            });

            // The span between start and end pressure times, in seconds, sets how many one-second
            // points exist.
            TimeSpan delta = this.TestInfo.TestData.EndPressure.DateTime - this.TestInfo.TestData.StartPressure.DateTime;
            double deltaSecond = delta.TotalSeconds;

            if (deltaSecond == 0)
            {
                this.PagingConfig.PageCount = 1;
                this.PagingConfig.PageNumber = 1;
                this.IsGreater3Pages = false;
            }
            else
            {
                // Adding 1 counts both endpoints. For example, 20 s at 7 per page gives ceil(21 /
                // 7) = 3 pages and IsGreater3Pages false, while 21 s gives ceil(22 / 7) = 4 pages.
                this.PagingConfig.PageCount = (int)Math.Ceiling((deltaSecond + 1) / this.PagingConfig.ItemsCountPerPage);
                this.IsGreater3Pages = this.PagingConfig.PageCount > 3;

                // Keeps the current page within the new page count.
                if (this.PagingConfig.PageNumber > this.PagingConfig.PageCount) this.PagingConfig.PageNumber = this.PagingConfig.PageCount;
            }
        }

        private void Refresh()
        {
            #region 刷新

            // The database takes a zero-based page index, so page 1 is requested as 0, and the Id
            // is passed with its hyphens removed.
            var datas = DBPressureLeakTestPointData.Get(Id.Replace("-", ""), this.PagingConfig.PageNumber - 1, this.PagingConfig.ItemsCountPerPage);

            // An empty or null result still replaces ItemList, so the view clears instead of
            // keeping the old page.
            if (datas == null || datas.Count == 0)
            {
                this.ItemList = new ObservableCollection<PressureLeakPointData>();
                return;
            }

            var tempList = new ObservableCollection<PressureLeakPointData>();

            // Rows carry only values, so each time is rebuilt from the test start. For example,
            // page 3 at 7 per page gives an offset of 14, and row i = 2 is stamped start + 16 s.
            var timeOffset = (this.PagingConfig.PageNumber - 1) * this.PagingConfig.ItemsCountPerPage;

            for (int i = 0; i < datas.Count; i++)
            {
                var item = new PressureLeakPointData();
                item.Value = datas[i].Value;
                var offsetDateTime = TimeSpan.FromSeconds(timeOffset + i);
                item.DateTime = this.TestInfo.TestData.StartPressure.DateTime.Add(offsetDateTime);
                item.Format(this.TestInfo.TestData);
                tempList.Add(item);
            }

            // The page is built in a separate collection and assigned once, so the view sees a
            // single property change.
            this.ItemList = tempList;
            #endregion
        }
    }
}
