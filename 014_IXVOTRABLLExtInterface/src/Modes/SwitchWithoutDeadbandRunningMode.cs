/*
 * Single-threshold switch with no held state: the mode is active whenever the reference pressure
 * is at or below the setpoint. An active result is then filtered by the status selections
 * inherited from ValueRunningMode, as in the other value modes.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using System;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public class SwitchWithoutDeadbandRunningMode : ValueRunningMode
    {
        public double Setpoint_kPa { get; set; }

        public SwitchWithoutDeadbandRunningMode(SwitchStatus activeState, ExtendInterfaceRefProcessVariable refVar, double setpoint_kPa,
            bool isControllingSelect, bool isMeasuringSelect, bool isVentingSelect)
            : base(activeState, ExtendInterfaceRunningMode.SwitchWithouDeadband, isControllingSelect, isMeasuringSelect, isVentingSelect)
        {
            this.RefProcessVar = refVar;
            this.Setpoint_kPa = setpoint_kPa;
        }

        public override bool IsActive(BaseController controller)
        {
            bool isActive = false;
            if (controller == null)
                return isActive;

            double value = GetRefProcessValue_kPa(controller, RefProcessVar);

            // Example with setpoint 50: readings of 49.9 and 50 are active and 50.1 is not. Each
            // pass decides on its own reading.
            if (value <= Setpoint_kPa)
                isActive = true;
            else
                isActive = false;

            // With no status bit selected, the threshold result is returned as is.
            if (IsSystemStatusOptionSelect && isActive)
            {
                bool isSelectedStatusActive = false;

                if (isSelectedStatusActive == false && IsControllingStatusSelected)
                    if (controller.Status == Common.Enum.ControllerRunningStatus.Control)
                        isSelectedStatusActive = true;

                if (isSelectedStatusActive == false && IsMeasuringStatusSelected)
                    if (controller.Status == Common.Enum.ControllerRunningStatus.Measure)
                        isSelectedStatusActive = true;

                if (isSelectedStatusActive == false && IsVentingStatusSelected)
                    if (controller.Status == Common.Enum.ControllerRunningStatus.Vent)
                        isSelectedStatusActive = true;

                isActive = isActive && isSelectedStatusActive;
            }

            return isActive;
        }
    }
}
