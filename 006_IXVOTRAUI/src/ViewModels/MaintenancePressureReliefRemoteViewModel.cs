/*
 * Shows the controller's status and progress for a pressure-relief maintenance step run remotely.
 * The constructor subscribes ReceiveLiveData to controller samples, which copy status and progress
 * into the bound LiveData, and OnClosed removes that subscription. GoBack first closes the process
 * item for the stored role through SystemAPI, then navigates back.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class MaintenancePressureReliefRemoteViewModel : WindowViewModelBase
    {
        ProcessItem _ProcessItem;
        NngCalibrationRole _Role;
        public MaintenancePressureReliefRemoteViewModel(ProcessItem processItem, 
            NngCalibrationRole role)
        {
            _ProcessItem = processItem;
            _Role = role;
            // Progress starts at 0, so an earlier value is not shown before the first sample
            // arrives.
            LiveData.ControlExecutinngProgress = 0;
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived += ReceiveLiveData;
        }

        string _Title = string.Empty;
        public string Title
        {
            get => _Title;
            set
            {
                SetProperty(ref _Title, value);
            }
        }

        LiveData _LiveData = new LiveData();
        public LiveData LiveData
        {
            get => _LiveData;
            set
            {
                SetProperty(ref _LiveData, value);
            }
        }

        private void ReceiveLiveData(IXVOTRA.NngClient.Model.LiveData liveData)
        {
            LiveData.ControlStatus = liveData.ControlStatus;
            LiveData.ControlExecutinngProgress = liveData.ControlExecutinngProgress;
        }

        /// <summary>
        /// isBack picks the final controller command: measure by default, vent when true. Either
        /// way the handler is removed and progress is reset.
        /// </summary>
        private void StopTest(bool isBack = false)
        {
            if(!isBack)
                IXVOTRA.NngClient.API.ControllerAPI.SetMeasure();
            else
                IXVOTRA.NngClient.API.ControllerAPI.SetVent();

            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            LiveData.ControlExecutinngProgress = 0;
        }

        public override void GoBack()
        {
            SystemAPI.CloseProcessItem(_ProcessItem, _Role);
            base.GoBack();
        }

        /// <summary>
        /// The window is also closed by the remote stop event, not only by GoBack, so the handler
        /// is removed here.
        /// </summary>
        public override void OnClosed(EventArgs e)
        {
            IXVOTRA.NngClient.API.ControllerAPI.LiveDataReceived -= ReceiveLiveData;
            base.OnClosed(e);
        }
    }
}
