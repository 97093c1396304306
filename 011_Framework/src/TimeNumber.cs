/*
 * Models the digits of a time picker: TimeNumber pairs a value with its display text, and
 * TimeNumberList is a ListBox that shows that text and selects an item by its value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Framework
{
    /// <summary>
    /// 时间选择中的一个数字(时、分或秒)
    /// </summary>
    public class TimeNumber
    {
        public int Number { get; set; }

        /// <summary>
        /// 显示文本(两位数)
        /// </summary>
        public string NumberText { get; set; }
    }

    /// <summary>
    /// 时间选择中的一列数字
    /// </summary>
    public class TimeNumberList : ListBox
    {
        private List<TimeNumber> _NumberList;

        public TimeNumberList()
        {
            DisplayMemberPath = nameof(TimeNumber.NumberText);
        }

        public List<TimeNumber> NumberList
        {
            get { return _NumberList; }
            set
            {
                _NumberList = value;
                // The assigned list also becomes the ItemsSource, so replacing it changes what is
                // shown.
                ItemsSource = value;
            }
        }

        /// <summary>
        /// 选中的数字;设置时选中并显示该数字的项
        /// </summary>
        public int SelectNumber
        {
            // With nothing selected the getter returns 0, which looks the same as a selected 0.
            get { return (SelectedItem as TimeNumber)?.Number ?? 0; }
            set
            {
                Items.Refresh();
                // A value that is not in the list, or a list that was never set, clears the
                // selection.
                SelectedItem = _NumberList?.FirstOrDefault(n => n.Number == value);
                if (SelectedItem != null) ScrollIntoView(SelectedItem);
            }
        }
    }
}
