// Stand-in for the gas/liquid control board: the gas board's command set and live data.
using System.Globalization;
using Obdalio.Business;
using Obdalio.Check.CRC;
using Obdalio.Core.Switch;

namespace BoardStandIn
{
    /// <summary>
    /// The gas control board (category IXVOTRA-HP): internal high and low modules (0x81, 0x82),
    /// the outer barometer (0x85), positive and vacuum supply modules (0x87, 0x88) behind proxy
    /// code 0x64, the CppiCommand set, and live data laid out as GasBoardLiveData.TryParse reads it.
    /// Its inputs: the front-door contact (DI bit 0) and a pressure switch on the test port, which
    /// closes at its set point (kPa gauge) as the pressure rises and opens again below the set point
    /// less its dead band; the switch input reads 0 while the contacts are closed (switch byte: bit 0
    /// that level, bits 1-2 the side the switch is on, HighSide closed, LowSide open). The board
    /// samples the switch each time it is served and, on a change, latches its controlling reading
    /// where the pressure crossed the switching point between that sample and the one before.
    /// </summary>
    public class GasBoardStandIn : ControlBoardStandIn
    {
        /// <summary>the controlling pressure type's offset in GasControlSettingParameters.Telegram</summary>
        const int SettingPressureTypeOffset = 9;

        readonly Dictionary<byte, byte[]> _AutoTuningTimes = new Dictionary<byte, byte[]>();
        byte[] _ProductConfig;
        bool _IsSwitchClosed;
        double _LastSample_kPa_G;
        float _LastSampleReading, _SwitchActionValue;

        public GasBoardStandIn()
            : base("IXVOTRA-HP", "V5_0_0_3", 0x64, new ushort[] { 0x69, 0x65, 0x66, 0x67, 0x68 }, new PressureModel(50, 101.325 + 2200, 6))
        {
            Func<double> volume = () => Model.Pressure_kPa_Abs, atmosphere = () => Model.Atmosphere_kPa_Abs;
            Modules[0x81] = new ModuleStandIn(0x81, "TPM", "G81" + SerialNumber, false, volume, atmosphere, Range(-100, 2000, 3));
            Modules[0x82] = new ModuleStandIn(0x82, "TPM", "G82" + SerialNumber, false, volume, atmosphere, Range(-100, 200, 4));
            Modules[0x85] = new ModuleStandIn(0x85, "BPM", "G85" + SerialNumber, true, atmosphere, atmosphere, Range(80, 120, 3));
            Modules[0x87] = new ModuleStandIn(0x87, "TPM", "G87" + SerialNumber, false, () => Model.Supply_kPa_Abs, atmosphere, Range(0, 3000, 2));
            Modules[0x88] = new ModuleStandIn(0x88, "TPM", "G88" + SerialNumber, false, () => Model.Vacuum_kPa_Abs, atmosphere, Range(-100, 0, 3));
            _ProductConfig = RangeConfig(Model.Vacuum_kPa_Abs, Model.Supply_kPa_Abs);
        }

        protected override byte BarometerAddress => 0x85;

        /// <summary>the pressure switch's set point (kPa gauge; NaN: no switch wired) and dead band (kPa)</summary>
        public double SwitchSetPoint_kPa { get; set; } = double.NaN;
        public double SwitchDeadBand_kPa { get; set; }
        public bool IsFrontDoorOpen { get; set; }

        /// <summary>a line of its standard input: "S 50 2" wires a switch closing at 50 kPa gauge with a 2 kPa dead band, "D 1"/"D 0" opens/closes the front door</summary>
        public void Input(string line)
        {
            var parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var values = new List<double>();
            foreach (var part in parts.Skip(1))
                if (double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out double value)) values.Add(value);
                else return;
            lock (Model)
            {
                if (parts.Length == 2 && parts[0] == "D") IsFrontDoorOpen = values[0] != 0;
                else if ((parts.Length == 2 || parts.Length == 3) && parts[0] == "S")
                {
                    SwitchSetPoint_kPa = values[0];
                    SwitchDeadBand_kPa = values.Count > 1 ? values[1] : 0;
                }
            }
        }

