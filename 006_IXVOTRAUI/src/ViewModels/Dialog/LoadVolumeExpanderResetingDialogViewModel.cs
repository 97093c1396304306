/*
 * Waits for the controller to finish a virtual process test and closes the dialog with its result.
 * The handler ignores packets until the status first reads VirtualProcessTest. After that, 100 %
 * progress closes with true, while progress above 100 or a change to any other status closes with
 * false. Each close unsubscribes before raising the close request.
 */
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;

namespace IXVOTRA.UI.ViewModels.Dialog
{
    /// <summary>
    /// 加载体积扩展器复位弹窗视图模型
    /// </summary>
    public class LoadVolumeExpanderResetingDialogViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Set on the first VirtualProcessTest packet and never reset; until then there is no time
        /// limit.
        /// </summary>
        private bool startVirtualProcessTest = false;

        /// <summary>
        /// 构造函数：初始化并订阅实时数据
        /// </summary>
        public LoadVolumeExpanderResetingDialogViewModel()
        {
            // 等待500ms
            Thread.Sleep(500);
            // 订阅实时数据推送事件
            ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        /// <summary>
        /// 接收底层推送的实时数据，处理复位状态
        /// </summary>
        /// <param name="liveData">实时数据模型</param>
        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            // 初始化复位流程启动状态
            if (!startVirtualProcessTest && (int)liveData.ControlStatus == (int)ControllerRunningStatus.VirtualProcessTest)
            {
                // Control falls straight into the check below, so the packet that starts the test
                // can also finish it.
                startVirtualProcessTest = true;
            }

            // 已启动复位 + 仍在复位状态
            if (startVirtualProcessTest && (int)liveData.ControlStatus == (int)ControllerRunningStatus.VirtualProcessTest)
            {
                // 进度100%：复位成功
                if (liveData.ControlExecutinngProgress == 100)
                {
                    // 取消订阅，触发弹窗关闭（成功）
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    RaiseCloseRequest(true);
                }
                // 进度超时（>100%）：复位失败
                else if (liveData.ControlExecutinngProgress > 100)
                {
                    // 取消订阅，触发弹窗关闭（失败）
                    ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                    RaiseCloseRequest(false);
                }
            }
            // 已启动复位 + 复位状态中断
            else if (startVirtualProcessTest && (int)liveData.ControlStatus != (int)ControllerRunningStatus.VirtualProcessTest)
            {
                // 取消订阅，触发弹窗关闭（失败）
                ControllerAPI.LiveDataReceived -= ReceiveLiveData;
                // Any status other than VirtualProcessTest after the start counts as failure.
                RaiseCloseRequest(false);
            }
        }
    }
}
