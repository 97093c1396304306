/*
 * Shows each authorization slot's expiry date, remaining days and state, and lets the user switch
 * authorization on or off, pick a new expiry date or reset a slot. The constructor loads the
 * localized state texts and then builds one row per entry of AuthorizedDates, numbering the rows
 * from 1. Each write first reads the whole NngAuthorizationInfo again, changes part of it and
 * sends it back with SetAuthorizationInfo. The enable flag is sent with Index 0, and a date change
 * with the row ID.
 */
using CommunityToolkit.Mvvm.Input;
using Framework;
using IXVOTRA.NngClient;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace IXVOTRA.UI.ViewModels
{
    class AuthorizationEditViewModel : MasterStyle.WindowViewModelBase
    {
        /// <summary>
        /// Dates are shown as yyyy/MM/dd. A date on the same day as DateTime.MaxValue stands for no
        /// date and is shown with the dash placeholders instead.
        /// </summary>
        const string dateFormat = "yyyy/MM/dd";
        const string DefaultDateFormat = "------";
        const string DefaultLeftDateFormat = "---";
        private bool _Enable;
        public bool Enable
        {
            get => _Enable;
            set
            {
                SetProperty(ref _Enable, value);
            }
        }

        private ObservableCollection<AuthorizationEditInfo> _AuthorizationEditInfos;
        public ObservableCollection<AuthorizationEditInfo> AuthorizationEditInfos
        {
            get => _AuthorizationEditInfos;
            set
            {
                SetProperty(ref _AuthorizationEditInfos, value);
            }
        }

        /// <summary>
        /// 重置命令
        /// </summary>
        public ICommand ResetCommand { get; set; }
        /// <summary>
        /// 使能商业授权命令
        /// </summary>
        public ICommand EnableAuthorizationCommand { get; set; }
        /// <summary>
        /// 修改授权到期日命令
        /// </summary>
        public ICommand EditExpirationDateCommand { get; set; }
        private string Unauthorized = string.Empty;
        private string Authorized = string.Empty;
        public AuthorizationEditViewModel()
        {
            ResetCommand = new RelayCommand<AuthorizationEditInfo>(Reset);
            EnableAuthorizationCommand = new RelayCommand(EnableAuthorization);
            EditExpirationDateCommand = new RelayCommand<AuthorizationEditInfo>(EditExpirationDate);
            Unauthorized = Configuration.LanguageHelper.LanguageResource["LAN_Unauthorized"].ToString();
            Authorized = Configuration.LanguageHelper.LanguageResource["LAN_Authorized"].ToString();
            InitAuthorizationEditInfo();
        }

        private void EditExpirationDate(AuthorizationEditInfo info)
        {
            var win = new Framework.DatePickerDialog();
            // The picker starts at the time reported by SystemAPI rather than the local clock.
            win.SelectDate = NngClient.API.SystemAPI.GetDateTime().DateTimeNow;
            if (win.ShowDialog() == true && win.SelectDate != null)
            {
                // The new date is passed as both current and old value, so SetDateInfo clears the
                // old-date text.
                SetDateInfo(win.SelectDate, win.SelectDate, info);
                NngAuthorizationInfo nngAuthorizationInfo = IXVOTRA.NngClient.API.SystemAPI.ReadAuthorizationInfo();

                // Row IDs start at 1, so row ID 3 writes list slot 2; the current and the old date
                // slot both get the new value.
                nngAuthorizationInfo.AuthorizedDates[info.ID - 1] = win.SelectDate;
                nngAuthorizationInfo.Old_AuthorizedDates[info.ID - 1] = win.SelectDate;
                nngAuthorizationInfo.Index = info.ID;
                info.ExpirationLeftDays = GetLeftDays(win.SelectDate);
                IXVOTRA.NngClient.API.SystemAPI.SetAuthorizationInfo(nngAuthorizationInfo);
            }
        }

        private void EnableAuthorization()
        {
            NngAuthorizationInfo nngAuthorizationInfo = IXVOTRA.NngClient.API.SystemAPI.ReadAuthorizationInfo();
            nngAuthorizationInfo.Enabled = Enable;
            nngAuthorizationInfo.Index = 0;
            IXVOTRA.NngClient.API.SystemAPI.SetAuthorizationInfo(nngAuthorizationInfo);
        }

        private void Reset(AuthorizationEditInfo info)
        {
            IXVOTRA.NngClient.API.SystemAPI.ResetAuthorizationDate(info.ID);
            // Passing MaxValue for both arguments shows the dash placeholder, and because the two
            // are equal the old date is left empty.
            SetDateInfo(DateTime.MaxValue, DateTime.MaxValue, info);
            info.ExpirationLeftDays = DefaultLeftDateFormat;
            info.IsAuthorized = Unauthorized;
        }

        private void InitAuthorizationEditInfo()
        {
            AuthorizationEditInfos=new ObservableCollection<AuthorizationEditInfo>();
            NngAuthorizationInfo nngAuthorizationInfo = IXVOTRA.NngClient.API.SystemAPI.ReadAuthorizationInfo();
            ResourceDictionary resource = Application.Current.Resources;
            // Old_AuthorizedDates and AuthorizedList are read at the same index, so each needs at
            // least as many entries as AuthorizedDates.
            for (int i = 0; i < nngAuthorizationInfo.AuthorizedDates.Count; i++) {
                var date = nngAuthorizationInfo.AuthorizedDates[i];
                DateTime old =nngAuthorizationInfo.Old_AuthorizedDates[i];
                AuthorizationEditInfos.Add(new AuthorizationEditInfo()
                {
                    ID = i + 1,
                    ExpirationLeftDays = GetLeftDays(date),
                    IsAuthorized = nngAuthorizationInfo.AuthorizedList[i] ? Authorized : Unauthorized,
                    AuthorizedColor = nngAuthorizationInfo.AuthorizedList[i] ? (Brush)resource["CommonTextContentColor"] : (Brush)resource["CommonTextNameColor"],

                }) ; 
                // The collection was newly created above, so index i is the row just added.
                SetDateInfo(date,old , AuthorizationEditInfos[i]);
            }
            Enable = nngAuthorizationInfo.Enabled;

        }

        private string  GetLeftDays(DateTime AuthorizedDate)
        {
            // Counts whole days from today's midnight, truncated toward zero: a date 10 days ahead
            // gives "10", a date already past gives a negative number, and the no-date value gives
            // "---".
            if (AuthorizedDate.Date == DateTime.MaxValue.Date) return DefaultLeftDateFormat;
            int leftDays = (int)(AuthorizedDate- DateTime.Today).TotalDays;
            return leftDays.ToString();
        }

        private void SetDateInfo(DateTime date,DateTime old,AuthorizationEditInfo info)
        {
            info.ExpirationDate = date.Date == DateTime.MaxValue.Date ? DefaultDateFormat : date.ToString(dateFormat);
            // The old date is shown only when it differs from the current one and is a real date.
            // Equal values, or an old value of MaxValue, give an empty string.
            if (date == old)
            {
                info.Old_ExpirationDate = string.Empty;
            }
            else
            {
                info.Old_ExpirationDate = old.Date == DateTime.MaxValue.Date ? string.Empty: old.ToString(dateFormat);
            }

        }


    }
}
