/*
 * Holds the controller's live feature values for the liquid controller; at present this is only
 * the internal pump's vacuum ability, as a percent.
 */
using IXVOTRA.Common;
using IXVOTRA.DataCenter;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Liquid
{
    public struct ControllerLiveFeatures
    {
        float _InternalPumpVacuumAbilityPercent;

        public float InternalPumpVacuumAbilityPercent
        {
            get { return _InternalPumpVacuumAbilityPercent; }
            set { _InternalPumpVacuumAbilityPercent = value; }
        }
    }
}
