/*
 * Makes the current thread's dispatcher work through its queue, down to background priority,
 * before returning: it queues a background callback that ends a nested frame, then pushes that
 * frame.
 */
using System;
using System.Security.Permissions;
using System.Windows.Threading;

namespace Framework
{
    /// <summary>
    /// WPF 框架没有能够简易的通过代码实现完整刷新界面且处理界面事件功能（Application.DoEvents()）
    /// </summary>
    public static class DispatcherHelper
    {
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // Background is a low priority, so ExitFrames runs only after queued work of higher
            // priority, such as input and rendering, has been handled.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrames), frame);
            try
            {
                Dispatcher.PushFrame(frame);
            }
            catch (InvalidOperationException)
            {
            }
        }

        private static object ExitFrames(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;

            return null;
        }
    }
}
