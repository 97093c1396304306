/*
 * Drives the lock screen: it shows the controller's running state as localized text, lets the user
 * unlock or vent, and makes the lock info blink when the screen is tapped. ReceiveLiveData is
 * attached to ControllerAPI.LiveDataReceived in the constructor. It is detached in Unlock and
 * again in OnClosed, so both ways of ending the window stop the updates. Unlock clears the lock
 * state through SystemAPI, then detaches, then asks for the close. Vent shows a modal dialog only
 * when SetVent returns false.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Framework
{
    /// <summary>
    /// 锁屏界面VM
    /// </summary>
    public class LockScreenViewModel : WindowViewModelMainBase
    {
        #region 属性

        /// <summary>
        /// Starts true so the lock info is visible. Click turns it off and on to make the info
        /// blink.
        /// </summary>
        private bool _IsShowLockScreenInfo = true;
        /// <summary>
        /// 是否显示锁屏信息
        /// </summary>
        public bool IsShowLockScreenInfo
        {
            get { return _IsShowLockScreenInfo; }
            set { SetProperty(ref _IsShowLockScreenInfo , value); }
        }

        /// <summary>
        /// Stays empty until live data arrives with a status that ReceiveLiveData maps. Unkown and
        /// any unlisted status leave the previous text in place.
        /// </summary>
        private string _ControlStatusText = string.Empty;
        /// <summary>
        /// 当前控制状态
        /// </summary>
        public string ControlStatusText
        {
            get { return _ControlStatusText; }
            set { SetProperty(ref _ControlStatusText , value); }
        }

        #endregion

        #region 命令

        /// <summary>
        /// 解锁
        /// </summary>
        public ICommand UnlockCommand { get; private set; }
        /// <summary>
        /// 点击界面本身
        /// </summary>
        public ICommand ClickCommand { get; private set; }
        /// <summary>
        /// 泄压
        /// </summary>
        public ICommand VentCommand { get; set; }

        #endregion

        public LockScreenViewModel()
        {
            // Each command maps to one private handler. VentCommand has a public setter, unlike
            // the other two, so it can be replaced from outside.
            UnlockCommand = new RelayCommand(Unlock);
            ClickCommand = new RelayCommand(Click);
            VentCommand = new RelayCommand(Vent);

            // Subscribes at construction and unsubscribes on unlock or when the window closes, so
            // the status text keeps updating while the lock screen is shown.
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// 接收实时数据
        /// </summary>
        /// <param name="liveData"></param>
        private void ReceiveLiveData(LiveData liveData)
        {
            var languages = LanguageHelper.LanguageResource;
            // Maps each running status to a resource key, and the key names do not follow the enum
            // names one to one. For example, Vent shows the LAN_Evacuate text and
            // CtrlValveCalibration shows LAN_AutoTune.
            switch (liveData.ControlStatus)
            {
                // Unkown and any unlisted status fall through without a change, so the screen
                // keeps the last known status instead of going blank.
                case ControllerRunningStatus.Unkown:
                    break;
                case ControllerRunningStatus.Measure:
                    ControlStatusText = languages["LAN_Measure"];
                    break;
                case ControllerRunningStatus.Control:
                    ControlStatusText = languages["LAN_Control"];
                    break;
                case ControllerRunningStatus.Vent:
                    ControlStatusText = languages["LAN_Evacuate"];
                    break;
                case ControllerRunningStatus.CtrlModuleChanging:
                    ControlStatusText = languages["LAN_ModuleChanging"];
                    break;
                case ControllerRunningStatus.SwitchTest:
                    ControlStatusText = languages["LAN_SwitchTest"];
                    break;
                case ControllerRunningStatus.SupplyPressureModuleCalibration:
                    ControlStatusText = languages["LAN_SupplyModuleCalibration"];
                    break;
                case ControllerRunningStatus.CtrlValveCalibration:
                    ControlStatusText = languages["LAN_AutoTune"];
                    break;
                case ControllerRunningStatus.Exhaust:
                    ControlStatusText = languages["LAN_Exhaust"];
                    break;
                case ControllerRunningStatus.ManualControl:
                    ControlStatusText = languages["LAN_ManualControl"];
                    break;
                case ControllerRunningStatus.ProcessTest:
                    ControlStatusText = languages["LAN_ProcessTest"];
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This guard is cleared while a blink run is in progress and set again when the run ends,
        /// so taps during a run do not start a second one.
        /// </summary>
        bool isResponseClick = true;// 响应点击事件 避免连续快速的点击
        /// <summary>
        /// 界面点击事件
        /// </summary>
        private void Click()
        {
            // A tap starts a blink only while the info is visible and no run is active. Taps
            // during either half of a cycle are ignored.
            if (IsShowLockScreenInfo == true && isResponseClick)
            {
                isResponseClick = false;
                Task.Run(() =>
                {
                    // Runs five cycles of 500 ms hidden and 500 ms shown, so one tap blinks the
                    // info for about 5 seconds and leaves it visible at the end.
                    for (int i = 0; i < 5; i++)
                    {

                        IsShowLockScreenInfo = false;
                        System.Threading.Thread.Sleep(500);
                        IsShowLockScreenInfo = true;
                        System.Threading.Thread.Sleep(500);

                    }
                    isResponseClick = true;
                });
            }
        }

        /// <summary>
        /// 泄压
        /// </summary>
        private void Vent()
        {
            // Only a false result leads to the dialog. On success nothing is shown here.
            bool result = ControllerAPI.SetVent();
            if (result == false)
            {
                var languages = LanguageHelper.LanguageResource;
                // The message joins the LAN_Evacuate and LAN_Failed texts through
                // CombineMultiLanguage. The title reuses LAN_Evacuate.
                var dialog = new InformationDialog(languages["LAN_Evacuate"], this.CombineMultiLanguage(new() { languages["LAN_Evacuate"], languages["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// 执行解锁
        /// </summary>
        private void Unlock()
        {
            // The lock state is cleared through SystemAPI first, then the handler is detached, and
            // only then is the close requested with true.
            SystemAPI.SetLockScreenState(false, false);
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            RaiseCloseRequest(true);
        }

        /// <summary>
        /// The lock window is also closed from outside, by an unlock from the service, without
        /// Unlock running here.
        /// </summary>
        public override void OnClosed(System.EventArgs e)
        {
            ControllerAPI.LiveDataReceived -= ReceiveLiveData;
        }
    }
}
