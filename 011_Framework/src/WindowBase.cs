/*
 * Base window for the application's screens. It opens maximized and borderless with a style from a
 * shared resource dictionary, and is owned by the window named HomeWindow when one is open. When
 * loaded it sets its WindowViewModelMainBase as DataContext, listens for close requests and calls
 * OnLoaded. On close it calls OnClosed, detaches and reactivates the owner. Ctrl+` toggles
 * light/dark, Ctrl+P saves a screenshot, and other keys go to the view model's KeyDownAction.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Configuration;
using IXVOTRA.Common;
using Framework;
using IXVOTRA.Common.Enum;
using Microsoft.VisualBasic.Devices;


namespace Framework
{
    /// <summary>
    /// 窗口基类
    /// </summary>
    public class WindowBase : Window
    {
      
        /// <summary>
        /// 窗口模型
        /// </summary>
        public WindowViewModelMainBase _ViewModel;
        /// <summary>
        /// 是否是更新窗体
        /// </summary>
        public bool _IsUpdateWindow = false;
        /// <summary>
        /// 窗体基类
        /// </summary>
        public WindowBase(bool isSourceInitialize = false)
        {
            #region 初始化事件委托
            MouseDown += WindowBase_MouseDown;
            Loaded += WindowBase_Loaded;
            // OemTilde is the `/~ key, so Ctrl+` switches the theme and Ctrl+P takes a screenshot.
            InputBindings.Add(new KeyBinding(new RelayCommand(SwitchTheme), Key.OemTilde, ModifierKeys.Control));
            InputBindings.Add(new KeyBinding(new RelayCommand(PrintScreen), Key.P, ModifierKeys.Control));
            PreviewKeyDown += WindowBase_PreviewKeyDown;

            #endregion

            WindowState = WindowState.Maximized;

            #region 设置窗体所有者
            // Every window not named HomeWindow gets the first open HomeWindow as owner, so that
            // window can be activated again when this one closes. Without a HomeWindow, no owner
            // is set.
            if (!_IsUpdateWindow)
            {
                if (!string.Equals(Name, "HomeWindow"))
                {
                    var homeWindow = Application.Current.Windows.Cast<Window>().ToList().FirstOrDefault(w => string.Equals(w.Name, "HomeWindow"));
                    if (homeWindow != null)
                    {
                        Owner = homeWindow;
                    }
                }
            }
            #endregion
        }

        private void WindowBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This is the preview event, so the view model's callback sees keys before the focused
            // control does. Without a view model or callback nothing happens.
            if (_ViewModel != null && _ViewModel.KeyDownAction != null)
            {
                _ViewModel.KeyDownAction(e.Key);
            }
        }

        private void WindowBase_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // StylusDevice is null for a real mouse and set for touch or pen presses, so IsTouch
            // records the kind of the last press.
            if (e.StylusDevice == null)
            {
                Application.Current.Resources["IsTouch"] = false;
            }
            else
            {
                Application.Current.Resources["IsTouch"] = true;
            }

        }

        protected override void OnInitialized(EventArgs e)
        {
            // Styling runs here and again from the Loaded handler.
            base.OnInitialized(e);
            InitializeWindowStyle();
        }
        
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeWindowStyle();
            //把焦点设置在当前窗口
            Focus();

            // A subclass must assign _ViewModel before Loaded. Otherwise the window has no
            // DataContext and never receives close requests.
            if (_ViewModel != null)
            {
                //设置窗口模型
                DataContext = _ViewModel;
                //请求关闭窗口
                _ViewModel.CloseRequest += CloseViewRequest;
                //关闭窗口
                Closed += WindowClosed;
                //执行模型加载时逻辑
                _ViewModel.OnLoaded();
            }
        }

        /// <summary>
        /// 初始化窗口样式
        /// </summary>
        public virtual void InitializeWindowStyle()
        {
            // Merges WindowStyle.xaml so the key from WindowStyleResourcesKey can be found through
            // Resources.
            Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Framework;component/Resources/WindowStyle.xaml")
            });
            //设置窗体样式
            Style = (Style)Resources[WindowStyleResourcesKey];
            //设置窗体启动位置
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            //设置窗体样式
            WindowStyle = WindowStyle.None;
        }
        /// <summary>
        /// 窗口样式key
        /// </summary>
        protected virtual string WindowStyleResourcesKey
        {
            // Subclasses return a different key to pick another style.
            get { return "WindowBase"; }
        }
        /// <summary>
        /// 切换主题
        /// </summary>
        public virtual void SwitchTheme()
        {
            // Passes the opposite of the saved theme: a saved Dark gives false and switches to
            // Light, and anything else gives true and switches to Dark. RefreshThemeAction then
            // lets the view model update its own theme-dependent state.
            ApplyLightDarkTheme(UserConfig.Instance.Theme != ThemeType.Dark);

            if (_ViewModel != null && _ViewModel.RefreshThemeAction != null)
            {
                _ViewModel.RefreshThemeAction();
            }
        }
        /// <summary>
        /// 截圖
        /// </summary>
        public virtual void PrintScreen()
        {
            var strDirectory = ConfigDefine.Path_Data_Screenshots;
            // The file name is the UTC time formatted yyyyMMdd-HHmmss with a .png extension.
            var strFileName = Path.Combine(strDirectory, $@"{DateTime.UtcNow.ToString(@"yyyyMMdd-HHmmss")}" + ".png");
            if (!Directory.Exists(strDirectory))
            {
                Directory.CreateDirectory(strDirectory);
            }

            var directory = new DirectoryInfo(strDirectory);
            var nFileCount = directory.GetFiles().Length;
            // Keeps the folder near 1000 files: at 1000 or more, the file with the oldest creation
            // time is deleted before the new capture is written.
            if (nFileCount >= 1000)
            {
                var tempFile = directory.GetFiles().OrderBy(m => m.CreationTime).FirstOrDefault()?.FullName;
                FileSysHelper.DeleteFile(tempFile);
            }
            // The capture is saved and the sound played only when an object comes back.
            var obj = Gdi32Helper.CaptureFullScreen(strFileName);
            if(obj != null)
            {
                obj.Save(strFileName);
                MaterialDesignThemesBase.SoundHelper.PlayScreenShot();
            }
        }
        /// <summary>
        /// 设置黑白样式
        /// </summary>
        private static void ApplyLightDarkTheme(bool isDark)
        {
            // The config is saved on a worker task, while palette and icons switch at once on the
            // calling thread.
            Task.Run(() =>
            {
                if (isDark)
                {
                    UserConfig.Instance.Theme = ThemeType.Dark;
                }
                else
                {
                    UserConfig.Instance.Theme = ThemeType.Light;
                }
                UserConfig.Instance.Save();
            });
            var helperPalette = new MaterialDesignThemes.Wpf.PaletteHelper();
            var helperIcon = new IconPacks.SvgIconHelper();
            helperPalette.SetLightDark(isDark);
            helperIcon.SetLightDark(isDark);

        }
        #region 请求关闭窗口
        /// <summary>
        /// 请求关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseViewRequest(object sender, CloseRequestEventArgs e)
        {
            // Requests may arrive from worker threads, so the handler calls itself again on the
            // window's dispatcher before touching DialogResult.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    CloseViewRequest(sender, e);
                });
            }
            else
            {
                try
                {
                    // Setting DialogResult closes a window shown with ShowDialog. A window opened
                    // with Show makes WPF throw InvalidOperationException, and Close is used
                    // instead.
                    DialogResult = e.Result;
                }
                catch (InvalidOperationException)
                {
                    Close();
                }
                //将子类窗体的所有者窗体设置为活跃状态
                if (!_IsUpdateWindow)
                {
                    // GetWindow(this) returns this window, so this activates its owner.
                    var window = GetWindow(this).Owner;
                    if (window != null)
                    {
                        window.Activate();
                    }
                }
            }
        }
        #endregion

        #region 窗口关闭
        public void WindowClosed(object sender, EventArgs e)
        {
            var window = (Window)sender;
            if (_ViewModel != null)
            {
                // Unhooks both handlers and drops the view model, so the window holds no link to
                // it after OnClosed.
                _ViewModel.CloseRequest -= CloseViewRequest;
                _ViewModel.OnClosed(e);
            }
            window.Closed -= WindowClosed;
            _ViewModel = null;

            if (!_IsUpdateWindow)
            {
                var window2 = GetWindow(this).Owner;
                if (window2 != null)
                {
                    window2.Activate();
                }
            }
        }
        #endregion

        #region 合并词组
        /// <summary>
        /// 合并词组
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public string CombineMultiLanguage(List<string> values)
        {
            // Joins the words with a space, or with nothing for zh-CN, zh-TW and ja-JP. For
            // example, ["Save", "Data"] gives "Save Data" normally and "SaveData" under ja-JP. A
            // null or empty list gives an empty string.
            if (values != null && values.Count > 0)
            {
                string strResult = string.Empty;
                string strConjunctions = " ";
                var currentCulture = UserConfig.Instance.CurrentCulture;
                if (currentCulture == "zh-CN" || currentCulture == "zh-TW" || currentCulture == "ja-JP")
                {
                    strConjunctions = string.Empty;
                }

                for (int i = 0; i < values.Count; i++)
                {
                    if (i == 0)
                    {
                        strResult += values[i];
                    }
                    else
                    {
                        strResult += strConjunctions + values[i];
                    }
                }
                return strResult;
            }
            return string.Empty;
        }
        #endregion
    }
}
