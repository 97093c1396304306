/*
 * IsActive is always false, and this mode kind stays under automatic execution. An output set to
 * it is therefore driven to the inverse of Closed, that is off, on every pass.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public class GasLiquidSeparatorRunningMode : BaseRunningMode
    {
        public GasLiquidSeparatorRunningMode()
            : base(SwitchStatus.Closed,  ExtendInterfaceRunningMode.GasLiquidSeparator)
        {
        }

        public override bool IsActive(BaseController controller)
        {
            return false;
        }
    }
}
