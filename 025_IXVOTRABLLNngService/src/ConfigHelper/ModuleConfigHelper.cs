/*
 * Loads and saves per-range pressure module settings. Loading first selects the module's config
 * set by serial number and category. It then takes each pressure functional item in turn, fetches
 * its unit and resolution, filter, height-correction and tare settings, and pushes them into the
 * item's function manager. Every per-range lookup and save is keyed by a ModuleConfigParam built
 * from the serial number, the trimmed range text and the category, so load and save address the
 * same entry.
 */
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using System;
using Obdalio.Business.Config;
using Obdalio.Business.PressureModule;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;

namespace IXVOTRA.BLL.NngService.ConfigHelper
{
    public class ModuleConfigHelper
    {
        public static void PressureModuleConfigLoading(PressureModule pm, ControlBoard board)
        {
            UserConfigManager.LoadModule(pm.SN, pm.ModuleCategory.ToString());

            foreach (var item in pm.Channel.PressureFunctionalItems)
            {
                var param = GetModuleConfigParam(item);
                var pressureConfig = UserConfigManager.GetPressureModuleConfig(param);
                // An item with no saved unit is skipped entirely, so its filter, height-correction
                // and tare settings are not applied either.
                if (Obdalio.Core.Unit.IsNullOrEmpty(pressureConfig.Unit)) continue;
                item.SetParameters(item.PType, pressureConfig.Unit as PressureUnit, pressureConfig.Resolution);

                //滤波
                var filterConfig = UserConfigManager.GetFilterConfig(param);

                // When a controller exists, the filter's max delta is replaced by the board's
                // control stability value in kPa; without one, the saved max delta is kept.
                if (ServiceManager.Controller != null)
                {
                    filterConfig.MaxDelta = ServiceManager.Controller.Board.ControllingStability.StabilityValue;
                    filterConfig.MaxDeltaUnit = PressureUnit.kPa;
                }

                item.FuncMgr.configHelper.SetFilterConfig(filterConfig);
                item.FuncMgr.GetProcessFunction<Filter>().SetRemoveExtremumMode(
                    FilterRemoveExtremumMode.Normal,
                    0.3);
                // The delta reference is one ten-thousandth of the range span, e.g. a 1000 kPa
                // span gives 0.1 kPa.
                item.FuncMgr.GetProcessFunction<Filter>().SetVariableFactorFirstOrderDeltaReference(
                    item.InnerRange.Span_kPa * 0.0001);

                //本地重力加速度补偿
                var heightCorrectionConfig = UserConfigManager.GetHeightCorrectionConfig();
                // The same global height-correction config goes to every item, with a flag that is
                // true only when the board is not liquid-control.
                item.FuncMgr.configHelper.SetHeightCorrectionConfig(heightCorrectionConfig, !board.IsLiquidControl);

                //去皮
                var tareConfig = UserConfigManager.GetTareConfig();
                item.FuncMgr.configHelper.SetTareConfig(tareConfig);
            }
        }

        internal static void SaveModuleConfig(Obdalio.Business.Pressure.PressureFunctionalItem pfunctionalItem)
        {
            // A new config object is saved, with only unit and resolution filled in from the item.
            var pressureConfig = new PressureModuleConfig();
            pressureConfig.Unit = pfunctionalItem.PUnit;
            pressureConfig.Resolution = pfunctionalItem.Digits;

            UserConfigManager.SetPressureModuleConfig(GetModuleConfigParam(pfunctionalItem), pressureConfig);
        }

        internal static void SaveHeightCorrectionConfig(Obdalio.Business.Pressure.PressureFunctionalItem pfunctionalItem)
        {
        }

        internal static void SaveFilterConfig(Obdalio.Business.Pressure.PressureFunctionalItem pfunctionalItem)
        {
            UserConfigManager.SetFilterConfig(GetModuleConfigParam(pfunctionalItem), pfunctionalItem.FuncMgr.configHelper.GetFilterConfig());
        }

        internal static void SaveTareConfig(Obdalio.Business.Pressure.PressureFunctionalItem pfunctionalItem)
        {
        }

        internal static void SaveStabilityConfig(Obdalio.Business.Pressure.PressureFunctionalItem pfunctionalItem)
        {
            UserConfigManager.SetModuleStabilityConfig(GetModuleConfigParam(pfunctionalItem), pfunctionalItem.FuncMgr.configHelper.GetStabilityConfig());
        }

        /// <summary>
        /// 从模块上下文和压力影响量中，得到相应的压力模块配置所需要的参数
        /// </summary>
        /// <param name="pressureFunctionalItem"></param>
        /// <returns></returns>
        private static UserConfigManager.ModuleConfigParam GetModuleConfigParam(Obdalio.Business.Pressure.PressureFunctionalItem pressureFunctionalItem)
        {
            var module = pressureFunctionalItem.Channel.Module;
            var param = new UserConfigManager.ModuleConfigParam();
            param.ModuleName = module.SN;
            // Range text is trimmed so leading or trailing spaces do not split one range into two
            // config entries.
            param.RangeText = pressureFunctionalItem.InnerRange.RangeText.Trim();
            param.ModuleCategory = module.ModuleCategory.ToString();
            return param;
        }
    }
}
