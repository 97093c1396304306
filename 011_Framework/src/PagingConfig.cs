/*
 * Holds the paging state a view model shares with a pager: the current page, items per page and
 * total items, from which PageCount, LastPageNumber and SkipCount are derived. As an
 * ObservableObject it raises PropertyChanged when a setter changes a value. Setting ItemsCount or
 * ItemsCountPerPage recomputes PageCount, which in turn announces LastPageNumber. UpdatePageAction
 * is the callback through which a pager reports a selected page. IsInnerRefreshing and
 * SetPageNumber together decide whether a requested page is applied or reset to the first page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.ComponentModel;

namespace Framework
{
    /// <summary>
    /// 分页参数类
    /// </summary>
    public class PagingConfig : ObservableObject
    {
        /// <summary>
        /// 页码的最小边界值
        /// </summary>
        public const int MIN_PAGENUMBER = 1;

        /// <summary>
        /// 页数的最小边界值
        /// </summary>
        public const int MIN_PAGECOUNT = 1;

        /// <summary>
        /// 每页项数的最小边界值
        /// </summary>
        public const int MIN_ITEMSCOUNTPERPAGE = 1;

        /// <summary>
        /// 每页项数的最大边界值
        /// </summary>
        public const int MAX_ITEMSCOUNTPERPAGE = 10000;

        /// <summary>
        /// 每页项数的默认值
        /// </summary>
        public const int DEFAULT_ITEMSCOUNTPERPAGE = 50;

        /// <summary>
        /// 项数的最小边界值
        /// </summary>
        public const int MIN_ITEMSCOUNT = 0;

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="ItemsCountPerPage"></param>
        /// <param name="action"></param>
        public PagingConfig(int PageNumber, int ItemsCountPerPage, Action<int> action)
        {
            // PageNumber is assigned first, so IsInnerRefreshing is already set when construction
            // ends. If ItemsCountPerPage equals the default 50, no change is detected and
            // PageCount stays 1; any other value recomputes PageCount from ItemsCount 0. Example:
            // new PagingConfig(1, 20, a) ends with PageCount 0.
            this.PageNumber = PageNumber;
            this.ItemsCountPerPage = ItemsCountPerPage;
            // With no prior callback this simply stores action.
            UpdatePageAction += action;
        }

        /// <summary>
        /// 更新页信息的回调
        /// </summary>
        public Action<int> UpdatePageAction { get; set; }
        /// <summary>
        /// 关键字
        /// </summary>
        public string Key { get; private set; }

        private int? _JumpPageNumber = null;
        /// <summary>
        /// 跳转页码
        /// </summary>
        public int? JumpPageNumber
        {
            get { return _JumpPageNumber; }
            set { SetProperty(ref _JumpPageNumber, value); }
        }

        private int _QueryPageNumber = MIN_PAGENUMBER;
        /// <summary>
        /// 查询页码
        /// </summary>
        public int QueryPageNumber
        {
            get { return _QueryPageNumber; }
            set { SetProperty(ref _QueryPageNumber, value); }
        }

        private int _PageCount = MIN_PAGECOUNT;
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get { return _PageCount; }
            set
            {
                // LastPageNumber mirrors PageCount, so it is announced only when PageCount really
                // changes.
                if (SetProperty(ref _PageCount, value))
                {
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(LastPageNumber)));
                }
            }
        }

        private int _ItemsCountPerPage = DEFAULT_ITEMSCOUNTPERPAGE;
        /// <summary>
        /// 每页显示多少项
        /// </summary>
        public int ItemsCountPerPage
        {
            get { return _ItemsCountPerPage; }
            set
            {
                if (SetProperty(ref _ItemsCountPerPage, value))
                {
                    // SetProperty returns false for an equal value, so assigning the same size
                    // again neither notifies nor recomputes.
                    PageCount = ReCalculatePageCount(_ItemsCount, _ItemsCountPerPage);
                }
            }
        }

        private int _ItemsCount = MIN_ITEMSCOUNT;
        /// <summary>
        /// 总共多少项
        /// </summary>
        public int ItemsCount
        {
            get { return _ItemsCount; }
            set
            {
                if (SetProperty(ref _ItemsCount, value))
                {
                    PageCount = ReCalculatePageCount(_ItemsCount, _ItemsCountPerPage);
                }
            }
        }

        private int _PageNumber = MIN_PAGENUMBER;
        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageNumber
        {
            get
            {
                // A zero page number is turned into 1 on read without raising PropertyChanged;
                // negative numbers are returned unchanged.
                if (_PageNumber == 0)
                {
                    _PageNumber = 1;
                }
                return _PageNumber;
            }
            set
            {
                // The flag is raised on every assignment, even when the value is unchanged and no
                // notification is sent; SetPageNumber consumes it.
                IsInnerRefreshing = true;
                SetProperty(ref _PageNumber, value);
            }
        }

        /// <summary>
        /// 首页页码
        /// </summary>
        public int FirstPageNumber
        {
            get
            {
                return MIN_PAGENUMBER;
            }
        }

        /// <summary>
        /// 尾页页码
        /// </summary>
        public int LastPageNumber
        {
            get
            {
                return PageCount;
            }
        }

        /// <summary>
        /// 跳过多少条数据，用于分页查询
        /// </summary>
        public int SkipCount
        {
            // Example: page 3 with 50 per page skips 100 items.
            get { return (PageNumber - 1) * ItemsCountPerPage; }
        }

        /// <summary>
        /// 是否内部正在刷新
        /// </summary>
        /// <remarks>当为条件项<b>True</b>时，则页码被监控内部属性<b>PageNumber</b>，以确保点击相同页码时仍能刷新</remarks>
        internal bool IsInnerRefreshing { get; set; }

        /// <summary>
        /// 是否可以进行分页，检测分页配置对象的页码页数是否符合最低要求
        /// </summary>
        /// <param name="pagingConfig">分页配置类实例</param>
        public static bool CanPaging(PagingConfig pagingConfig)
        {
            if (pagingConfig == null)
                return false;

            // PageNumber's getter turns 0 into 1, so a zero page passes this check.
            if (pagingConfig.PageNumber < MIN_PAGENUMBER)
                return false;

            if (pagingConfig.ItemsCountPerPage < MIN_ITEMSCOUNTPERPAGE)
                return false;

            return true;

        }

        /// <summary>
        /// 设置当前页码
        /// </summary>
        /// <param name="pageNumber"></param>
        public void SetPageNumber(int pageNumber)
        {
            // Trace: after construction the flag is set, so SetPageNumber(5) applies 5 and clears
            // it. A following SetPageNumber(2) finds it clear and goes to page 1 instead. That
            // assignment raises the flag again, so the call after it is applied.
            if (IsInnerRefreshing)
            {
                PageNumber = pageNumber;
                IsInnerRefreshing = false;
            }
            else
            {
                PageNumber = FirstPageNumber;
            }
        }


        /// <summary>
        /// 重新计算页数
        /// </summary>
        /// <param name="itemsCount"></param>
        /// <param name="itemsCountPerPage"></param>
        /// <returns></returns>
        private int ReCalculatePageCount(int itemsCount, int itemsCountPerPage)
        {
            // Example: 101 items at 50 per page gives ceil(2.02) = 3, and 0 items gives 0 pages. A
            // negative count or a page size below 1 leaves the minimum of 1.
            int pageCount = MIN_PAGECOUNT;
            if (itemsCount >= MIN_ITEMSCOUNT && itemsCountPerPage >= MIN_ITEMSCOUNTPERPAGE)
            {
                double tempPage = (double)itemsCount / itemsCountPerPage;
                pageCount = (int)Math.Ceiling(tempPage);
            }
            return pageCount;
        }
    }
}
