/*
 * Defines the LiveData message tree and its enums as classes whose descriptors come from
 * LorrizoReflection and whose encoding is done by MessageCodec. LiveData is the root: it holds the
 * current module's readings in ControlModuleInfo and a repeated list of ExtendInfo, each carrying
 * either statistics or a switch through a oneof. Each class finds its descriptor by index into
 * LorrizoReflection.Descriptor.MessageTypes, so those indexes must follow the order in which that
 * descriptor declares the messages.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using Google.Protobuf;
using IXVOTRA.CloudClient;

namespace Lorrizo
{
    // The enums LorrizoReflection's descriptor declares; values as it numbers them, spelled out where the code names them.
    public enum ControlMode { }

    /// <summary>
    /// Sent as int32 varints; Measure = 0 is the default and is never written.
    /// </summary>
    public enum ControlState
    {
        /// <summary>
        /// Being negative, Unknown is written as a ten-byte varint whenever it is set.
        /// </summary>
        Unknown = -1,
        Measure = 0,
        Control = 1,
        Vent = 2,
        CtrlModuleChanging = 3,
        SwitchTest = 4,
        SupplyPressureModuleCalibration = 5,
        CtrlValveCalibration = 6,
        Exhaust = 7,
        ManualControl = 8,
        ProcessTest = 9,
        /// <summary>
        /// Number 10 matches VirtualProcessTest in IXVOTRA.CloudClient.LinkToServer.ControlState,
        /// so a cast between the two enums keeps this member.
        /// </summary>
        VirtualProcessTest = 10,
    }

    /// <summary>
    /// These enums have no members; MessageCodec still stores whatever number it reads, and only 0
    /// counts as the default that is left unwritten.
    /// </summary>
    public enum ExtendType { }

    public enum MesaureState { }

    public enum ModuleType { }

    public enum PressureType { }

    public enum SwitchCategory { }

    public enum SwitchState { }

    public sealed partial class LiveData : pb::IMessage<LiveData>
    {
        /// <summary>
        /// Each Parser makes a fresh instance and fills it through MessageCodec, so unknown fields
        /// in the input are dropped.
        /// </summary>
        public static pb::MessageParser<LiveData> Parser { get; } = new pb::MessageParser<LiveData>(() => new LiveData());
        /// <summary>
        /// Index 0: LiveData must be the first message LorrizoReflection declares.
        /// </summary>
        public static pbr::MessageDescriptor Descriptor => LorrizoReflection.Descriptor.MessageTypes[0];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        /// <summary>
        /// Null means absent; parsing replaces this object as a whole.
        /// </summary>
        public ControlModuleInfo CurrentModuleInfo { get; set; }
        /// <summary>
        /// Get-only and never null. MessageCodec appends each parsed ExtendInfo to it, so merging
        /// into a LiveData that already has entries adds to them instead of replacing them.
        /// </summary>
        public pbc::RepeatedField<ExtendInfo> ExtendInfos { get; } = new pbc::RepeatedField<ExtendInfo>();
        /// <summary>
        /// A SetPoint or Step of exactly 0.0 is not written and reads back as 0.0.
        /// </summary>
        public double SetPoint { get; set; }
        public double Step { get; set; }
        /// <summary>
        /// Typed as Lorrizo.ControlState, not the LinkToServer enum of the same name.
        /// </summary>
        public ControlState ControlState { get; set; }
        public bool DoorState { get; set; }
        public bool CPS { get; set; }
        public int UnitId { get; set; }
        public string UnitName { get; set; } = "";
        public int Decimal { get; set; }
        public bool IsExtModuleOnline { get; set; }
        public ControlMode ControlMode { get; set; }

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(LiveData other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        /// <summary>
        /// The copy starts with an empty list, so it holds exactly the source's ExtendInfos, each a
        /// newly parsed object.
        /// </summary>
        public LiveData Clone() => MessageCodec.Clone(this);
        /// <summary>
        /// ExtendInfos are written in list order, so the same entries in a different order compare
        /// unequal.
        /// </summary>
        public bool Equals(LiveData other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class ControlModuleInfo : pb::IMessage<ControlModuleInfo>
    {
        public static pb::MessageParser<ControlModuleInfo> Parser { get; } = new pb::MessageParser<ControlModuleInfo>(() => new ControlModuleInfo());
        /// <summary>
        /// Index 1 must match ControlModuleInfo's place in LorrizoReflection's message list.
        /// </summary>
        public static pbr::MessageDescriptor Descriptor => LorrizoReflection.Descriptor.MessageTypes[1];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        /// <summary>
        /// Enum fields left at 0 are omitted on the wire.
        /// </summary>
        public ModuleType ModuleType { get; set; }
        /// <summary>
        /// Range is text, not a number; an empty Range is omitted like any other default string.
        /// </summary>
        public string Range { get; set; } = "";
        public double Value { get; set; }
        public MesaureState MesaureState { get; set; }
        public bool Stable { get; set; }
        public PressureType PressureType { get; set; }
        public bool IsFilterEnable { get; set; }
        public bool IsTareEnable { get; set; }
        public bool IsHeightCorrection { get; set; }

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(ControlModuleInfo other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public ControlModuleInfo Clone() => MessageCodec.Clone(this);
        public bool Equals(ControlModuleInfo other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class SwitchValue : pb::IMessage<SwitchValue>
    {
        public static pb::MessageParser<SwitchValue> Parser { get; } = new pb::MessageParser<SwitchValue>(() => new SwitchValue());
        public static pbr::MessageDescriptor Descriptor => LorrizoReflection.Descriptor.MessageTypes[2];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        /// <summary>
        /// A Status of 0 is not written and reads back as 0.
        /// </summary>
        public SwitchState Status { get; set; }
        public string Value { get; set; } = "";

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(SwitchValue other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public SwitchValue Clone() => MessageCodec.Clone(this);
        public bool Equals(SwitchValue other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class ExtendInfo : pb::IMessage<ExtendInfo>
    {
        public static pb::MessageParser<ExtendInfo> Parser { get; } = new pb::MessageParser<ExtendInfo>(() => new ExtendInfo());
        public static pbr::MessageDescriptor Descriptor => LorrizoReflection.Descriptor.MessageTypes[3];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        /// <summary>
        /// ExtendType and IsSelctive are ordinary fields, outside the oneof.
        /// </summary>
        public ExtendType ExtendType { get; set; }
        public bool IsSelctive { get; set; }

        /// <summary>The oneof "subtype": setting one of its two members clears the other.</summary>
        public enum SubtypeOneofCase
        {
            None = 0,
            ExtendStatistics = 3,
            ExtendSwitch = 4,
        }
        /// <summary>
        /// Holds whichever oneof member is set; SubtypeCase records which one, and the getters
        /// check it before casting.
        /// </summary>
        private object subtype_;
        /// <summary>
        /// The private setter means the case changes only through the member setters and
        /// ClearSubtype.
        /// </summary>
        public SubtypeOneofCase SubtypeCase { get; private set; }
        public void ClearSubtype()
        {
            SubtypeCase = SubtypeOneofCase.None;
            subtype_ = null;
        }

        public ExtendStatistics ExtendStatistics
        {
            // Returns null while the other member is active, so MessageCodec sees null for the
            // inactive member and writes only the active one.
            get { return SubtypeCase == SubtypeOneofCase.ExtendStatistics ? (ExtendStatistics)subtype_ : null; }
            // Assigning null sets the case to None even when the other member was the active one,
            // so that member is cleared too.
            set { subtype_ = value; SubtypeCase = value == null ? SubtypeOneofCase.None : SubtypeOneofCase.ExtendStatistics; }
        }

        public ExtendSwitch ExtendSwitch
        {
            get { return SubtypeCase == SubtypeOneofCase.ExtendSwitch ? (ExtendSwitch)subtype_ : null; }
            // If both members arrive in one input, the one read last wins, because each setter
            // overwrites subtype_.
            set { subtype_ = value; SubtypeCase = value == null ? SubtypeOneofCase.None : SubtypeOneofCase.ExtendSwitch; }
        }

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(ExtendInfo other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public ExtendInfo Clone() => MessageCodec.Clone(this);
        public bool Equals(ExtendInfo other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class ExtendStatistics : pb::IMessage<ExtendStatistics>
    {
        public static pb::MessageParser<ExtendStatistics> Parser { get; } = new pb::MessageParser<ExtendStatistics>(() => new ExtendStatistics());
        public static pbr::MessageDescriptor Descriptor => LorrizoReflection.Descriptor.MessageTypes[4];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        /// <summary>
        /// Value is carried as text; both strings are omitted when empty.
        /// </summary>
        public string Value { get; set; } = "";
        public string UnitText { get; set; } = "";

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(ExtendStatistics other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public ExtendStatistics Clone() => MessageCodec.Clone(this);
        public bool Equals(ExtendStatistics other) => MessageCodec.Equals(this, other);
    }

    public sealed partial class ExtendSwitch : pb::IMessage<ExtendSwitch>
    {
        public static pb::MessageParser<ExtendSwitch> Parser { get; } = new pb::MessageParser<ExtendSwitch>(() => new ExtendSwitch());
        public static pbr::MessageDescriptor Descriptor => LorrizoReflection.Descriptor.MessageTypes[5];
        pbr::MessageDescriptor pb::IMessage.Descriptor => Descriptor;

        public SwitchState CurrentStatus { get; set; }
        /// <summary>
        /// Two optional nested records, each null until set; a null one is not written.
        /// </summary>
        public SwitchValue SwitchValue1 { get; set; }
        public SwitchValue SwitchValue2 { get; set; }
        /// <summary>
        /// A Category of 0 is not written and reads back as 0.
        /// </summary>
        public SwitchCategory Category { get; set; }

        public void MergeFrom(pb::CodedInputStream input) => MessageCodec.MergeFrom(this, input);
        public void MergeFrom(ExtendSwitch other) => this.MergeFrom(other.ToByteString());
        public void WriteTo(pb::CodedOutputStream output) => MessageCodec.WriteTo(this, output);
        public int CalculateSize() => MessageCodec.CalculateSize(this);
        public ExtendSwitch Clone() => MessageCodec.Clone(this);
        public bool Equals(ExtendSwitch other) => MessageCodec.Equals(this, other);
    }
}
