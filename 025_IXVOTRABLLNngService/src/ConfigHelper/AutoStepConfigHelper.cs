/*
 * Builds the automatic step-test options from the saved user config and installs them on the
 * shared AutoStepManager instance, with the controller as its output. LoadAutoStepConfig reads the
 * config and asks the controller for the setpoint range of its selected controlling function item,
 * then hands both to ConvertAutoStepOption. The conversion reads unit, decimals and pressure type
 * from the controller and turns stored kPa values into that unit. It then clamps the range to the
 * setpoint range and builds an option whose kind follows the step mode.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using Obdalio.DotNetEx;

using IXVOTRA.Common.Enum;
using IXVOTRA.BLL.App.Steps.Auto;
using IXVOTRA.BLL.App.Steps.Manual;
using Obdalio.Core;
using AutoStep = IXVOTRA.BLL.App.Steps.Auto;

namespace IXVOTRA.BLL.NngService.ConfigHelper
{
    public class AutoStepConfigHelper
    {
        #region Method

        internal static void LoadAutoStepConfig()
        {
            var config = UserConfigManager.GetAutoStepConfig();
            // The setpoint range computed here for the selected function item is what bounds the
            // converted range inside ConvertAutoStepOption.
            AutoStepOption option = ConvertAutoStepOption(config, ServiceManager.Controller.CalculateSetpointRangeForFunctionItem(ServiceManager.Controller.SelectedControllingFuncItem));
            AutoStepManager.Instance
                .SetOption(option)
                .SetOutput(ServiceManager.Controller);
            // Removing the handler before adding it keeps a single subscription when this method
            // runs more than once.
            ServiceManager.Controller.PressureTypeChanged -= AutoStepManager.Instance.PressureTypeChanged;
            ServiceManager.Controller.PressureTypeChanged += AutoStepManager.Instance.PressureTypeChanged;
        }

        internal static AutoStepOption ConvertAutoStepOption(AutoStepConfig config, IXVOTRA.BLL.Controller.Calculator.SetpointRangeCalculator.SetpointRangeInfo setpointRangeInfo)
        {
            AutoStepOption option = null;
            // Unit, decimals and pressure type are read from the controller at call time, so the
            // option reflects the controller's state when it was built.
            PressureUnit unit = ServiceManager.Controller.PressureUnit;
            int decimals = ServiceManager.Controller.Decimals;
            PressureType pType = ServiceManager.Controller.ControlOption.PressureType;
            double rangeLower_kPa = config.RangeLower_kPa, rangeUpper_kPa = config.RangeUpper_kPa;
            if (pType == PressureType.Gauge)
            {
                // A gauge range is stored 100 kPa below the setting (SetAutoStepOption); the 100
                // is added back to copies, so the config handed in, which the caller may save,
                // keeps its stored values.
                rangeLower_kPa += 100;
                rangeUpper_kPa += 100;
            }
            // Conversion and rounding to the controller's decimals happen before clamping, so the
            // limits are compared on rounded values.
            double Lrv = Math.Round(PressureUnit.ConvertFromKPa(rangeLower_kPa, unit), decimals);
            double Urv = Math.Round(PressureUnit.ConvertFromKPa(rangeUpper_kPa, unit), decimals);
            //兼容处理，对换具最低值和最大值超过量程限时取量程限
            if (XMath.IsLessEqual(Lrv, setpointRangeInfo.Lrv))
            {
                Lrv = setpointRangeInfo.Lrv;
            }
            if (XMath.IsGreater(Urv, setpointRangeInfo.Urv))
            {
                Urv = setpointRangeInfo.Urv;
            }

            // A StepMode not listed in this switch leaves option null, and null is returned.
            switch (config.StepMode)
            {
                case StepMode.Custom:
                    // Custom points get the same gauge offset, unit conversion and rounding as the
                    // range ends.
                    var customValueList = config.CustomPoints_kPa.Select(o =>
                    {
                        if (pType == PressureType.Gauge)
                        {
                            o += 100;
                        }
                        return Math.Round(PressureUnit.ConvertFromKPa(o, unit), decimals);
                    }).ToList();
                    option = new CustomAutoStepOption(config.TravelMode, config.DwellTimeSeconds, config.Cycles, config.CyclesIntervalTimeSeconds,
                                                    Lrv, Urv,
                                                    (Unit)unit,
                                                    pType,
                                                      customValueList.Where(o => o >= Lrv && o <= Urv).ToList());
                    break;
                case StepMode.Point:
                    option = new AutoStepOption(config.StepMode, config.TravelMode, config.DwellTimeSeconds, config.Cycles, config.CyclesIntervalTimeSeconds,
                                                    Lrv, Urv,
                                                    (Unit)unit,
                                                    pType,
                                                    config.PointCount);
                    break;
                case StepMode.Percent:
                    option = new AutoStepOption(config.StepMode, config.TravelMode, config.DwellTimeSeconds, config.Cycles, config.CyclesIntervalTimeSeconds,
                                                    Lrv, Urv,
                                                    (Unit)unit,
                                                    pType,
                                                    config.PercentValue);
                    break;
                case StepMode.Value:
                    option = new AutoStepOption(config.StepMode, config.TravelMode, config.DwellTimeSeconds, config.Cycles, config.CyclesIntervalTimeSeconds,
                                                    Lrv, Urv,
                                                    (Unit)unit,
                                                    pType,
                                                    Math.Round(PressureUnit.ConvertFromKPa(config.StepValue_kPa, unit), decimals));
                    break;

            }
            return option;
        }
        #endregion


    }
}
