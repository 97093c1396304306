/*
 * Content control that frames a window's content. It exposes a title, an optional identify bar
 * element, and flags for showing the title and the app settings, home, system settings, back and
 * close buttons. As dependency properties they can be set in XAML, bound and styled, and the
 * control itself only stores them.
 */
using System.Windows;
using System.Windows.Controls;


namespace Framework
{
    /// <summary>
    /// 窗口控件
    /// </summary>
    public class WindowControl : ContentControl
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            // XAML and bindings call SetValue directly and skip this wrapper, so every wrapper
            // here must stay a plain GetValue/SetValue pair.
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        /// <summary>
        /// The registered name must match the CLR property name for XAML to resolve it. The title
        /// defaults to empty.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
                DependencyProperty.Register("Title", typeof(string), typeof(WindowControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// 是否显示标题
        /// </summary>
        public bool IsShowTitle
        {
            get { return (bool)GetValue(IsShowTitleProperty); }
            set { SetValue(IsShowTitleProperty, value); }
        }
        /// <summary>
        /// The title is shown by default.
        /// </summary>
        public static readonly DependencyProperty IsShowTitleProperty =
                DependencyProperty.Register("IsShowTitle", typeof(bool), typeof(WindowControl), new PropertyMetadata(true));

        /// <summary>
        /// 标识栏
        /// </summary>
        public FrameworkElement IdentifyBar
        {
            get { return (FrameworkElement)GetValue(IdentifyBarProperty); }
            set { SetValue(IdentifyBarProperty, value); }
        }
        /// <summary>
        /// Defaults to null, so no identify bar element exists until one is assigned.
        /// </summary>
        public static readonly DependencyProperty IdentifyBarProperty =
                DependencyProperty.Register("IdentifyBar", typeof(FrameworkElement), typeof(WindowControl), new PropertyMetadata(null));

        /// <summary>
        /// 是否显示标识栏
        /// </summary>
        public bool IsShowIdentifyBar
        {
            get { return (bool)GetValue(IsShowIdentifyBarProperty); }
            set { SetValue(IsShowIdentifyBarProperty, value); }
        }
        /// <summary>
        /// The identify bar is hidden by default.
        /// </summary>
        public static readonly DependencyProperty IsShowIdentifyBarProperty =
                DependencyProperty.Register("IsShowIdentifyBar", typeof(bool), typeof(WindowControl), new PropertyMetadata(false));

        /// <summary>
        /// 是否显示应用设置按钮
        /// </summary>
        public bool IsShowAppSettings
        {
            get { return (bool)GetValue(IsShowAppSettingsProperty); }
            set { SetValue(IsShowAppSettingsProperty, value); }
        }
        /// <summary>
        /// The app settings button is hidden unless enabled.
        /// </summary>
        public static readonly DependencyProperty IsShowAppSettingsProperty =
                DependencyProperty.Register("IsShowAppSettings", typeof(bool), typeof(WindowControl), new PropertyMetadata(false));

        /// <summary>
        /// 是否显示回首页按钮
        /// </summary>
        public bool IsShowGoHomepage
        {
            get { return (bool)GetValue(IsShowGoHomepageProperty); }
            set { SetValue(IsShowGoHomepageProperty, value); }
        }
        /// <summary>
        /// The home button is shown by default.
        /// </summary>
        public static readonly DependencyProperty IsShowGoHomepageProperty =
                DependencyProperty.Register("IsShowGoHomepage", typeof(bool), typeof(WindowControl), new PropertyMetadata(true));

        /// <summary>
        /// 是否显示系统设置按钮
        /// </summary>
        public bool IsShowSystemSettings
        {
            get { return (bool)GetValue(IsShowSystemSettingsProperty); }
            set { SetValue(IsShowSystemSettingsProperty, value); }
        }
        /// <summary>
        /// The system settings button is hidden by default.
        /// </summary>
        public static readonly DependencyProperty IsShowSystemSettingsProperty =
                DependencyProperty.Register("IsShowSystemSettings", typeof(bool), typeof(WindowControl), new PropertyMetadata(false));

        /// <summary>
        /// 是否显示返回按钮
        /// </summary>
        public bool IsShowGoBack
        {
            get { return (bool)GetValue(IsShowGoBackProperty); }
            set { SetValue(IsShowGoBackProperty, value); }
        }
        /// <summary>
        /// The back button is shown by default.
        /// </summary>
        public static readonly DependencyProperty IsShowGoBackProperty =
                DependencyProperty.Register("IsShowGoBack", typeof(bool), typeof(WindowControl), new PropertyMetadata(true));


        /// <summary>
        /// 是否显示窗口关闭按钮
        /// </summary>
        public bool IsShowWindowClose
        {
            get { return (bool)GetValue(IsShowWindowCloseProperty); }
            set { SetValue(IsShowWindowCloseProperty, value); }
        }
        /// <summary>
        /// The close button is hidden by default.
        /// </summary>
        public static readonly DependencyProperty IsShowWindowCloseProperty =
                DependencyProperty.Register("IsShowWindowClose", typeof(bool), typeof(WindowControl), new PropertyMetadata(false));

    }
}
