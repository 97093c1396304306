/*
 * Edits the tare setting: an enabled flag and a tare value with its unit. The setup is loaded once
 * from CommonData, and the commands change its Tare part in memory. ControllerAPI.SetTare then
 * sends the flag, value and unit id together. Back and home save and then leave whatever the
 * result; Save closes only after a successful write.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.UI.MasterStyle;
using System.Windows;
using System.Windows.Input;


namespace IXVOTRA.UI.ViewModels
{
    public class TareSettingViewModel: WindowViewModelBase
    {
 
        #region Command

        public ICommand ChangeEnabledCommand { get; private set; }
        public ICommand EditTareValueCommand { get; private set; }

        #endregion

        #region Data

        /// <summary>
        /// Control setup shared by both commands; only its Tare part is used.
        /// </summary>
        private ControlSetupInfo _MeasureSetupInfo;

        public ControlSetupInfo MeasureSetupInfo
        {
            get { return _MeasureSetupInfo; }
            set { SetProperty(ref _MeasureSetupInfo, value); }
        }

        #endregion

        public TareSettingViewModel()
        {
            ChangeEnabledCommand = new RelayCommand(ChangeEnabled);
            EditTareValueCommand = new RelayCommand(EditTareValue);
            //控制设置
            MeasureSetupInfo = CommonData.GetControlSetupInfo();
        }


        #region  Command function

        /// <summary>
        /// 使能回调
        /// </summary>
        private void ChangeEnabled()
        {
            // Flips the flag in memory only; it reaches the controller on the next save.
            MeasureSetupInfo.Tare.Enabled = !MeasureSetupInfo.Tare.Enabled;
        }

        private void EditTareValue()
        {
            var language = LanguageHelper.LanguageResource;

            string strUnit = " " + MeasureSetupInfo.Tare.TareUnitText;
            // Tare values are limited to ±999999 in the tare unit.
            ValueRangeType value = new ValueRangeType(-999999, 999999, strUnit);
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(language["LAN_TareValue"], value, MeasureSetupInfo.Tare.TareValue.ToString());
            if (digitalKeyboard.ShowDialog() == true)
            {
                // Stores the parsed number but builds the text from the keyboard string, so an
                // entry of "12.0" shows "12.0" followed by the unit.
                MeasureSetupInfo.Tare.TareValue = double.Parse(digitalKeyboard.ReturnValue);
                MeasureSetupInfo.Tare.TareValueText = digitalKeyboard.ReturnValue + strUnit;
            }
        }

   
        public override void GoBack()
        {
            // A failed save shows a dialog, yet the page still closes.
            SaveData();
            this.RaiseCloseRequest(true);
        }

        public override void GoHomepage()
        {
            SaveData();
            base.GoHomepage();
        }



        private void SaveData()
        {
            bool result = ControllerAPI.SetTare(MeasureSetupInfo.Tare.Enabled,
                        MeasureSetupInfo.Tare.TareValue, MeasureSetupInfo.Tare.TareUnitId);
            if (!result)
            {
                var language = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(language["LAN_Tip"], CombineMultiLanguage(new() { language["LAN_Save"], language["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
        }
        public override void Save()
        {
            // Closes only on success, so the user can retry after a failed write.
            bool result = ControllerAPI.SetTare(MeasureSetupInfo.Tare.Enabled,
                        MeasureSetupInfo.Tare.TareValue, MeasureSetupInfo.Tare.TareUnitId);
            if (!result)
            {
                var language = LanguageHelper.LanguageResource;
                InformationDialog dialog = new InformationDialog(language["LAN_Tip"], CombineMultiLanguage(new() { language["LAN_Save"], language["LAN_Failed"] }), false);
                dialog.ShowDialog();
            }
            else
            {
                this.RaiseCloseRequest(true);
            }
        }

        #endregion



    }
}
