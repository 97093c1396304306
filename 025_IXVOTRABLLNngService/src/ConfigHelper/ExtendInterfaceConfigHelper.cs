/*
 * Turns the saved extension-interface configs into running modes and installs them on six outputs
 * named CPS, DRV1, DRV2, DO1, DO2 and DO3 through ExtendInterfaceService. Each Get...ByConfig
 * method picks a BaseRunningMode subclass from the config's OutputMode and falls back to manual
 * mode with the saved manual switch state. The board's switch category is loaded and saved
 * separately through the switch config. Reset stores fresh default configs for all six outputs but
 * installs no modes, so the outputs only change when LoadExtendInterfaceConfig runs again.
 */
using IXVOTRA.BLL.ExtInterface;
using IXVOTRA.BLL.ExtInterface.Modes;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using Obdalio.Core.Switch;
using Obdalio.Platform.Elsaro;

namespace IXVOTRA.BLL.NngService.ConfigHelper
{
    internal class ExtendInterfaceConfigHelper
    {
        /// <summary>
        /// Copies the persisted switch category onto the controller board, so
        /// ServiceManager.Controller and its Board must already exist.
        /// </summary>
        internal static void LoadSwitchConfig()
        {
            var switchConfig = UserConfigManager.GetSwitchConfig();
            ServiceManager.Controller.Board.SwitchCategory = switchConfig.SwitchCategory;
        }

        internal static void SaveSwitchConfig()
        {
            // Read-modify-write, so any other fields in the switch config are kept.
            var switchConfig = UserConfigManager.GetSwitchConfig();
            switchConfig.SwitchCategory = ServiceManager.Controller.Board.SwitchCategory;
            UserConfigManager.SetSwitchConfig(switchConfig);
        }

        internal static void LoadExtendInterfaceConfig()
        {
            var cpsConfig = UserConfigManager.GetCPSConfig();
            // The switch state is forced on the loaded copy before the mode is built, so a CPS
            // output starts Closed whatever was saved; nothing is written back to the config store
            // in this method.
            cpsConfig.CPSOutputParameter.SwitchStatus = SwitchStatus.Closed;
            ExtendInterfaceService.Instance.SetDORunningMode("CPS", GetCPSByConfig(cpsConfig));

            var drv1 = UserConfigManager.GetDRVConfig(Common.Enum.ConfigFileName.DRV1);
            // Remote control starts Opened and the other DRV parameters start Closed before the
            // mode is built; manual mode still uses the saved ManualParameter state.
            drv1.RemoteParameter.SwitchStatus = SwitchStatus.Opened;
            drv1.VacuumPumpParameter.SwitchStatus = SwitchStatus.Closed;
            drv1.PositiveSupplyParameter.SwitchStatus = SwitchStatus.Closed;
            drv1.ReciprocationControlModeParameter.SwitchStatus = SwitchStatus.Closed;
            ExtendInterfaceService.Instance.SetDORunningMode("DRV1", GetDRVByConfig(drv1));

            // DRV2 gets the same forced states as DRV1.
            var drv2 = UserConfigManager.GetDRVConfig(Common.Enum.ConfigFileName.DRV2);
            drv2.RemoteParameter.SwitchStatus = SwitchStatus.Opened;
            drv2.VacuumPumpParameter.SwitchStatus = SwitchStatus.Closed;
            drv2.PositiveSupplyParameter.SwitchStatus = SwitchStatus.Closed;
            drv2.ReciprocationControlModeParameter.SwitchStatus = SwitchStatus.Closed;
            ExtendInterfaceService.Instance.SetDORunningMode("DRV2", GetDRVByConfig(drv2));

            // DO outputs take their switch states straight from the saved config, with no
            // overrides.
            var do1 = UserConfigManager.GetDOConfig(Common.Enum.ConfigFileName.DO1);
            ExtendInterfaceService.Instance.SetDORunningMode("DO1", GetDOByConfig(do1));

            var do2 = UserConfigManager.GetDOConfig(Common.Enum.ConfigFileName.DO2);
            ExtendInterfaceService.Instance.SetDORunningMode("DO2", GetDOByConfig(do2));

            var do3 = UserConfigManager.GetDOConfig(Common.Enum.ConfigFileName.DO3);
            ExtendInterfaceService.Instance.SetDORunningMode("DO3", GetDOByConfig(do3));
        }

        /// <summary>
        /// CPS output mode becomes a zero returner on liquid-control boards and a gas-liquid
        /// separator otherwise; every other output mode becomes manual with the saved switch state.
        /// </summary>
        internal static BaseRunningMode GetCPSByConfig(CPSConfig config)
        {
            BaseRunningMode mode = null;
            if (config.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.CPSOutput)
            {
                // 此方法有多个调用者，如果点击`重置扩展接口`并调用此方法
                // 此时控制器可能还未启动，可能liquid feature还未生成
                // 所以不能用 ServiceManager.Controller.Feature.Liquid 代替
                if (ServiceManager.Controller.Board.IsLiquidControl)
                {
                    // The zero returner is built from the controller's medium and its
                    // zero-returner pressure limit in kPa; unlike the board check above, this
                    // reads Controller.Feature, so Feature must be set whenever the board is a
                    // liquid-control board.
                    var option = IXVOTRA.BLL.Controller.ZeroReturnerOption.GetDefaultOption(
                            ServiceManager.Controller.Feature.Medium,
                            ServiceManager.Controller.ControlOption.ZeroReturnerLimitPressurekPa);
                    mode = new ZeroReturnerRunningMode(option);
                }
                else
                {
                    mode = new GasLiquidSeparatorRunningMode();
                }
            }
            else
            {
                mode = new ManualRunningMode(config.ManualParameter.SwitchStatus);
            }
            return mode;
        }

