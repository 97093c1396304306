/*
 * Holds one row of a notification list as bindable state. The row has a position, a title, content
 * and time text, and two layout values. The owning list sets those two layout values after it is
 * filled, so that the first and last rows get rounded corners and the last row hides its divider.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Framework;

namespace IXVOTRA.UI.ViewModels
{
    public class CCItemInfo : ObservableObject
    {
        /// <summary>
        /// Index
        /// </summary>
        public int Index { get; set; } = -1;

        /// <summary>
        /// Title
        /// </summary>
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        /// <summary>
        /// Content
        /// </summary>
        private string _Content;
        public string Content
        {
            get { return _Content; }
            set { SetProperty(ref _Content, value); }
        }

        /// <summary>
        /// Time
        /// </summary>
        private string _Time;
        public string Time
        {
            get { return _Time; }
            set { SetProperty(ref _Time, value); }
        }

        /// <summary>
        /// Whether to show split
        /// </summary>
        private bool _IsShowSplitOffline = true;
        /// <summary>
        /// Defaults to true, so every row shows its divider unless the owner turns it off for the
        /// last row.
        /// </summary>
        public bool IsShowSplitOffline
        {
            get { return _IsShowSplitOffline; }
            set { SetProperty(ref _IsShowSplitOffline, value); }
        }

        /// <summary>
        /// corner radius
        /// </summary>
        private string _StrCornerRadius;
        /// <summary>
        /// Holds four comma-separated radius values such as "5,5,0,0". It stays null until the
        /// owner assigns it to the first or last row.
        /// </summary>
        public string StrCornerRadius
        {
            get { return _StrCornerRadius; }
            set { SetProperty(ref _StrCornerRadius, value); }
        }
    }
}
