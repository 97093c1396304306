/*
 * Rebuilds the controller's manual pressure-step behaviour from the saved manual-step config and
 * installs it as ServiceManager.ManualStep. The config's step mode selects a custom-point,
 * single-point or fixed-increment step. Each of these is bound to ServiceManager.Controller, so
 * the controller must exist before loading.
 */
using IXVOTRA.BLL.App.Steps.Manual;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using Obdalio.Core;

namespace IXVOTRA.BLL.NngService.ConfigHelper
{
    internal static class ManualStepConfigHelper
    {
        internal static void LoadManualStepConfig()
        {
            var step = UserConfigManager.GetControllerManualStepConfig();
            ServiceManager.ManualStep = GetManualStepManager(step);
        }

        /// <summary>
        /// Builds the manual-step manager from the saved config. Point mode steps through the selected
        /// group of custom points; any mode other than Point and Custom is stored as Value mode.
        /// </summary>
        internal static ManualStepManager GetManualStepManager(ManualStepConfig mconfig)
        {
            IManualStep step = null;

            var stepMode = mconfig.ManualStepMode;
            switch (stepMode)
            {
                case Common.Enum.StepMode.Custom:
                    var customIndex = mconfig.CustomPointIndex;
                    // An index outside the point list falls back to 0, e.g. index 5 with 3 entries
                    // gives entry 0; with a null list the count is 0, the index becomes 0 and ?[]
                    // passes null on as the points.
                    if (customIndex >= (mconfig.CustomPoints_kPa?.Count ?? 0) || customIndex < 0) customIndex = 0;
                    step = new CustomStep(ServiceManager.Controller, mconfig.CustomPoints_kPa?[customIndex], ServiceManager.Controller.ControlOption.PressureType);
                    break;
                case Common.Enum.StepMode.Point:
                    var pointIndex = mconfig.CustomPointIndex;
                    if (pointIndex >= (mconfig.CustomPoints_kPa?.Count ?? 0) || pointIndex < 0) pointIndex = 0;
                    step = new PointStep(ServiceManager.Controller, PressureUnit.kPa, mconfig.CustomPoints_kPa?[pointIndex]);
                    break;
                default:
                    // Any unhandled mode is normalised to Value, so the manager's mode matches the
                    // step actually built.
                    stepMode = Common.Enum.StepMode.Value;
                    // Starts from the controller's current target and unit; the stored increment
                    // is in kPa, is converted to the controller's unit and rounded to its
                    // decimals, e.g. 0.1 kPa shown in bar with 3 decimals becomes 0.001.
                    step = new ValueStep(ServiceManager.Controller)
                    .SetCurrent(
                        ServiceManager.Controller.PressureUnit,
                        ServiceManager.Controller.TargetPressure)
                    .SetStep(System.Math.Round(PressureUnit.ConvertFromKPa(
                        mconfig.ValueModeStepValueKPa,
                        ServiceManager.Controller.PressureUnit),
                        ServiceManager.Controller.Decimals));
                    break;
            }
            return new ManualStepManager(step, stepMode);
        }
    }
}
