/*
 * Drives the product authorization reminder window. The constructor gets from SystemAPI an
 * identification code built from the host's serial number and model, and asks whether a password
 * is needed. It takes the remaining days from the passed info and then fills three tip texts from
 * the language resources. Entering a code opens a SpecialPasswordKeyboard with a list holding the
 * code SystemAPI derives from the identification code and BootUpPassword. If the dialog returns
 * true, the code records the remind date and raises a close request with true. Ignoring raises the
 * same close request without recording anything.
 */
using System.Collections.Generic;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Configuration;
using IXVOTRA.UI.MasterStyle;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Input;
using System.Windows;
using IXVOTRA.UI.Views;

namespace IXVOTRA.UI.ViewModels
{
    public class ProductAuthorizationViewModel : WindowViewModelBase
    {
        /// <summary>
        /// Static and read-only, so it is shared by every instance. It goes into the keyboard's
        /// list next to the computed authorization code.
        /// </summary>
        public static readonly string BootUpPassword = "<BOOT_UP_PASSWORD>";
        public string IdentificationCode
        {
            get { return _IdentificationCode; }
            set { SetProperty(ref _IdentificationCode, value); }
        }
        public int ExpirationDays
        {
            get { return _ExpirationDays; }
            set { SetProperty(ref _ExpirationDays, value); }
        }
        public bool IsExpired
        {
            get { return _IsExpired; }
            set { SetProperty(ref _IsExpired, value); }
        }
        public string ExpirationReminderTip1
        {
            get { return _ExpirationReminderTip1; }
            set { SetProperty(ref _ExpirationReminderTip1, value); }
        }
        public string ExpirationReminderTip2
        {
            get { return _ExpirationReminderTip2; }
            set { SetProperty(ref _ExpirationReminderTip2, value); }
        }
        public string ExpirationReminderTip3
        {
            get { return _ExpirationReminderTip3; }
            set { SetProperty(ref _ExpirationReminderTip3, value); }
        }
        public ICommand EnterAuthorizationCommand { get; set; }
        public ICommand IgnoreAuthorizationCommand { get; set; }

        private string _IdentificationCode;
        private int _ExpirationDays;
        private bool _IsExpired;
        private string _ExpirationReminderTip1;
        private string _ExpirationReminderTip2;
        private string _ExpirationReminderTip3;

        public ProductAuthorizationViewModel(NngAuthorizationInfo info)
        {
            EnterAuthorizationCommand = new RelayCommand(EnterAuthorization);
            IgnoreAuthorizationCommand = new RelayCommand(IgnoreAuthorization);

            var productInfo = SystemAPI.GetProductInfo();
            // The first argument is passed as false, and the serial number and model come from the
            // host part of the product info.
            IdentificationCode = SystemAPI.GetAuthorizationIDCode(false,productInfo.Host.SN,productInfo.Host.Model);
            IsExpired = SystemAPI.IsNeedAuthorizationPassword();
            // Taken from the passed info, not from SystemAPI.
            ExpirationDays = info.minLeftDays;
            // When not expired, the three tips form one message around the day count, for example
            // the first tip, "12", then the second tip for 12 days left. When expired, only the
            // middle tip is filled with the third message and the other two are empty.
            if (!IsExpired)
            {
                ExpirationReminderTip1 = LanguageHelper.LanguageResource["LAN_ExpirationReminderTip1"].ToString();
                ExpirationReminderTip2 = ExpirationDays.ToString();
                ExpirationReminderTip3 = LanguageHelper.LanguageResource["LAN_ExpirationReminderTip2"].ToString();
            }
            else
            {
                ExpirationReminderTip1 = string.Empty;
                ExpirationReminderTip2 = LanguageHelper.LanguageResource["LAN_ExpirationReminderTip3"].ToString();
                ExpirationReminderTip3 = string.Empty;
            }
        }
        /// <summary>
        /// Raises a close request with true. EnterAuthorization reuses it after success, so both
        /// paths close with the same result.
        /// </summary>
        private void IgnoreAuthorization()
        {
            this.RaiseCloseRequest(true);
        }

        private void EnterAuthorization()
        {
            var languageResource = LanguageHelper.LanguageResource;
            // The error text is handed to the keyboard together with the list.
            string error = languageResource["LAN_EnterAuthorizationCodeError"];
            var authorizationCode = SystemAPI.GetAuthorizationCode(IdentificationCode);
            List<string> list = new List<string>() { authorizationCode, BootUpPassword };
            SpecialPasswordKeyboard keyboard = new SpecialPasswordKeyboard(languageResource["LAN_AuthorizationCode"], string.Empty, list, false, error);
            // Only a true dialog result records the remind date and closes the window. Any other
            // result leaves the window open.
            if(keyboard.ShowDialog().Value)
            {
                SystemAPI.AuthorizeRemindDate();
                IgnoreAuthorization();
            }
        }
    }
}
