using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Configuration;
using IXVOTRA.DataCenter;
using IXVOTRA.DataCenter.Data;
using IXVOTRA.DataCenter.Data.DB;
using IXVOTRA.NngClient;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Obdalio.Core;
using Obdalio.OS;

namespace IXVOTRA.UI;

class Program
{
    static AppInitializer appInitializer = new AppInitializer();
    static Mutex? mutex = null;

    [STAThread]
    static void Main(params string[] args)
    {
        // A named mutex keeps a second UI instance from running; if it is not free within 5
        // seconds the new process exits.
        mutex = new Mutex(false, "IXVOTRA");
        if (!mutex.WaitOne(5000)) return;
        try
        {
            ClientManager.InitializeSync();
            // Custom pressure units are registered before the rest of initialization, so later
            // settings can refer to them.
            NngCustomPressureUnitList customPressureUnits = ModuleAPI.GetCustomPressurUnitList();
            ModuleAPI.RegisterPressureCustomUnits(customPressureUnits);
            appInitializer.Initialize();

            // These handlers are attached before any window opens, so Startup still runs when the
            // first dialog starts the application.
            Application.Current.Startup += Current_Startup;
            Application.Current.Exit += Current_Exit;
            appInitializer.SettingsInitialize();
            DataBase.Initialize();
            ApplicationExitWatcher watcher = new ApplicationExitWatcher("IXVOTRA.UI");
            watcher.Start(ExitApplication);

            // A dot is forced as the decimal separator so numbers are written and parsed the same
            // way whatever the system culture.
            Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator = ".";
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
            // With a debugger attached, the self test and authorization check are skipped and the
            // main window opens directly.
            if (Debugger.IsAttached)
            {
                MainWindow mainWindow = new MainWindow(null);
                mainWindow.ShowDialog();
            }
            else
            {
                SelfTestWindow selfTestWindow = new SelfTestWindow();
                selfTestWindow.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            ProgramLogHelper.Error(ex, "UI");
        }
        finally
        {
            // Release happens on the thread that acquired the mutex, which is why it sits in
            // finally on the Main thread.
            mutex.ReleaseMutex();
        }
    }

    private static void Current_Startup(object sender, StartupEventArgs e)
    {
        Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
        System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
    }

    private static void Current_Exit(object sender, ExitEventArgs e)
    {
        ProgramLogHelper.Warn("Current App Exit", "UI");

    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (e.IsTerminating)
        {
            sb.Append("App Exception Will Exit");
        }
        if (e.ExceptionObject is Exception)
        {
            sb.Append((e.ExceptionObject as Exception).ToString());
        }
        else
        {
            sb.Append(e.ExceptionObject);
        }
        ProgramLogHelper.Error("CurrentDomain_UnhandledException : " + sb.ToString() + " ", "UI");
    }

    private static void TaskScheduler_UnobservedTaskException(object? sender, UnobservedTaskExceptionEventArgs e)
    {
        ProgramLogHelper.Error(e.Exception, "UI");
    }

    private static void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        if (e.Exception is Win32Exception)
        {
            ProgramLogHelper.Error($"Win32Exception_NativeErrorCode: {((Win32Exception)e.Exception).NativeErrorCode}", "UI");
        }
        ProgramLogHelper.Error(e.Exception, "UI");
        // Marking it handled keeps the application running after a UI-thread exception; the error
        // is only logged.
        e.Handled = true;
    }

    private static void ExitApplication()
    {
        ProgramLogHelper.Warn("ApplicationExitWatcher Exit", "UI");
        // Exit code 0 ends the process at once, bypassing normal WPF shutdown.
        Environment.Exit(0);
    }
}
