/*
 * Base for digital outputs whose pin level follows a running mode. SetRunningMode either writes
 * the mode's level once, forced, and turns automatic updates off, or turns them on. Execute, run
 * on each pass with the controller, then drives the pin from the mode's IsActive result. Derived
 * classes supply SetStatus and read IsSetStatusForced to decide whether to skip a write that would
 * leave the pin unchanged.
 */
using System;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.ExtInterface.Modes;

namespace IXVOTRA.BLL.ExtInterface
{
    public abstract class DOInterface : IOInterface
    {
        /// <summary>
        /// When false, Execute returns without touching the pin, so a level set once in
        /// SetRunningMode stays until another mode is assigned.
        /// </summary>
        protected bool IsAutoExecute { get; set; } = true;
        protected bool IsSetStatusForced { get; set; } = false;

        public DOInterface(int pin, string name, BaseRunningMode mode)
            : base(pin, name, true)
        {
            // The mode is applied here, so a manual, remote or load-volume expander mode writes
            // the pin as soon as the interface is built.
            SetRunningMode(mode);
        }

        public BaseRunningMode RunningMode { get; protected set; }

        public abstract bool SetStatus(bool isOn);

        public virtual bool SetRunningMode(BaseRunningMode runningMode)
        {
            this.RunningMode = runningMode;

            // Remote, manual and load-volume expander modes write their state once, forcing the write even if
            // the pin already matches, and then stop Execute from changing the pin.
            switch (runningMode.Mode)
            {
                case Common.Enum.ExtendInterfaceRunningMode.RemoteControl:
                    IsAutoExecute = false;
                    IsSetStatusForced = true;
                    this.SetStatus(runningMode.IsOn);
                    IsSetStatusForced = false;
                    break;
                case Common.Enum.ExtendInterfaceRunningMode.Manual:
                    IsAutoExecute = false;
                    IsSetStatusForced = true;
                    this.SetStatus(runningMode.IsOn);
                    IsSetStatusForced = false;
                    break;
                case Common.Enum.ExtendInterfaceRunningMode.LoadVolumeExpander:
                    IsAutoExecute = false;
                    IsSetStatusForced = true;
                    this.SetStatus(runningMode.IsOn);
                    IsSetStatusForced = false;
                    break;
                default:
                    IsAutoExecute = true;
                    break;
            }
            return true;
        }

        public virtual void Execute(BaseController controller)
        {
            if (IsAutoExecute == false)
                return;

            BaseRunningMode mode = this.RunningMode;
            bool isActive = mode?.IsActive(controller) ?? false;
            bool isOn = mode.IsOn;

            // An inactive mode inverts its level. With ActiveOutputState Closed, an active pass
            // writes true and an inactive pass writes false.
            if (isActive == false)
                isOn = !isOn;

            this.SetStatus(isOn);
        }
    }
}
