/*
 * Active when any selected controller condition holds. One private mask selects the conditions:
 * control, measure or vent status, control stable or unstable, over range, and positive or Vaccum
 * supply pressure over range. The constructor selects none, so until a property sets a bit,
 * IsActive is false and the output sits at the inverse of its active state.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public class StatusRunningMode : BaseRunningMode
    {
        /// <summary>
        /// Bits 0x01 to 0x80 map, in order, to controlling, measuring, venting, stable, unstable,
        /// over range, positive supply over range and Vaccum supply over range.
        /// </summary>
        private uint _SystemStatusOption = 0x00;

        public bool IsControllingStatusSelected
        {
            get { return (_SystemStatusOption & 0x01) == 0x01;  }
            // Clearing ANDs with the inverted bit and 0xFF, which also drops any bit above the low
            // byte. Only the low byte is ever set, so this gives the same result as the 32-bit
            // masks used for the last two flags.
            set
            {
                if (value)
                    _SystemStatusOption |= 0x01;
                else
                    _SystemStatusOption &= ~0x01U & 0xFFU;
            }
        }
        public bool IsMeasuringStatusSelected
        {
            get { return (_SystemStatusOption & 0x02) == 0x02;  }
            set
            {
                if (value)
                    _SystemStatusOption |= 0x02;
                else
                    _SystemStatusOption &= ~0x02U & 0xFFU;
            }
        }
        public bool IsVentingStatusSelected
        {
            get { return (_SystemStatusOption & 0x04) == 0x04; }
            set
            {
                if(value)
                    _SystemStatusOption |= 0x04;
                else
                    _SystemStatusOption &= ~0x04U & 0xFFU;
            }
        }
        public bool IsStabledStatusSelected
        {
            get { return (_SystemStatusOption & 0x08) == 0x08; }
            set
            {
                if (value)
                    _SystemStatusOption |= 0x08;
                else
                    _SystemStatusOption &= ~0x08U & 0xFFU;
            }
        }
        public bool IsUnStabledStatusSelected
        {
            get { return (_SystemStatusOption & 0x10) == 0x10; }
            set
            {
                if (value)
                    _SystemStatusOption |= 0x10;
                else
                    _SystemStatusOption &= ~0x10U & 0xFFU;
            }
        }
        public bool IsOverrangedStatusSelected
        {
            get { return (_SystemStatusOption & 0x20) == 0x20; }
            set
            {
                if (value)
                    _SystemStatusOption |= 0x20;
                else
                    _SystemStatusOption &= ~0x20U & 0xFFU;
            }
        }

        public bool IsPositiveSupplyPressureOverrangeSelected
        {
            get { return (_SystemStatusOption & 0x40) == 0x40; }
            set
            {
                if (value)
                    _SystemStatusOption |= 0x40;
                else
                    _SystemStatusOption &= ~0x40U & 0xFFFFFFFFU;
            }
        }

        public bool IsVaccumSupplyPressureOverrangeSelected
        {
            get { return (_SystemStatusOption & 0x80) == 0x80; }
            set
            {
                if (value)
                    _SystemStatusOption |= 0x80;
                else
                    _SystemStatusOption &= ~0x80U & 0xFFFFFFFFU;
            }
        }



        public StatusRunningMode(SwitchStatus activeState)
            :base(activeState, ExtendInterfaceRunningMode.Status)
        { }

        /// <summary>
        /// Example: with mask 0x05 (controlling and venting), a controller in Vent status is active
        /// and one in Measure is not.
        /// </summary>
        public override bool IsActive(BaseController controller)
        {
            bool isActive = false;
            if (controller == null)
                return isActive;

            // Each test runs only while nothing has matched yet. The first selected condition that
            // holds decides the result, and later ones are not evaluated.
            if (isActive == false && IsControllingStatusSelected)
                if (controller.Status == ControllerRunningStatus.Control)
                    isActive = true;

            if (isActive == false && IsMeasuringStatusSelected)
                if (controller.Status == ControllerRunningStatus.Measure)
                    isActive = true;

            if (isActive == false && IsVentingStatusSelected)
                if (controller.Status == ControllerRunningStatus.Vent)
                    isActive = true;

            if (isActive == false && IsStabledStatusSelected)
                if (controller.IsControlStable == true)
                    isActive = true;

            if (isActive == false && IsUnStabledStatusSelected)
                if (controller.IsControlStable == false)
                    isActive = true;

            if (isActive == false && IsOverrangedStatusSelected)
                if (controller.IsOverRange == true)
                    isActive = true;

            if(isActive == false && IsPositiveSupplyPressureOverrangeSelected)
                if (controller.IsPositiveSupplyPressureOverRange == true)
                    isActive = true;

            if(isActive == false && IsVaccumSupplyPressureOverrangeSelected)
                if (controller.IsVaccumSupplyPressureOverRange == true)
                    isActive = true;

            return isActive;
        }
    }
}
