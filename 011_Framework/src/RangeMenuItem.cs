/*
 * Observable data for one menu sub-entry: a tag, a click parameter, a checked flag, unit and range
 * text, and two pairs of normal and selected icon paths with a flag for the second pair. Every
 * setter goes through SetProperty, so bound views update on each change. Every string field starts
 * as an empty string, not null.
 */
namespace Framework
{
    using CommunityToolkit.Mvvm.ComponentModel;

    /// <summary>
    /// 菜单按钮数据项
    /// </summary>
    public class RangeMenuItem : ObservableObject
    {
        /// <summary>
        /// An empty string default means a binding or string comparison on Tag never meets null
        /// before a value is assigned.
        /// </summary>
        private string _Tag = string.Empty;

        /// <summary>
        /// 菜单项标识，用于文字号多语言关联
        /// </summary>
        public string Tag
        {
            get { return _Tag; }
            set { SetProperty(ref _Tag, value); }
        }

        /// <summary>
        /// Stored as text; whoever handles the click gets the string as set and must convert it if
        /// needed.
        /// </summary>
        private string _CommandParameter = string.Empty;

        /// <summary>
        /// 参数值（各自子项自己存储，控件子项选择时点击事件参数）
        /// </summary>
        public string CommandParameter
        {
            get { return _CommandParameter; }
            set { SetProperty(ref _CommandParameter, value); }
        }

        /// <summary>
        /// Starts false. SetProperty raises PropertyChanged only when the value actually changes,
        /// so setting the same state twice notifies once.
        /// </summary>
        private bool _IsChecked;

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { SetProperty(ref _IsChecked, value); }
        }

        private string _Unit = string.Empty;

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return _Unit; }
            set { SetProperty(ref _Unit, value); }
        }

        /// <summary>
        /// Range holds display text; nothing in this class builds it from Unit or RangeTag, so the
        /// values are kept in step only if callers set them together.
        /// </summary>
        private string _Range = string.Empty;

        /// <summary>
        /// 范围字符串展示
        /// </summary>
        public string Range
        {
            get { return _Range; }
            set { SetProperty(ref _Range, value); }
        }

        private string _RangeTag = string.Empty;

        /// <summary>
        /// 范围字符串Enum
        /// </summary>
        public string RangeTag
        {
            get { return _RangeTag; }
            set { SetProperty(ref _RangeTag, value); }
        }

        private string _IconSource = string.Empty;

        /// <summary>
        /// 图标地址
        /// </summary>
        public string IconSource
        {
            get { return _IconSource; }
            set { SetProperty(ref _IconSource, value); }
        }

        private string _SelectedIconSource = string.Empty;

        /// <summary>
        /// 选中时图标地址
        /// </summary>
        public string SelectedIconSource
        {
            get { return _SelectedIconSource; }
            set { SetProperty(ref _SelectedIconSource, value); }
        }

        /// <summary>
        /// Second normal/selected icon pair, kept separate from IconSource and SelectedIconSource.
        /// </summary>
        private string _IconSource2 = string.Empty;

        /// <summary>
        /// 图标地址
        /// </summary>
        public string IconSource2
        {
            get { return _IconSource2; }
            set { SetProperty(ref _IconSource2, value); }
        }

        private string _SelectedIconSource2 = string.Empty;

        /// <summary>
        /// 选中时图标地址
        /// </summary>
        public string SelectedIconSource2
        {
            get { return _SelectedIconSource2; }
            set { SetProperty(ref _SelectedIconSource2, value); }
        }

        /// <summary>
        /// Starts false until a caller sets it.
        /// </summary>
        private bool _IsShowIcon2 = false;

        /// <summary>
        /// 显示抗聚XaxY图标
        /// </summary>
        public bool IsShowIcon2
        {
            get { return _IsShowIcon2; }
            set { SetProperty(ref _IsShowIcon2, value); }
        }
    }
}