        /// <summary>the switch contacts at this sample; on a change, the reading latched where the pressure crossed the switching point</summary>
        void SampleSwitch()
        {
            double pressure_kPa_G = Model.Pressure_kPa_Abs - Model.Atmosphere_kPa_Abs;
            float reading = ControlPressure;
            double point = _IsSwitchClosed ? SwitchSetPoint_kPa - SwitchDeadBand_kPa : SwitchSetPoint_kPa;
            bool closed = _IsSwitchClosed ? pressure_kPa_G > point : pressure_kPa_G >= point;
            if (closed != _IsSwitchClosed)
            {
                double share = (point - _LastSample_kPa_G) / (pressure_kPa_G - _LastSample_kPa_G);
                share = double.IsNaN(share) ? 1 : Math.Min(1, Math.Max(0, share));
                _SwitchActionValue = (float)(_LastSampleReading + (reading - _LastSampleReading) * share);
                _IsSwitchClosed = closed;
            }
            _LastSample_kPa_G = pressure_kPa_G;
            _LastSampleReading = reading;
        }

        internal static ModuleStandIn.Range Range(double lrv, double urv, int digits)
            => new ModuleStandIn.Range { Lrv_kPa = lrv, Urv_kPa = urv, Digits = digits, AccuracyPercentFS = 0.02 };

        /// <summary>low and high limit (kPa abs), control byte, CRC16 of those 9 bytes</summary>
        internal static byte[] RangeConfig(double low_kPa_Abs, double high_kPa_Abs)
        {
            var data = new BlockWriter().F(low_kPa_Abs, high_kPa_Abs).B(0).ToArray();
            return new BlockWriter().B(data).U16(CRC16.CCITT_FALSE.CheckSum(data)).ToArray();
        }

        protected override Reply Execute(ushort code, byte[] block)
        {
            SampleSwitch();
            switch ((CppiCommand)code)
            {
                case CppiCommand.ReadControlLiveData: return LiveData(block[0]);
                case CppiCommand.ReadBoardSoftwareLoaderVersion: return Reply.Ok(System.Text.Encoding.ASCII.GetBytes(FirmwareVersion.Replace(" V", "-LOADER V")));
                case CppiCommand.ReadControllerFeRamData: return ReadFeRam(block);
                case CppiCommand.WriteControllerFeRamData: return WriteFeRam(block);
                case CppiCommand.ReadControlBoardATM:
                    return Reply.Ok(new BlockWriter().F(Module(0x85)?.Raw_kPa ?? FixedAtmosphere_kPa_Abs, ReferenceAtmosphere_kPa_Abs));
                case CppiCommand.SetToMeasure:
                    Model.SetMode(PressureModel.Measure);
                    return Reply.Ok();
                case CppiCommand.SetToVent:
                    {
                        // vent pressure: where the vent valve opens; slew rate: down to there
                        Target_kPa = (float)(IsAbsoluteControl ? ReferenceAtmosphere_kPa_Abs : 0);
                        Model.VentValveWithin_kPa = F(block, 0);
                        Model.SetMode(PressureModel.Vent, F(block, 4));
                        return Reply.Ok();
                    }
                case CppiCommand.SetToControl: return StartControl(F(block, 0), F(block, 4)) ? Reply.Ok() : null;
                case CppiCommand.SetToManualControl:
                    Model.SetManual(F(block, 0), F(block, 4), F(block, 8), block[12]);
                    return Reply.Ok();
                case CppiCommand.SetToExhaust:
                    Model.SetMode(PressureModel.Exhaust);
                    return Reply.Ok();
                case CppiCommand.SetToAutoTune:
                    Model.SetMode(block[1] == 0 ? PressureModel.AutoTune : PressureModel.Measure);
                    return Reply.Ok();
                case CppiCommand.SetControlPressureModule:
                    {
                        byte index = (byte)(block[0] & 0x7F);
                        if (Module((byte)(0x81 + index)) == null) return null;
                        ControllingModuleIndex = index;
                        IsControllingModuleAuto = (block[0] & 0x80) != 0;
                        return Reply.Ok();
                    }
                case CppiCommand.SetControlSettingParams:
                    if (block.Length > SettingPressureTypeOffset) IsAbsoluteControl = block[SettingPressureTypeOffset] == 1;
                    return Reply.Ok();
                case CppiCommand.SetFixedATMPV_kPa_Abs:
                    FixedAtmosphere_kPa_Abs = F(block, 0);
                    return Reply.Ok();
                case CppiCommand.SetMuteControl:
                    Model.MuteBand_kPa = block[0] == 1 ? F(block, 1) : 0;
                    return Reply.Ok();
                case CppiCommand.SetElectronicDecompressShootThrough: return Reply.Ok(new byte[] { 1 });
                case CppiCommand.SetExternalVentValveOpened:
                    ExternalVentRatio = F(block, 1);
                    return Reply.Ok();
                case CppiCommand.SetFan: return block.Length >= 5 ? Reply.Ok() : null;
                case CppiCommand.SetZeroOffsetEnableForAbs:
                    SetAbsZero(block[0] == 1);
                    return Reply.Ok();
                case CppiCommand.GetAutoTunPressureRange:
                    {
                        var high = Modules[0x81];
                        return Reply.Ok(new BlockWriter().F(high.Ranges[0].Lrv_kPa, high.Ranges[high.Ranges.Length - 1].Urv_kPa).B((byte)(high.IsAbsolute ? 1 : 0)));
                    }
                case CppiCommand.SetAutoTuningTime:
                    _AutoTuningTimes[block[0]] = block.Skip(1).Take(7).ToArray();
                    return Reply.Ok();
                case CppiCommand.GetAutoTuningTime:
                    return _AutoTuningTimes.TryGetValue(block[0], out var time) ? Reply.Ok(time) : Reply.CError(Obdalio.Protocols.Cppi.CPPIC_ERR.F_NOSELFTUNEDATE);
                case CppiCommand.RestorePidCoefToFactory:
                    _AutoTuningTimes.Clear();
                    return Reply.Ok(new byte[] { 1 });
                case CppiCommand.SetDeadBandSelfAdaptiveEnable:
                case CppiCommand.SetDeadBandAdjust:
                    return Reply.Ok();
                case CppiCommand.SetSwitchTestState:
                    {
                        double atm = IsAbsoluteControl ? 0 : ReferenceAtmosphere_kPa_Abs;
                        if (block[0] == 1) Model.StartSwitchTest(F(block, 2) + atm, F(block, 6) + atm, F(block, 10));
                        else Model.SetMode(PressureModel.Measure);
                        return Reply.Ok();
                    }
                case CppiCommand.SetControlProductConfig:
                    if (block.Length < 9) return null;
                    _ProductConfig = block;
                    return Reply.Ok();
                case CppiCommand.GetControlProductConfig: return Reply.Ok(_ProductConfig);
                case CppiCommand.SetComponentsPowerStatus:
                    Power((block[0] & 0x04) != 0, 0x81, 0x82, 0x85, 0x86);
                    Power((block[0] & 0x08) != 0, 0x83);
                    return Reply.Ok();
            }
            return base.Execute(code, block);
        }

