/*
 * Active only during venting, once pressure drops below the option's opened limit. For water or
 * oil, the average change rate over the configured seconds must also be below its limit, and any
 * other medium never activates. The active state is Opened, so Execute writes the pin off while
 * active and on otherwise.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public class ZeroReturnerRunningMode : BaseRunningMode
    {
        public ZeroReturnerOption Option { get; set; }
         
        public ZeroReturnerRunningMode(ZeroReturnerOption option)
            :base(SwitchStatus.Opened, ExtendInterfaceRunningMode.ZeroReturner)
        {
            this.Option = option;
        }

        public override bool IsActive(BaseController controller)
        {
            bool isActive = false;
            if (controller == null)
                return isActive;

            //只有排空时才有效
            if(controller.Status == ControllerRunningStatus.Vent)
            {
                if(Option.Medium == PressureMedium.Gas)
                {
                    if(controller.PressurekPa < Option.OpenedLimitPressurekPa)
                    {
                        isActive = true;
                    }
                }
                else if(Option.Medium == PressureMedium.Water || Option.Medium == PressureMedium.Oil)
                {
                    if (controller.PressurekPa < Option.OpenedLimitPressurekPa)
                    {
                        // The rate is computed only after the pressure check passes, so the
                        // calculator is not called for readings at or above the limit.
                        float rate = controller.Board.PressureChangeRateCalculator.CalculateAvgRateKpaPerSecond(Option.PressureChangeRateCalcTimeSeconds);
                        if (rate < Option.PressureChangeRateLimit_kPaPerSecond)
                            isActive = true;
                    }
                }
            }

            return isActive;
        }
    }
}
