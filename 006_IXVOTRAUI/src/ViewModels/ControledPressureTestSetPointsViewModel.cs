/*
 * Window view model with no state of its own; its Cancel override simply runs the base
 * cancellation.
 */
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    internal class ControledPressureTestSetPointsViewModel : WindowViewModelBase
    {
        public ControledPressureTestSetPointsViewModel()
        {

        }
        protected override void Cancel()
        {
            base.Cancel();
        }
    }
}
