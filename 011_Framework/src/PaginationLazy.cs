/*
 * Pages an in-memory sequence for a templated WPF control. AllItemsSource holds every item, and
 * ShowItemsSource is replaced with a Skip/Take slice of PageSize items for the current 1-based
 * PageIndex. The page changes through the previous/next buttons, a numeric-keypad dialog or a
 * direct PageIndex assignment. Each route updates the page text, the enabled state of both buttons
 * and the slice, then passes the new page number to Command. PageCount is recomputed when PageSize
 * or the source changes, and an observable source is watched so that adding or removing items
 * re-slices the current page. The template parts are looked up in OnApplyTemplate and stay null
 * until a template is applied.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Configuration;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;

namespace Framework
{
    /// <summary>
    /// 分页控件(惰性加载数据)
    /// </summary>
    [TemplatePart(Name = TextBlockPageIndexName, Type = typeof(TextBlock))]
    [TemplatePart(Name = TextBlockPageCountName, Type = typeof(TextBlock))]
    [TemplatePart(Name = ButtonNextName, Type = typeof(Button))]
    [TemplatePart(Name = ButtonPrevName, Type = typeof(Button))]
    [TemplatePart(Name = ButtonShowPageName, Type = typeof(Button))]
    public class PaginationLazy : Control
    {
        /// <summary>
        /// These names must match the x:Name values in the control template; a part that is missing
        /// comes back null from GetTemplateChild.
        /// </summary>
        private const string TextBlockPageIndexName = "TextBlock_PageIndex";

        private const string TextBlockPageCountName = "TextBlock_PageCount";

        private const string ButtonNextName = "Button_Next";

        private const string ButtonPrevName = "Button_Prev";

        private const string ButtonShowPageName = "Button_ShowPage";

        /// <summary>
        /// 控件模板中的显示页数
        /// </summary>
        private TextBlock TextBlock_PageIndex;

        /// <summary>
        /// 控件模板中的总页数
        /// </summary>
        private TextBlock TextBlock_PageCount;

        /// <summary>
        /// 控件模板中的"下一页按钮"
        /// </summary>
        private Button Button_Next;

        /// <summary>
        /// 控件模板中的"上一页按钮"
        /// </summary>
        private Button Button_Prev;

        /// <summary>
        /// 控件模板中的"数字键盘跳转页码数按钮"
        /// </summary>
        private Button Button_ShowPage;

        /// <summary>
        /// 命令属性
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(PaginationLazy), new PropertyMetadata(default(ICommand)));

        /// <summary>
        /// 当前页码
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(PaginationLazy), new PropertyMetadata(1, PageIndexChange));

        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            // A plain auto-property, not a dependency property, so changing it raises no
            // notification. PageSizeChange and the collection handler recompute it from the item
            // count and PageSize, and it is 0 for an empty source.
            get;
            set;
        }

        /// <summary>
        /// 一次性加载的数量
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(PaginationLazy),
                new PropertyMetadata(1, PageSizeChange));

        /// <summary>
        /// 被截取的数据
        /// </summary>
        public static readonly DependencyProperty AllItemsSourceProperty =
            DependencyProperty.Register("AllItemsSource", typeof(IEnumerable), typeof(PaginationLazy),
                new UIPropertyMetadata(null, AllItemsSourceChanged));

        /// <summary>
        /// 显示的数据(ItemsSource)
        /// </summary>
        public static readonly DependencyProperty ShowItemsSourceProperty =
            DependencyProperty.Register("ShowItemsSource", typeof(IEnumerable), typeof(PaginationLazy), new PropertyMetadata(default(IEnumerable)));

        static PaginationLazy()
        {
            // Points the default style key at this type, so WPF looks up the default style and
            // template keyed by PaginationLazy rather than the one for Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PaginationLazy), new FrameworkPropertyMetadata(typeof(PaginationLazy)));
        }

        /// <summary>
        /// 当应用模板的时候交替代码放这里
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            //解除旧模板中按钮的事件
            if (Button_Next != null)
            {
                // Detach from the previous template's buttons before the fields are overwritten;
                // otherwise a re-templated control would keep handlers on the discarded buttons.
                Button_Next.Click -= Button_NextOnClick;
            }

            if (Button_Prev != null)
            {
                Button_Prev.Click -= Button_PrevOnClick;
            }

            if (Button_ShowPage != null)
            {
                Button_ShowPage.Click -= Button_ShowPageOnClick;
            }

            // The `as` cast yields null for any part that is absent or of another type.
            TextBlock_PageIndex = GetTemplateChild(TextBlockPageIndexName) as TextBlock;
            TextBlock_PageCount = GetTemplateChild(TextBlockPageCountName) as TextBlock;
            Button_Next = GetTemplateChild(ButtonNextName) as Button;
            Button_Prev = GetTemplateChild(ButtonPrevName) as Button;
            Button_ShowPage = GetTemplateChild(ButtonShowPageName) as Button;
            //如果当页码显示的文本框不为null
            if (TextBlock_PageIndex != null)
            {
                //并且当页码为0则置为1
                if (PageIndex == 0) PageIndex = 1;
                //然后显示当前的页码
                TextBlock_PageIndex.Text = PageIndex.ToString();
            }
            //如果当总页码显示的文本框不为null则将其数值显示出来
            if (TextBlock_PageCount != null) TextBlock_PageCount.Text = PageCount == 0 ? "1" : PageCount.ToString();
            //如果上一页\下一页均不为null
            if (Button_Next != null) Button_Next.Click += Button_NextOnClick;
            if (Button_Prev != null) Button_Prev.Click += Button_PrevOnClick;
            //如果数字键盘跳转按钮不为null
            if (Button_ShowPage != null) Button_ShowPage.Click += Button_ShowPageOnClick;

            //当前为第一页时禁用上一页按钮
            if (PageIndex <= 1) this.Button_Prev.IsEnabled = false;

            //当前为最后一页时禁用下一页按钮
            if (PageIndex >= PageCount) this.Button_Next.IsEnabled = false;
        }

        /// <summary>
        /// 数字键盘跳转指定页码按钮点击后的响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_ShowPageOnClick(object sender, RoutedEventArgs e)
        {
            // The keypad dialog is bounded from 1 to PageCount, using 1 when there are no pages,
            // and is pre-filled with the current page.
            LanguageResource languageInfo = LanguageHelper.LanguageResource;
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(languageInfo["LAN_StartingNumber"],
                new ValueRangeType(1.0, PageCount == 0 ? 1 : PageCount, string.Empty, true, true, double.NaN), PageIndex.ToString(), 0, false, false,
                AltitudeTipInfoType.Unknow);
            // ShowDialog blocks until the keypad closes, and only a true result applies the typed
            // number.
            bool? bl = digitalKeyboard.ShowDialog();
            if (bl.Value)
            {
                // Kept to compare against the new value. WPF does not run PageIndexChange when
                // PageIndex is unchanged, and that callback only executes Command when
                // AllItemsSource and Button_Prev are both set. The final check therefore executes
                // Command here in exactly the cases the callback skipped.
                int oldPageIndex = PageIndex;
                //将键盘输入的数字返回给PageIndex,ShowItemsSource和TextBlock_PageIndex.Text均获得数据源
                PageIndex = int.Parse(digitalKeyboard.ReturnValue);
                //从第几项开始取\索引
                int skip = PageSize * (PageIndex - 1);
                #region 当键盘跳转页码数之后页面发生变化的时候也需要刷新页面
                // Written without a null check, so this path expects the template to supply
                // TextBlock_PageIndex.
                TextBlock_PageIndex.Text = PageIndex.ToString();
                //截取源数据的前几条数据

                var result = AllItemsSource?.Cast<object>();
                // Example: PageSize 10 on page 3 gives skip 20 and shows items 21–30. A null
                // source leaves ShowItemsSource as it was.
                if (result != null) ShowItemsSource = result.Skip(skip).Take(PageSize);
                #endregion

                #region 控制上下关闭按钮的启用情况
                if (PageIndex <= 1) this.Button_Prev.IsEnabled = false;
                else this.Button_Prev.IsEnabled = true;
                if (PageIndex >= PageCount) this.Button_Next.IsEnabled = false;
                else this.Button_Next.IsEnabled = true;
                #endregion

                //最后执行命令，跳转页面
                if (PageIndex == oldPageIndex || AllItemsSource == null || Button_Prev == null) Command?.Execute(PageIndex);
            }
        }

        /// <summary>
        /// 点击上一页的时候发生的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_PrevOnClick(object sender, RoutedEventArgs e)
        {
            //点击上一页之后下一页需要一直启用
            this.Button_Next.IsEnabled = true;
            //点击时修改当前的页面
            PageIndex--;
            //如果已到第一页则禁用上一页按钮
            if (PageIndex <= 1) Button_Prev.IsEnabled = false;
            //从第几项开始取\索引
            int skip = PageSize * (PageIndex - 1);
            //显示当前的页面的码数
            this.TextBlock_PageIndex.Text = PageIndex.ToString();
            //截取源数据的前几条数据
            var result = AllItemsSource.Cast<object>();
            // Decrementing PageIndex above has already run PageIndexChange, which re-slices and
            // executes Command whenever AllItemsSource and Button_Prev are set. This slice repeats
            // that work, and the check that follows executes Command only in the opposite case, so
            // the two never both execute it. Example: PageSize 10, moving from page 3 to page 2,
            // gives skip 10 and items 11–20.
            ShowItemsSource = result.Skip(skip).Take(PageSize);
            //最后执行命令，跳转页面
            if (AllItemsSource == null || Button_Prev == null) Command?.Execute(PageIndex);
        }

        /// <summary>
        /// 点击下一页的时候自动激发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_NextOnClick(object sender, RoutedEventArgs e)
        {
            //点击下一页之后上一页需要一直启用
            this.Button_Prev.IsEnabled = true;
            //从第几项开始取\索引
            int skip = PageSize * PageIndex;
            //点击时修改当前的页面
            PageIndex++;
            //如果已到最后一页则禁用下一页按钮
            if (PageIndex >= PageCount) Button_Next.IsEnabled = false;
            //显示当前的页面的码数
            this.TextBlock_PageIndex.Text = PageIndex.ToString();
            //截取源数据的前几条数据
            var result = AllItemsSource.Cast<object>();
            // skip was taken before the increment, so it equals PageSize * (new PageIndex - 1).
            // Example: PageSize 10 on page 2 gives skip 20, and page 3 shows items 21–30. As in
            // the previous-page handler, Command is executed here only when PageIndexChange would
            // not have done so.
            ShowItemsSource = result.Skip(skip).Take(PageSize);
            //最后执行命令，跳转页面
            if (AllItemsSource == null || Button_Prev == null) Command?.Execute(PageIndex);
        }

        /// <summary>
        /// 命令的属性的装饰
        /// </summary>
        public ICommand Command
        {
            // The new page number is passed as the parameter, and Execute is called without a
            // CanExecute check.
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// 当前所在页码数的属性装饰
        /// </summary>
        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            // Assigning a different value runs PageIndexChange. Once AllItemsSource and the
            // Button_Prev part exist, that callback sets both buttons, the page text and
            // ShowItemsSource, then executes Command with the page. Without them, only the value
            // changes. No range check is applied.
            set { SetValue(PageIndexProperty, value); }
        }

        /// <summary>
        /// 当前所在页码的依赖属性改变时读取的函数
        /// </summary>
        /// <param name="d">模拟d</param>
        /// <param name="e"></param>
        private static void PageIndexChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //转换类型
            if (d is PaginationLazy paginationLazy && e.NewValue is int pageSize)
            {
                //如果当前选定了数据源则切换页码的时候需要读取数据源
                if (paginationLazy.AllItemsSource != null && paginationLazy.Button_Prev != null)
                {
                    //如果当前页面没有发生变化则退出方法
                    if (e.NewValue == e.OldValue) return;
                    //切换页面之后按页码设置上一页按钮
                    paginationLazy.Button_Prev.IsEnabled = paginationLazy.PageIndex > 1;
                    //从第几项开始取\索引
                    int skip = paginationLazy.PageSize * (paginationLazy.PageIndex - 1);
                    //控制按钮启用禁用
                    if (paginationLazy.PageIndex >= paginationLazy.PageCount) 
                        paginationLazy.Button_Next.IsEnabled = false;
                    else paginationLazy.Button_Next.IsEnabled = true;
                    //改变页码
                    paginationLazy.TextBlock_PageIndex.Text = paginationLazy.PageIndex.ToString();
                    //截取源数据的前几条数据
                    var result = paginationLazy.AllItemsSource.Cast<object>();
                    //显示源数据
                    paginationLazy.ShowItemsSource = result.Skip(skip).Take(paginationLazy.PageSize);
                    
                    //最后执行命令，跳转页面
                    paginationLazy.Command?.Execute(paginationLazy.PageIndex);
                }
            }
        }

        /// <summary>
        /// 每次加载的数量的属性装饰
        /// </summary>
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            // Changing it runs PageSizeChange, which recomputes PageCount and the visible slice;
            // the default is 1.
            set { SetValue(PageSizeProperty, value); }
        }

        /// <summary>
        /// 当加载的数量改变时执行的方法
        /// </summary>
        /// <param name="d">被依赖属性修饰的控件</param>
        /// <param name="e"></param>
        private static void PageSizeChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //模拟this
            if (d is PaginationLazy paginationLazy && e.NewValue is int pageSize)
            {
                // Without a source nothing is recomputed; the collection handler computes
                // PageCount when a source is assigned.
                if (paginationLazy.AllItemsSource != null)
                {
                    //记录一下总共有多少项
                    var result = paginationLazy.AllItemsSource.Cast<object>();
                    // Counting enumerates the whole source. Example: 25 items with PageSize 10
                    // gives 2.5, rounded up to 3 pages. A PageSize of 0 makes the decimal division
                    // below throw.
                    int count = result.Count();
                    //小计得出共有几页总数（进一法运算的时候确保最少肯定为decimal类型）
                    decimal c = (decimal)count / paginationLazy.PageSize;
                    //Math.Ceiling向上取整
                    paginationLazy.PageCount = (int)Math.Ceiling(c);
                    #region 控制上下按钮的启用情况
                    if (paginationLazy.TextBlock_PageIndex != null)
                    {
                        // Shrinking the page count can leave the current page past the end, so it
                        // falls back to page 1. Through PageIndexChange, that assignment may
                        // re-slice and execute Command before the slice below is assigned.
                        if (paginationLazy.PageIndex > paginationLazy.PageCount)
                        {
                            paginationLazy.PageIndex = 1;
                            paginationLazy.TextBlock_PageIndex.Text = paginationLazy.PageIndex.ToString();
                        }
                    }
                    //如果上一页或者下一页均不为null
                    if (paginationLazy.Button_Next != null)
                    {
                        if (paginationLazy.PageIndex >= paginationLazy.PageCount)
                            paginationLazy.Button_Next.IsEnabled = false;
                        else paginationLazy.Button_Next.IsEnabled = true;
                    }
                    if (paginationLazy.Button_Prev != null)
                    {
                        if (paginationLazy.PageIndex <= 1)
                            paginationLazy.Button_Prev.IsEnabled = false;
                        else paginationLazy.Button_Prev.IsEnabled = true;
                    }
                    #endregion
                    //从第几项开始取\索引
                    //如果为总页数不为null则赋值,如果只有一页则赋值1
                    int skip = (paginationLazy.PageIndex - 1) * pageSize;
                    // Zero pages (an empty source) are shown as 1, matching OnApplyTemplate.
                    if (paginationLazy.TextBlock_PageCount != null) 
                        paginationLazy.TextBlock_PageCount.Text = paginationLazy.PageCount != 0 ? paginationLazy.PageCount.ToString() : "1";
                    //跳过前面页的数据显示当前页的数据
                    paginationLazy.ShowItemsSource = result.Skip(skip).Take(paginationLazy.PageSize); //截取源数据的前几条数据;
                }
            }
        }

        /// <summary>
        /// 源数据(属性装饰)
        /// </summary>
        public IEnumerable AllItemsSource
        {
            get { return (IEnumerable)GetValue(AllItemsSourceProperty); }
            // Changing it runs the static AllItemsSourceChanged, which moves the CollectionChanged
            // subscription to the new source and re-pages it.
            set { SetValue(AllItemsSourceProperty, value); }
        }

        /// <summary>
        /// 当源数据的集合改变时候发生的方法
        /// </summary>
        /// <param name="d">被依赖属性修饰的控件</param>
        /// <param name="e"></param>
        private static void AllItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //模拟this
            if (d is PaginationLazy paginationLazy)
            {
                if (e.OldValue is INotifyCollectionChanged notifyCollectionOld)
                {
                    // Unhooking the old collection stops its later changes from re-paging this
                    // control and releases the reference its event held to this control.
                    notifyCollectionOld.CollectionChanged -= paginationLazy.AllItemsSourceChanged;
                }

                if (e.NewValue is INotifyCollectionChanged notifyCollectionNew)
                {
                    // Only sources implementing INotifyCollectionChanged are watched; a plain
                    // IEnumerable is paged once, and its later changes go unnoticed.
                    notifyCollectionNew.CollectionChanged += paginationLazy.AllItemsSourceChanged;
                }

                // Reuses the collection handler with the new source as sender and no event args. A
                // null new source is not an IEnumerable, so nothing is recomputed and the previous
                // ShowItemsSource remains.
                paginationLazy.AllItemsSourceChanged(e.NewValue, null);
            }
        }

        /// <summary>
        /// 源数据发生变化时触发的方法(也可以不依赖于DependencyProperty)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void AllItemsSourceChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Reached from the property callback and from CollectionChanged of the watched source,
            // where sender is that collection.
            if (sender is IEnumerable iEnumerable)
            {
                //如果页码没有赋值的话则必须要赋值之后才能执行
                if (PageIndex == 0) PageIndex = 1;
                //记录一下总共有多少项
                var result = iEnumerable.Cast<object>();
                // Example: 25 items with PageSize 10 gives ceil(2.5) = 3 pages. An empty source
                // gives 0 pages, which the text block shows as 1.
                int count = result.Count();
                //小计得出共有几页总数（进一法运算的时候确保最少肯定为decimal类型）
                decimal totalCount = (decimal)count / PageSize;
                //Math.Ceiling向上取整 
                PageCount = (int)Math.Ceiling(totalCount);
                //如果当前的页数比加载的总页数超出了则默认第一页
                if (PageCount < PageIndex) PageIndex = 1;
                //如果总页数显示的文本框不为null则赋值
                if (TextBlock_PageCount != null) 
                    TextBlock_PageCount.Text = PageCount != 0 ? PageCount.ToString() : "1";
                //如果上一页或者下一页均不为null
                if (Button_Next != null)
                {
                    if (PageIndex >= PageCount)
                        Button_Next.IsEnabled = false;
                    else Button_Next.IsEnabled = true;
                }
                //从第几项开始取\索引
                int skip = PageSize * (PageIndex - 1);
                //跳过前面页的数据显示当前页的数据
                var skipResult = result.Skip(skip).Take(PageSize); //截取源数据的前几条数据;
                //从源数据开始显示
                if (skipResult.Count() > 0)
                {
                    // The value is a deferred Skip/Take query over the source, so it reflects the
                    // collection's contents at the time it is enumerated.
                    ShowItemsSource = skipResult;
                }
                else
                {
                    // An empty slice whose skip lies inside the item count steps back one page.
                    // Otherwise the control returns to page 1 and shows the whole source, which
                    // for an empty source is an empty sequence.
                    if (skip > 1 && skip < count)
                    {
                        // Changing PageIndex here also runs PageIndexChange, which can slice and
                        // execute Command on its own.
                        PageIndex -= 1;
                        skip = PageSize * (PageIndex - 1);
                        ShowItemsSource = result.Skip(skip).Take(PageSize);
                    }
                    else
                    {
                        PageIndex = 1;
                        skip = 0;
                        ShowItemsSource = result;
                    }
                }
                //将之前的当前页面改为0之后,页数显示成0的时候
                if (TextBlock_PageIndex != null)
                {
                    // Updated last because the branches above may have moved PageIndex.
                    TextBlock_PageIndex.Text = PageIndex.ToString();
                    if (PageIndex <= 1)
                        Button_Prev.IsEnabled = false;
                    else Button_Prev.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// 显示的数据属性装饰
        /// </summary>
        public IEnumerable ShowItemsSource
        {
            // Assigned by this class with a slice, or with the whole source, whenever the page,
            // page size or source changes; bind to it to show the current page.
            get { return (IEnumerable)GetValue(ShowItemsSourceProperty); }
            set { SetValue(ShowItemsSourceProperty, value); }
        }
    }
}
