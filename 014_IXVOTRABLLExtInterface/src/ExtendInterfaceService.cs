/*
 * Singleton service that owns the named digital outputs and inputs and keeps the outputs in step
 * with the controller. The private constructor registers five local outputs on pins 3, 4, 0, 1 and
 * 2, each in manual mode with an Opened active state, plus one input whose state comes from the
 * board switch. Start records the controller and launches one background thread, which executes
 * every registered output, then waits up to 330 ms, until Stop signals it. Suspend and Resume gate
 * that loop through a manual-reset event, and registration and the loop share the output
 * dictionary under a lock on it.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.ExtInterface.Modes;
using IXVOTRA.Common.Enum;
using IXVOTRA.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface
{
    public class ExtendInterfaceService
    {
        public const string IO_NAME_CPS = "CPS";
        public const string IO_NAME_DRV1 = "DRV1";
        public const string IO_NAME_DRV2 = "DRV2";
        public const string IO_NAME_DO1 = "DO1";
        public const string IO_NAME_DO2 = "DO2";
        public const string IO_NAME_DO3 = "DO3";
        public const string IO_NAME_24V = "24V";
        public const string IO_NAME_SWITCH = "Switch";

        public static ExtendInterfaceService Instance { get { return _LazyInstance.Value; } }

        public bool IsSuspend { get; private set; } = false;

        public IReadOnlyDictionary<string, DOInterface> DOs { get { return _DOs; } }
        /// <summary>
        /// DRV1 and DRV2 index the dictionary directly, so they throw KeyNotFoundException once
        /// their entry has been unregistered.
        /// </summary>
        public DOInterface DRV1
        {
            get
            {
                return DOs?[IO_NAME_DRV1];
            }
        }
        public DOInterface DRV2
        {
            get
            {
                return DOs?[IO_NAME_DRV2];
            }
        }

        /// <summary>
        /// The constructor registers no output named CPS, so this getter throws
        /// KeyNotFoundException until RegisterInterface adds one.
        /// </summary>
        public DOInterface CPSInterface
        {
            get
            {
                return _DOs[IO_NAME_CPS];
            }
        }

        public event Action<bool> OnCPSAutomaticCheckingEnableChangedEvent = null;
        private bool _CPSAutomaticCheckingEnable = false;
        public bool CPSAutomaticCheckingEnable
        {
            get { return _CPSAutomaticCheckingEnable; }
            set
            {
                // The event is raised only on an actual change and carries the new value. Setting
                // the same value again does nothing.
                if(_CPSAutomaticCheckingEnable != value)
                {
                    _CPSAutomaticCheckingEnable = value;
                    OnCPSAutomaticCheckingEnableChangedEvent?.Invoke(value);
                }
            }
        }

        private Dictionary<string, DOInterface> _DOs = new Dictionary<string, DOInterface>();

        public IReadOnlyDictionary<string, DIInterface> DIs { get { return _DIs; } }
        private Dictionary<string, DIInterface> _DIs = new Dictionary<string, DIInterface>();

        public BaseController Controller
        {
            get { return _Controller; }
            private set { _Controller = value; }
        }
        private BaseController _Controller = null;


        private Thread _RunningThread = null;
        private AutoResetEvent _ExitThreadEvent = null;
        private ManualResetEvent _SuspendEvent = null;
        private bool _Initialized = false;

        private ExtendInterfaceService()
        {
            DOInterface drv1 = new LocalDOInterface(3, IO_NAME_DRV1, new ManualRunningMode(SwitchStatus.Opened));
            _DOs[drv1.Name] = drv1;
            DOInterface drv2 = new LocalDOInterface(4, IO_NAME_DRV2, new ManualRunningMode(SwitchStatus.Opened));
            _DOs[drv2.Name] = drv2;

            DOInterface do1 = new LocalDOInterface(0, IO_NAME_DO1, new ManualRunningMode(SwitchStatus.Opened));
            _DOs[do1.Name] = do1;
            DOInterface do2 = new LocalDOInterface(1, IO_NAME_DO2, new ManualRunningMode(SwitchStatus.Opened));
            _DOs[do2.Name] = do2;
            DOInterface do3 = new LocalDOInterface(2, IO_NAME_DO3, new ManualRunningMode(SwitchStatus.Opened));
            _DOs[do3.Name] = do3;

            // Pin -1 is passed because GetSwitchOnOffState never reads the pin. It reports true
            // when the board switch is Closed.
            DIInterface switchInterface = new DIInterface(-1, IO_NAME_SWITCH, GetSwitchOnOffState);
            _DIs[switchInterface.Name] = switchInterface;
        }

        private bool GetCPSDrvStatusFromLocalDO(IOInterface io)
        {
            return InterfaceManager.GetPinStatus(io.Pin);
        }

        /// <summary>
        /// Writes only when the pin differs from the requested level, and returns true without
        /// writing when it already matches.
        /// </summary>
        private bool SetCPSDrvStatusFromLocalDO(IOInterface io, bool isOn)
        {
            if (InterfaceManager.GetPinStatus(io.Pin) != isOn)
                return InterfaceManager.SetPinStatus(io.Pin, isOn);
            else
                return true;
        }

        private bool GetSwitchOnOffState(IOInterface io)
        {
            // Until Start has supplied a controller, the switch reads false.
            if(_Controller != null)
            {
                return (_Controller.Board.SwitchStatus == SwitchStatus.Closed) ;
            }
            return false;
        }



        /// <summary>
        /// Null or unknown names are ignored. The new mode takes effect through SetRunningMode,
        /// which may write the pin at once.
        /// </summary>
        public void SetDORunningMode(string doName, BaseRunningMode runningMode)
        {
            if (doName != null && _DOs.ContainsKey(doName))
            {
                DOInterface io = _DOs[doName];
                io.SetRunningMode(runningMode);
            }
        }

        public void RegisterInterface(DOInterface outInterface)
        {
            // Registering an existing name replaces that output. Null interfaces and empty names
            // are ignored.
            if (outInterface != null && !string.IsNullOrEmpty(outInterface.Name))
                lock (_DOs) { _DOs[outInterface.Name] = outInterface; }
        }

        public void UnregisterInterface(string outInterfaceName)
        {
            if (!string.IsNullOrEmpty(outInterfaceName))
                lock (_DOs) { _DOs.Remove(outInterfaceName); }
        }

        /// <summary>
        /// The controller is replaced on every call, even while the thread runs, so a later Start
        /// only changes the controller that the loop passes to each output.
        /// </summary>
        public void Start(BaseController controller)
        {
            this.Controller = controller;

            if (_Initialized)
                return;

            _ExitThreadEvent = new AutoResetEvent(false);
            // The suspend event starts signalled so the loop runs unsuspended. The exit event
            // starts unsignalled.
            _SuspendEvent = new ManualResetEvent(true);

            if (_RunningThread == null)
            {
                _RunningThread = new Thread(OnRunning);
                _RunningThread.IsBackground = true;
                _RunningThread.Start();
            }

            _Initialized = true;
        }

        /// <summary>
        /// Resetting the event makes the loop block after its current pass. Before Start or after
        /// Stop the event is null, so only the flag changes.
        /// </summary>
        public void Suspend()
        {
            _SuspendEvent?.Reset();
            IsSuspend = true;
        }

        public void Resume()
        {
            _SuspendEvent?.Set();
            IsSuspend = false;
        }

        public void Stop()
        {
            if (! _Initialized )
                return;

            // The suspend event is set first so that a loop blocked by Suspend wakes, runs one
            // more pass, and then sees the exit event in its timed wait.
            _SuspendEvent?.Set();
            _ExitThreadEvent?.Set();

            if (_RunningThread != null)
            {
                // Waits at most 300 ms for the loop to return, then drops the thread reference
                // either way.
                _RunningThread.Join(300);
                _RunningThread = null;
            }

            _SuspendEvent?.Dispose();
            _SuspendEvent = null;

            _ExitThreadEvent?.Dispose();
            _ExitThreadEvent = null;

            _Initialized = false;
        }

        private void OnRunning(object state)
        {
            while (true)
            {
                //EXEC DOs
                DOInterface[] dos;
                // The values are copied under the lock so that outputs can be registered or
                // removed while this pass executes them.
                lock (_DOs) { dos = _DOs.Values.ToArray(); }
                foreach (DOInterface io in dos)
                {
                    io.Execute(_Controller);
                }

                // This one wait serves as both the 330 ms poll interval and the exit check. The
                // auto-reset event signalled by Stop ends the thread.
                if (_ExitThreadEvent.WaitOne(330))
                {
                    return;
                }

                // Returns at once unless Suspend has reset the event.
                _SuspendEvent?.WaitOne();
            }
        }

        private static Lazy<ExtendInterfaceService> _LazyInstance =
            new Lazy<ExtendInterfaceService>(() => new ExtendInterfaceService());
    }
}
