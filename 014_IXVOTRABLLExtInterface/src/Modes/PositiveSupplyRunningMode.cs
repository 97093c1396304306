/*
 * Active only while the controller's board reports a high controlling module. With its Closed
 * active state, the output is on then and off otherwise, including when the controller or board is
 * null.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using Microsoft.VisualBasic;
using IXVOTRA.BLL.ExtInterface;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    /// <summary>
    /// 在高压控制模块下, [正气压]供应时继电器吸合, 用来控制"B的电磁阀".
    /// </summary>
    public class PositiveSupplyRunningMode : BaseRunningMode
    {
        public PositiveSupplyRunningMode()
            : base(SwitchStatus.Closed, ExtendInterfaceRunningMode.PositiveSupply)
        {
        }

        public override bool IsActive(BaseController controller)
        {
            if(controller != null && controller.Board != null)
            {
                bool isHighCtrl = controller.Board.IsHighControllingModule;
                if(controller.Board.IsHighControllingModule)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
