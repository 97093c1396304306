/*
 * Brings the device's electrical measurement setup in line with the saved user config. The saved
 * category is compared with the category the device reports in its live data, and only on a
 * mismatch is it translated into a measurement item plus config byte and sent as a command. Saving
 * a new category only writes it into the stored electrical config and sends nothing to the device,
 * so it takes effect when the load runs again.
 */
using IXVOTRA.BLL.Electrical.Enums;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config.Electrical;
using System;

namespace IXVOTRA.BLL.NngService.ConfigHelper
{
    public class ElectricalConfigHelper
    {
        internal static void LoadingElectricalConfig(IXVOTRA.BLL.Electrical.Electrical electrical)
        {
            var electricalConfig = UserConfigManager.GetElectricalConfig();
            // Skipping the command when the categories already match avoids re-sending a setting
            // the live data shows is already active.
            if (electrical.Livedata.Category != electricalConfig.Category)
            {
                // If the saved category has no mapping, this returns false and no command is sent,
                // so the device keeps its current setting.
                if (GetMeasurementItemAndConfigInfo(electricalConfig.Category, out MeasurementItem measurementItem, out byte configInfo))
                {
                    electrical.Commands.SetMeasurementItem(measurementItem, configInfo);
                }
            }
        }

        internal static bool GetMeasurementItemAndConfigInfo(Common.Enum.ElectricalCategory category, out MeasurementItem item, out byte configInfo)
        {
            // These values only satisfy the out-parameter rule; on the false path callers must
            // ignore them.
            item = MeasurementItem.DCmA;
            configInfo = 0x02;
            switch (category)
            {
                // The config byte is relative to the item: 0x01 means 1V under DCV but 22mA & 24V
                // under DCmA, the same bytes Livedata.Category reads back.
                case Common.Enum.ElectricalCategory._1V:
                    item = MeasurementItem.DCV;
                    configInfo = 0x01;
                    break;
                case Common.Enum.ElectricalCategory._10V:
                    item = MeasurementItem.DCV;
                    configInfo = 0x02;
                    break;
                case Common.Enum.ElectricalCategory._22mA_24V:
                    item = MeasurementItem.DCmA;
                    configInfo = 0x01;
                    break;
                case Common.Enum.ElectricalCategory._22mA:
                    item = MeasurementItem.DCmA;
                    configInfo = 0x00;
                    break;
                // Any other category, including a value outside the named enum members, is
                // unsupported: the method returns false with the DCmA/0x02 placeholders still set.
                default:
                    return false;
            }
            return true;
        }

        internal static bool SetElectricalCategory(Common.Enum.ElectricalCategory category)
        {
            // The current config is read first so its other fields survive; the result is whatever
            // SetElectricalConfig reports.
            var electricalConfig = UserConfigManager.GetElectricalConfig();
            electricalConfig.Category = category;
            return UserConfigManager.SetElectricalConfig(electricalConfig);
        }
    }
}
