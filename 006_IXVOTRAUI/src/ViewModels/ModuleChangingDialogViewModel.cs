/*
 * Backs a confirmation dialog whose confirm command calls ControllerAPI.SetMeasure and then closes
 * the dialog with a true result.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.NngClient.API;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class ModuleChangingDialogViewModel : WindowViewModelMainBase
    {
        /// <summary>
        /// Confirm command
        /// </summary>
        public ICommand ConfirmCommand { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ModuleChangingDialogViewModel()
        {
            ConfirmCommand = new RelayCommand(Confirm);
        }

        /// <summary>
        /// Confirm
        /// </summary>
        private void Confirm()
        {
            // SetMeasure runs before the close request, so the dialog stays open until that call
            // returns.
            ControllerAPI.SetMeasure();
            RaiseCloseRequest(true);
        }
    }
}
