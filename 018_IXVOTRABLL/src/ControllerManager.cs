/*
 * Powers on the controller board, polls it for its versions and builds a liquid or gas controller
 * from the reported category. A background watcher waits on a manual-reset event. The event is set
 * at start when the current controller's board is below Initialized, and again whenever the board
 * reports Disaster. While the event stays set, the watcher checks the connection every two
 * seconds. Once the board answers, it tears down the running services and old controller, then
 * asks Program to build a new one.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Gas;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.Platform;
using System.Threading;
using System.Threading.Tasks;
using Obdalio.Core;
using Obdalio.Log;
using XCtrl=IXVOTRA.BLL.Controller;

namespace IXVOTRA.BLL
{
    public class ControllerManager
    {
        public static XCtrl.BaseController GetController()
        {
            PlatformManager.PowerOnController();

            XVersion _ctrVersion = XVersion.Default;
            XHardwareVersion _ctrlHardwareVersion = XHardwareVersion.Default;
            string _appBuildTime = string.Empty, _bootBuildTime = string.Empty;

            // Up to five attempts, one second apart; a board that answers on the third call is
            // found after about two seconds of sleeping. If every attempt fails, the Default
            // version values decide which controller is built.
            int checkVersionLimit = 0;
            bool isControlBoardConnected = false;
            while (checkVersionLimit++ < 5)
            {
                if (ControlBoard.GetVersions(out _ctrVersion, out _ctrlHardwareVersion, out _appBuildTime, out _bootBuildTime))
                {
                    isControlBoardConnected = true;

                    LogHelper.Info("Controller board connected: {0}, {1}", _ctrVersion, _ctrlHardwareVersion);
                    break;
                }

                Thread.Sleep(1000);
            }

            XCtrl.BaseController controller = null;
            // A category containing IXVOTRA-HPL or APC-HPL selects the liquid controller; any other
            // category selects the gas one.
            if (_ctrVersion.Category.Contains("IXVOTRA-HPL") || _ctrVersion.Category.Contains("APC-HPL"))
                controller = new XCtrl.Liquid.LiquidController(_ctrVersion, _ctrlHardwareVersion);
            else
                controller = new XCtrl.Gas.GasController(_ctrVersion, _ctrlHardwareVersion);

            // The two build-time strings from the successful poll, or empty strings if none
            // succeeded, go into the new controller's feature information.
            XCtrl.Board.ControlBoardFeature.SetFirmwareMoreInfo(controller.Feature, _appBuildTime, _bootBuildTime);

            return controller;
        }

        /// <summary>
        /// Manual reset, so once set it stays signalled and the watcher keeps retrying every
        /// interval until a successful reconnection resets it.
        /// </summary>
        static ManualResetEvent s_CtrolBoardReconnectionEvent = new ManualResetEvent(false);
        static AutoResetEvent s_StatusWatcherIntervalEvent = new AutoResetEvent(false);
        public static void StartConnectionStatusWatcher()
        {
            int intervalMilliseconds = 2000;
            // The int cast relies on enum order: any status below Initialized counts as not ready,
            // so the watcher starts in reconnect mode.
            if (Program.Controller != null && (int)Program.Controller.Board.ConnectionStatus < (int)Common.Enum.BoardConnectionStatus.Initialized)
                s_CtrolBoardReconnectionEvent.Set();

            Task task = new Task(() =>
            {
                while (true)
                {
                    s_CtrolBoardReconnectionEvent.WaitOne();

                    bool isBoardConnected = ControlBoard.CheckConnection(out XVersion _, out string s);
                    if (isBoardConnected)
                    {
                        // Front door, extension interface service and old controller are torn down
                        // before InitializeController registers and starts their replacements.
                        if (Program.Controller != null)
                        {
                            FrontDoorManager.Instance.Uninitialize();
                            ExtInterface.ExtendInterfaceService.Instance.Stop();
                            Program.Controller.UnInitialize();
                        }

                        Program.InitializeController(false);
                        LogHelper.Fatal("Board Reconnection");
                        // Reset only after a successful rebuild; if the check fails the event
                        // stays set and the loop retries after the interval.
                        s_CtrolBoardReconnectionEvent.Reset();
                    }

                    s_StatusWatcherIntervalEvent.WaitOne(intervalMilliseconds);
                }
            });

            // Removing before adding keeps a single subscription if this method is called more
            // than once.
            ControlBoard.OnControlBoardConnectionStatusChanged -= ControlBoard_OnControlBoardConnectionStatusChanged;
            ControlBoard.OnControlBoardConnectionStatusChanged += ControlBoard_OnControlBoardConnectionStatusChanged;

            task.Start();
        }

        private static void ControlBoard_OnControlBoardConnectionStatusChanged(ControlBoard board, IXVOTRA.Common.Enum.BoardConnectionStatus status)
        {
            // Only Disaster triggers reconnection; every other status is ignored here.
            if (status == Common.Enum.BoardConnectionStatus.Disaster)
            {
                s_CtrolBoardReconnectionEvent.Set();
            }
        }
    }
}