        /// <summary>
        /// Maps the DRV OutputMode to a mode: vacuum pump becomes a switch without deadband, while
        /// positive supply, remote control and reciprocation control each get their own mode; any
        /// other value falls back to manual.
        /// </summary>
        internal static BaseRunningMode GetDRVByConfig(DRVConfig config)
        {
            BaseRunningMode mode = null;
            if (config.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.VacuumPump)
            {
                var type = ServiceManager.Controller.PressureType;
                var defaultRef = 25.0;

                // The vacuum pump switch is referenced to kPa with a fixed reference of 25.0 and
                // all three flags false, so only the saved switch state comes from the config.
                mode = new SwitchWithoutDeadbandRunningMode(
                    config.VacuumPumpParameter.SwitchStatus,
                    Common.Enum.ExtendInterfaceRefProcessVariable.RefKPa,
                    defaultRef, false, false, false);
            }
            else if (config.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.PositiveSupply)
            {
                mode = new PositiveSupplyRunningMode();
            }
            else if (config.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.RemoteControl)
            {
                mode = new RemoteControlRunningMode(config.RemoteParameter.SwitchStatus);
            }
            else if (config.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.ReciprocationControl)
            {
                // Reciprocation control maps to LoadVolumeExpanderMode and carries the
                // reciprocation parameter's switch state.
                mode = new LoadVolumeExpanderMode(config.ReciprocationControlModeParameter.SwitchStatus);
            }
            else
            {
                mode = new ManualRunningMode(config.ManualParameter.SwitchStatus);
            }
            return mode;
        }

        internal static BaseRunningMode GetDOByConfig(DOConfig config)
        {
            BaseRunningMode mode = null;
            if (config.OutputMode == IXVOTRA.Common.Enum.ExtendInterfaceOutputMode.Status)
            {
                // Each IsXSelected flag is true only when the matching status is in
                // SystemStatusOption, so order and duplicates in that list make no difference; the
                // list must not be null.
                mode = new StatusRunningMode(config.StatusModeParameter.SwitchStatus)
                {
                    IsControllingStatusSelected = config.StatusModeParameter.SystemStatusOption.Contains(Common.Enum.ExtendInterfaceSystemStatus.Control),
                    IsMeasuringStatusSelected = config.StatusModeParameter.SystemStatusOption.Contains(Common.Enum.ExtendInterfaceSystemStatus.Measure),
                    IsVentingStatusSelected = config.StatusModeParameter.SystemStatusOption.Contains(Common.Enum.ExtendInterfaceSystemStatus.Vent),
                    IsStabledStatusSelected = config.StatusModeParameter.SystemStatusOption.Contains(Common.Enum.ExtendInterfaceSystemStatus.Stabled),
                    IsUnStabledStatusSelected = config.StatusModeParameter.SystemStatusOption.Contains(Common.Enum.ExtendInterfaceSystemStatus.UnStabled),
                    IsOverrangedStatusSelected = config.StatusModeParameter.SystemStatusOption.Contains(Common.Enum.ExtendInterfaceSystemStatus.OverRange),
                    IsVaccumSupplyPressureOverrangeSelected = config.StatusModeParameter.SystemStatusOption.Contains(Common.Enum.ExtendInterfaceSystemStatus.VaccumSupplyPressureOverrange),
                    IsPositiveSupplyPressureOverrangeSelected = config.StatusModeParameter.SystemStatusOption.Contains(Common.Enum.ExtendInterfaceSystemStatus.PositiveSupplyPressureOverrange),
                };
            }
            else
            {
                mode = new ManualRunningMode(config.ManualParameter.SwitchStatus);
            }
            return mode;
        }

        internal static void ExtensionInterfaceConfigReset()
        {
            // Each output gets a default-constructed config, which replaces whatever was stored
            // for it.
            var cpsConfig = new CPSConfig();
            UserConfigManager.SetCPSConfig(cpsConfig);

            var drv1 = new DRVConfig();
            UserConfigManager.SetDRVConfig(Common.Enum.ConfigFileName.DRV1, drv1);

            var drv2 = new DRVConfig();
            UserConfigManager.SetDRVConfig(Common.Enum.ConfigFileName.DRV2, drv2);

            var do1 = new DOConfig();
            UserConfigManager.SetDOConfig(Common.Enum.ConfigFileName.DO1, do1);

            var do2 = new DOConfig();
            UserConfigManager.SetDOConfig(Common.Enum.ConfigFileName.DO2, do2);

            var do3 = new DOConfig();
            UserConfigManager.SetDOConfig(Common.Enum.ConfigFileName.DO3, do3);
        }
    }
}
