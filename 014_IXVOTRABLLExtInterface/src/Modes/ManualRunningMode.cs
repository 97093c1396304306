/*
 * Fixed-level mode: assigning it forces the pin to the given state once and stops Execute from
 * changing it. IsActive always reports true.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public class ManualRunningMode : BaseRunningMode
    {
        public ManualRunningMode(SwitchStatus activeState)
            :base(activeState, ExtendInterfaceRunningMode.Manual)
        { }

        public override bool IsActive(BaseController controller)
        {
            return true;
        }
    }
}
