/*
 * Backs a hint window with no state, commands or behavior of its own.
 */
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public  class AccumulatorInflationHintViewModel : WindowViewModelBase
    {
        public AccumulatorInflationHintViewModel()
        {
        }
    }
}
