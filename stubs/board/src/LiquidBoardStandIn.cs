// Stand-in for the gas/liquid control board: the liquid board's command set and live data.
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Obdalio.Business;
using Obdalio.Protocols.Cppi;

namespace BoardStandIn
{
    /// <summary>
    /// The liquid control board (category IXVOTRA-HPL): internal high and low modules (0x81,
    /// 0x82) and the barometer (0x85) behind proxy code 0x15, the CID command set, and live data
    /// laid out as LiquidBoardLiveData.TryParse reads it. Its pump source is the model's supply:
    /// the pump output set with the valves raises it up to the relief pressure, and it drains to
    /// the tank on exhaust and vent, or through inlet and outlet valves open together.
    /// </summary>
    public class LiquidBoardStandIn : ControlBoardStandIn
    {
        /// <summary>the accumulator's charge (gas precharge) pressure, kPa abs</summary>
        const double AccumulatorCharge_kPa_Abs = 101.325 + 3700;
        const byte AccumulatorCheckItem = 202;
        /// <summary>pump source: rise at full pump output (kPa/s), relief (kPa abs), drain through a full opening (1/s)</summary>
        const double PumpRate_kPa_s = 15000, PumpRelief_kPa_Abs = 101.325 + 10000, DrainPerSecond = 10;

        readonly Stopwatch _PumpClock = Stopwatch.StartNew();
        double _PumpTime;

        readonly Dictionary<int, byte[]> _TuningDates = new Dictionary<int, byte[]>();
        byte[] _PressureRange;
        double _SlewRate_kPa_s;
        byte _AtmReference, _ProcessTestItem;

        public LiquidBoardStandIn()
            : base("IXVOTRA-HPL", "V3_0_0_1", 0x15, new ushort[] { 0x22A, 0x22B, 0x22C, 0x22D, 0x4B3 }, new PressureModel(5000, 101.325, 101.325))
        {
            Func<double> volume = () => Model.Pressure_kPa_Abs, atmosphere = () => Model.Atmosphere_kPa_Abs;
            Modules[0x81] = new ModuleStandIn(0x81, "TPM", "L81" + SerialNumber, false, volume, atmosphere, GasBoardStandIn.Range(0, 70000, 1));
            Modules[0x82] = new ModuleStandIn(0x82, "TPM", "L82" + SerialNumber, false, volume, atmosphere, GasBoardStandIn.Range(0, 7000, 2));
            Modules[0x85] = new ModuleStandIn(0x85, "BPM", "L85" + SerialNumber, true, atmosphere, atmosphere, GasBoardStandIn.Range(80, 120, 3));
            _PressureRange = GasBoardStandIn.RangeConfig(Model.Atmosphere_kPa_Abs, Model.Atmosphere_kPa_Abs + 70000);
        }

        protected override byte BarometerAddress => 0x85;

