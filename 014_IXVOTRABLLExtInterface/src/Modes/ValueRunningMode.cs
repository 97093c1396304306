/*
 * Base for modes driven by a reference process variable. It adds three status selections, held as
 * bits 0x01, 0x02 and 0x04 of a private mask. IsSystemStatusOptionSelect reports whether any bit
 * is set. Derived modes use it so that an active result also needs the controller to be in a
 * selected status.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public abstract class ValueRunningMode : BaseRunningMode
    {
        public ExtendInterfaceRefProcessVariable RefProcessVar { get; protected set; }

        private uint _SystemStatusOption = 0x00;
        /// <summary>
        /// A nonzero mask means at least one selection is set. For example, selecting only venting
        /// gives 0x04 and true.
        /// </summary>
        public bool IsSystemStatusOptionSelect { get { return _SystemStatusOption != 0x00; } }

        public bool IsControllingStatusSelected
        {
            get { return (_SystemStatusOption & 0x01) == 0x01; }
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
            get { return (_SystemStatusOption & 0x02) == 0x02; }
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
                if (value)
                    _SystemStatusOption |= 0x04;
                else
                    _SystemStatusOption &= ~0x04U & 0xFFU;
            }
        }

        /// <summary>
        /// Leaves every selection cleared, so derived IsActive results are not filtered by status.
        /// </summary>
        protected ValueRunningMode(SwitchStatus activeState, ExtendInterfaceRunningMode mode)
            :this(activeState, mode, false, false, false)
        {

        }

        protected ValueRunningMode(SwitchStatus activeState, ExtendInterfaceRunningMode mode,
            bool isControllingSelect, bool isMeasuringSelect, bool isVentingSelect)
           : base(activeState, mode)
        {
            this.IsControllingStatusSelected = isControllingSelect;
            this.IsMeasuringStatusSelected = isMeasuringSelect;
            this.IsVentingStatusSelected = isVentingSelect;
        }
    }
}
