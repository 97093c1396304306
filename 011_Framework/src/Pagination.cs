/*
 * A templated paging control. It shows a PagingConfig's page number and page count and offers
 * previous, next and jump-to-page buttons. OnApplyTemplate finds the named template parts and
 * hooks their Click events. The PagingInfo change callback subscribes to the config's
 * PropertyChanged, so the texts and button states follow later PageNumber and PageCount changes.
 * Clicks never set PageNumber themselves: they compute the target page, pass it to the config's
 * UpdatePageAction and write it into the page text directly. Prev is enabled only above page 1,
 * Next only below PageCount.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using MaterialDesignThemesBase;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// 分页
    /// </summary>
    [TemplatePart(Name = TextBlockPageIndexName, Type = typeof(TextBlock))]
    [TemplatePart(Name = TextBlockPageCountName, Type = typeof(TextBlock))]
    [TemplatePart(Name = ButtonNextName, Type = typeof(Button))]
    [TemplatePart(Name = ButtonPrevName, Type = typeof(Button))]
    [TemplatePart(Name = ButtonShowPageName, Type = typeof(Button))]
    public class Pagination : Control
    {
        /// <summary>
        /// 当前页码
        /// </summary>
        private const string TextBlockPageIndexName = "TextBlock_PageIndex";
        
        /// <summary>
        /// 数据总数
        /// </summary>
        private const string TextBlockPageCountName = "TextBlock_PageCount";

        /// <summary>
        /// 下一页
        /// </summary>
        private const string ButtonNextName = "Button_Next";
        
        /// <summary>
        /// 上一页
        /// </summary>
        private const string ButtonPrevName = "Button_Prev";
        
        /// <summary>
        /// 显示键盘
        /// </summary>
        private const string ButtonShowPageName = "Button_ShowPage";

        /// <summary>
        /// Template parts found by name in OnApplyTemplate. They are null before the template is
        /// applied or when the template lacks that name.
        /// </summary>
        private TextBlock TextBlock_PageIndex;
        private TextBlock TextBlock_PageCount;
        private Button Button_Next;
        private Button Button_Prev;
        private Button Button_ShowPage;

        /// <summary>
        /// 分页信息
        /// </summary>
        public static readonly DependencyProperty PagingInfoProperty;

        static Pagination()
        {
            // The callback moves the PropertyChanged subscription whenever PagingInfo is replaced;
            // the default value is null.
            PagingInfoProperty = DependencyProperty.Register("PagingInfo", typeof(PagingConfig), typeof(Pagination), new PropertyMetadata(null,new PropertyChangedCallback(PagingInfoChange)));
            // Makes WPF look up this control's default style by its own type instead of inheriting
            // Control's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Pagination), new FrameworkPropertyMetadata(typeof(Pagination)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            //清空上个事件源
            if (Button_Next != null)
            {
                // Handlers come off the previous part instances first, so a reapplied template
                // neither leaves old buttons wired nor subscribes the same button twice.
                Button_Next.Click -= new RoutedEventHandler(this.Button_NextOnClick);
            }

            if (Button_Prev != null)
            {
                Button_Prev.Click -= new RoutedEventHandler(this.Button_PrevOnClick);
            }

            if (Button_ShowPage != null)
            {
                Button_ShowPage.Click -= new RoutedEventHandler(this.Button_ShowPageOnClick);
            }


            //获取事件源
            TextBlock_PageIndex = base.GetTemplateChild(TextBlockPageIndexName) as TextBlock;
            TextBlock_PageCount = base.GetTemplateChild(TextBlockPageCountName) as TextBlock;
            Button_Next = base.GetTemplateChild(ButtonNextName) as Button;
            Button_Prev = base.GetTemplateChild(ButtonPrevName) as Button;
            Button_ShowPage = base.GetTemplateChild(ButtonShowPageName) as Button;


            //绑定新事件源
            if (Button_Next != null)
            {
                Button_Next.Click += new RoutedEventHandler(this.Button_NextOnClick);
            }

            if (Button_Prev != null)
            {
                Button_Prev.Click += new RoutedEventHandler(this.Button_PrevOnClick);
            }

            if (Button_ShowPage != null)
            {
                Button_ShowPage.Click += new RoutedEventHandler(this.Button_ShowPageOnClick);
            }

            // Copies the current config into freshly found parts, covering a PagingInfo that was
            // set before the template existed, when the change callback had no parts to update.
            if (PagingInfo != null)
            {
                if (TextBlock_PageIndex != null)
                {
                    TextBlock_PageIndex.Text = PagingInfo.PageNumber.ToString();
                }

                if (TextBlock_PageCount != null)
                {
                    // A PageCount of 0 shows as "1", so an empty result reads as page 1 of 1.
                    TextBlock_PageCount.Text = PagingInfo.PageCount == 0 ? "1" : PagingInfo.PageCount.ToString();
                }

                // These only disable. Example: PageNumber 1 and PageCount 3 disable Prev and leave
                // Next as the template made it.
                if (!(PagingInfo.PageNumber > 1))
                {
                    Button_Prev.IsEnabled = false;
                }
                if (!(PagingInfo.PageNumber < PagingInfo.PageCount))
                {
                    Button_Next.IsEnabled = false;
                }
            }
        }


        private void Button_ShowPageOnClick(object sender, RoutedEventArgs e)
        {
            //弹出界面进行数字选择
            //启动设置对应多语言
            LanguageResource languageResource = LanguageHelper.LanguageResource;
            // The digit keyboard is titled with the localized "LAN_StartingNumber" text, limited
            // to 1 through PageCount and preset to the current page.
            var keyboard = new DigitalKeyboard(languageResource["LAN_StartingNumber"].ToString(), new ValueRangeType(1, PagingInfo.PageCount), PagingInfo.PageNumber.ToString());
            var status = keyboard.ShowDialog();
            if ((bool)status)
            {
                //检测参数
                if (PagingInfo != null)
                {
                    //根据参数换一页
                    var page = int.Parse(keyboard.ReturnValue);
                    // Example with PageCount 5: choosing 1 disables Prev and enables Next;
                    // choosing 5 enables Prev and disables Next.
                    if (page == 1)
                    {
                        this.Button_Prev.IsEnabled = false;
                    }
                    else
                    {
                        this.Button_Prev.IsEnabled = true;
                    }

                    if (page >= PagingInfo.PageCount)
                    {
                        this.Button_Next.IsEnabled = false;
                    }
                    else
                    {
                        this.Button_Next.IsEnabled = true;
                    }

                    // The control itself does not set PageNumber. If the action changes it,
                    // Value_PropertyChanged redoes the text and buttons for the new value.
                    if (PagingInfo.UpdatePageAction != null)
                    {
                        PagingInfo.UpdatePageAction(page);
                    }
                    if (TextBlock_PageIndex != null)
                    {
                        TextBlock_PageIndex.Text = page.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// The target is one below PageNumber as read before the action runs.
        /// </summary>
        private void Button_PrevOnClick(object sender, RoutedEventArgs e)
        {
            int page = PagingInfo.PageNumber - 1;
            bool isPrev = this.Button_Prev.IsEnabled;
            // Prev is disabled and DoEvents pumps the dispatcher before the update. The disabled
            // look can then render, and clicks already queued reach a disabled button instead of
            // requesting the page again.
            this.Button_Prev.IsEnabled = false;
            DispatcherHelper.DoEvents();
            if (PagingInfo.UpdatePageAction != null)
            {
                PagingInfo.UpdatePageAction(page);
            }
            // The state from before the click comes back, and the check below may then disable
            // Prev. Example: PageNumber 2 gives page 1, leaving Prev disabled and Next enabled.
            this.Button_Prev.IsEnabled = isPrev;
            if (TextBlock_PageIndex != null)
            {
                TextBlock_PageIndex.Text = page.ToString();
            }

            // Moving back always leaves a later page, so Next is enabled without a check.
            this.Button_Next.IsEnabled = true;

            if (page <= 1)
            {
                this.Button_Prev.IsEnabled = false;
            }
        }

        /// <summary>
        /// Mirrors Button_PrevOnClick: the target is one above PageNumber, and Next is disabled
        /// while DoEvents runs and the update runs.
        /// </summary>
        private void Button_NextOnClick(object sender, RoutedEventArgs e)
        {
            int page = PagingInfo.PageNumber + 1;
            bool isNext = this.Button_Next.IsEnabled;
            this.Button_Next.IsEnabled = false;
            DispatcherHelper.DoEvents();
            if (PagingInfo.UpdatePageAction != null)
            {
                PagingInfo.UpdatePageAction(page);
            }
            this.Button_Next.IsEnabled = isNext;
            if (TextBlock_PageIndex != null)
            {
                TextBlock_PageIndex.Text = page.ToString();
            }

            // Example: PageNumber 4 and PageCount 5 give page 5, with Prev enabled and Next
            // disabled below.
            this.Button_Prev.IsEnabled = true;

            if (page >= PagingInfo.PageCount)
            {
                //最后一页
                this.Button_Next.IsEnabled = false;
            }
        }

        /// <summary>
        /// 分页数据
        /// </summary>
        public PagingConfig PagingInfo
        {
            // CLR wrapper over the dependency property; setting it triggers PagingInfoChange.
            get { return (PagingConfig)GetValue(PagingInfoProperty); }
            set { SetValue(PagingInfoProperty, value); }
        }
        
        /// <summary>
        /// 分页信息发生变化
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void PagingInfoChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Pagination pagination = d as Pagination;
            if (pagination !=null)
            {
                // Unsubscribing from the old config stops it from driving this control and drops
                // the reference its event held to this control.
                var oldValue = e.OldValue as PagingConfig;
                if (oldValue !=null)
                {
                    oldValue.PropertyChanged -= pagination.Value_PropertyChanged;
                }

                var newValue = e.NewValue as PagingConfig;
                if (newValue != null)
                {
                    newValue.PropertyChanged += pagination.Value_PropertyChanged;

                    // Each part is checked because the template may not be applied yet;
                    // OnApplyTemplate fills the parts from PagingInfo later.
                    if (pagination.TextBlock_PageCount !=null)
                    {
                        pagination.TextBlock_PageCount.Text = newValue.PageCount == 0 ? "1" : newValue.PageCount.ToString();
                    }
                    if (pagination.TextBlock_PageIndex != null)
                    {
                        pagination.TextBlock_PageIndex.Text = newValue.PageNumber.ToString();
                    }
                    if (pagination.Button_Next != null)
                    {
                        // Example: PageNumber 3 and PageCount 3 disable Next; PageNumber 2 and
                        // PageCount 3 enable it.
                        if (!(newValue.PageNumber < newValue.PageCount))
                        {
                            pagination.Button_Next.IsEnabled = false;
                        }
                        else
                        {
                            pagination.Button_Next.IsEnabled = true;
                        }
                    }
                    if (pagination.Button_Prev != null)
                    {
                        if (!(newValue.PageNumber > 1))
                        {
                            pagination.Button_Prev.IsEnabled = false;
                        }
                        else
                        {
                            pagination.Button_Prev.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the "PageCount" and "PageNumber" property names are handled; other names, including
        /// an empty name, change nothing.
        /// </summary>
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PagingConfig paging = sender as PagingConfig;
            if (paging != null)
            {
                // Both branches recompute both buttons because each button depends on both
                // PageNumber and PageCount.
                if (e.PropertyName == "PageCount")
                {
                    if (TextBlock_PageCount != null)
                    {
                        TextBlock_PageCount.Text = paging.PageCount == 0 ? "1" : paging.PageCount.ToString();
                    }
                    if (Button_Next != null)
                    {
                        if (!(paging.PageNumber < paging.PageCount))
                        {
                            Button_Next.IsEnabled = false;
                        }
                        else
                        {
                            Button_Next.IsEnabled = true;
                        }
                    }
                    if (Button_Prev != null)
                    {
                        if (!(paging.PageNumber > 1))
                        {
                            Button_Prev.IsEnabled = false;
                        }
                        else
                        {
                            Button_Prev.IsEnabled = true;
                        }
                    }
                }

                // A separate if, not else-if; each notification carries a single name, so at most
                // one branch runs per event.
                if (e.PropertyName == "PageNumber")
                {
                    if (TextBlock_PageIndex != null)
                    {
                        TextBlock_PageIndex.Text = paging.PageNumber.ToString();
                    }
                    if (Button_Next != null)
                    {
                        if (!(paging.PageNumber < paging.PageCount))
                        {
                            Button_Next.IsEnabled = false;
                        }
                        else
                        {
                            Button_Next.IsEnabled = true;
                        }
                    }
                    if (Button_Prev != null)
                    {
                        if (!(paging.PageNumber > 1))
                        {
                            Button_Prev.IsEnabled = false;
                        }
                        else
                        {
                            Button_Prev.IsEnabled = true;
                        }
                    }
                }
            }
        }
    }
}
