/*
 * Defines the protobuf-net contract for a live-data message. The top-level ALinkLiveData holds the
 * current control module, the extension items, setpoint and step, control and door state, unit,
 * mode and an electrical measure channel. ExtendInfo is polymorphic: ExtendStatistics and
 * ExtendSwitch are encoded as subtypes, and a switch carries two SwitchValue reference points. The
 * enums are written as their integer values, so member order and numbering are part of the wire
 * format.
 */
using System.Collections.Generic;
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Obdalio.Core.Switch;
using ProtoBuf;

namespace ProtoData
{
    /// <summary>
    /// 上报实时数据: live data a remote client fetches as protobuf (base64 or raw bytes).
    /// </summary>
    [ProtoContract]
    public class ALinkLiveData
    {
        /// <summary>
        /// Each ProtoMember number is the field's tag on the wire; changing or reusing a number
        /// breaks decoding for clients built against the current numbering.
        /// </summary>
        [ProtoMember(1)]
        public ControlModuleInfo CurrentModuleInfo { get; set; }
        [ProtoMember(2)]
        public List<ExtendInfo> ExtendInfos { get; set; }
        [ProtoMember(3)]
        public double SetPoint { get; set; }
        [ProtoMember(4)]
        public double Step { get; set; }
        [ProtoMember(5)]
        public ControllerRunningStatus ControlState { get; set; }
        [ProtoMember(6)]
        public bool DoorState { get; set; }
        [ProtoMember(7)]
        public bool CPS { get; set; }
        [ProtoMember(8)]
        public int UnitId { get; set; }
        [ProtoMember(9)]
        public string UnitName { get; set; }
        [ProtoMember(10)]
        public int Decimal { get; set; }
        [ProtoMember(11)]
        public bool IsExtModuleOnline { get; set; }
        [ProtoMember(12)]
        public ControlWorkingPattern ControlMode { get; set; }
        [ProtoMember(13)]
        public bool IsAutoRange { get; set; }
        [ProtoMember(14)]
        public bool IsRunCPS { get; set; }
        [ProtoMember(15)]
        public SystemStatus SystemStatus { get; set; }
        // 电测量通道
        [ProtoMember(16)]
        public MeasureChannel Measure { get; set; }
    }

    /// <summary>
    /// 控制模块信息
    /// </summary>
    [ProtoContract]
    public class ControlModuleInfo
    {
        [ProtoMember(1)]
        public BoardPMType ModuleType { get; set; }
        [ProtoMember(2)]
        public string Range { get; set; }
        [ProtoMember(3)]
        public double Value { get; set; }
        /// <summary>
        /// MesaureState is written as its integer value, so None, MA and OR travel as 0, 1 and 2.
        /// </summary>
        [ProtoMember(4)]
        public MesaureState MesaureState { get; set; }
        [ProtoMember(5)]
        public bool Stable { get; set; }
        [ProtoMember(6)]
        public PressureType PressureType { get; set; }
        [ProtoMember(7)]
        public bool IsFilterEnable { get; set; }
        [ProtoMember(8)]
        public bool IsTareEnable { get; set; }
        [ProtoMember(9)]
        public bool IsHeightCorrection { get; set; }
        [ProtoMember(10)]
        public double TareValue { get; set; }
        // 值(字符串，防止精度丢失)
        [ProtoMember(11)]
        public string RawValueText { get; set; }
        [ProtoMember(12)]
        public bool SlewRateLimitEnable { get; set; }
        [ProtoMember(13)]
        public bool VentSlewRateLimitEnable { get; set; }
        [ProtoMember(14)]
        public bool SetPointLimitsEnable { get; set; }
    }

    /// <summary>
    /// 测量状态: None normal, MA measure alarm, OR over range.
    /// </summary>
    public enum MesaureState
    {
        /// <summary>
        /// Values are implicit, so inserting or reordering members changes what existing clients
        /// decode.
        /// </summary>
        None,
        MA,
        OR
    }

    /// <summary>
    /// 电测量通道
    /// </summary>
    [ProtoContract]
    public class MeasureChannel
    {
        [ProtoMember(1)]
        public double Value { get; set; }
        [ProtoMember(2)]
        public int Decimals { get; set; }
        [ProtoMember(3)]
        public MeasureType Type { get; set; }
    }

    /// <summary>
    /// 电测量类型: parsed by name from ElectricalCategory, so names and values are its categories.
    /// </summary>
    public enum MeasureType
    {
        /// <summary>
        /// Unknown is 0, the enum's default, so a channel whose type is never set decodes as
        /// Unknown.
        /// </summary>
        Unknown = 0,
        _22mA = 1,
        _22mA_24V = 2,
        _10V = 3,
        _1V = 4,
        _100mV = 5
    }

    /// <summary>
    /// 拓展信息
    /// </summary>
    [ProtoContract]
    [ProtoInclude(3, typeof(ExtendStatistics))]
    [ProtoInclude(4, typeof(ExtendSwitch))]
    public class ExtendInfo
    {
        /// <summary>
        /// Subtype members reuse tags 1 and 2 without clashing, because protobuf-net writes each
        /// subtype's members in a nested message under its ProtoInclude tag (3 or 4). Those two
        /// tags must not be given to a base member.
        /// </summary>
        [ProtoMember(1)]
        public ExtendInfoType ExtendType { get; set; }
        [ProtoMember(2)]
        public bool IsSelctive { get; set; }
    }

    /// <summary>
    /// 拓展统计信息
    /// </summary>
    [ProtoContract]
    public class ExtendStatistics : ExtendInfo
    {
        [ProtoMember(1)]
        public string Value { get; set; }
        [ProtoMember(2)]
        public string UnitText { get; set; }
    }

    /// <summary>
    /// 拓展压力开关
    /// </summary>
    [ProtoContract]
    public class ExtendSwitch : ExtendInfo
    {
        [ProtoMember(1)]
        public SwitchStatus Current_Status { get; set; }
        /// <summary>
        /// A switch has two reference points, each an open or close state with its value as text.
        /// </summary>
        [ProtoMember(2)]
        public SwitchValue SwitchValue1 { get; set; }
        [ProtoMember(3)]
        public SwitchValue SwitchValue2 { get; set; }
        [ProtoMember(4)]
        public SwitchCategory Category { get; set; }
    }

    /// <summary>
    /// 开关参考点
    /// </summary>
    [ProtoContract]
    public class SwitchValue
    {
        [ProtoMember(1)]
        public SwitchState Status { get; set; }
        [ProtoMember(2)]
        public string Value { get; set; }
    }

    /// <summary>
    /// Open and Close are implicit values 0 and 1 on the wire, so their order must not change.
    /// </summary>
    public enum SwitchState
    {
        Open,
        Close
    }
}
