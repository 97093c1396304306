/*
 * Defines protobuf-net messages for a liquid controller's live readings: supply voltages, board
 * temperature, pump and valve currents, and control information such as pressures, valve outputs,
 * and pump and piston speeds. Each class's ProtoMember numbers fix its wire layout, so renumbering
 * or reusing a tag breaks decoding of data written before the change. Each ToString builds a log
 * line with Chinese labels. The voltage and temperature classes share names with the gas
 * namespace's classes but have different fields, so code that imports both namespaces has to
 * qualify them.
 */
using ProtoBuf;

namespace IXVOTRA.Common.OperationDataModel.Liquid
{
    /// <summary>
    /// Eight float rails with tags 1–8; the labels in ToString give the rail names in Chinese and
    /// short forms.
    /// </summary>
    [ProtoContract]
    public class OperationVoltageLiveData
    {
        [ProtoMember(1)]
        public float PowerVoltage { get; set; }
        [ProtoMember(2)]
        public float P24V { get; set; }
        [ProtoMember(3)]
        public float P12V { get; set; }
        [ProtoMember(4)]
        public float P7V { get; set; }
        [ProtoMember(5)]
        public float P5VForCtrlingModule { get; set; }
        [ProtoMember(6)]
        public float P7VForExtModule { get; set; }
        [ProtoMember(7)]
        public float P5V { get; set; }
        [ProtoMember(8)]
        public float Grating5V { get; set; }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append($"电源电压:{PowerVoltage},");
            sb.Append($"D24V :{P24V},");
            sb.Append($"D12V :{P12V},");
            sb.Append($"D7V:{P7V},");
            sb.Append($"内部模块+5V:{P5VForCtrlingModule},");
            sb.Append($"外部+7V:{P7VForExtModule},");
            sb.Append($"5V :{P5V},");
            sb.Append($"光栅尺5V:{Grating5V},");
            return sb.ToString();
        }
    }

    /// <summary>
    /// Holds only the control board temperature, under tag 1.
    /// </summary>
    [ProtoContract]
    public class OperationTemperatureLiveData
    {
        [ProtoMember(1)]
        public float CtrlBoardTemperature { get; set; }
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append($"控制版温度:{CtrlBoardTemperature},");
            return sb.ToString();
        }
    }

    /// <summary>
    /// ToString prints every current with an A suffix, so the values are shown as amperes.
    /// </summary>
    [ProtoContract]
    public class OperationCurrentLiveData
    {
        [ProtoMember(1)]
        public float PumpCurrent { get; set; }
        [ProtoMember(2)]
        public float IsolationValveCurrent { get; set; }
        [ProtoMember(3)]
        public float LinValveCurrent { get; set; }
        [ProtoMember(4)]
        public float LoutValveCurrent { get; set; }
        [ProtoMember(5)]
        public float HinValveCurrent { get; set; }
        [ProtoMember(6)]
        public float HoutValveCurrent { get; set; }
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append($"预压泵:{PumpCurrent}A,");
            sb.Append($"隔离阀:{IsolationValveCurrent}A,");
            sb.Append($"VinL:{LinValveCurrent}A,");
            sb.Append($"VoutL:{LoutValveCurrent}A,");
            sb.Append($"VinH:{HinValveCurrent}A,");
            sb.Append($"VoutH:{HoutValveCurrent}A,");
            return sb.ToString();
        }
    }

    /// <summary>
    /// ToString labels the two pressures in kPa and the two speeds in rpm. OpenCloseValves is a
    /// single byte and is printed as a plain number.
    /// </summary>
    [ProtoContract]
    public class OperationCtrlInformationLiveData
    {
        [ProtoMember(1)]
        public float ControlPMLPressure { get; set; }
        [ProtoMember(2)]
        public float ControlPMHPressure { get; set; }
        [ProtoMember(3)]
        public byte OpenCloseValves { get; set; }
        [ProtoMember(4)]
        public float ControlValveVinL { get; set; }
        [ProtoMember(5)]
        public float ControlValveVoutL { get; set; }
        [ProtoMember(6)]
        public float ControlValveVinH { get; set; }
        [ProtoMember(7)]
        public float ControlValveVoutH { get; set; }
        [ProtoMember(8)]
        public float PumpSourceOutput { get; set; }
        [ProtoMember(9)]
        public float PistonOutput { get; set; }
        [ProtoMember(10)]
        public float PumpSpeed { get; set; }
        [ProtoMember(11)]
        public float PistonSpeed { get; set; }
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append($"PML:{ControlPMLPressure}kPa");
            sb.Append($"PMH:{ControlPMHPressure}kPa");
            sb.Append($"开关阀:{OpenCloseValves}");
            sb.Append($"VinL:{ControlValveVinL}");
            sb.Append($"VoutL:{ControlValveVoutL}");
            sb.Append($"VinH:{ControlValveVinH}");
            sb.Append($"VoutH:{ControlValveVoutH}");
            sb.Append($"泵源控输出:{PumpSourceOutput}");
            sb.Append($"旋转控制输出:{PistonOutput}");
            sb.Append($"泵转速 rpm:{PumpSpeed}");
            sb.Append($"活塞转速rpm:{PistonSpeed}");
            return sb.ToString();
        }
    }
}