        protected override Reply Execute(ushort code, byte[] block)
        {
            AdvancePumpSource();
            switch (code)
            {
                case CID.CHECMDC_LIVE_DATA_GET: return LiveData(block[0]);
                case CID.CHECMDC_OPER_MODE_SET:
                    switch (block[0])
                    {
                        case PressureModel.Measure:
                        case PressureModel.Exhaust:
                            Model.SetMode(block[0]);
                            return Reply.Ok();
                        case PressureModel.Control:
                            return StartControl(Target_kPa, _SlewRate_kPa_s) ? Reply.Ok() : null;
                        case PressureModel.Vent:
                            Model.SetMode(PressureModel.Vent, _SlewRate_kPa_s);
                            return Reply.Ok();
                    }
                    return null;
                case CID.CHECMDC_OPER_MODE_GET: return Reply.Ok(new[] { Model.Mode });
                case CID.CHECMDC_TARGET_PRESSURE_SET:
                    Target_kPa = F(block, 0);
                    if (Model.Mode == PressureModel.Control) StartControl(Target_kPa, _SlewRate_kPa_s);
                    return Reply.Ok();
                case CID.CHECMDC_TARGET_PRESSURE_GET: return Reply.Ok(new BlockWriter().F(Target_kPa));
                case CID.CHECMDC_CONTROL_PARAMETER_SET:
                    // slew f32, auto-vent f32, flag, pType, f32, slew type (1 custom), ATM reference, volume f32, medium
                    _SlewRate_kPa_s = block[14] == 1 ? F(block, 0) : 0;
                    Model.VentValveWithin_kPa = F(block, 4);
                    IsAbsoluteControl = block[9] == 1;
                    _AtmReference = block[15];
                    return Reply.Ok();
                case CID.CHECMDC_CONTROL_MODULE_SET_ID:
                    if (Module((byte)(0x81 + block[0])) == null) return null;
                    ControllingModuleIndex = block[0];
                    return Reply.Ok();
                case CID.CHECMDC_CTRL_MODULE_RNG_SET:
                    if (block.Length < 9) return null;
                    _PressureRange = block;
                    return Reply.Ok();
                case CID.CHECMDC_CTRL_MODULE_RNG_GET: return Reply.Ok(_PressureRange);
                case CID.CHECMDC_AUTO_TUNE:
                    // type 0 the valves, 1 the liquid-source (supply) module
                    Model.SetMode(block[1] != 0 ? PressureModel.Measure : block[0] == 1 ? PressureModel.SupplyModuleCalibration : PressureModel.AutoTune);
                    return Reply.Ok();
                case CID.CHECMDC_RESTORE_MAIN_TUNING:
                    foreach (var key in _TuningDates.Keys.Where(k => k >> 8 == block[0]).ToList()) _TuningDates.Remove(key);
                    return Reply.Ok();
                case CID.CHECMDC_TUNING_DATE_SET:
                    _TuningDates[block[0] << 8 | block[1]] = block.Skip(2).Take(4).ToArray();
                    return Reply.Ok();
                case CID.CHECMDC_SELF_TUNING_DATE_GET:
                    return _TuningDates.TryGetValue(block[0] << 8 | block[1], out var date) ? Reply.Ok(date) : Reply.CError(CPPIC_ERR.F_NOSELFTUNEDATE);
                case CID.CHECMDC_SWITCH_VALVE_SET:
                    Model.SetManual(Math.Max(F(block, 1), F(block, 9)), Math.Max(F(block, 5), F(block, 13)), F(block, 17), block[0]);
                    return Reply.Ok();
                case CID.CHECMDC_ZEROING_ENABLE_FOR_ABS:
                    SetAbsZero(block[0] == 1);
                    return Reply.Ok();
                case CID.FCMDSW_SWITCH_TEST_PARAMETERS_SET:
                    {
                        double atm = IsAbsoluteControl ? 0 : ReferenceAtmosphere_kPa_Abs;
                        if (block[0] == 1) Model.StartSwitchTest(F(block, 2) + atm, F(block, 6) + atm, F(block, 10));
                        else Model.SetMode(PressureModel.Measure);
                        return Reply.Ok();
                    }
                case CID.FCMDSW_COMPONENT_POWER_SET:
                    Power((block[0] & 0x08) != 0, 0x81, 0x82);
                    Power((block[0] & 0x10) != 0, 0x83, 0x85);
                    return Reply.Ok();
                case CID.SetExternalVent:
                    ExternalVentRatio = F(block, 0);
                    return Reply.Ok();
                case CID.Process_Diagnostic_Item_Set:
                    _ProcessTestItem = block[0];
                    Model.SetMode(block[0] == AccumulatorCheckItem ? PressureModel.AccumulatorCheck : PressureModel.ProcessTest);
                    return Reply.Ok();
                case CID.Process_Diagnostic_Step_State_Set: return block.Length >= 2 ? Reply.Ok() : null;
                case CID.Process_Diagnostic_Error_Messages_Get:
                    {
                        // the accumulator, on the pump source, holds the larger of its charge and the pump source's pressure
                        bool done = (Model.Mode == PressureModel.ProcessTest || Model.Mode == PressureModel.AccumulatorCheck) && Model.Progress >= 100 && block[0] == _ProcessTestItem;
                        double test = Math.Max(AccumulatorCharge_kPa_Abs, Model.Supply_kPa_Abs) - Model.Atmosphere_kPa_Abs;
                        string message = string.Format(CultureInfo.InvariantCulture, "ERRcode=100:test={0:0.00}MPa,charge={1:0.00}MPa",
                            test / 1000, (AccumulatorCharge_kPa_Abs - Model.Atmosphere_kPa_Abs) / 1000);
                        return Reply.Ok(done ? Encoding.ASCII.GetBytes(message) : Empty);
                    }
                case CID.Pressure_Diagnostic_Atmospheric_Pressure_Fixed_For_Verify:
                    FixedAtmosphere_kPa_Abs = F(block, 0);
                    return Reply.Ok();
                case CID.FRAM_Data_Get: return ReadFeRam(block);
                case CID.FRAM_Data_Set: return WriteFeRam(block);
            }
            return base.Execute(code, block);
        }

