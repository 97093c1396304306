using System;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;

namespace Obdalio.Business.Pressure
{
    /// <summary>
    /// One range of a pressure channel. Each reading passes Raw → Filtered → Tared → HeightCorrect
    /// → PV (all kept in kPa in the item's pressure type and shown in its unit); the reading in the
    /// sensor's own type decides over-range.
    /// </summary>
    public class PressureFunctionalItem : BaseFunctionalItem
    {
        /// <summary>part of the span a reading may pass the range ends before it is over range</summary>
        const double OverRangeMargin = 0.05;

        /// <summary>part of the span a gauge reading may be off zero for zeroing to be allowed</summary>
        const double ZeroLimit = 0.05;

        readonly TPressureRange _PRange;
        double _AbsDelta_kPa;

        public PressureFunctionalItem(Guid id, PressureChannel? channel, TPressureRange innerRange)
            : base(id)
        {
            Channel = channel;
            InnerRange = innerRange;
            _PRange = new TPressureRange(innerRange);
        }

        /// <summary>an item with no range on the channel of a module off line, stood in while no module is there</summary>
        public static PressureFunctionalItem Empty { get; } = CreateEmpty();

        public PressureChannel? Channel { get; }

        /// <summary>the sensor's own range (its pressure type and unit)</summary>
        public TPressureRange InnerRange { get; }

        /// <summary>the range in the item's pressure type, unit and digits</summary>
        public TPressureRange PRange => _PRange;

        public override TRange Range => _PRange;

        public PressureType PType => _PRange.PType;

        public PressureUnit PUnit => _PRange.PUnit;

        public int Digits => _PRange.Digits;

        public int Decimals => _PRange.Decimals;

        public double LRV => _PRange.LRV;

        public double URV => _PRange.URV;

        public string RangeText => _PRange.RangeText;

        public string RangeTextWithoutUnit => _PRange.RangeTextWithoutUnit;

        public virtual bool IsAutoRange => false;

        public bool IsOverRange { get; private set; }

        public bool IsStabled => FuncMgr?.GetProcessFunction<Stability>()?.IsStabled ?? false;

        /// <summary>true when the gauge reading is close enough to zero for zeroing</summary>
        public bool IsZeroLimitedMatched
        {
            get
            {
                if (VarMgr?["Raw"] is not TPressureVar raw || double.IsNaN(raw.Value_kPa)) return false;
                double gauge_kPa = PressureHelper.ConvertPType(raw.Value_kPa, PressureUnit.kPa, raw.PType, PressureType.Gauge, Atmosphere_kPa);
                return Math.Abs(gauge_kPa) <= ZeroLimit * Math.Abs(InnerRange.Span_kPa);
            }
        }

        double Atmosphere_kPa => VarMgr?["Atm"] is TPressureVar atm ? atm.Value_kPa : double.NaN;

        /// <summary>a barometer (BPM module) reads the atmosphere itself: its reading stands as it is, whatever type it comes as</summary>
        bool IsBarometer => Channel?.Module.ModuleCategory.IndexOf("BPM", StringComparison.OrdinalIgnoreCase) >= 0;

        public void InitializeProcessVariableManager()
        {
            VarMgr = new ProcessVariableManager(new TPressureVar("PV"));
            foreach (var name in new[] { "SensorTrimmed_InnerTypeAndUnit", "SensorRaw", "Raw", "Atm", "Filtered", "Tared", "HeightCorrect" })
                VarMgr.Add(new TPressureVar(name));
            ApplyFormat();
        }

        public void InitializeProcessFunctionManager()
        {
            FuncMgr = new ProcessFunctionManager(() => InnerRange.Span_kPa,
                new Filter(VarMgr?["Filtered"], PressureUnit.kPa),
                new Tare(VarMgr?["Tared"]),
                new HeightCorrection(VarMgr?["HeightCorrect"]),
                new Stability(PressureUnit.kPa));
            FuncMgr.configHelper.SetFilterConfig(FuncMgr.configHelper.GetFilterConfig());
            FuncMgr.configHelper.ApplyStabilityConfig();
        }

        /// <summary>
        /// Sets the pressure type, unit and digits the item presents; false when the unit cannot
        /// show the range.
        /// </summary>
        public bool SetParameters(PressureType pType, PressureUnit pUnit, int digits)
        {
            if (pUnit == null || digits <= 0 || !InnerRange.IsQualifiedPressureUnit(pUnit)) return false;
            _PRange.Update(InnerRange, pType, pUnit, digits);
            ApplyFormat();
            return true;
        }

