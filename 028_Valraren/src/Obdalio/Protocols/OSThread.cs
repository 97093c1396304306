using System;

namespace Obdalio.Protocols
{
    /// <summary>
    /// 简单封装 Thread 的 Sleep 方法，让 OS 知道当前线程正在等待或没有工作要做
    /// </summary>
    internal class OSThread
    {
        /// <summary>
        /// 优化后的 Thread.Sleep 方法。
        /// 当在 UI 线程上使用时，这种方法能让Form.Visible属性立即起效。
        /// </summary>
        /// <param name="milliSeconds"></param>
        public static void Sleep(int milliSeconds)
        {

            // A background thread has no message loop to pump, so a plain sleep is enough there.
            if (System.Threading.Thread.CurrentThread.IsBackground)
                System.Threading.Thread.Sleep(milliSeconds);
            else
            {
                // A foreground thread is treated as a UI thread: it sleeps in 10 ms slices and
                // pumps messages between them, so the form stays responsive during the wait.
                int enter = Environment.TickCount;
                while (true)
                {
                    System.Threading.Thread.Sleep(10);
                    System.Windows.Forms.Application.DoEvents();
                    // The subtraction stays correct when TickCount wraps past int.MaxValue,
                    // because unchecked int arithmetic gives the true elapsed time. A zero or
                    // negative wait still runs one 10 ms slice.
                    var offset = Environment.TickCount - enter;
                    if (offset >= milliSeconds)
                        break;
                }
            }
        }


    }
}
