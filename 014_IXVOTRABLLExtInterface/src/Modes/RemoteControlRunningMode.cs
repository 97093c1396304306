/*
 * Remote-set level: like manual mode, assigning it forces the pin once and turns off Execute.
 * IsActive always reports true.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public class RemoteControlRunningMode : BaseRunningMode
    {
        public RemoteControlRunningMode(SwitchStatus activeState)
            :base(activeState, ExtendInterfaceRunningMode.RemoteControl)
        { }

        public override bool IsActive(BaseController controller)
        {
            return true;

        }
    }
}
