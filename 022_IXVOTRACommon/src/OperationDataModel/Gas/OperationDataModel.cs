/*
 * Defines the protobuf-net messages that carry a gas controller's live operation data. The
 * top-level record holds status bytes plus pressure, voltage and switch readings, and it has
 * optional nested records for settings, raw calibration readings, supply voltages, and pump and
 * temperature values. The ProtoMember numbers, not the property names or order, identify each
 * field on the wire, so renumbering or reusing one breaks decoding of data written under the old
 * numbers. Each class overrides ToString to build a one-line log text with Chinese labels, and the
 * top-level ToString appends each nested record's ToString output when that record is present.
 */
using IXVOTRA.Common.Enum;
using ProtoBuf;


namespace IXVOTRA.Common.OperationDataModel.Gas
{
    /// <summary>
    /// Several status fields are raw bytes that ToString casts to enums only for display. The
    /// stored value stays a byte, so a value with no matching enum member still decodes and prints
    /// as its number.
    /// </summary>
    [ProtoContract]
    public class OperationLivedata_Gas
    {
        [ProtoMember(1)]
        public byte LiveDataType { get; set; }
        [ProtoMember(2)]
        public byte CtrlStatus { get; set; }
        [ProtoMember(3)]
        public byte CtrlExecutingProgress { get; set; }
        [ProtoMember(4)]
        public byte ctrlModule { get; set; }
        [ProtoMember(5)]
        public byte ModulesStatus { get; set; }
        [ProtoMember(6)]
        public byte CtrllingPressureType { get; set; }
        [ProtoMember(7)]
        public float Target { get; set; }
        [ProtoMember(8)]
        public float Pressure { get; set; }
        [ProtoMember(9)]
        public float HighPMPressure_kPa { get; set; }
        [ProtoMember(10)]
        public float LowPMPressure_kPa { get; set; }
        [ProtoMember(11)]
        public float PSupply_kPa { get; set; }
        [ProtoMember(12)]
        public float VSupply_kPa { get; set; }
        [ProtoMember(13)]
        public float ExtPMPressure_kPa { get; set; }
        [ProtoMember(14)]
        public float BPMPressure_kPa_Abs { get; set; }
        [ProtoMember(15)]
        public float VIn { get; set; }
        [ProtoMember(16)]
        public float VOut { get; set; }
        [ProtoMember(17)]
        public float PumpPWM { get; set; }
        [ProtoMember(18)]
        public byte DO1 { get; set; }
        [ProtoMember(19)]
        public byte DO2 { get; set; }
        [ProtoMember(20)]
        public byte DI { get; set; }
        [ProtoMember(21)]
        public byte SwitchStatusByte { get; set; }
        [ProtoMember(22)]
        public float SwitchActionValue { get; set; }
        [ProtoMember(23)]
        public float ExtVentValveOpenedRatio { get; set; }
        /// <summary>
        /// A plain string, not an exception object. When the field is absent it stays null, and
        /// string interpolation in ToString prints null as empty text.
        /// </summary>
        [ProtoMember(24)]
        public string Exception { get; set; }
        /// <summary>
        /// The four nested records are optional; ToString checks each one for null before using it.
        /// </summary>
        [ProtoMember(25)]
        public OperationSetting Setting { get; set; }
        [ProtoMember(26)]
        public OperationCalibrationLiveData Calibration { get; set; }
        [ProtoMember(27)]
        public OperationVoltageLiveData Voltage { get; set; }
        [ProtoMember(28)]
        public OperationTemperatureLiveData Temperature { get; set; }

