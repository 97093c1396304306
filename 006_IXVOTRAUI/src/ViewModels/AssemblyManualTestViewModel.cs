/*
 * Builds the list of diagnostic tests shown on the assembly manual-test page and opens a modal
 * start window for the test the user picks. The constructor fills SystemShowSettings once through
 * RefreshShowContent, so the localized names come from the language active when the view model is
 * created. Each entry carries its test identifier as CommandParameter, and ClickCommand passes
 * that string through Click to OpenDiagnoseTest, which hands it to DiagnoseStartWindow. Entries
 * are added only for liquid-control controllers; for any other controller the page gets an empty
 * collection.
 */
using CommunityToolkit.Mvvm.Input;
using Configuration;
using Framework;
using IXVOTRA.NngClient.API;
using IXVOTRA.UI.MasterStyle;
using IXVOTRA.UI.Models;
using IXVOTRA.UI.Views;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class AssemblyManualTestViewModel : WindowViewModelBase
    {
		#region Property 

		/// <summary>
		/// 点击命令
		/// </summary>
		public ICommand ClickCommand
        {
            get; private set;
        }

        /// <summary>
        /// 系统配置
        /// </summary>
        public ObservableCollection<ShowSetting> SystemShowSettings
        {
            get { return _SystemShowSettings; }
            set { SetProperty(ref _SystemShowSettings, value); }
        }
		private ObservableCollection<ShowSetting> _SystemShowSettings = new ObservableCollection<ShowSetting>();
		#endregion

		#region Construction

		/// <summary>
		/// 页面初始化
		/// </summary>
		public AssemblyManualTestViewModel()
        {
            // The command is typed to ShowSetting, so the view must pass the clicked item itself
            // as the command parameter.
            ClickCommand = new RelayCommand<ShowSetting>(Click);
            RefreshShowContent();
        }

        /// <summary>
        /// 刷新显示内容
        /// </summary>
        private void RefreshShowContent()
        {
            LanguageResource resource = LanguageHelper.LanguageResource;
            // Clearing first keeps a repeat call from adding every entry twice. The collection
            // object itself is kept, so bindings to it keep working.
            if (SystemShowSettings.Count > 0)
                SystemShowSettings.Clear();

            // When the controller is not in liquid-control mode nothing is added and the list
            // stays empty.
            if (ControllerAPI.IsLiquidControl)
            {
                // Each entry pairs a localized display name, looked up by a LAN_ resource key,
                // with a plain identifier in CommandParameter. The identifier, not the display
                // name, is what reaches DiagnoseStartWindow, so editing it changes what that
                // window receives.
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_SensorZeroDetection"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SensorZeroDetection" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_SpeedRegulationTestOfLiquidPumpMotor"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "SpeedRegulationTestOfLiquidPumpMotor" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_BoosterCylinderMotorSpeedTest"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "BoosterCylinderMotorSpeedTest" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_AccumulatorChargingPressureTest"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "AccumulatorChargingPressureTest" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_LiquidPumpEfficiencyTest"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "LiquidPumpEfficiencyTest" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_InitialInspectionOfComponents"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "InitialInspectionOfComponents" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_CapacitanceDeletionRulerMeasurement"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "CapacitanceDeletionRulerMeasurement" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_PumpTest"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "PumpTest" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_LowPressureModulePressureLeakAndDrainTest"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "LowPressureModulePressureLeakAndDrainTest" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_HighPressureModulePressureLeakAndDrainTest"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "HighPressureModulePressureLeakAndDrainTest" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_HydraulicPlateSelfDiagnosis"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "HydraulicPlateSelfDiagnosis" });
                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_RunningInOfBoosterCylinderPiston"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "RunningInOfBoosterCylinderPiston" });


                SystemShowSettings.Add(new ShowSetting() { Name = resource["LAN_PressureControl"], SettingPageCommand = SettingPageCommand.OpenMaintenance_DiagnoseTest, CommandParameter = "PressureControl" });

            }
        }
		#endregion

		#region Event

		/// <summary>
		/// 点击
		/// </summary>
		/// <param name="obj"></param>
		private void Click(ShowSetting obj)
        {
            // CommandParameter is loosely typed, so it is cast back to string here. Every entry
            // added in RefreshShowContent stores a string there.
            OpenDiagnoseTest((string)obj.CommandParameter);
        }

		private void OpenDiagnoseTest(string param)
        {
            // ShowDialog opens the diagnostic window modally and returns only after it closes, so
            // this page cannot be used while a test window is open.
            DiagnoseStartWindow diagnoseStartWindow = new DiagnoseStartWindow(param);
            diagnoseStartWindow.ShowDialog();
        }
		#endregion

	}
}
