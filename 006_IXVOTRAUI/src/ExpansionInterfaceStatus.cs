/*
 * Holds the on/off state of each expansion-interface output as a change-notifying model, with a
 * separate working mode for six of them. Every setter goes through ObservableObject.SetProperty,
 * which raises PropertyChanged only when the new value differs from the stored one, so writing an
 * unchanged state causes no listener update. All eight boolean states start false and all six mode
 * fields start at ExpansionInterfaceMode.ManualMode. Nothing in the class ties a state to its
 * mode, so changing a mode leaves the matching boolean untouched. LiveData creates one instance
 * eagerly, so its ExpansionInterfaceStatus property is non-null until something assigns null to
 * it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IXVOTRA.Common.Enum;

// ReSharper disable InvalidXmlDocComment
namespace IXVOTRA.UI
{
    /// <summary>
    /// 扩展接口状态，包含Vent(排气)、DRV1(驱动1)、DRV2(驱动2)等状态，以及每个状态对应的模式。
    /// 包含的状态包括不同的扩展接口功能如排气、驱动和数字输出以及它们对应的控制模式。
    /// </summary>
    public class ExpansionInterfaceStatus : ObservableObject
    {
        /// <summary>
        /// 控制器排气状态：true表示打开排气，false表示关闭排气。
        /// </summary>
        private bool _Vent;

        /// <summary>
        /// 控制器驱动状态1：true表示驱动开启，false表示驱动关闭。
        /// </summary>
        private bool _DRV1;

        /// <summary>
        /// 控制器驱动状态2：true表示驱动开启，false表示驱动关闭。
        /// </summary>
        private bool _DRV2;

        /// <summary>
        /// 控制器数字输出1：true表示数字输出打开，false表示数字输出关闭。
        /// </summary>
        private bool _DO1;

        /// <summary>
        /// 控制器数字输出2：true表示数字输出打开，false表示数字输出关闭。
        /// </summary>
        private bool _DO2;

        /// <summary>
        /// 控制器数字输出3：true表示数字输出打开，false表示数字输出关闭。
        /// </summary>
        private bool _DO3;

        /// <summary>
        /// 控制器24V直流电源状态：true表示直流电源开启，false表示直流电源关闭。
        /// </summary>
        private bool _DC24V;

        /// <summary>
        /// 控制器开关量：true表示开关打开，false表示开关关闭。
        /// </summary>
        private bool _Switch;

        /// <summary>
        /// 控制器排气模式：表示排气的工作模式，默认手动模式。
        /// </summary>
        private ExpansionInterfaceMode _VentMode = ExpansionInterfaceMode.ManualMode;

        /// <summary>
        /// 驱动1的工作模式：默认手动模式。
        /// </summary>
        private ExpansionInterfaceMode _DRV1Mode = ExpansionInterfaceMode.ManualMode;

        /// <summary>
        /// 驱动2的工作模式：默认手动模式。
        /// </summary>
        private ExpansionInterfaceMode _DRV2Mode = ExpansionInterfaceMode.ManualMode;

        /// <summary>
        /// 数字输出1的工作模式：默认手动模式。
        /// </summary>
        private ExpansionInterfaceMode _DO1Mode = ExpansionInterfaceMode.ManualMode;

        /// <summary>
        /// 数字输出2的工作模式：默认手动模式。
        /// </summary>
        private ExpansionInterfaceMode _DO2Mode = ExpansionInterfaceMode.ManualMode;

        /// <summary>
        /// 数字输出3的工作模式：默认手动模式。
        /// </summary>
        private ExpansionInterfaceMode _DO3Mode = ExpansionInterfaceMode.ManualMode;

        /// <summary>
        /// Vent属性：存储控制器排气状态。
        /// </summary>
        public bool Vent
        {
            get { return _Vent; }
            // Example: with Vent already true, assigning true again makes SetProperty return false
            // and raise no event; assigning false stores it and notifies listeners with the
            // property name Vent.
            set { SetProperty(ref _Vent, value); }
        }

        /// <summary>
        /// DRV1属性：存储控制器驱动状态1。
        /// </summary>
        public bool DRV1
        {
            get { return _DRV1; }
            // DRV1 and DRV2 here are booleans, while LiquidCircuitInfo has string properties with
            // the same names, so the two models are filled separately.
            set { SetProperty(ref _DRV1, value); }
        }

        /// <summary>
        /// DRV2属性：存储控制器驱动状态2。
        /// </summary>
        public bool DRV2
        {
            get { return _DRV2; }
            set { SetProperty(ref _DRV2, value); }
        }

        /// <summary>
        /// DO1属性：存储控制器数字输出1状态。
        /// </summary>
        public bool DO1
        {
            get { return _DO1; }
            set { SetProperty(ref _DO1, value); }
        }

        /// <summary>
        /// DO2属性：存储控制器数字输出2状态。
        /// </summary>
        public bool DO2
        {
            get { return _DO2; }
            set { SetProperty(ref _DO2, value); }
        }

        /// <summary>
        /// DO3属性：存储控制器数字输出3状态。
        /// </summary>
        public bool DO3
        {
            get { return _DO3; }
            set { SetProperty(ref _DO3, value); }
        }

        /// <summary>
        /// DC24V属性：存储控制器24V直流电源状态。
        /// </summary>
        public bool DC24V
        {
            get { return _DC24V; }
            // DC24V has no companion mode field, unlike Vent, DRV1, DRV2 and DO1 to DO3.
            set { SetProperty(ref _DC24V, value); }
        }

        /// <summary>
        /// Switch属性：存储控制器开关状态。
        /// </summary>
        public bool Switch
        {
            get { return _Switch; }
            // Switch likewise has no mode field; only its boolean state is tracked.
            set { SetProperty(ref _Switch, value); }
        }

        /// <summary>
        /// VentMode属性：存储控制器排气模式（自动还是手动）。
        /// </summary>
        public ExpansionInterfaceMode VentMode
        {
            get { return _VentMode; }
            // Because the field starts at ManualMode, assigning ManualMode to a fresh instance
            // raises no notification; only a different enum value does.
            set { SetProperty(ref _VentMode, value); }
        }

        /// <summary>
        /// DRV1Mode属性：存储驱动1的工作模式（自动还是手动）。
        /// </summary>
        public ExpansionInterfaceMode DRV1Mode
        {
            get { return _DRV1Mode; }
            // Mode setters update only the mode and never touch the DRV1 boolean, so a caller that
            // needs both changed must set both properties.
            set { SetProperty(ref _DRV1Mode, value); }
        }

        /// <summary>
        /// DRV2Mode属性：存储驱动2的工作模式（自动还是手动）。
        /// </summary>
        public ExpansionInterfaceMode DRV2Mode
        {
            get { return _DRV2Mode; }
            set { SetProperty(ref _DRV2Mode, value); }
        }

        /// <summary>
        /// DO1Mode属性：存储数字输出1的工作模式（自动还是手动）。
        /// </summary>
        public ExpansionInterfaceMode DO1Mode
        {
            get { return _DO1Mode; }
            set { SetProperty(ref _DO1Mode, value); }
        }

        /// <summary>
        /// DO2Mode属性：存储数字输出2的工作模式（自动还是手动）。
        /// </summary>
        public ExpansionInterfaceMode DO2Mode
        {
            get { return _DO2Mode; }
            set { SetProperty(ref _DO2Mode, value); }
        }

        /// <summary>
        /// DO3Mode属性：存储数字输出3的工作模式（自动还是手动）。
        /// </summary>
        public ExpansionInterfaceMode DO3Mode
        {
            get { return _DO3Mode; }
            // SetProperty compares enum values by value, so the same no-change rule holds for
            // every mode setter in this class.
            set { SetProperty(ref _DO3Mode, value); }
        }
    }
}
