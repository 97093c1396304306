/*
 * Shows one entry per page of a bound PagingConfig: TurnPageList is built from the config's
 * PageCount, and each entry's IsChecked marks the current PageNumber. The control subscribes to
 * the config's PropertyChanged. It rebuilds the list when PageCount changes and moves the check
 * mark when PageNumber changes. The subscription moves whenever PagingInfo is replaced. Selecting
 * a page through SelectPageCommand passes its number to the config's UpdatePageAction; this
 * control does not set PageNumber itself.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace Framework
{
    public class TurnPages:Control
    {
        /// <summary>
        /// 选择页码命令
        /// </summary>
        public ICommand SelectPageCommand { get; set; }
        
        public static readonly DependencyProperty TurnPageListProperty =
            DependencyProperty.Register("TurnPageList", typeof(ObservableCollection<TurnPagesInfo>), typeof(TurnPages), new PropertyMetadata(default(ObservableCollection<TurnPagesInfo>)));

        public TurnPages()
        {
            // RelayCommand<int> expects the command parameter to be an int page number.
            SelectPageCommand=new RelayCommand<int>(SelectPage);
        }

        private void SelectPage(int page)
        {
            PagingInfo.UpdatePageAction?.Invoke(page);
        }

        /// <summary>
        /// 记录页码
        /// </summary>
        public ObservableCollection<TurnPagesInfo> TurnPageList
        {
            get { return (ObservableCollection<TurnPagesInfo>)GetValue(TurnPageListProperty); }
            set { SetValue(TurnPageListProperty, value); }
        }

        public static readonly DependencyProperty PagingInfoProperty =
            DependencyProperty.Register("PagingInfo", typeof(PagingConfig), typeof(TurnPages), new PropertyMetadata(null,PagingInfoChange));

        /// <summary>
        /// 分页参数配置
        /// </summary>
        public PagingConfig PagingInfo
        {
            get { return (PagingConfig)GetValue(PagingInfoProperty); }
            set { SetValue(PagingInfoProperty, value); }
        }

        private static void PagingInfoChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TurnPages turnPages)
            {
                // Unsubscribing the replaced config stops its changes from rewriting this
                // control's list.
                if (e.OldValue is PagingConfig oldConfig)
                {
                    oldConfig.PropertyChanged -= turnPages.Value_PropertyChanged;
                }

                if (e.NewValue is PagingConfig NewConfig)
                {
                    NewConfig.PropertyChanged += turnPages.Value_PropertyChanged;
                    // A new collection is created for each new config; setting PagingInfo to null
                    // leaves the previous list in place.
                    turnPages.TurnPageList=new ObservableCollection<TurnPagesInfo>();
                    // Example: PageCount 3 and PageNumber 2 give entries 1, 2 and 3, with only 2
                    // checked.
                    for (int i = 0; i < NewConfig.PageCount; i++)
                    {
                        TurnPagesInfo turnPagesInfo=new TurnPagesInfo()
                        {
                            Page = i+1,
                            IsChecked = i+1 == NewConfig.PageNumber,
                        };
                        turnPages.TurnPageList.Add(turnPagesInfo);
                    }
                }
            }
        }


        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(sender is PagingConfig Config)
            {
                if (e.PropertyName == "PageCount")
                {
                    
                    if (TurnPageList != null)
                    {
                        // Rebuilt entries are all unchecked until the next PageNumber change marks
                        // one.
                        TurnPageList.Clear();
                        for (int a = 0; a < Config.PageCount; a++)
                        {
                            TurnPageList.Add(new TurnPagesInfo
                            {
                                Page = a + 1,
                            });
                        }
                    }
                }
                // Both names come from SetProperty's caller member name in PagingConfig, so they
                // match its property names.
                if (e.PropertyName == "PageNumber")
                {
                    if (TurnPageList != null)
                    {
                        foreach (var pagesInfo in TurnPageList)
                        {
                            pagesInfo.IsChecked = pagesInfo.Page == Config.PageNumber;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Observable entry for one page, so a changed IsChecked updates the bound item in place
    /// without rebuilding the list.
    /// </summary>
    public class TurnPagesInfo:ObservableObject
    {
        private int _Page;
        /// <summary>
        /// 页码支持
        /// </summary>
        public int Page
        {
            get { return _Page; }
            set { SetProperty(ref _Page, value); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetProperty(ref _IsChecked, value); }
        }

        private bool _IsChecked = false;
    }
}
