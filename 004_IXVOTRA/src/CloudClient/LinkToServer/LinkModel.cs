/*
 * Defines the protobuf-net message shapes for a live-data report. ALinkLiveData carries one
 * ControlModuleInfo snapshot, a list of ExtendInfo entries, and the controller-level settings and
 * states. ExtendInfo is polymorphic, so each list entry can be a plain ExtendInfo, an
 * ExtendStatistics or an ExtendSwitch, and an ExtendSwitch holds two SwitchValue reference points.
 * The ProtoMember numbers identify each field on the wire, not the property names. Renumbering a
 * field or reusing a number stops the two sides that share these contracts from decoding each
 * other's data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace IXVOTRA.CloudClient.LinkToServer
{
    /// <summary>
    /// 上报实时数据
    /// </summary>
    [ProtoContract]
    public class ALinkLiveData
    {
        //当前数据模块信息
        [ProtoMember(1)]
        public ControlModuleInfo CurrentModuleInfo { get; set; }
        //拓展信息（如果有）
        [ProtoMember(2)]
        public List<ExtendInfo> ExtendInfos { get; set; }
        //定值
        [ProtoMember(3)]
        public double SetPoint { get; set; }
        //步进值，此值先作保留
        [ProtoMember(4)]
        public double Step { get; set; }
        // 控制状态
        [ProtoMember(5)]
        public ControlState ControlState { get; set; }
        // 真空门状态
        [ProtoMember(6)]
        public bool DoorState { get; set; }
        //CPS/CPC 状态
        [ProtoMember(7)]
        public bool CPS { get; set; }
        //当前单位
        [ProtoMember(8)]
        public int UnitId { get; set; }
        //当前单位名称
        [ProtoMember(9)]
        public string UnitName { get; set; }
        //小数位数
        [ProtoMember(10)]
        public int Decimal { get; set; }
        //拓展模块是否在线
        [ProtoMember(11)]
        public bool IsExtModuleOnline { get; set; }
        //当前控制模式
        [ProtoMember(12)]
        public ControlMode ControlMode { get; set; }
        //自动量程
        [ProtoMember(13)]
        public bool IsAutoRange { get; set; }
        //压力模式
        [ProtoMember(14)]
        public bool IsRunCPS { get; set; }
        // 上传系统状态
        [ProtoMember(15)]
        public UploadSystemStatus SystemStatus { get; set; }

        /// <summary>
        /// By default protobuf-net needs a parameterless constructor to create an instance when
        /// reading. Declaring it explicitly keeps it available even if another constructor is added
        /// later.
        /// </summary>
        public ALinkLiveData() { }
    }

    /// <summary>
    /// 模块类型
    /// </summary>
    public enum ModuleType
    {
        /// <summary>
        /// EnumMember marks the values for DataContract-style serializers. protobuf-net writes the
        /// enum's underlying integer, so the values 0 and 1 must stay fixed for data that is
        /// already encoded.
        /// </summary>
        [EnumMember]
        PressureModule = 0,
        [EnumMember]
        FlowModule = 1
    }


    /// <summary>
    /// 控制模块信息
    /// </summary>
    [ProtoContract]
    public class ControlModuleInfo
    {
        //表示模块是：Flow/Pressure
        [ProtoMember(1)]
        public ModuleType ModuleType { get; set; }
        //单位：Flow：SCCM/SLM   Pressure：mBr/Mpa ...
        [ProtoMember(2)]
        public string Range { get; set; }
        //值
        [ProtoMember(3)]
        public double Value { get; set; }
        //状态
        [ProtoMember(4)]
        public MesaureState MesaureState { get; set; }
        //是否稳定
        [ProtoMember(5)]
        public bool Stable { get; set; }
        //压力类型（真空表-负压偏移，正压量程偏移）
        [ProtoMember(6)]
        public PressureType PressureType { get; set; }
        //滤波器是否开启
        [ProtoMember(7)]
        public bool IsFilterEnable { get; set; }
        //是否去皮
        [ProtoMember(8)]
        public bool IsTareEnable { get; set; }
        //高度校正
        [ProtoMember(9)]
        public bool IsHeightCorrection { get; set; }
        //模块校正值
        [ProtoMember(10)]
        public double TareValue { get; set; }
        //值(上传时用字符串，防止精度丢失造成的异常)
        [ProtoMember(11)]
        public string RawValueText { get; set; }
        // 压力变化率限定是否启用
        [ProtoMember(12)]
        public bool SlewRateLimitEnable { get; set; }
        // 通风变化率限定是否启用
        [ProtoMember(13)]
        public bool VentSlewRateLimitEnable { get; set; }
        // 定值边界是否启用
        [ProtoMember(14)]
        public bool SetPointLimitsEnable { get; set; }
    }

    
    /// <summary>
    /// 拓展模块
    /// </summary>
    [ProtoContract]
    [ProtoInclude(3, typeof(ExtendStatistics))]
    [ProtoInclude(4, typeof(ExtendSwitch))]
    public class ExtendInfo
    {
        //类型
        [ProtoMember(1)]
        public ExtendType ExtendType { get; set; }
        //是否选中
        [ProtoMember(2)]
        public bool IsSelctive { get; set; }
    }

    /// <summary>
    /// 拓展统计模块
    /// </summary>
    [ProtoContract]
    public class ExtendStatistics : ExtendInfo
    {
        /// <summary>
        /// Tags 1 and 2 here do not clash with the base ExtendInfo tags 1 and 2. protobuf-net
        /// writes a subtype's own members as a nested message under the base's ProtoInclude field:
        /// 3 for this class and 4 for ExtendSwitch. For that reason ExtendInfo must never gain a
        /// member of its own numbered 3 or 4.
        /// </summary>
        [ProtoMember(1)]
        public string Value { get; set; }
        //Text
        [ProtoMember(2)]
        public string UnitText { get; set; }

    }

    /// <summary>
    /// 拓展时序器模块
    /// </summary>
    [ProtoContract]
    public class ExtendSwitch : ExtendInfo
    {
        //当前状态
        [ProtoMember(1)]
        public SwitchState Current_Status { get; set; }
        //参考点一
        [ProtoMember(2)]
        public SwitchValue SwitchValue1 { get; set; }
        //参考点二
        [ProtoMember(3)]
        public SwitchValue SwitchValue2 { get; set; }
        // 开关类型
        [ProtoMember(4)]
        public SwitchCategory Category { get; set; }
    }

    /// <summary>
    /// Used for both reference points of ExtendSwitch, pairing a SwitchState with its value as
    /// text. It is not part of the ExtendInfo hierarchy, so it needs no ProtoInclude.
    /// </summary>
    [ProtoContract]
    public class SwitchValue
    {
        //状态
        [ProtoMember(1)]
        public SwitchState Status { get; set; }
        //值（Text）
        [ProtoMember(2)]
        public string Value { get; set; }
    }
}
