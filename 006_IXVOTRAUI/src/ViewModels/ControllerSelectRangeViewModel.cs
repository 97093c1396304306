/*
 * A window view model with no members of its own; all its behavior comes from WindowViewModelBase.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class ControllerSelectRangeViewModel : WindowViewModelBase
    {
        public ControllerSelectRangeViewModel() : base()
        {
        }
    }
}