        /// <summary>
        /// Appends every scalar field with a label, then the nested records in the order
        /// calibration, voltage, temperature, settings, which differs from their tag order.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append($"模式:{LiveDataType},");
            // The cast to ControllerRunningStatus changes only the printed text; an undefined
            // value prints as its number.
            sb.Append($"状态:{(ControllerRunningStatus)CtrlStatus},");
            sb.Append($"进度:{CtrlExecutingProgress},");
            sb.Append($"控制模块:{ctrlModule}");
            sb.Append($"模块状态:{ModulesStatus},");
            // The full namespace selects the external PressureType enum for this cast.
            sb.Append($"压力类型:{((Obdalio.Core.PressureType)CtrllingPressureType)},");
            sb.Append($"目标值:{Target}");
            sb.Append($"实际压力:{Pressure},");
            sb.Append($"高压模块:{HighPMPressure_kPa},");
            sb.Append($"低压模块:{LowPMPressure_kPa},");
            sb.Append($"正压源:{PSupply_kPa},");
            sb.Append($"负压源:{VSupply_kPa},");
            sb.Append($"外接模块:{ExtPMPressure_kPa},");
            sb.Append($"大气压值:{BPMPressure_kPa_Abs},");
            sb.Append($"VIn:{VIn},");
            sb.Append($"VOut:{VOut},");
            sb.Append($"泵PWM:{PumpPWM},");
            sb.Append($"开关量设置1:{DO1},");
            sb.Append($"开关量设置2:{DO2},");
            sb.Append($"开关量输入状态:{DI},");
            sb.Append($"开关测试状态:{SwitchStatusByte},");
            sb.Append($"开关动作值:{SwitchActionValue},");
            sb.Append($"外部Vent阀开度:{ExtVentValveOpenedRatio},");
            sb.Append($"故障状态:{Exception},");

            if (Calibration != null)
            {
                sb.Append($"校准数据 {Calibration.ToString()}");
            }

            if (Voltage != null)
            {
                sb.Append($"电压数据 {Voltage.ToString()}");
            }

            if (Temperature != null)
            {
                sb.Append($"温度数据 {Temperature.ToString()}");
            }


            if (Setting != null)
            {
                sb.Append($"配置数据 {Setting.ToString()}");
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Carries the control settings the controller reports: range mode, pressure type, slew and
    /// vent rate types with their kPa-per-second rates, vessel volume type and size, and three
    /// on/off switches.
    /// </summary>
    [ProtoContract]
    public class OperationSetting
    {
        [ProtoMember(1)]
        public byte RangeSelectionMode { get; set; }
        [ProtoMember(2)]
        public byte PressureType { get; set; }
        [ProtoMember(3)]
        public byte SlewRateType { get; set; }
        /// <summary>
        /// The rates are doubles while most live readings are floats. Changing a property's type
        /// changes its protobuf wire type and breaks reading data written before the change.
        /// </summary>
        [ProtoMember(4)]
        public double SlewRatekPaPerSeconds { get; set; }
        [ProtoMember(5)]
        public int VolumeType { get; set; }
        [ProtoMember(6)]
        public int VolumeML_Fixed { get; set; }
        [ProtoMember(7)]
        public bool MuteControlEnable { get; set; }
        [ProtoMember(8)]
        public bool DeadBandSelfAdaptiveEnable { get; set; }
        [ProtoMember(9)]
        public bool ElectronicDecompressorShootThrough { get; set; }
        [ProtoMember(10)]
        public byte VentSlewRateType { get; set; }
        [ProtoMember(11)]
        public double VentSlewRatekPaPerSeconds { get; set; }

        public override string ToString()
        {
            System.Text.StringBuilder sb=new System.Text.StringBuilder();
                // The enum types are fully qualified because the properties RangeSelectionMode and
                // PressureType in this class would otherwise be found first by simple name lookup.
                sb.Append($"量程模式:{(IXVOTRA.Common.Enum.RangeSelectionMode)RangeSelectionMode},");
                sb.Append($"压力类型:{(Obdalio.Core.PressureType)PressureType},");
                sb.Append($"控压速率类型:{SlewRateType},");
                sb.Append($"控压速率:{SlewRatekPaPerSeconds},");
                sb.Append($"排空速率类型:{VentSlewRateType},");
                sb.Append($"排空速率:{VentSlewRatekPaPerSeconds},");
                // VolumeType is an int, cast to VesselVolumeType only for display.
                sb.Append($"容腔类型:{(VesselVolumeType)VolumeType},");
                sb.Append($"固定容腔值:{VolumeML_Fixed},");
                sb.Append($"被动控制:{MuteControlEnable},");
                sb.Append($"死区自适应:{DeadBandSelfAdaptiveEnable},");
                sb.Append($"电磁阀直通:{ElectronicDecompressorShootThrough},");

            return sb.ToString();
        }
    }

    /// <summary>
    /// Raw kPa readings per module, reported next to the top-level record's values of similar
    /// names; tags 1–6 fix the layout.
    /// </summary>
    [ProtoContract]
    public class OperationCalibrationLiveData
    {
        [ProtoMember(1)]
        public float IPMHRaw_kPa { get; set; }
        [ProtoMember(2)]
        public float IPMLRaw_kPa { get; set; }
        [ProtoMember(3)]
        public float BPMRaw_kPa { get; set; }
        [ProtoMember(4)]
        public float PSupplyRaw_kPa { get; set; }
        [ProtoMember(5)]
        public float VSupplyRaw_kPa { get; set; }
        [ProtoMember(6)]
        public float EPMRaw_kPa { get; set; }
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append($"高量程模块:{IPMHRaw_kPa},");
            sb.Append($"地量程模块:{IPMLRaw_kPa},");
            sb.Append($"大气压模块:{BPMRaw_kPa},");
            sb.Append($"正压源模块:{PSupplyRaw_kPa},");
            sb.Append($"负压源模块:{VSupplyRaw_kPa},");
            sb.Append($"外接模块:{EPMRaw_kPa},");
            return sb.ToString();
        }
    }

