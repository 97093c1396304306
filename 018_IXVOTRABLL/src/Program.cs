using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Gas;
using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.BLL.NngService;
using System;
using System.Collections.Generic;
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.Common;
using IXVOTRA.OperatingData;
using IXVOTRA.Platform;
using System.Threading.Tasks;

using Obdalio.Log;
using NLog;
using NLog.Layouts;
using Obdalio.OS;
using Obdalio.OS.Native;
using Obdalio.Core;
using System.Linq;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.DataCenter;
using System.Threading;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.BLL
{
    static class Program
    {
        /// <summary>
        /// 应用程序主线程的应用互斥锁
        /// </summary>
        private static Mutex s_SingleInstanceMutex;
        private static BaseController s_Controller;
        private static System.Windows.Forms.Form s_MainForm;

        internal static BaseController Controller { get => s_Controller;}

        [STAThread]
        static void Main()
        {
            string mutexName = "IXVOTRA.BLL.exe";
            bool applicationMutexCreated = false;
            try
            {
                s_SingleInstanceMutex = new Mutex(true, mutexName, out applicationMutexCreated);

                if (!applicationMutexCreated)
                {
                    return;

                }
                ApplicationConfiguration.Initialize();

                try
                {
                    LogHelper.CreateConfigFileLogger("nlog.config");
                    LogManager.Configuration.Variables["DynamicAddress"] = Layout.FromString(ConfigDefine.Path_logs);
                }
                catch
                {
                }


                XEnvironment.SystemStatus = Common.Enum.SystemStatus.Initializing;

                MfrConfigManager.LoadProduct();
                UserConfigManager.LoadConfig();
                OperationDataManager.Entity.InitializeAsync();
                Diagnosis.Logs.DiagnosisLogger.RecordUsersDiagnosis();

#if NETCOREAPP
                CustomPressureUnitConfig customPressureUnitConfig = UserConfigManager.GetCustomPressureUnitConfig();
                List<PressureUnit> customizedPressureUnits = new List<PressureUnit>();
                foreach (CustomPressureUnit customUnit in customPressureUnitConfig.CustomUnits)
                {
                    customizedPressureUnits.Add(new PressureUnit(
                        customUnit.Id,
                        customUnit.Name,
                        customUnit.RefUnit,
                        customUnit.Factor / customUnit.RefFactor)
                    { IsCustomized = true });
                }
                PressureUnit.RegisterCustomUnits(customizedPressureUnits.ToArray());
#endif
                InitializeController(true);
                ControllerManager.StartConnectionStatusWatcher();

                RunForwardToolMonitor();
                System.Windows.Forms.Application.Run();
            }
            catch (Exception ex)
            {
                ProgramLogHelper.ErrorBLL(ex);
            }
            finally
            {
                if (applicationMutexCreated)
                {
                    s_SingleInstanceMutex?.ReleaseMutex();
                }
                s_SingleInstanceMutex?.Close();
                s_SingleInstanceMutex = null;
            }

            ExitApplication();
        }

        internal static void InitializeController(bool isFirstInitialization)
        {
            BaseController controller = null;
            if (Helper.IsIPCMachine || true)    //其他程序不要直接跳过，需要判断是不是IPC
            {
                if (isFirstInitialization)
                    PlatformManager.Initialize();

                //创建控制器
                controller = ControllerManager.GetController();
                controller.Initialize(ModuleConfigHelper.PressureModuleConfigLoading);

                if (controller is LiquidController)
                {
                    ZeroReturnerInterface zrInterface = new ZeroReturnerInterface((controller as LiquidController));
                    ExtendInterfaceService.Instance.RegisterInterface(zrInterface);
                }
                else
                {
                    GasLiquidSeparatorInterface glsInterface = new GasLiquidSeparatorInterface((controller as GasController));
                    ExtendInterfaceService.Instance.RegisterInterface(glsInterface);
                }

                ServiceManager.InitializeController(controller, GetSystemInfo);
                ServiceManager.InitializeConfig();
                ServiceManager.InitializeNngService();

                //开机自检
                if (isFirstInitialization)
                    PowerOnSeflTest.Start(controller);
                ServiceManager.InitializeExtendInterfaceConfig();

                FrontDoorManager.Instance.Initialize(controller);
                ExtendInterfaceService.Instance.Start(controller);

                if (controller.Board.IsLiquidControl)
                {
                    controller.SetMeasure();
                }
                else
                {
                    controller.SetMeasure();
                }
            }

            if (isFirstInitialization)
                ConfigBackupHelper.BackupToLast();
            s_Controller = controller;

            if (isFirstInitialization)
                new ApplicationExitWatcher("IXVOTRA.BLL").Start(NotifyToExit);

            if (s_MainForm != null)
            {
                s_MainForm.FormClosed -= MainForm_FormClosed;
                s_MainForm.Close();
                s_MainForm.Dispose();
                s_MainForm = null;
            }


            System.Windows.Forms.Form mainForm = null;
            if (controller is LiquidController liquidController)
                mainForm = new IXVOTRA.BLL.Liquid.LiquidControllerMainForm(liquidController);
            else if (controller is GasController gasController)
                mainForm = new IXVOTRA.BLL.Gas.GasControllerMainForm(gasController);
            else
                mainForm = new MainForm();

            s_MainForm = mainForm;

            if (NativeMethods.IsProcessRunning("Bootloader.exe"))
            {
                Task task = new Task(() =>
                {
                    try
                    {
                        while (true)
                        {
                            EventWaitHandle debugShowFormEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "EVENT_IXVOTRA_BLL_DEBUG_SHOWFORM");
                            if (debugShowFormEvent != null)
                            {
                                if (debugShowFormEvent.WaitOne())
                                {
                                    if (!mainForm.IsDisposed)
                                        mainForm.ShowDialog(null);
                                    debugShowFormEvent.Reset();
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    catch
                    {

                    }
                }, TaskCreationOptions.LongRunning);
                task.Start();
            }
            else
            {
                mainForm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
                Task task = new Task(() =>
                {
                    mainForm.FormClosed -= MainForm_FormClosed;
                    mainForm.FormClosed += MainForm_FormClosed;
                    mainForm.ShowDialog(null);
                }, TaskCreationOptions.LongRunning);
                task.Start();
            }
        }

        private static void MainForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            NotifyToExit();
        }

        private static void ExitApplication()
        {
            s_Controller?.UnInitialize();
            s_Controller = null;

            PlatformManager.Unitialize();
            ExtendInterfaceService.Instance.Stop();
        }

        private static void NotifyToExit()
        {
            PlatformManager.Unitialize();

            Environment.Exit(0);
        }


        public static SystemInfo GetSystemInfo()
        {
            SystemInfo info = new SystemInfo();
            info.PowerOnSeflTestProgress = PowerOnSeflTest.Progress;
            return info;
        }

        private static void RunForwardToolMonitor()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                EventWaitHandle startHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "IXVOTRA_ForwardTool_Start");
                EventWaitHandle stopHandle = new EventWaitHandle(false, EventResetMode.AutoReset, "IXVOTRA_ForwardTool_Stop");
                while (true)
                {
                    startHandle.WaitOne();
                    s_Controller.Board.SuspendDaemon();
                    Thread.Sleep(200);
                    ControlBoard.CommClient.Disconnect();
                    stopHandle.WaitOne();
                    ControlBoard.CommClient.Connect();
                    s_Controller.Board.ResumeDaemon();
                }
            });
        }
    }
}
