/*
 * Drives the system service menu, whose titled list of entries opens password-gated or
 * hardware-gated dialogs. The constructor composes the title from two language strings. It
 * registers RefreshTheme and builds SystemShowSettings, which RefreshTheme and ControlCenter
 * rebuild later. Click routes an entry's command to an Open* method. Most Open* methods show the
 * digital keyboard first, map the typed password to a role, and pass that role to the next window.
 * Firmware upgrade is gated on a USB disk being present instead of a password.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngClient.Model;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using EventArgs = System.EventArgs;

namespace IXVOTRA.UI.ViewModels
{
    public class SystemServiceViewModel : WindowViewModelBase
    {

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { this.SetProperty(ref _Title, value); }
        }

        private List<ShowSetting> _SystemShowSettings;
        public List<ShowSetting> SystemShowSettings
        {
            get
            {
                return _SystemShowSettings;
            }
            set
            {
                SetProperty(ref this._SystemShowSettings, value);
            }
        }

        /// <summary>
        /// 按键单击命令
        /// </summary>
        public ICommand ClickCommand { get; private set; }

        public SystemServiceViewModel()
        {
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            LanguageResource language = LanguageHelper.LanguageResource;
            // CombineMultiLanguage joins the "System" and "Service" resource strings into one
            // title.
            Title = CombineMultiLanguage(new List<string>() { language[LanguageConstant.LAN_System], language[LanguageConstant.LAN_Service] });
            // Theme changes rebuild the entry list so names are re-read from the current language
            // resources.
            this.RefreshThemeAction = RefreshTheme;
            RefreshShowContent();
        }

        private void Click(ShowSetting obj)
        {
            // RefreshShowContent builds four entries, so only those four commands can arrive from
            // this list. Maintenance and battery management are accepted but do nothing.
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.OpenSystemCalibration:
                    OpenSystemCalibration();
                    break;
                case SettingPageCommand.OpenAdvancedConfiguration:
                    OpenAdvancedConfiguration();
                    break;
                case SettingPageCommand.OpenRestoreFactory:
                    OpenRestoreFactory();
                    break;
                case SettingPageCommand.OpenFirmwareUpdate:
                    OpenFirmWareUpgrade();
                    break;
                case SettingPageCommand.OpenConfigurationManagement:
                    OpenConfigurationManagement();
                    break;
                case SettingPageCommand.OpenMaintenance:
                    break;
                case SettingPageCommand.OpenBatteryManagement:
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 刷新显示内容
        /// </summary>
        private void RefreshShowContent()
        {

            LanguageResource language = LanguageHelper.LanguageResource;
            // A new list is assigned rather than modified, so SetProperty raises a change
            // notification and the view rebinds.
            SystemShowSettings = new List<ShowSetting>()
            {
                new ShowSetting(){Name =language[LanguageConstant.LAN_SystemCalibration], Icon = "systemCalibration_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenSystemCalibration },
                new ShowSetting(){Name =language[LanguageConstant.LAN_AdvancedConfiguration], Icon = "advancedConfiguration_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenAdvancedConfiguration },
                new ShowSetting(){Name =language[LanguageConstant.LAN_RestoreFactory], Icon = "restoreFactory_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenRestoreFactory },
                new ShowSetting(){Name =language[LanguageConstant.LAN_FirmwareUpdate], Icon = "firmwareUpdate_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenFirmwareUpdate },
            };
        }

        private void RefreshTheme()
        {
            RefreshShowContent();
        }

        #region Common User
        /// <summary>
        /// 打开系统标定
        /// </summary>
        private void OpenSystemCalibration()
        {
            #region Password
            string password = string.Empty;
            // The keyboard validates the entry against the configured password list. Only a true
            // result continues, while false or null skips the calibration window.
            var dr = OpenPasswordKeyboard(ref password);
            if (dr.HasValue && dr.Value)
            {
                // The calibration window takes an NngCalibrationRole, while advanced and
                // configuration management take a PasswordRole. Both come from the same password
                // comparisons.
                NngCalibrationRole userRole = GetUserRole(password);
                SystemCalibrationWindow systemCalibrationWindow = new SystemCalibrationWindow(userRole);
                bool? isOk = systemCalibrationWindow.ShowDialog();
                if (isOk.HasValue && isOk.Value)
                {
                }
            }

            #endregion
            // Runs whether or not the password was accepted, so the menu is rebuilt after every
            // attempt.
            RefreshShowContent();
        }

        /// <summary>
        /// 打开高级配置
        /// </summary>
        private void OpenAdvancedConfiguration()
        {
            #region Password
            string password = string.Empty;
            LanguageResource lang = LanguageHelper.LanguageResource;

            var dr = OpenPasswordKeyboard(ref password);
            if (dr.HasValue && dr.Value)
            {
                PasswordRole userRole = GetPasswordRole(password);
                AdvancedConfigurationView view2 = new AdvancedConfigurationView(userRole);
                bool? isOk = view2.ShowDialog();
            }
            #endregion

        }

        private void OpenRestoreFactory()
        {
            #region Password
            string password = string.Empty;
            var dr = OpenPasswordKeyboard(ref password);
            if (dr.HasValue && dr.Value)
            {
                NngCalibrationRole userRole = GetUserRole(password);
                RestoreFactoryWindow systemCalibrationWindow = new RestoreFactoryWindow();
                bool? isOk = systemCalibrationWindow.ShowDialog();
            }

            #endregion
        }


        /// <summary>
        /// 打开固件升级
        /// </summary>
        private void OpenFirmWareUpgrade()
        {
            //固件升级需要插入U盘
            if (SystemStatusManager.Instance.UDiskIsOnline)
            {
                SelectUpgradeFileWindow view = new SelectUpgradeFileWindow();
                var isOk = view.ShowDialog();
            }
            else
            {
                LanguageResource language = LanguageHelper.LanguageResource;
                var systemSettingWindow = new InformationDialog(language[LanguageConstant.LAN_Tip], language[LanguageConstant.LAN_UDiskIsOfflineTip], false);
                systemSettingWindow.ShowDialog();
            }
        }

        private void OpenConfigurationManagement()
        {
            #region Password
            string password = string.Empty;
            var dr = OpenPasswordKeyboard(ref password);
            if (dr.HasValue && dr.Value)
            {
                PasswordRole userRole = GetPasswordRole(password);
                ConfigurationManagementWindow systemCalibrationWindow = new ConfigurationManagementWindow(userRole);
                bool? isOk = systemCalibrationWindow.ShowDialog();
            }

            #endregion
        }

        /// <summary>
        /// 弹出密码输入窗口
        /// </summary>
        /// <param name="strReturnValue"></param>
        /// <returns></returns>
        private bool? OpenPasswordKeyboard(ref string strReturnValue)
        {
            LanguageResource language = LanguageHelper.LanguageResource;
            string strInputName = language[LanguageConstant.LAN_Password];
            List<string> passwords = SystemConfig.Instance.Passwords;
            string strOutput = language[LanguageConstant.LAN_PasswordIsError];
            // The keyboard receives the prompt, the configured passwords and the error text. The
            // remaining positional arguments are passed as fixed values.
            DigitalKeyboard digitalKeyboard = new DigitalKeyboard(strInputName, string.Empty, 0, false, true, false, false, passwords, true, strOutput);
            bool? systemCalibration = digitalKeyboard.ShowDialog();
            // Copies the keyboard's ReturnValue into the caller's variable even when the dialog
            // was cancelled. Callers check the returned result before using it.
            strReturnValue = digitalKeyboard.ReturnValue;
            return systemCalibration;
        }

        /// <summary>
        /// 获取密码权限
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        private PasswordRole GetPasswordRole(string password)
        {
            // Comparisons run in the order User, Manufacturer, Engineer, and the first match wins.
            // A password matching none of them falls back to User, and if two configured passwords
            // are equal, the earlier role is chosen.
            PasswordRole passwordRole = PasswordRole.User;
            if (password == SystemConfig.Instance.UserPassword)
                passwordRole = PasswordRole.User;
            else if (password == SystemConfig.Instance.ManufacturerPassword)
                passwordRole = PasswordRole.Manufacturer;
            else if (password == SystemConfig.Instance.EngineerPassword)
                passwordRole = PasswordRole.Engineer;
            return passwordRole;
        }

        /// <summary>
        /// 获取Nng用户的角色
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        private NngCalibrationRole GetUserRole(string password)
        {
            // Same order and fallback as GetPasswordRole, but produces the NngCalibrationRole used
            // by the calibration windows.
            NngCalibrationRole passwordRole = NngCalibrationRole.User;
            if (password == SystemConfig.Instance.UserPassword)
                passwordRole = NngCalibrationRole.User;
            else if (password == SystemConfig.Instance.ManufacturerPassword)
                passwordRole = NngCalibrationRole.Manufacturer;
            else if (password == SystemConfig.Instance.EngineerPassword)
                passwordRole = NngCalibrationRole.Engineer;
            return passwordRole;
        }
        #endregion
        /// <summary>
        /// Keeps the base class behaviour, then rebuilds the list afterwards.
        /// </summary>
        public override void ControlCenter()
        {
            base.ControlCenter();
            RefreshShowContent();
        }
    }

}
