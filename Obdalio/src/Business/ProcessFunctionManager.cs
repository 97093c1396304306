/*
 * Holds the process functions of one item and finds them by type. ProcessFunctionConfigHelper
 * keeps the latest settings of each kind. When a setting is written, it pushes it to the matching
 * function if the item has one. Filter and stability bands are converted to kPa on the way. A
 * stability band given in percent is taken of the span that the span_kPa delegate returns when the
 * setting is applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obdalio.Business.Config;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;

namespace Obdalio.Business
{
    /// <summary>
    /// The process functions of a functional item (filter, tare, height correction, stability),
    /// and through <see cref="configHelper"/> their settings.
    /// </summary>
    public class ProcessFunctionManager
    {
        readonly List<ProcessFunction> _Functions;

        public ProcessFunctionManager(Func<double> span_kPa, params ProcessFunction[] functions)
        {
            _Functions = functions.ToList();
            configHelper = new ProcessFunctionConfigHelper(this, span_kPa);
        }

        public ProcessFunctionConfigHelper configHelper { get; }

        /// <summary>the function of that type, null when the item has none</summary>
        public T? GetProcessFunction<T>() where T : ProcessFunction
        {
            // OfType also matches subclasses of T; when several functions match, the first in
            // constructor order wins.
            return _Functions.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>
    /// Reads and writes the settings of a <see cref="ProcessFunctionManager"/>'s functions; a
    /// setting written here is applied to its function at once.
    /// </summary>
    public class ProcessFunctionConfigHelper
    {
        readonly ProcessFunctionManager _Manager;
        /// <summary>
        /// Called each time the stability setting is applied, so a changed span is picked up then.
        /// </summary>
        readonly Func<double> _Span_kPa;
        FilterConfig _FilterConfig = new FilterConfig();
        TareConfig _TareConfig = new TareConfig();
        HeightCorrectionConfig _HeightCorrectionConfig = new HeightCorrectionConfig();
        StabilityConfig _StabilityConfig = new StabilityConfig();

        internal ProcessFunctionConfigHelper(ProcessFunctionManager manager, Func<double> span_kPa)
        {
            _Manager = manager;
            _Span_kPa = span_kPa;
        }

        public FilterConfig GetFilterConfig() => _FilterConfig;

        public void SetFilterConfig(FilterConfig config)
        {
            // Stored before the lookup, so the getter returns it even when the item has no filter.
            _FilterConfig = config;
            var filter = _Manager.GetProcessFunction<Filter>();
            if (filter == null) return;
            double maxDelta = config.MaxDelta;
            // NaN means no restart step and is passed unchanged; a value whose unit is not a
            // PressureUnit is passed as it stands.
            if (!double.IsNaN(maxDelta) && config.MaxDeltaUnit is PressureUnit unit)
                maxDelta = PressureUnit.ConverttoKPa(maxDelta, unit);
            // This restarts the filter, dropping its samples and output.
            filter.SetConfig(config.FilterType, maxDelta, config.FirstOrderFilterFactor, config.FilterTimeSeconds);
            filter.Enable = config.Enable;
        }

        public TareConfig GetTareConfig() => _TareConfig;

        public void SetTareConfig(TareConfig config)
        {
            _TareConfig = config;
            _Manager.GetProcessFunction<Tare>()?.SetConfig(config);
        }

        public HeightCorrectionConfig GetHeightCorrectionConfig() => _HeightCorrectionConfig;

        /// <param name="isGasMedium">true when the medium is a gas, whose density follows its pressure and temperature</param>
        public void SetHeightCorrectionConfig(HeightCorrectionConfig config, bool isGasMedium)
        {
            _HeightCorrectionConfig = config;
            _Manager.GetProcessFunction<HeightCorrection>()?.SetConfig(config, isGasMedium);
        }

        public StabilityConfig GetStabilityConfig() => _StabilityConfig;

        internal void ApplyStabilityConfig()
        {
            var stability = _Manager.GetProcessFunction<Stability>();
            if (stability == null) return;
            var config = _StabilityConfig;
            // Example: 0.5 % with a span of 700 kPa gives 0.5 × 0.01 × 700 = 3.5 kPa; Abs keeps
            // the band positive when the span is negative.
            double value_kPa = config.IsStabilityValueInPercent
                ? config.StabilityValueInPercent * 0.01 * Math.Abs(_Span_kPa())
                : config.StabilityUnit is PressureUnit unit ? PressureUnit.ConverttoKPa(config.StabilityValue, unit) : config.StabilityValue;
            // Stability keeps its readings here and judges them again against the new band.
            stability.SetConfig(config.StabilityType, value_kPa, config.StabilityTimeSeconds);
            stability.Enable = config.Enable;
        }
    }
}
