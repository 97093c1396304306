/*
 * Window comparator on a reference pressure. The mode is active while the value lies inside the
 * closed range from Lower_kPa to Upper_kpa, and inactive once it is at least the hysteresis beyond
 * either edge. In between it keeps its previous result, which is saved before the status
 * selections filter it.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using System;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public class WindowRunningMode : ValueRunningMode
    {
        public double Lower_kPa { get; protected set; }
        public double Upper_kpa { get; protected set; }
        public double Hysteresis_kPa { get; protected set; }

        private bool IsLastAction { get; set; }

        public WindowRunningMode(SwitchStatus activeState, ExtendInterfaceRefProcessVariable refVar,
            double lower_kpa, double upper_kPa, double hys_kPa)
            :this(activeState, refVar, lower_kpa, upper_kPa, hys_kPa, false, false, false)
        {
        }

        public WindowRunningMode(SwitchStatus activeState, ExtendInterfaceRefProcessVariable refVar, 
            double lower_kpa, double upper_kPa, double hys_kPa,
            bool isControllingSelect, bool isMeasuringSelect, bool isVentingSelect)
            : base(activeState, ExtendInterfaceRunningMode.Window, isControllingSelect, isMeasuringSelect, isVentingSelect)
        {
            this.RefProcessVar = refVar;
            // Reversed bounds are swapped and the hysteresis made positive, so IsActive can assume
            // the lower bound is not above the upper.
            if (lower_kpa <= upper_kPa)
            {
                Lower_kPa = lower_kpa;
                Upper_kpa = upper_kPa;
            }
            else
            {
                Lower_kPa = upper_kPa;
                Upper_kpa = lower_kpa;
            }
            this.Hysteresis_kPa = Math.Abs(hys_kPa);

            IsLastAction = false;
         }

        public override bool IsActive(BaseController controller)
        {
            bool isActive = false;
            if (controller == null)
                return isActive;

            double value = GetRefProcessValue_kPa(controller, RefProcessVar);

            //valveV.Open = (P >= V.CL) & (P <= V.OP)
            //valveV.Close = (P <= V.CL - V.H) | (P >= V.OP + V.H)
            if (value >= Lower_kPa && value <= Upper_kpa)
            {
                // Example with bounds 100 and 200 and hysteresis 10: 150 is active, 205 and 95
                // keep the last result, and 210 and 90 are inactive.
                isActive = true;
            }
            else if (value <= Lower_kPa - Hysteresis_kPa || value >= Upper_kpa + Hysteresis_kPa)
            {
                isActive = false;
            }
            else
            {
                isActive = IsLastAction;
            }

            IsLastAction = isActive;

            // Only an active result is filtered, and it then needs the controller to be in a
            // selected status.
            if(IsSystemStatusOptionSelect && isActive)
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
