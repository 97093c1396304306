using System;
using System.Threading;

namespace IXVOTRA.BLL.Controller.ControlTask
{
    /// <summary>
    /// Per-task state handed to ExecuteFunc. Each instance gets its own cancellation source and
    /// wait event.
    /// </summary>
    public class ControlTaskData
    {
        public ulong TaskId { get; private set; }
        public Func<ControlTaskData, ControlTaskResult> ExecuteFunc { get; private set; }
        /// <summary>
        /// ExecuteFunc는 실행주체(?)가 CancellationTokenSource을 가지고 Cancel요청은
        /// CancellationTokenSource의 CancellationToken을 주어서 하면 된다.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource { get; private set; }
        /// <summary>
        /// 컨트롤 작업이 대기를 걸어야 할 때 진입하는 이벤트.
        /// </summary>
        public ManualResetEvent WaitEvent { get; private set; }

        public ControlTaskData(ulong taskId, Func<ControlTaskData, ControlTaskResult> exeFunc)
        {
            TaskId = taskId;
            ExecuteFunc = exeFunc;
            CancellationTokenSource = new CancellationTokenSource();
            // Starts unsignaled, so a wait on it blocks until Set is called.
            WaitEvent = new ManualResetEvent(false);
        }
    }
}
