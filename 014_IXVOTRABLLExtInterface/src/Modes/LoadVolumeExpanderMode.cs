/*
 * DOInterface turns off automatic execution for this mode kind, so assigning it sets the output to
 * the given state once. IsActive always reports true.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using Microsoft.VisualBasic;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    /// <summary>
    /// Load Volume Expander
    /// </summary>
    public class LoadVolumeExpanderMode : BaseRunningMode
    {
        public LoadVolumeExpanderMode(SwitchStatus activeState)
            : base(activeState, ExtendInterfaceRunningMode.LoadVolumeExpander)
        {
        }

        public override bool IsActive(BaseController controller)
        {
            return true;
        }
    }
}
