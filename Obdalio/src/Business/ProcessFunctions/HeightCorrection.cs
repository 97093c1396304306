using System;
using Obdalio.Business.Config;
using Obdalio.Core;

namespace Obdalio.Business.ProcessFunctions
{
    /// <summary>
    /// Head correction: the pressure at a device h metres above the reference is lower by
    /// ρ·g·h. A liquid's density is taken as given; a gas density is given at 0 °C and 101.325 kPa
    /// and scaled to the absolute pressure and temperature of the medium.
    /// </summary>
    public class HeightCorrection : ProcessFunction
    {
        const double StandardPressure_kPa = 101.325;
        const double ZeroCelsius_K = 273.15;

        HeightCorrectionConfig _Config = new HeightCorrectionConfig();
        bool _IsGasMedium;
        double _CorrectionValue_kPa;

        public HeightCorrection(TVar? targetVar)
            : base(targetVar, PressureUnit.kPa)
        {
            Enable = false;
        }

        public void SetConfig(HeightCorrectionConfig config, bool isGasMedium)
        {
            _Config = config;
            _IsGasMedium = isGasMedium;
            Enable = config.Enable;
        }

        /// <summary>the correction of the last reading, in <see cref="ProcessFunction.Unit"/> (kPa)</summary>
        public double GetCorrectionValue() => _CorrectionValue_kPa;

        /// <summary>
        /// Corrects a reading (kPa, of type pType) to the device height.
        /// </summary>
        public double Execute(double value_kPa, PressureType pType, double atmosphere_kPa_Abs)
        {
            if (!Enable)
            {
                _CorrectionValue_kPa = 0;
                return value_kPa;
            }
            var temperatureUnit = _Config.TemperatureUnit as TemperatureUnit ?? TemperatureUnit.C;
            double corrected = CalculateHeightCorrection(!_IsGasMedium, pType, value_kPa, _Config.GetDensity_SI(), _Config.GetGravity_SI(),
                _Config.GetHeight_SI(), TemperatureUnit.ConvertToCelsius(_Config.TemperatureValue, temperatureUnit),
                atmosphere_kPa_Abs, pType != PressureType.Absolute);
            _CorrectionValue_kPa = corrected - value_kPa;
            return corrected;
        }

        /// <summary>
        /// Pressure (kPa) at a device height_m above the reference that reads value_kPa.
        /// </summary>
        /// <param name="isRelativeToAtm">value_kPa is relative to the atmosphere (gauge), so the gas density needs it added</param>
        public static double CalculateHeightCorrection(bool isLiquid, PressureType pType, double value_kPa, double density_kg_m3,
            double gravity_m_s2, double height_m, double temperature_C, double atmosphere_kPa_Abs, bool isRelativeToAtm)
        {
            double k = HeadFactor(isLiquid, density_kg_m3, gravity_m_s2, height_m, temperature_C);
            if (isLiquid) return value_kPa - k;
            double absolute_kPa = value_kPa + (isRelativeToAtm ? Atmosphere(atmosphere_kPa_Abs) : 0);
            return value_kPa - k * absolute_kPa;
        }

        /// <summary>
        /// Reading (kPa) at the reference that gives target_kPa at a device height_m above it: the
        /// inverse of <see cref="CalculateHeightCorrection"/>.
        /// </summary>
        public static double CalculateReverseHeightCorrection(bool isLiquid, PressureType pType, double target_kPa, double density_kg_m3,
            double gravity_m_s2, double height_m, double temperature_C, double atmosphere_kPa_Abs, bool isRelativeToAtm)
        {
            double k = HeadFactor(isLiquid, density_kg_m3, gravity_m_s2, height_m, temperature_C);
            if (isLiquid) return target_kPa + k;
            double offset_kPa = isRelativeToAtm ? Atmosphere(atmosphere_kPa_Abs) : 0;
            return (target_kPa + k * offset_kPa) / (1 - k);
        }

        /// <summary>
        /// Liquid: ρ·g·h in kPa. Gas: ρ·g·h per kPa of absolute pressure.
        /// </summary>
        private static double HeadFactor(bool isLiquid, double density_kg_m3, double gravity_m_s2, double height_m, double temperature_C)
        {
            double head_kPa = density_kg_m3 * gravity_m_s2 * height_m / 1000.0;
            if (isLiquid) return head_kPa;
            return head_kPa / StandardPressure_kPa * ZeroCelsius_K / (ZeroCelsius_K + temperature_C);
        }

        private static double Atmosphere(double atmosphere_kPa_Abs) => double.IsNaN(atmosphere_kPa_Abs) ? StandardPressure_kPa : atmosphere_kPa_Abs;
    }
}
