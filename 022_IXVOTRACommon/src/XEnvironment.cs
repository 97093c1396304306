/*
 * Keeps a process-wide system status in static state. Assigning a different value records the
 * previous one and raises OnSystemStatusChangedEvent with the new value. CompareStatusPriority
 * ranks two statuses using a table the static constructor fills.
 */
using IXVOTRA.Common.Enum;
using System.Collections.Generic;

namespace IXVOTRA.Common
{
    public static class XEnvironment
    {
        public static SystemStatus LastSystemStatus { get; set; } = SystemStatus.Normal;
        private static SystemStatus _SystemStatus = SystemStatus.Normal;
        private static Dictionary<SystemStatus, int> _SystemStatusPriorityDic = new Dictionary<SystemStatus, int>();
        public static event OnSystemStatusChangedEventHandler OnSystemStatusChangedEvent = null;
        public delegate void OnSystemStatusChangedEventHandler(SystemStatus newStatus);
        /// <summary>
        /// 系统状态
        /// </summary>
        public static SystemStatus SystemStatus
        {
            get => _SystemStatus;
            set
            {
                // Assigning the current value again does nothing. LastSystemStatus is updated
                // before the event fires, so handlers, which run synchronously on the assigning
                // thread, can read the previous status.
                if (_SystemStatus != value)
                {
                    LastSystemStatus = _SystemStatus;
                    _SystemStatus = value;
                    OnSystemStatusChangedEvent?.Invoke(_SystemStatus);
                }
            }
        }
        static XEnvironment()
        {
            _SystemStatusPriorityDic[SystemStatus.Initializing] = 6;
            _SystemStatusPriorityDic[SystemStatus.PowerOnSelfTest] = 7;
            _SystemStatusPriorityDic[SystemStatus.FrontDoorOpen] = 8;
            _SystemStatusPriorityDic[SystemStatus.Diagnosing] = 21;
            _SystemStatusPriorityDic[SystemStatus.SwitchAutoTest] = 21;
            _SystemStatusPriorityDic[SystemStatus.AutoStep] = 21;
            _SystemStatusPriorityDic[SystemStatus.LeakTest] = 21;
            _SystemStatusPriorityDic[SystemStatus.ProgramTest] = 21;
            _SystemStatusPriorityDic[SystemStatus.Normal] = 100;
        }

        /// <summary>
        /// A smaller number outranks a larger one, and unlisted statuses count as 100, like Normal.
        /// For example, Initializing (6) against Normal gives 1, Normal against FrontDoorOpen (8)
        /// gives -1, and Diagnosing against LeakTest (both 21) gives 0.
        /// </summary>
        public static int CompareStatusPriority(SystemStatus firstStatus, SystemStatus secondStatus)
        {
            int defaultPriority = 100;
            if (!_SystemStatusPriorityDic.TryGetValue(firstStatus, out int firstPriority))
            {
                firstPriority = defaultPriority;
            }
            if (!_SystemStatusPriorityDic.TryGetValue(secondStatus, out int secondPriority))
            {
                secondPriority = defaultPriority;
            }
            if (firstPriority < secondPriority)
                return 1;
            else if(firstPriority > secondPriority)
                return -1;
            return 0;
        }
    }
}
