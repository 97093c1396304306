/*
 * Drives the reciprocation dialog for the load volume expander: it shows pressures, piston
 * position, progress and step from live data, and lets the user pause, continue, vent or cancel.
 * The constructor subscribes to live data and sets the button texts. The handler refreshes the
 * display only while the expander stage is Executing and derives the pause button text from the
 * board's stop flag. The commands send controller calls and set public flags recording what was
 * done, while closing happens only through Exist, which unsubscribes first.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels.Dialog
{
    /// <summary>
    /// 往返运动执行弹窗视图模型
    /// </summary>
    internal class ReciprocationDialogViewModel : WindowViewModelMainBase
    {
        #region 绑定属性
        private string _ExternalPV = string.Empty;
        /// <summary>
        /// 外部压力值（EXT P）
        /// </summary>
        public string ExternalPV { get => _ExternalPV; set => SetProperty(ref _ExternalPV, value); }

        private string _InternalPV = string.Empty;
        /// <summary>
        /// 内部压力值（INT P）
        /// </summary>
        public string InternalPV { get => _InternalPV; set => SetProperty(ref _InternalPV, value); }

        private string _PistonPosition = string.Empty;
        /// <summary>
        /// 扩展器位置
        /// </summary>
        public string PistonPosition { get => _PistonPosition; set => SetProperty(ref _PistonPosition, value); }

        private int _ControlExecutinngProgress = 0;
        /// <summary>
        /// 执行进度
        /// </summary>
        public int ControlExecutinngProgress { get => _ControlExecutinngProgress; set => SetProperty(ref _ControlExecutinngProgress, value); }

        private int _ExpanderStep = 0;
        /// <summary>
        /// 扩展器执行阶段
        /// </summary>
        public int ExpanderStep { get => _ExpanderStep; set => SetProperty(ref _ExpanderStep, value); }

        private string _ContextPauseOrContinue;
        /// <summary>
        /// 暂停/继续按钮文本
        /// </summary>
        public string ContextPauseOrContinue { get => _ContextPauseOrContinue; set => SetProperty(ref _ContextPauseOrContinue, value); }

        private string _ContextVent;
        /// <summary>
        /// 排气按钮文本
        /// </summary>
        public string ContextVent { get => _ContextVent; set => SetProperty(ref _ContextVent, value); }

        /// <summary>
        /// Read only in the constructor, to decide whether the vent button shows.
        /// </summary>
        private ControllerRunningStatus _ControlStatus;

        private bool _VisibleBtnVent = false;
        /// <summary>
        /// 排气按钮是否可见
        /// </summary>
        public bool VisibleBtnVent { get => _VisibleBtnVent; set => SetProperty(ref _VisibleBtnVent, value); }
        #endregion

        #region 命令属性
        /// <summary>
        /// 取消（放弃）命令
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// 暂停/继续命令
        /// </summary>
        public ICommand PauseOrContinueCommand { get; private set; }

        /// <summary>
        /// 排气命令
        /// </summary>
        public ICommand VentCommand { get; private set; }
        #endregion

        #region 内部字段
        /// <summary>
        /// 状态码
        /// </summary>
        public int StateCode = 0;
        private bool IsPause = false;
        /// <summary>
        /// Mirrors the board's stop flag from the latest Executing packet; PauseOrContinue sends it
        /// as the start-or-stop argument.
        /// </summary>
        private bool IsBoardStopOutput = false;
        public bool ExecuteVent = false;     //实际是否执行了排气
        /// <summary>
        /// Set only by Cancel, as ExecuteVent is set only by Vent; both are public and are only
        /// written in this class.
        /// </summary>
        public bool ExecuteResetLoad = false;
        /// <summary>
        /// Limits Cancel to a single run; later presses do nothing.
        /// </summary>
        private bool isCancel = false;
        private LanguageResource rd = LanguageHelper.LanguageResource;
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数（初始化视图模型）
        /// </summary>
        /// <param name="controlStatus">控制器运行状态</param>
        public ReciprocationDialogViewModel(ControllerRunningStatus controlStatus)
        {
            // Blocks the constructing thread for 300 ms before the commands are created and the
            // subscription is made.
            Thread.Sleep(300);

            // 初始化命令
            CancelCommand = new RelayCommand(Cancel);
            PauseOrContinueCommand = new RelayCommand(PauseOrContinue);
            VentCommand = new RelayCommand(Vent);

            // 订阅实时数据
            ControllerAPI.LiveDataReceived -= ControllerAPI_LiveDataReceived;
            // Removing first keeps the handler subscribed at most once for this instance.
            ControllerAPI.LiveDataReceived += ControllerAPI_LiveDataReceived;

            // 初始化按钮文本
            ContextPauseOrContinue = rd["LAN_Pause"];
            ContextVent = rd["LAN_Evacuate"];

            // 设置控制器状态
            _ControlStatus = controlStatus;

            // 控制排气按钮显示
            if (_ControlStatus == ControllerRunningStatus.Vent)
            {
                // If the controller is already venting when the dialog opens, the vent button is
                // hidden.
                VisibleBtnVent = false;
            }
            else
            {
                VisibleBtnVent = true;
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 接收底层上送的实时数据
        /// </summary>
        private void ControllerAPI_LiveDataReceived(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            // 仅处理往返运动阶段的数据
            if (liveData?.LoadVolumeExpanderInfo?.ExecuteStage == ReciprocationExecuteStage.Executing)
            {
                // 更新压力显示
                ExternalPV = liveData.LoadVolumeExpanderInfo.ExternalPVText;
                InternalPV = liveData.LoadVolumeExpanderInfo.InternalPVText;
                // Uses the first real-time entry of PistonPosition type; if there is none, the
                // text becomes just " %".
                PistonPosition = liveData.RealTimeInfo.FirstOrDefault(o => o.Type == ExtendInfoType.PistonPosition)?.ValueText + " %";

                // 更新进度和执行阶段
                ControlExecutinngProgress = liveData.ControlExecutinngProgress;
                ExpanderStep = liveData.LoadVolumeExpanderInfo.ExpanderStep;

                // 更新暂停状态
                IsBoardStopOutput = liveData.LoadVolumeExpanderInfo.IsBoardStopOutput;

                // 更新暂停按钮文本
                if (IsBoardStopOutput)
                {
                    // The button shows Continue while the board has stopped output and Pause
                    // otherwise, so its text follows the device rather than the last press.
                    ContextPauseOrContinue = rd["LAN_Continue"];
                }
                else
                {
                    ContextPauseOrContinue = rd["LAN_Pause"];
                }
            }
        }
        #endregion

        #region 命令处理
        /// <summary>
        /// 取消（放弃）操作
        /// </summary>
        private void Cancel()
        {
            //放弃改为 软件处理, 并不知道能否关闭, 丢过去报错太多了, 不能正常给提示
            if (!isCancel)
            {
                // 控制启停 + 复位加载体积扩展器
                ControllerAPI.SetLoadExpanderProcessStartOrStop(true);
                // Blocks the calling thread for 500 ms between the start-or-stop call and the
                // switch to measure.
                Thread.Sleep(500);
                ExecuteResetLoad = true;
                ControllerAPI.SetMeasure();
                // The dialog is not closed here; the flag only stops a second Cancel from
                // resending the calls.
                isCancel = true;
            }
        }

        /// <summary>
        /// 关闭窗口并返回结果
        /// </summary>
        public void Exist(bool result)
        {
            ControllerAPI.LiveDataReceived -= ControllerAPI_LiveDataReceived;
            // The single close path in this class; unsubscribing first stops further updates to a
            // closing dialog.
            RaiseCloseRequest(result);
        }

        /// <summary>
        /// 暂停/继续操作
        /// </summary>
        private void PauseOrContinue()
        {
            // 控制启停（根据当前暂停状态切换）
            ControllerAPI.SetLoadExpanderProcessStartOrStop(IsBoardStopOutput);
        }

        /// <summary>
        /// 排气操作
        /// </summary>
        private void Vent()
        {
            // 控制启停 + 执行排气
            ControllerAPI.SetLoadExpanderProcessStartOrStop(true);
            // Unlike Cancel, Vent does not switch to measure; it only sends true and records that
            // venting was chosen.
            ExecuteVent = true;
            // Hiding the button prevents a second vent request.
            VisibleBtnVent = false;
        }
        #endregion
    }
}
