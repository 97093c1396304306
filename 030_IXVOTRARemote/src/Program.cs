/*
 * Entry point that allows one running instance via a named mutex, sets up logging, loads external
 * assemblies, logs unhandled exceptions and starts InstructionManager, then runs a message loop
 * with no main form until the exit watcher fires.
 */
using IXVOTRA.Common;
using IXVOTRA.DataCenter;
using IXVOTRA.Platform;
using System.Text;
using NLog;
using Obdalio.Log;
using Obdalio.OS;

namespace IXVOTRA.Remote
{
    internal static class Program
    {
        private static Mutex? s_SingleInstanceMutex;

        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 检查是否已经运行程序的其他实例
            bool createdNew = false;
            string mutexName = "IXVOTRA.Remote.exe";
            // Taken with initial ownership; a second launch sees createdNew false and returns
            // before any initialization.
            s_SingleInstanceMutex = new Mutex(true, mutexName, out createdNew);

            if (createdNew == false)
            {
                return;
            }
            else
            {
                try
                {
                    LogHelper.CreateConfigFileLogger("nlog.config");
                    // Any failure in logging setup is ignored and startup continues.
                    LogManager.Configuration.Variables["DynamicAddress"] = ConfigDefine.Path_logs;
                }
                catch
                {

                }
                // To customize application configuration such as set high DPI settings or default font,
                // see https://aka.ms/applicationconfiguration.
                ApplicationConfiguration.Initialize();

                #region External Assemblies
                PlatformManager.LoadExternalAssemblies();
                #endregion
                // 设置应用程序域（AppDomain）级别的未捕获异常处理，这样在整个应用程序域范围内才能捕获未捕获的异常  
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                InstructionManager.Initialize();
            }

            // ExitApplication calls Environment.Exit(0), which ends the process and does not
            // return here.
            new ApplicationExitWatcher("IXVOTRA.Remote").Start(ExitApplication);
            Application.Run();

            // Reached only if the message loop ends on its own; the mutex is released before the
            // servers are shut down.
            if (s_SingleInstanceMutex != null)
            {
                s_SingleInstanceMutex.ReleaseMutex();
                s_SingleInstanceMutex = null;
            }
            InstructionManager.Uninitialize();
        }
        /// <summary>
        /// 全局异常检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            // The message is the exit notice when terminating, followed by the exception text, or
            // by the raw object when it is not an Exception.
            StringBuilder sb = new();
            if (e.IsTerminating)
            {
                sb.Append("App Exception Will Exit");
            }
            if (e.ExceptionObject is Exception ex)
            {
                sb.Append(ex.ToString());
            }
            else
            {
                sb.Append(e.ExceptionObject);
            }
            ProgramLogHelper.ErrorRemote("CurrentDomain_UnhandledException : " + sb.ToString() + " ");
        }

        private static void ExitApplication()
        {
            Environment.Exit(0);
        }
    }
}
