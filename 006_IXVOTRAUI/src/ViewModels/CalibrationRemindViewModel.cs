/*
 * Edits the calibration reminder times for the internal, external and barometer modules. The
 * constructor reads the current configuration once, wraps each time in a
 * CalibrationRemindConfigModel with a localized label, and sets the external and barometer enable
 * flags from live controller data. Leaving the page through GoBack or GoHomepage writes all three
 * times back before navigating.
 */
using Configuration;
using IXVOTRA.NngClient.API.Module;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.NngClient.API;

namespace IXVOTRA.UI.ViewModels
{
    public class CalibrationRemindViewModel : WindowViewModelBase
    {
        public CalibrationRemindConfigModel InnerCalibrationRemindConfigModel { get; set; }
        public CalibrationRemindConfigModel ExterCalibrationRemindConfigModel { get; set; }
        public CalibrationRemindConfigModel ATMCalibrationRemindConfigModel { get; set; }

        bool _ExModuleEnable;
        public bool ExModuleEnable
        {
            get=>_ExModuleEnable;
            set=>SetProperty(ref _ExModuleEnable,value);
        }

        bool _AtModuleEnable;
        public bool AtModuleEnable
        {
            get=>_AtModuleEnable;
            set=>SetProperty(ref _AtModuleEnable,value);
        }

        public CalibrationRemindViewModel()
        {
            var times = ModuleAPI.GetModuleCalibrationRemindConfig();
            var lanRes = LanguageHelper.LanguageResource;

            InnerCalibrationRemindConfigModel = new CalibrationRemindConfigModel(times.InnerModuleRemindTime,lanRes[LanKeyStrings.LAN_RunningInfo_Int]);
            ExterCalibrationRemindConfigModel = new CalibrationRemindConfigModel(times.ExterModuleRemindTime,lanRes[LanKeyStrings.LAN_RunningInfo_Ext]);
            ATMCalibrationRemindConfigModel = new CalibrationRemindConfigModel(times.ATMModuleRemindTime, lanRes[LanKeyStrings.LAN_BarometerModule]);

            var liveData = ControllerAPI.GetLiveData();
            
            // When no live data is returned, both enable flags stay false.
            if (liveData is not null)
            {
                ExModuleEnable = liveData.IsExternalModuleOnline;

                AtModuleEnable = liveData.ATMIsOnline;
            }

        }

        /// <summary>
        /// Saves before calling the base navigation, so the settings are sent every time the page
        /// is left this way, even if nothing changed.
        /// </summary>
        public override void GoBack()
        {
            NngModuleCalibrationRemind val = new NngModuleCalibrationRemind
            {
                InnerModuleRemindTime = InnerCalibrationRemindConfigModel.ToRemindTimeConfig(),
                ExterModuleRemindTime = ExterCalibrationRemindConfigModel.ToRemindTimeConfig(),
                ATMModuleRemindTime = ATMCalibrationRemindConfigModel.ToRemindTimeConfig()
            };
            ModuleAPI.SetModuleCalibrationRemindConfig(val);
            base.GoBack();
        }

        /// <summary>
        /// Mirrors GoBack for home navigation; both methods must build the same three fields, or
        /// one exit path would save a different configuration.
        /// </summary>
        public override void GoHomepage()
        {
            NngModuleCalibrationRemind val = new NngModuleCalibrationRemind
            {
                InnerModuleRemindTime = InnerCalibrationRemindConfigModel.ToRemindTimeConfig(),
                ExterModuleRemindTime = ExterCalibrationRemindConfigModel.ToRemindTimeConfig(),
                ATMModuleRemindTime = ATMCalibrationRemindConfigModel.ToRemindTimeConfig(),
            };            
            ModuleAPI.SetModuleCalibrationRemindConfig(val);
            base.GoHomepage();
        }

    }
    
}
