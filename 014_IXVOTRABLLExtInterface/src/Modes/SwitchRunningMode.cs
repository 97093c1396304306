/*
 * Hysteresis switch on a reference pressure. Crossing the setpoint makes the mode active, crossing
 * the resetpoint makes it inactive, and between them the last result is held. The held result is
 * stored before any status filter applies, so a filtered-off pass does not reset it. When any
 * controlling, measuring or venting selection from ValueRunningMode is set, an active result also
 * needs the controller to be in a selected status.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using System;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public class SwitchRunningMode : ValueRunningMode
    {
        public double Setpoint_kPa { get; set; }
        public double Resetpoint_kPa { get; set; }

        /// <summary>
        /// Holds the previous hysteresis result. It starts false, so a value that begins inside the
        /// band reads inactive until a threshold is crossed.
        /// </summary>
        private bool IsLastAction { get; set; }

        public SwitchRunningMode(SwitchStatus activeState, ExtendInterfaceRefProcessVariable refVar, double setpoint_kPa, double resetpoint_kPa)
            : this(activeState, refVar, setpoint_kPa, resetpoint_kPa, false, false, false)
        {

        }

        public SwitchRunningMode(SwitchStatus activeState, ExtendInterfaceRefProcessVariable refVar, double setpoint_kPa, double resetpoint_kPa,
            bool isControllingSelect, bool isMeasuringSelect, bool isVentingSelect)
            : base(activeState, ExtendInterfaceRunningMode.Switch, isControllingSelect, isMeasuringSelect, isVentingSelect)
        {
            this.RefProcessVar = refVar;
            this.Setpoint_kPa = setpoint_kPa;
            this.Resetpoint_kPa = resetpoint_kPa;

            IsLastAction = false;
        }

        public override bool IsActive(BaseController controller)
        {
            bool isActive = false;
            if (controller == null)
                return isActive;

            double value = GetRefProcessValue_kPa(controller, RefProcessVar);

            // Both branches apply the same rule: the mode is active beyond the setpoint on the
            // side away from the resetpoint. They differ only when the two points are equal: a
            // pair with both points at zero or below activates at or below that value, and any
            // other pair activates at or above it.
            if (Setpoint_kPa <= 0 && Resetpoint_kPa <= 0)
            {
                //负压开关
                if (Setpoint_kPa <= Resetpoint_kPa)
                {
                    if (value <= Setpoint_kPa)
                        isActive = true;
                    else if (value >= Resetpoint_kPa)
                        isActive = false;
                    else
                        isActive = IsLastAction;
                }
                else
                {
                    if (value >= Setpoint_kPa)
                        isActive = true;
                    else if (value <= Resetpoint_kPa)
                        isActive = false;
                    else
                        isActive = IsLastAction;
                }
            }
            else
            {
                //正压/压差开关
                if (Setpoint_kPa >= Resetpoint_kPa)
                {                    
                    // Example with setpoint 200 and resetpoint 180: readings 170, 190, 205, 190,
                    // 175 give inactive, held inactive, active, held active, inactive.
                    if (value >= Setpoint_kPa)
                        isActive = true;
                    else if (value <= Resetpoint_kPa)
                        isActive = false;
                    else
                        isActive = IsLastAction;
                }
                else
                {                    
                    if (value <= Setpoint_kPa)
                        isActive = true;                    
                    else if (value >= Resetpoint_kPa)
                        isActive = false;
                    else
                        isActive = IsLastAction;

                }
            }

            IsLastAction = isActive;

            // The status filter only narrows an active result; an inactive hysteresis result
            // passes through unchanged.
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