        /// <summary>
        /// Software zero of an absolute sensor: delta_kPa is taken off its readings.
        /// </summary>
        public void SetAbsDelta_kPa(double delta_kPa)
        {
            _AbsDelta_kPa = delta_kPa;
        }

        public void UpdateAtmosphere(double value, PressureUnit unit)
        {
            (VarMgr?["Atm"] as TPressureVar)?.SetValue(PressureUnit.ConverttoKPa(value, unit), PressureType.Absolute, PressureUnit.kPa);
        }

        /// <summary>
        /// Takes a reading (value in pUnit, of type pType) through the item's processing.
        /// </summary>
        public void SetProcessValues(PressureType pType, PressureUnit pUnit, double value)
        {
            if (VarMgr == null) return;
            double atm = Atmosphere_kPa;
            double sensor_kPa = PressureHelper.ConvertPType(PressureUnit.ConverttoKPa(value, pUnit), PressureUnit.kPa, IsBarometer ? InnerRange.PType : pType, InnerRange.PType, atm);
            if (InnerRange.IsAbsolute) sensor_kPa -= _AbsDelta_kPa;
            SetVar("SensorTrimmed_InnerTypeAndUnit", sensor_kPa, InnerRange.PType, InnerRange.PUnit);
            double lowerLimit = InnerRange.LRV_kPa - OverRangeMargin * Math.Abs(InnerRange.Span_kPa);
            double upperLimit = InnerRange.URV_kPa + OverRangeMargin * Math.Abs(InnerRange.Span_kPa);
            IsOverRange = sensor_kPa < lowerLimit || sensor_kPa > upperLimit;

            double v = PressureHelper.ConvertPType(sensor_kPa, PressureUnit.kPa, InnerRange.PType, PType, atm);
            SetVar("Raw", v, PType, PUnit);
            if (FuncMgr != null)
            {
                v = FuncMgr.GetProcessFunction<Filter>()?.Execute(v) ?? v;
                SetVar("Filtered", v, PType, PUnit);
                v = FuncMgr.GetProcessFunction<Tare>()?.Execute(v) ?? v;
                SetVar("Tared", v, PType, PUnit);
                v = FuncMgr.GetProcessFunction<HeightCorrection>()?.Execute(v, PType, atm) ?? v;
                SetVar("HeightCorrect", v, PType, PUnit);
                FuncMgr.GetProcessFunction<Stability>()?.Execute(v);
            }
            (VarMgr.Ref.PV as TPressureVar)?.SetValue(v, PType, PUnit);
        }

        /// <summary>
        /// Takes a reading as above together with the sensor's untrimmed value (kPa), kept as "SensorRaw".
        /// </summary>
        public void SetProcessValues(PressureType pType, PressureUnit pUnit, double value, double sensorRaw_kPa)
        {
            SetProcessValues(pType, pUnit, value);
            SetVar("SensorRaw", sensorRaw_kPa, InnerRange.PType, PressureUnit.kPa);
        }

        private void SetVar(string name, double value_kPa, PressureType pType, PressureUnit pUnit)
        {
            (VarMgr[name] as TPressureVar)?.SetValue(value_kPa, pType, pUnit);
        }

        private void ApplyFormat()
        {
            if (VarMgr == null) return;
            foreach (var var in VarMgr.Vars)
            {
                if (var is TPressureVar pVar && var.Name != "Atm" && !var.Name.StartsWith("Sensor"))
                    pVar.SetFormat(PUnit, Decimals, _PRange.Option.DigitsMax);
            }
        }

        private static PressureFunctionalItem CreateEmpty()
        {
            var item = new PressureFunctionalItem(Guid.Empty, new PressureModule.TelveriaPressureModule(string.Empty, false).Channel, TPressureRange.Empty);
            item.InitializeProcessVariableManager();
            item.InitializeProcessFunctionManager();
            return item;
        }
    }

    /// <summary>
    /// The item spanning all ranges of a multi-range channel (its union range).
    /// </summary>
    public class PressureFunctionalItem_AutoRange : PressureFunctionalItem
    {
        public PressureFunctionalItem_AutoRange(Guid id, PressureChannel channel, TPressureRange unionRange)
            : base(id, channel, unionRange)
        {
        }

        public override bool IsAutoRange => true;
    }
}