    /// <summary>
    /// Supply-rail readings for the gas board. The liquid namespace has a class with the same name
    /// but different fields and tags, so the two are not interchangeable.
    /// </summary>
    [ProtoContract]
    public class OperationVoltageLiveData
    {
        [ProtoMember(1)]
        public float VCC_D24V { get; set; }
        [ProtoMember(2)]
        public float VCC_D12V { get; set; }
        [ProtoMember(3)]
        public float VCC_D12V_ADJ { get; set; }
        [ProtoMember(4)]
        public float VCC_D7V { get; set; }
        [ProtoMember(5)]
        public float VCC_SOURCE_CDP7V { get; set; }
        [ProtoMember(6)]
        public float VCC_SOURCE_CDP7V1 { get; set; }
        [ProtoMember(7)]
        public float VCC_CDP7V { get; set; }
        [ProtoMember(8)]
        public float VCC_EX_CDP7V { get; set; }
        [ProtoMember(9)]
        public float VCC_D5V { get; set; }
        [ProtoMember(10)]
        public float A_3V3 { get; set; }
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append($"D24V:{VCC_D24V},");
            sb.Append($"D12V:{VCC_D12V},");
            sb.Append($"D12V-ADJ:{VCC_D12V_ADJ},");
            sb.Append($"D7V:{VCC_D7V},");
            sb.Append($"SOURCE-CDP7V:{VCC_SOURCE_CDP7V},");
            sb.Append($"SOURCE-CDP7V1:{VCC_SOURCE_CDP7V1},");
            sb.Append($"CDP7V:{VCC_CDP7V},");
            sb.Append($"EX-CDP7V:{VCC_EX_CDP7V},");
            sb.Append($"D5V:{VCC_D5V},");
            sb.Append($"A-3.3V:{A_3V3},");            
            return sb.ToString();
        }
    }

    /// <summary>
    /// Despite its name, this record carries the pump speed as well as the valve-terminal
    /// temperature.
    /// </summary>
    [ProtoContract]
    public class OperationTemperatureLiveData
    {
        [ProtoMember(1)]
        public float PumpRPM { get; set; }
        [ProtoMember(2)]
        public float SensorValveTerminalTemperature { get; set; }
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append($"泵转速:{PumpRPM},");
            sb.Append($"阀岛温度:{SensorValveTerminalTemperature},");
            return sb.ToString();
        }
    }
}
