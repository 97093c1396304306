/*
 * Base view model for WindowBase windows. It builds the shared navigation commands, each bound to
 * a virtual method, and raises CloseRequest, which the window turns into a DialogResult or a
 * Close. By default Cancel and GoBack close with false, GoHomepage stops a running auto sequence
 * and closes every window but the home window, and the other handlers do nothing. The window calls
 * OnLoaded after binding and OnClosed after unsubscribing, and invokes RefreshThemeAction and
 * KeyDownAction when set.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using IXVOTRA.NngClient.API;
using System;

namespace Framework
{
    /// <summary>
    /// 窗口模型基类（主窗体使用，比如Demo窗体，新增支持的窗体）
    /// </summary>
    public abstract class WindowViewModelMainBase : ObservableObject
    {
        /// <summary>
        /// 刷新主题回调
        /// </summary>
        public Action RefreshThemeAction;
        /// <summary>
        /// 按按键回调
        /// </summary>
        public Action<Key> KeyDownAction;

        /// <summary>
        /// 关闭请求
        /// </summary>
        public event EventHandler<CloseRequestEventArgs> CloseRequest;

        #region 命令
        public ICommand CancelCommand { get; private set; }
        public ICommand AppSettingsCommand { get; private set; }
        public ICommand SystemSettingsCommand { get; private set; }
        public ICommand GoBackCommand { get; private set; }
        public ICommand GoHomepageCommand { get; private set; }
        public ICommand SaveCommand { get; private set; }
        public ICommand WindowCloseCommand { get; private set; }
        #endregion

        #region 属性
        private int width;
        public int Width
        {
            get { return width; }
            set
            {
                SetProperty(ref width, value);
            }
        }
        private int height;
        public int Height
        {
            get { return height; }
            set
            {
                SetProperty(ref height, value);
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public WindowViewModelMainBase()
        {
            // Default size of 1280 by 740; derived constructors run after this and can change it.
            Width = 1280;
            Height = 740;
            CancelCommand = new RelayCommand(Cancel);
            AppSettingsCommand = new RelayCommand(AppSettings);
            SystemSettingsCommand = new RelayCommand(SystemSettings);
            GoBackCommand = new RelayCommand(GoBack);
            GoHomepageCommand = new RelayCommand(GoHomepage);
            SaveCommand = new RelayCommand(Save);
            WindowCloseCommand = new RelayCommand(WindowClose);
        }

        #region 请求关闭窗口
        /// <summary>
        /// 请求关闭
        /// </summary>
        /// <param name="dialogResult"></param>
        public virtual void RaiseCloseRequest(bool? dialogResult)
        {
            // Without a subscriber nothing happens. WindowBase subscribes only in its Loaded
            // handler, so a request raised before then is lost.
            CloseRequest?.Invoke(this, new CloseRequestEventArgs(dialogResult));
        }
        #endregion

        #region 取消
        protected virtual void Cancel()
        {
            // false becomes the window's DialogResult, or the window just closes if it was not
            // shown as a dialog.
            RaiseCloseRequest(false);
        }
        #endregion

        #region 应用设置
        /// <summary>
        /// AppSettings, SystemSettings, Save and WindowClose are empty hooks that act only when
        /// overridden.
        /// </summary>
        public virtual void AppSettings()
        {

        }
        #endregion

        #region 系统设置
        public virtual void SystemSettings()
        {

        }
        #endregion

        #region 返回上一级页面
        public virtual void GoBack()
        {
            // AccumulatorChargingViewModel and AccumulatorInflationDisableViewModel override this
            // to confirm, abort a check or vent before reaching it.
            Cancel();
        }
        #endregion

        #region 回首页
        public virtual void GoHomepage()
        {
            // Stops the auto sequence first when it is in any state other than None or
            // Stopped. Null live data skips the stop.
            if (ControllerAPI.GetLiveData()?.AutoStepInfo is IXVOTRA.NngClient.Model.AutoStepInfo autoStepInfo &&
                autoStepInfo.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Unkown &&
                autoStepInfo.RunningState != IXVOTRA.Common.Enum.AutoStepRunningState.Stopped)
            {
                APPAPI.AutoStepStop();
            }

            // Copied with ToList, because closing windows changes Application.Current.Windows
            // during the loop.
            var windowsList = Application.Current.Windows.Cast<Window>().ToList();
            foreach (var window in windowsList)
            {
                // Each window whose Name isn't HomeWindow is closed; a HomeWindow is activated
                // instead.
                if (window.Name != "HomeWindow")
                {
                    window.Close();
                    continue;
                }
                window.Activate();
            }
        }
        #endregion

        #region 保存
        public virtual void Save()
        {

        }
        #endregion

        #region 窗口关闭
        public virtual void WindowClose()
        {

        }
        #endregion

        #region 窗体窗体加载完成触发
        /// <summary>
        /// 窗体加载完成触发
        /// </summary>
        public virtual void OnLoaded()
        {

        }
        #endregion

        #region 窗口关闭
        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnClosed(EventArgs e)
        {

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
            // Uses the same joining rule as WindowBase: ["a", "b", "c"] gives "a b c", or "abc"
            // for zh-CN, zh-TW and ja-JP. A null or empty list returns string.Empty.
            if (values != null && values.Count > 0)
            {
                string strResult = string.Empty;
                string strConjunctions = " ";
                var currentCulture = Configuration.UserConfig.Instance.CurrentCulture;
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