        /// <summary>brings the pump source up to now</summary>
        void AdvancePumpSource()
        {
            double now = _PumpClock.Elapsed.TotalSeconds, dt = now - _PumpTime, p = Model.Supply_kPa_Abs;
            _PumpTime = now;
            p = Math.Min(PumpRelief_kPa_Abs, p + PumpRate_kPa_s * Model.PumpPwm * dt);
            double opening = Model.Mode == PressureModel.Exhaust || Model.Mode == PressureModel.Vent ? 1
                : Model.Mode == PressureModel.ManualControl ? Math.Min(Model.VIn, Model.VOut) : 0;
            Model.Supply_kPa_Abs = p - (p - Model.Atmosphere_kPa_Abs) * (1 - Math.Exp(-DrainPerSecond * opening * dt));
        }

        /// <summary>64 bytes (LiquidBoardLiveData.TryParse), then the tail of the type asked for</summary>
        Reply LiveData(byte type)
        {
            var high = Module(0x81);
            double piston = high == null ? 0 : Math.Max(0, Math.Min(100, 100 * high.Raw_kPa / high.Ranges[0].Urv_kPa));
            float pumpSource = (float)(Model.Supply_kPa_Abs - (IsAbsoluteControl ? 0 : ReferenceAtmosphere_kPa_Abs));
            var w = new BlockWriter()
                .B(type, Model.Mode, Model.Progress, (byte)((IsControllingModuleAuto ? 0x80 : 0) | ControllingModuleIndex),
                   PresenceBits(0x81, 0x82, 0x83, 0x84, 0x85))
                .F(ControllingModule?.Raw_kPa ?? 0).B((byte)(IsAbsoluteControl ? 1 : 0))
                .F(ControlPressure, Target_kPa, pumpSource, ControlPressure, piston, high?.Read_kPa ?? 0,
                   Value(0x83), Value(0x84), ReferenceAtmosphere_kPa_Abs)
                .B(_AtmReference, 0)
                .F(0, ExternalVentRatio)
                .B(0, 0)
                .B(new byte[6]);
            switch (type)
            {
                case 1: w.F(Raw(0x81), Raw(0x82), Raw(0x85), 0, Raw(0x81)); break;
                case 2: w.F(24, 24, 12, 7, 5, 7, 5, 5); break;
                case 3: w.F(30, 30, 30, 35, 35); break;
                case 4: w.F(Model.PumpPwm * 0.02, (Model.Valves & 1) * 0.3, Model.VIn * 0.5, Model.VOut * 0.5, Model.VIn * 0.5, Model.VOut * 0.5, 0.01, 0.01); break;
                case 5:
                    w.F(Value(0x82), Value(0x81)).B(Model.Valves)
                     .F(Model.VIn, Model.VOut, Model.VIn, Model.VOut, Model.PumpPwm, 0, Model.PumpPwm * 60, 0);
                    break;
            }
            return Reply.Ok(w);
        }
    }
}
