/*
 * Runs the zero clearing sequence in the background and closes the dialog with its result. The
 * constructor starts venting, then a loop polls every 500 ms. It first waits until the controller
 * is venting and the manual zero condition holds, then either turns off the gas control output on
 * three listed board categories or zeroes directly on other boards. Confirm, a finished zero, a
 * failure or a 60 s timeout ends the loop through ExitForm, which vents again and closes.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel.Controller;
using System.Threading;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels.Dialog
{
    /// <summary>
    /// 零位清理弹窗视图模型
    /// </summary>
    public class ZeroDilaogViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// 确认命令（按钮绑定）
        /// </summary>
        public ICommand ConfirmCommand { get; private set; }

        // 线程信号量（控制流程播放/等待）
        private ManualResetEvent manualResetEvent = new ManualResetEvent(false);

        /// <summary>
        /// 构造函数，初始化视图模型
        /// </summary>
        public ZeroDilaogViewModel()
        {
            // The sequence starts here, so the controller begins venting as soon as the view model
            // is built.
            ConfirmCommand = new RelayCommand(Confirm);
            // 启动零位清理流程
            ZeroClearProcess();
        }

        /// <summary>
        /// 零位清理流程（核心逻辑）
        /// </summary>
        private void ZeroClearProcess()
        {
            // 执行 加压->排气->输出关闭->排气
            // 执行排气
            ControllerAPI.SetVent();

            // 异步执行流程
            Task.Run(() =>
            {
                // Wall-clock start for the 60 s limit.
                DateTime DT = DateTime.Now;             //开始执行时的时间
                // False while waiting for venting plus the zero condition; true once that point is
                // passed, after which the loop only waits for the condition to call SetZero.
                bool IsSendVent = false;

                // WaitOne(500) both paces the loop and catches Confirm: a press at 2.3 s ends the
                // wait in that slice and exits with true.
                while (true)
                {
                    // 等待信号（超时500ms）
                    bool waitResult = manualResetEvent.WaitOne(500);
                    // 收到信号，退出循环
                    if (waitResult)
                    {
                        ExitForm(true);
                        break;
                    }

                    // 执行时长超过60秒，退出
                    if ((DateTime.Now - DT).TotalMilliseconds >= 60000)
                    {
                        ExitForm(false);
                        break;
                    }

                    if (!IsSendVent)
                    {
                        // Live data is fetched on demand here rather than through the
                        // LiveDataReceived event.
                        NngLiveData current = ControllerAPI.GetNngLiveData();
                        //第一次进入此分支
                        // 执行排气时, 进入此分支
                        if (current.ControlStatus == ControllerRunningStatus.Vent
                            && ControllerAPI.GetIsManaualZeroConditionMatched())
                        {
                            // Set before the board-specific step, so if that step neither exits
                            // nor fails, the loop moves on to the SetZero branch.
                            IsSendVent = true;
                            // 执行排气(执行排气时没办法执行调零, 软件对话框先完成输出关闭, 再等待排气完成)
                            if (current.ControlBoardCategory == ControlBoardCategory.ControlV6 ||
                                current.ControlBoardCategory == ControlBoardCategory.ControlV7_0 ||
                                current.ControlBoardCategory == ControlBoardCategory.ControlV7SingleRange)
                            {
                                //PPC-6001-空压推动缸气体
                                //1. 进入清理过程, 先关阀 停止输出,
                                //让电磁阀E23执行排气g_g_e_Exhaust, 指示灯E22点亮
                                var res = ControllerAPI.SetGasControlOutput_Vent(false);
                                // After the output is turned off, the loop waits a further 1 s for
                                // Confirm; without a press it continues in the SetZero branch.
                                if (res)
                                {
                                    // V7 等待1秒然后通知零位清理成功
                                    if (manualResetEvent.WaitOne(1000))
                                    {
                                        ExitForm(true);
                                        break;
                                    }
                                }
                                else
                                {
                                    ExitForm(false);
                                    break;
                                }
                            }
                            else
                            {
                                //其他设备
                                bool resControlZero = ControllerAPI.SetZero();
                                // Boards outside the three categories zero at once and exit with
                                // SetZero's result.
                                ExitForm(resControlZero);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // 执行排气中, 达到手动调零条件
                        if (ControllerAPI.GetIsManaualZeroConditionMatched())
                        {
                            bool resControlZero = ControllerAPI.SetZero();
                            ExitForm(resControlZero);
                            break;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 退出弹窗并执行后续操作
        /// </summary>
        /// <param name="result">退出结果（true=成功，false=失败）</param>
        private void ExitForm(bool result)
        {
            //执行排气(当执行调零成功, 关闭输出后 开始执行排气)
            ControllerAPI.SetVent();

            // The vent call above runs for success and failure alike.
            RaiseCloseRequest(result);
            manualResetEvent.Dispose();
        }

        /// <summary>
        /// 确认按钮点击（释放信号量，结束等待）
        /// </summary>
        private void Confirm()
        {
            // 按下手动调零
            manualResetEvent.Set();
        }
    }
}
