/*
 * Reads the pressure medium from the system API once at construction and exposes it as the
 * bindable IsWaterMedium flag.
 */
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class MaintenanceFluidChangeViewModel : WindowViewModelBase
    {
        private bool _IsWaterMedium;

        /// <summary>
        /// 压力介质是否是水，否则是乳化液
        /// </summary> 
        public bool IsWaterMedium
        {
            get { return _IsWaterMedium; }
            set { SetProperty(ref _IsWaterMedium, value); }
        }

        public MaintenanceFluidChangeViewModel()
        {
            var pressureMedium = SystemAPI.GetPressureMedium();
            // Only code 1 sets the flag; every other value leaves it false.
            this.IsWaterMedium = pressureMedium == 1;
        }
    }
}
