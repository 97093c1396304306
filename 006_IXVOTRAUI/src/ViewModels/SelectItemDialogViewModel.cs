/*
 * Generic pick-one dialog model. Each candidate is wrapped in ShowInfo with display text taken
 * from ToString or a supplied delegate, and the selected position is tracked. Choosing an entry
 * stores its index and requests a close with true, and Result then gives the chosen source item.
 * The second constructor also marks recommended items by matching display text, sorts them first,
 * and finds the selection by display text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class SelectItemDialogViewModel<T> : WindowViewModelBase
    {
        private int _SelectedIndex;
        public ICommand ItemCheckedCommand { get; private set; }

        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set { SetProperty(ref _SelectedIndex, value); }
        }

        private ObservableCollection<ShowInfo> _ItemsSourceDic;
        public ObservableCollection<ShowInfo> ItemsSourceDic
        {
            get { return _ItemsSourceDic; }
            set { SetProperty(ref _ItemsSourceDic, value); }
        }

        /// <summary>
        /// Reads the wrapper at SelectedIndex. If the first constructor could not find the selected
        /// item (index -1) and nothing was clicked, this throws ArgumentOutOfRangeException.
        /// </summary>
        public T Result => ItemsSourceDic[SelectedIndex].Source;

        /// <summary>
        /// Hides the inherited Title with a plain property that raises no change notification.
        /// </summary>
        public new string Title { get; set; }

        /// <summary>
        /// Private, so the dialog is built only through the public constructors, which chain here
        /// to create the item command.
        /// </summary>
        private SelectItemDialogViewModel()
        {
            ItemCheckedCommand = new RelayCommand<ShowInfo>(ItemChecked);
        }

        private void ItemChecked(ShowInfo obj)
        {
            // The index is the clicked wrapper's position in the displayed list, which in the
            // second constructor is the sorted order.
            SelectedIndex = ItemsSourceDic.IndexOf(obj);

            RaiseCloseRequest(true);
        }

        public SelectItemDialogViewModel(IEnumerable<T> itemsSource, T selectedItem, string title, Func<T, string> toString = null) : this()
        {
            // Uses the source sequence's order and T's default equality, which gives -1 when the
            // item is absent. The wrappers are added in the same order below, so the index lines
            // up with them.
            SelectedIndex = itemsSource.ToList().IndexOf(selectedItem);
            Title = title;
            ItemsSourceDic = new ObservableCollection<ShowInfo>();
            foreach (T item in itemsSource)
            {
                if (toString == null)
                {
                    ItemsSourceDic.Add(new ShowInfo() { Source = item, Value = item.ToString() });
                }
                else
                {
                    ItemsSourceDic.Add(new ShowInfo() { Source = item, Value = toString(item) });
                }
            }
        }

        public SelectItemDialogViewModel(IEnumerable<T> itemsSource, IEnumerable<T> recommendSource, T selectedItem, string title, Func<T, string> toString = null) : this()
        {
            Title = title;
            ShowInfo selectedShow = new ShowInfo();
            selectedShow.Source = selectedItem;
            // selectedItem must not be null. Its display text, from the toString delegate when
            // one is supplied, is used for matching.
            selectedShow.Value = toString == null ? selectedItem.ToString() : toString(selectedItem);
            ItemsSourceDic = new ObservableCollection<ShowInfo>();
            foreach (T item in itemsSource)
            {
                bool isRecommend = false;
                if (toString == null)
                {
                    // Recommendation is decided by display text, not object equality, so distinct
                    // items with the same text are all marked.
                    foreach (T itemRecommend in recommendSource)
                    {
                        if (item.ToString() == itemRecommend.ToString())
                        {
                            isRecommend = true;
                        }
                    }
                    ItemsSourceDic.Add(new ShowInfo() { Source = item, Value = item.ToString(), IsRecommend = isRecommend });
                }
                else
                {
                    foreach (T itemRecommend in recommendSource)
                    {
                        if (toString(item) == toString(itemRecommend))
                        {
                            isRecommend = true;
                        }
                    }
                    ItemsSourceDic.Add(new ShowInfo() { Source = item, Value = toString(item), IsRecommend = isRecommend });
                }
                // The list is re-sorted after each added item; after the last one it shows
                // recommended items first, then sorts by display text. For items "b", "a" and "c"
                // with "c" recommended, the order is c, a, b.
                ItemsSourceDic = new ObservableCollection<ShowInfo>(ItemsSourceDic.OrderByDescending(p => p.IsRecommend).ThenBy(t => t.Value).ToList());

                foreach (ShowInfo item1 in ItemsSourceDic)
                {
                    // The last entry whose text equals the selected item's text wins. If none
                    // match, SelectedIndex keeps its default 0, so Result would be the first
                    // entry, a recommended one when any exist. An empty source leaves the list
                    // empty.
                    if (item1.Value == selectedShow.Value) SelectedIndex = ItemsSourceDic.ToList().IndexOf(item1);
                }
            }
        }

        /// <summary>
        /// 子项结构定义
        /// </summary>
        public class ShowInfo : ObservableObject
        {
            /// <summary>
            /// Nested in the generic class so Source has the dialog's item type; each instance
            /// pairs one source item with its display text and recommend flag.
            /// </summary>
            private T _Source;

            /// <summary>
            /// 项数据源
            /// </summary>
            public T Source
            {
                get { return _Source; }
                set { SetProperty(ref _Source, value); }
            }

            /// <summary>
            /// Set only by the second constructor; entries from the first constructor keep false.
            /// </summary>
            private bool _IsRecommend;

            /// <summary>
            /// 是否推荐
            /// </summary>
            public bool IsRecommend
            {
                get { return _IsRecommend; }
                set { SetProperty(ref _IsRecommend, value); }
            }

            private string _Value;

            /// <summary>
            /// 展示值
            /// </summary>
            public string Value
            {
                get { return _Value; }
                set { SetProperty(ref _Value, value); }
            }
        }
    }
}
