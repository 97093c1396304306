/*
 * Watches live controller data after this dialog opens and closes it with the outcome. A
 * background task subscribes after a 500 ms delay and stamps the start time. The handler then
 * closes with true when manual control reaches 100 % progress, and with false on Confirm, on
 * progress above 100, on any other control status, or after 40 s, when it also switches the
 * controller to measure. Every close goes through CloseDialog, which unsubscribes first.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using System.Threading;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels.Dialog
{
    /// <summary>
    /// 排气确认窗口视图模型
    /// </summary>
    public class GasExhaustViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// 确认命令（按钮绑定）
        /// </summary>
        public ICommand ConfirmCommand { get; private set; }

        // 取消排气令牌源
        private CancellationTokenSource _CancelTokenSource = new CancellationTokenSource();

        // 开始运行时刻（单位：毫秒）
        private long runningTime = 0;

        /// <summary>
        /// 构造函数，初始化视图模型
        /// </summary>
        public GasExhaustViewModel()
        {
            ConfirmCommand = new RelayCommand(Confirm);
            // 启动线程，订阅实时数据
            Task.Run(() =>
            {
                Thread.Sleep(500);
                // TickCount64 is in milliseconds; it is stamped before subscribing, so the handler
                // never compares against the initial 0.
                runningTime = System.Environment.TickCount64;
                // 订阅实时数据
                ControllerAPI.LiveDataReceived -= this.ControllerAPI_LiveDataReceived;
                // Removing first keeps this instance's handler subscribed at most once.
                ControllerAPI.LiveDataReceived += this.ControllerAPI_LiveDataReceived;
            });
        }

        /// <summary>
        /// 接收底层上送的实时数据
        /// </summary>
        private void ControllerAPI_LiveDataReceived(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            // Confirm only sets this flag, so the dialog closes on the next live data packet, not
            // at the button press.
            if (_CancelTokenSource.IsCancellationRequested)
            {
                CloseDialog(false);
                return;
            }

            // 运行时长超过40秒，切换到测量并关闭窗口
            if (System.Environment.TickCount64 - runningTime > 40 * 1000)
            {
                // Example: with the start stamped at T, a packet at T+40001 ms switches to measure
                // and closes with false.
                ControllerAPI.SetMeasure();
                CloseDialog(false);
                return;
            }

            if (liveData.ControlStatus == ControllerRunningStatus.ManualControl)
            {
                // 完成调压
                if (liveData.ControlExecutinngProgress == 100)
                {
                    CloseDialog(true);
                }
                else if (liveData.ControlExecutinngProgress > 100)
                {
                    CloseDialog(false);
                }
                // Progress below 100 keeps the dialog open for the next packet.
                return;
            }
            else
            {
                CloseDialog(false);
                return;
            }
        }

        /// <summary>
        /// 关闭窗口（取消订阅+触发关闭事件）
        /// </summary>
        private void CloseDialog(bool result)
        {
            ControllerAPI.LiveDataReceived -= ControllerAPI_LiveDataReceived;
            RaiseCloseRequest(result);
        }

        /// <summary>
        /// 确认关闭窗口
        /// </summary>
        private void Confirm()
        {
            // 发出取消信号
            _CancelTokenSource.Cancel();
        }
    }
}
