/*
 * Builds the maintenance menu tiles and routes a tapped tile to the matching modal window. The
 * constructor wires ClickCommand and fills SystemShowSettings once via RefreshShowContent,
 * choosing a longer tile set when the controller reports liquid control. Click switches on each
 * tile's SettingPageCommand, and for the shared OpenMaintenance command also on its
 * CommandParameter string. The diagnose test and extended windows first ask for a password through
 * a numeric keyboard, then map it to a calibration role that is passed to the opened window.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Views;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class MaintenanceViewModel : WindowViewModelBase
    {
        public ICommand ClickCommand { get; private set; }

        /// <summary>
        /// Created up front so RefreshShowContent can read Count before anything is assigned; the
        /// view binds to this one instance.
        /// </summary>
        private ObservableCollection<ShowSetting> _SystemShowSettings = new ObservableCollection<ShowSetting>();
        public ObservableCollection<ShowSetting> SystemShowSettings
        {
            get { return _SystemShowSettings; }
            set { SetProperty(ref _SystemShowSettings, value); }
        }

        public MaintenanceViewModel()
        {
            // The command hands the tapped ShowSetting to Click, which reads its
            // SettingPageCommand and CommandParameter.
            ClickCommand = new RelayCommand<ShowSetting>(this.Click);

            RefreshShowContent();
        }

        /// <summary>
        /// Clears and refills the tiles from the current language resources, so calling it again
        /// rebuilds the list with fresh texts. With liquid control eight tiles are added, otherwise
        /// only pressure relief, front door and diagnose test.
        /// </summary>
        private void RefreshShowContent()
        {
            var language = LanguageHelper.LanguageResource;

            // Clearing rather than replacing keeps the same bound collection, and the view is told
            // of the change through its reset and add notifications.
            if (SystemShowSettings.Count > 0)
                SystemShowSettings.Clear();

            if(NngClient.API.ControllerAPI.IsLiquidControl)
            {
                // Three tiles share OpenMaintenance; the CommandParameter strings here must match
                // the literals compared in Click, or the tap does nothing.
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_MaintenanceFluidChange"], Icon = "maintenanceFluidChange_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance, CommandParameter = "MaintenanceFluidChange" });
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_PistonMaintenance"], Icon = "pistonMaintenance_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.PistonMaintenance });
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_SystemPressureRelief"], Icon = "maintenancePressureRelief_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.MaintenancePressureRelief });
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_AccumulatorMaintenance"], Icon = "accumulatorInflation_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenAccumulatorInflation });
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_AuxiliaryAspiration"], Icon = "auxiliaryAspiration_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance, CommandParameter = "AuxiliaryAspiration" });
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_FrontDoorSettings"], Icon = "FrontDoor_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_FrontDoor });
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_SystemPurge"], Icon = "systemPurge_Maintenance_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance, CommandParameter = "SystemPurge" });
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_DiagnoseTest"], Icon = "diagnoseTest_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest });
            }
            else
            {
                // Without liquid control the fluid, piston, accumulator, aspiration and purge
                // tiles are left out, so Click never receives their commands from this list.
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_SystemPressureRelief"], Icon = "maintenancePressureRelief_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.MaintenancePressureRelief });
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_FrontDoorSettings"], Icon = "FrontDoor_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_FrontDoor });
                SystemShowSettings.Add(new ShowSetting() { Name = language["LAN_DiagnoseTest"], Icon = "diagnoseTest_SysSet_DrawingImage", SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest });
            }
        }

        /// <summary>
        /// A command with no case, or an OpenMaintenance tile whose parameter matches none of the
        /// three strings, falls through without opening anything.
        /// </summary>
        private void Click(ShowSetting obj)
        {
            switch (obj.SettingPageCommand)
            {
                case SettingPageCommand.OpenMaintenance:
                    {
                        // Static object.Equals dispatches to string equality, so the boxed
                        // CommandParameter is compared by value, not by reference.
                        if (Equals(obj.CommandParameter, "MaintenanceFluidChange"))//流体更换
                        {
                            MaintenanceFluidChange();
                        }
                        else if (Equals(obj.CommandParameter, "AuxiliaryAspiration"))//辅助吸气
                        {
                            AuxiliaryAspiration();
                        }
                        else if (Equals(obj.CommandParameter, "SystemPurge"))//系统吹扫
                        {
                            SystemPurge();
                        }
                        break;
                    }
                case SettingPageCommand.MaintenancePressureRelief:
                    {
                        MaintenancePressureRelief();
                        break;
                    }
                case SettingPageCommand.OpenAccumulatorInflation:
                    {
                        OpenAccumulatorInflation();
                        break;
                    }
                case SettingPageCommand.PistonMaintenance:
                    {
                        PistonMaintenance();
                        break;
                    }
                case SettingPageCommand.OpenMaintenance_DiagnoseTest:
                    {
                        DiagnoseTest();
                        break;
                    }
                case SettingPageCommand.OpenMaintenance_More:
                    {
                        OpenMore();
                        break;
                    }
                case SettingPageCommand.OpenMaintenance_FrontDoor:
                    {
                        OpenFrontDoor();
                        break;
                    }
            }
        }

        /// <summary>
        /// 流体更换
        /// </summary>
        private void MaintenanceFluidChange()
        {
            // ShowDialog blocks this handler until the window closes; the dialog result is not
            // used.
            var window = new MaintenanceFluidChangeWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// 管路压力放空
        /// </summary>
        private void MaintenancePressureRelief()
        {
            var window = new MaintenancePressureReliefWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// 蓄能器放气至0
        /// </summary>
        private void OpenAccumulatorInflation()
        {
            var window = new AccumulatorMaintenanceWindow();
            window.ShowDialog();
        }

        private void PistonMaintenance()
        {
            var window = new PistonMaintenanceWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// Asks for a password first; only a dialog result of true leads on, and the typed text
        /// then picks the role handed to the diagnose test window. A null or false result opens
        /// nothing.
        /// </summary>
        private void DiagnoseTest()
        {
            var password = string.Empty;
            var ret = OpenPasswordKeyboard(ref password);
            if (ret != null && ret.Value == true)
            {
                NngCalibrationRole role = GetUserRole(password);
                var keyWindow = new DiagnoseTestWindow(role);
                var ret1 = keyWindow.ShowDialog();
                if (ret1 != null && ret1.Value == true)
                {

                }
            }
        }

        /// <summary>
        /// Same password and role steps as DiagnoseTest, opening the extended maintenance window
        /// instead.
        /// </summary>
        private void OpenMore()
        {
            var password = string.Empty;
            var ret = OpenPasswordKeyboard(ref password);
            if (ret != null && ret.Value == true)
            {
                NngCalibrationRole role = GetUserRole(password);
                var window = new MaintenanceMoreWindow(role);
                var ret1 = window.ShowDialog();
                if (ret1 != null && ret1.Value == true)
                {

                }
            }
        }

        private void OpenFrontDoor()
        {
            var window = new FrontDoorSettingWindow();
            window.ShowDialog();
        }

        private void AuxiliaryAspiration()
        {
            var window = new AuxiliaryAspirationWindow();
            window.ShowDialog();
        }

        private void SystemPurge()
        {
            var window = new SystemPurgeWindow();
            window.ShowDialog();
        }

        /// <summary>
        /// 打开输入口令的键盘
        /// </summary>
        /// <param name="strReturnValue"></param>
        /// <returns></returns>
        private bool? OpenPasswordKeyboard(ref string strReturnValue)
        {
            // Shows the numeric keyboard with the configured password list and the localized error
            // text. It then copies the keyboard's ReturnValue into the ref argument whatever the
            // dialog result, and returns that result.
            var language = LanguageHelper.LanguageResource;

            var parameterDisplayName = language["LAN_Password"];

            List<string> siblingValues = SystemConfig.Instance.Passwords;

            string errorTip = language["LAN_PasswordIsError"];

            //弹出键盘对话框
            DigitalKeyboard keyWindow = new DigitalKeyboard(parameterDisplayName, string.Empty, 0, false, true, false, false, siblingValues, true, errorTip);
            var ret = keyWindow.ShowDialog();
            strReturnValue = keyWindow.ReturnValue;
            return ret;
        }

        /// <summary>
        /// 获取用户权限 
        /// </summary>
        /// <param name="password">密码</param>
        /// <returns>0制造商，1用户（操作者），2工程师</returns>
        private NngCalibrationRole GetUserRole(string password)
        {
            // Compares in a fixed order, User, Manufacturer, then Engineer, and the first match
            // wins; a password equal to none of them still yields User. For example, a password
            // equal only to EngineerPassword returns Engineer, but if it also equalled
            // ManufacturerPassword, Manufacturer would win.
            NngCalibrationRole role = NngCalibrationRole.User;
            if (password == SystemConfig.Instance.UserPassword)
                role = NngCalibrationRole.User;
            else if (password == SystemConfig.Instance.ManufacturerPassword)
                role = NngCalibrationRole.Manufacturer;
            else if (password == SystemConfig.Instance.EngineerPassword)
                role = NngCalibrationRole.Engineer;

            return role;
        }
    }
}
