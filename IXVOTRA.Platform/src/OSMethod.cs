/*
 * Restarts the program: starts the same executable with the same arguments and working directory,
 * then ends the current process with exit code 0.
 */
using System.Diagnostics;

namespace IXVOTRA.Platform
{
    /// <summary>
    /// 操作系统相关方法
    /// </summary>
    public static class OSMethod
    {
        /// <summary>
        /// 重启IXVOTRA：以相同参数重新启动当前程序，并退出当前进程
        /// </summary>
        public static void RestartIXVOTRA()
        {
            string[] args = Environment.GetCommandLineArgs();
            // Arguments after the executable path are each wrapped in quotes, so the arguments [a
            // b] and [c] are passed as "a b" "c".
            string arguments = string.Join(" ", args.Skip(1).Select(o => "\"" + o + "\""));
            Process.Start(new ProcessStartInfo(args[0], arguments) { UseShellExecute = false, WorkingDirectory = Environment.CurrentDirectory });
            Environment.Exit(0);
        }
    }
}