        /// <summary>68 bytes (GasBoardLiveData.TryParse), then the tail of the type asked for</summary>
        Reply LiveData(byte type)
        {
            var external = Module(0x83);
            var w = new BlockWriter()
                .B(type, Model.Mode, Model.Progress, (byte)((IsControllingModuleAuto ? 0x80 : 0) | ControllingModuleIndex),
                   PresenceBits(0x81, 0x82, 0x83, 0x85, 0x87, 0x88, 0x86), (byte)(IsAbsoluteControl ? 1 : 0))
                .F(Target_kPa, ControlPressure, Value(0x81), Value(0x82), Value(0x87), Value(0x88),
                   external == null ? 0 : InControlType(external) + (IsAbsoluteControl ? -ReferenceAtmosphere_kPa_Abs : 0),
                   ReferenceAtmosphere_kPa_Abs, Model.VIn, Model.VOut, Model.PumpPwm)
                .B((byte)(Model.Valves | (Model.IsVentValveOpen ? 1 : 0)), 0, (byte)(IsFrontDoorOpen ? 1 : 0),
                   (byte)(_IsSwitchClosed ? (int)SwitchingValueType.HighSide << 1 : (int)SwitchingValueType.LowSide << 1 | 1))
                .F(_SwitchActionValue, ExternalVentRatio)
                .B(new byte[6]);
            switch (type)
            {
                case 1: w.F(Raw(0x81), Raw(0x82), Raw(0x85), Raw(0x87), Raw(0x88), Raw(0x83)); break;
                case 2: w.F(24, 12, 12, 7, 7, 7, 7, 7, 5, 3.3); break;
                case 3: w.F(Model.PumpPwm * 60, 30); break;
            }
            return Reply.Ok(w);
        }
    }
}
