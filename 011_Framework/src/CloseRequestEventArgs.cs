/*
 * Carries the nullable dialog result a view model hands its window when asking to close.
 */
using System;

namespace Framework
{
    /// <summary>
    /// 关闭窗口请求类
    /// </summary>
    public class CloseRequestEventArgs : EventArgs
    {
        public bool? Result { get; private set; }

        internal CloseRequestEventArgs(bool? result)
        {
            Result = result;
        }
    }
}
