// Stand-in for the gas/liquid control board: the pressure in its volume and the mode driving it.
using System.Diagnostics;

namespace BoardStandIn
{
    /// <summary>
    /// The true (absolute, kPa) pressure of the board's volume, advanced by the time passed:
    /// Control drives it to the goal and Vent/Exhaust to the atmosphere at the slew rate (0: the
    /// board's maximum rate; Vent opens its valve near the atmosphere), Measure holds it,
    /// ManualControl follows the valves, SwitchTest ramps between two limits, and the timed
    /// procedures (auto-tune, supply module calibration, process test, accumulator check) only run
    /// their progress to 100.
    /// </summary>
    public class PressureModel
    {
        // running-status bytes on the wire (022 ControllerRunningStatus)
        public const byte Measure = 0, Control = 1, Vent = 2, SwitchTest = 4, SupplyModuleCalibration = 5, AutoTune = 6, Exhaust = 7, ManualControl = 8,
            ProcessTest = 9, AccumulatorCheck = 11;
        const double TimedProcedureSeconds = 3;

        readonly Stopwatch _Clock = Stopwatch.StartNew();
        double _Now, _ModeStart, _StartDistance;
        int _Direction = 1;

        public PressureModel(double maxRate_kPa_s, double supply_kPa_Abs, double vacuum_kPa_Abs)
        {
            MaxRate_kPa_s = maxRate_kPa_s;
            Supply_kPa_Abs = supply_kPa_Abs;
            Vacuum_kPa_Abs = vacuum_kPa_Abs;
            Pressure_kPa_Abs = Atmosphere_kPa_Abs;
        }

        public double Atmosphere_kPa_Abs { get; } = 101.325;
        public double MaxRate_kPa_s { get; }
        /// <summary>the source the inlet valves open to (a liquid board's pump source moves)</summary>
        public double Supply_kPa_Abs { get; set; }
        public double Vacuum_kPa_Abs { get; }
        public double Pressure_kPa_Abs { get; private set; }
        public byte Mode { get; private set; }
        public byte Progress { get; private set; } = 100;

        /// <summary>where Control drives the pressure (absolute kPa); Vent and Exhaust go to the atmosphere</summary>
        public double Goal_kPa_Abs { get; set; }
        /// <summary>Vent opens the vent valve (to the atmosphere at once) within this distance of it (kPa)</summary>
        public double VentValveWithin_kPa { get; set; }
        public bool IsVentValveOpen => Mode == Vent && Math.Abs(Pressure_kPa_Abs - Atmosphere_kPa_Abs) <= VentValveWithin_kPa;
        /// <summary>kPa/s; 0 is the maximum rate</summary>
        public double SlewRate_kPa_s { get; set; }
        /// <summary>half-band around the goal in which Control lets the valves rest (0: none)</summary>
        public double MuteBand_kPa { get; set; }

        public float VIn { get; private set; }
        public float VOut { get; private set; }
        public float PumpPwm { get; private set; }
        public byte Valves { get; private set; }

        double _SwitchLower, _SwitchUpper;

        public void SetMode(byte mode, double slewRate_kPa_s = 0)
        {
            Advance();
            Mode = mode;
            SlewRate_kPa_s = slewRate_kPa_s;
            _ModeStart = _Now;
            _StartDistance = Math.Abs(Target() - Pressure_kPa_Abs);
            Progress = (byte)(mode == Measure ? 100 : 0);
            if (mode != ManualControl) VIn = VOut = PumpPwm = Valves = 0;
            Advance();
        }

        public void SetManual(float vIn, float vOut, float pwm, byte valves)
        {
            SetMode(ManualControl);
            VIn = vIn; VOut = vOut; PumpPwm = pwm; Valves = valves;
        }

        public void StartSwitchTest(double lower_kPa_Abs, double upper_kPa_Abs, double rate_kPa_s)
        {
            _SwitchLower = lower_kPa_Abs;
            _SwitchUpper = upper_kPa_Abs;
            _Direction = Pressure_kPa_Abs < upper_kPa_Abs ? 1 : -1;
            SetMode(SwitchTest, rate_kPa_s);
        }

        /// <summary>brings the state up to now</summary>
        public void Advance()
        {
            double now = _Clock.Elapsed.TotalSeconds, dt = now - _Now;
            _Now = now;
            double rate = SlewRate_kPa_s > 0 ? SlewRate_kPa_s : MaxRate_kPa_s;
            switch (Mode)
            {
                case Control:
                case Vent:
                case Exhaust:
                    {
                        if (IsVentValveOpen) Pressure_kPa_Abs = Atmosphere_kPa_Abs;
                        double goal = Target(), rest = goal - Pressure_kPa_Abs;
                        if (Mode == Control && Math.Abs(rest) <= MuteBand_kPa) rest = 0;
                        Pressure_kPa_Abs += Math.Sign(rest) * Math.Min(Math.Abs(rest), rate * dt);
                        double left = Math.Abs(goal - Pressure_kPa_Abs);
                        Progress = (byte)(_StartDistance <= 0 || left <= MuteBand_kPa ? 100 : Math.Min(99, 100 * (1 - left / _StartDistance)));
                        break;
                    }
                case ManualControl:
                    // each valve lets the pressure relax toward its side at a rate proportional to its opening
                    Pressure_kPa_Abs += dt * (VIn * (Supply_kPa_Abs - Pressure_kPa_Abs) - VOut * (Pressure_kPa_Abs - Vacuum_kPa_Abs));
                    if ((Valves & 0x01) != 0) Pressure_kPa_Abs += Math.Min(1, dt * 5) * (Atmosphere_kPa_Abs - Pressure_kPa_Abs);
                    break;
                case SwitchTest:
                    Pressure_kPa_Abs += _Direction * rate * dt;
                    if (Pressure_kPa_Abs >= _SwitchUpper) { Pressure_kPa_Abs = _SwitchUpper; _Direction = -1; }
                    if (Pressure_kPa_Abs <= _SwitchLower) { Pressure_kPa_Abs = _SwitchLower; _Direction = 1; }
                    break;
                case AutoTune:
                case SupplyModuleCalibration:
                case ProcessTest:
                case AccumulatorCheck:
                    Progress = (byte)Math.Min(100, 100 * (now - _ModeStart) / TimedProcedureSeconds);
                    break;
            }
        }

        double Target() => Mode == Control ? Goal_kPa_Abs : Atmosphere_kPa_Abs;
    }
}
