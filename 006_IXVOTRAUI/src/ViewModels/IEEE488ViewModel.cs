/*
 * Shows and edits the IEEE488 (GPIB) address through the communication API, reading it at
 * construction and again after each successful change.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using MaterialDesignThemes.Wpf;
using MaterialDesignThemesBase;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class IEEE488ViewModel : WindowViewModelMainBase
    {
        private string _Address = string.Empty;
        public string Address { get => _Address; set => SetProperty(ref _Address, value); }

        public IRelayCommand EditAddressCommand { get; private set; }

        public IEEE488ViewModel()
        {
            EditAddressCommand = new RelayCommand(EditAddress);
            GetCurrentAddress();
        }

        /// <summary>
        /// 获取IEE488 地址
        /// </summary>
        private void GetCurrentAddress()
        {
            // With no GPIB info, the address keeps its previous value, which is the empty string
            // at first.
            NngGPIBInfo gpibInfo = CommunicationAPI.GetGPIBInfo();
            if (gpibInfo != null)
            {
                this.Address = gpibInfo.Address.ToString();
            }
        }

        private void EditAddress()
        {
            LanguageResource LanResource = LanguageHelper.LanguageResource;

            // The keyboard is given a range of 1 to 30 and the current address.
            DigitalKeyboard window = new DigitalKeyboard("IEEE488", new ValueRangeType(1, 30, string.Empty, true, true), this.Address, 0, false, false);

            if (window.ShowDialog().Value)
            {
                // On success the address is read back from the device instead of being taken from
                // the typed text; on failure a dialog is shown and the old value stays.
                var ret = CommunicationAPI.SetGPIBInfo(int.Parse(window.ReturnValue));
                if (!ret)
                {
                    InformationDialog inform = new InformationDialog(LanResource["LAN_Tip"], CombineMultiLanguage(new List<string>() { LanResource["LAN_Setting"], LanResource["LAN_Failed"] }), false);
                    inform.ShowDialog();
                    return;
                }
                else
                {
                    GetCurrentAddress();
                }
            }
        }
    }
}
