/*
 * Holds the protobuf file descriptor for the Lorrizo schema, which reflection-based code reaches
 * through the Descriptor property. The static constructor decodes a base64 text into the
 * serialized descriptor bytes. It then passes those bytes to FileDescriptor.FromGeneratedCode with
 * no dependencies. That call pairs the schema's eight enums and six messages with their CLR types,
 * parsers and property names. Because all of this runs in the static constructor, the descriptor
 * is built once, before the first access to any static member of the class.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Lorrizo {

  /// <summary>Holder for reflection information generated from Lorrizo.proto</summary>
  public static class LorrizoReflection {
    #region Descriptor
    /// <summary>File descriptor for Lorrizo.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the field set by the static constructor. C# runs that constructor before any
      // static member is first used, so a caller here sees the built descriptor unless
      // construction threw.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor. Nothing shown writes it again, so every read of
    /// Descriptor returns the same instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once per application domain and guards it against concurrent first
    /// use. If decoding or descriptor building throws, every later use of this class fails with a
    /// TypeInitializationException that wraps the original error.
    /// </summary>
    static LorrizoReflection() {
      // string.Concat joins the pieces with no separators, so the split into many literals does
      // not change the decoded bytes. The joined text must be valid base64, or
      // Convert.FromBase64String throws a FormatException.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChBhZGRpdGVsNzkzLnByb3RvEgpBZGRpdGVsNzkzIt0CCghMaXZlRGF0YRI4",
            "ChFDdXJyZW50TW9kdWxlSW5mbxgBIAEoCzIdLkFkZGl0ZWw3OTMuQ29udHJv",
            "bE1vZHVsZUluZm8SKwoLRXh0ZW5kSW5mb3MYAiADKAsyFi5BZGRpdGVsNzkz",
            "LkV4dGVuZEluZm8SEAoIU2V0UG9pbnQYAyABKAESDAoEU3RlcBgEIAEoARIu",
            "CgxDb250cm9sU3RhdGUYBSABKA4yGC5BZGRpdGVsNzkzLkNvbnRyb2xTdGF0",
            "ZRIRCglEb29yU3RhdGUYBiABKAgSCwoDQ1BTGAcgASgIEg4KBlVuaXRJZBgI",
            "IAEoBRIQCghVbml0TmFtZRgJIAEoCRIPCgdEZWNpbWFsGAogASgFEhkKEUlz",
            "RXh0TW9kdWxlT25saW5lGAsgASgIEiwKC0NvbnRyb2xNb2RlGAwgASgOMhcu",
            "QWRkaXRlbDc5My5Db250cm9sTW9kZSKXAgoRQ29udHJvbE1vZHVsZUluZm8S",
            "KgoKTW9kdWxlVHlwZRgBIAEoDjIWLkFkZGl0ZWw3OTMuTW9kdWxlVHlwZRIN",
            "CgVSYW5nZRgCIAEoCRINCgVWYWx1ZRgDIAEoARIuCgxNZXNhdXJlU3RhdGUY",
            "BCABKA4yGC5BZGRpdGVsNzkzLk1lc2F1cmVTdGF0ZRIOCgZTdGFibGUYBSAB",
            "KAgSLgoMUHJlc3N1cmVUeXBlGAYgASgOMhguQWRkaXRlbDc5My5QcmVzc3Vy",
            "ZVR5cGUSFgoOSXNGaWx0ZXJFbmFibGUYByABKAgSFAoMSXNUYXJlRW5hYmxl",
            "GAggASgIEhoKEklzSGVpZ2h0Q29ycmVjdGlvbhgJIAEoCCJFCgtTd2l0Y2hW",
            "YWx1ZRInCgZTdGF0dXMYASABKA4yFy5BZGRpdGVsNzkzLlN3aXRjaFN0YXRl",
            "Eg0KBVZhbHVlGAIgASgJIsMBCgpFeHRlbmRJbmZvEioKCkV4dGVuZFR5cGUY",
            "ASABKA4yFi5BZGRpdGVsNzkzLkV4dGVuZFR5cGUSEgoKSXNTZWxjdGl2ZRgC",
            "IAEoCBI4ChBFeHRlbmRTdGF0aXN0aWNzGAMgASgLMhwuQWRkaXRlbDc5My5F",
            "eHRlbmRTdGF0aXN0aWNzSAASMAoMRXh0ZW5kU3dpdGNoGAQgASgLMhguQWRk",
            "aXRlbDc5My5FeHRlbmRTd2l0Y2hIAEIJCgdzdWJ0eXBlIjMKEEV4dGVuZFN0",
            "YXRpc3RpY3MSDQoFVmFsdWUYASABKAkSEAoIVW5pdFRleHQYAiABKAkiywEK",
            "DEV4dGVuZFN3aXRjaBIvCg5DdXJyZW50X1N0YXR1cxgBIAEoDjIXLkFkZGl0",
            "ZWw3OTMuU3dpdGNoU3RhdGUSLQoMU3dpdGNoVmFsdWUxGAIgASgLMhcuQWRk",
            "aXRlbDc5My5Td2l0Y2hWYWx1ZRItCgxTd2l0Y2hWYWx1ZTIYAyABKAsyFy5B",
            "ZGRpdGVsNzkzLlN3aXRjaFZhbHVlEiwKCENhdGVnb3J5GAQgASgOMhouQWRk",
            "aXRlbDc5My5Td2l0Y2hDYXRlZ29yeSoxCgtDb250cm9sTW9kZRIICgRGYXN0",
            "EAASDAoIU3RhbmRhcmQQARIKCgZDdXN0b20QAiqEAgoMQ29udHJvbFN0YXRl",
            "EgsKB01lYXN1cmUQABIgChNDb250cm9sU3RhdGVVbmtub3duEP//////////",
            "/wESCwoHQ29udHJvbBABEggKBFZlbnQQAhIWChJDdHJsTW9kdWxlQ2hhbmdp",
            "bmcQAxIOCgpTd2l0Y2hUZXN0EAQSIwofU3VwcGx5UHJlc3N1cmVNb2R1bGVD",
            "YWxpYnJhdGlvbhAFEhgKFEN0cmxWYWx2ZUNhbGlicmF0aW9uEAYSCwoHRXho",
            "YXVzdBAHEhEKDU1hbnVhbENvbnRyb2wQCBIPCgtQcm9jZXNzVGVzdBAJEhYK",
            "ElZpcnR1YWxQcm9jZXNzVGVzdBAKKvUBCgpFeHRlbmRUeXBlEhUKEUV4dGVu",
            "ZFR5cGVVbmtub3duEAASDAoITWF4VmFsdWUQARIMCghNaW5WYWx1ZRACEhAK",
            "DEF2ZXJhZ2VWYWx1ZRADEg4KCkNoYW5nZVJhdGUQBBIOCgpQZWFrVG9QZWFr",
            "EAUSBwoDUGluEAYSCAoEUGN0bBAHEhIKDlBpc3RvblBvc2l0aW9uEAgSBwoD",
            "SW50EAkSCAoESVBNSBAKEggKBElQTUwQCxIHCgNFeHQQDBIICgRCYXJvEA0S",
            "BgoCUzEQDhIGCgJTMhAPEg8KC0FjY3VtdWxhdG9yEBASCgoGU3dpdGNoEBEq",
            "XQoMTWVzYXVyZVN0YXRlEhgKFE1FQVNVUkVfU1RBVEVfTk9STUFMEAASGgoW",
            "TUVBU1VSRV9TVEFURV9PVkVSRkxPVxABEhcKE01FQVNVUkVfU1RBVEVfQUxB",
            "Uk0QAipSCgpNb2R1bGVUeXBlEhUKEU1vZHVsZVR5cGVVbmtub3duEAASBwoD",
            "UE1IEAISBwoDUE1MEAMSCAoERXh0QRAEEggKBEV4dEIQBRIHCgNBVE0QBipj",
            "CgxQcmVzc3VyZVR5cGUSFwoTUFJFU1NVUkVfVFlQRV9HQVVHRRAAEhoKFlBS",
            "RVNTVVJFX1RZUEVfQUJTT0xVVEUQARIeChpQUkVTU1VSRV9UWVBFX0RJRkZF",
            "UkVOVElBTBACKi4KDlN3aXRjaENhdGVnb3J5EgoKBk5vcm1hbBAAEgcKA05Q",
            "ThABEgcKA1BOUBACKi0KC1N3aXRjaFN0YXRlEggKBE5vbmUQABIICgRPcGVu",
            "EAESCgoGQ2xvc2VkEAJiBnByb3RvMw=="));
      // The empty FileDescriptor array means the schema depends on no other proto files. The
      // library matches the CLR enum types and the message type infos to the descriptor's
      // declarations by position. Reordering either array, or a field-name array, without changing
      // the encoded schema would bind types or properties to the wrong definitions. Each name
      // array lists the properties in the message's field order. ExtendInfo alone passes a oneof
      // name, Subtype, so its ExtendStatistics and ExtendSwitch properties share one case slot
      // where setting one clears the other.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new global::System.Type[] {typeof(global::Lorrizo.ControlMode), typeof(global::Lorrizo.ControlState), typeof(global::Lorrizo.ExtendType), typeof(global::Lorrizo.MesaureState), typeof(global::Lorrizo.ModuleType), typeof(global::Lorrizo.PressureType), typeof(global::Lorrizo.SwitchCategory), typeof(global::Lorrizo.SwitchState), }, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Lorrizo.LiveData), global::Lorrizo.LiveData.Parser, new[]{ "CurrentModuleInfo", "ExtendInfos", "SetPoint", "Step", "ControlState", "DoorState", "CPS", "UnitId", "UnitName", "Decimal", "IsExtModuleOnline", "ControlMode" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Lorrizo.ControlModuleInfo), global::Lorrizo.ControlModuleInfo.Parser, new[]{ "ModuleType", "Range", "Value", "MesaureState", "Stable", "PressureType", "IsFilterEnable", "IsTareEnable", "IsHeightCorrection" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Lorrizo.SwitchValue), global::Lorrizo.SwitchValue.Parser, new[]{ "Status", "Value" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Lorrizo.ExtendInfo), global::Lorrizo.ExtendInfo.Parser, new[]{ "ExtendType", "IsSelctive", "ExtendStatistics", "ExtendSwitch" }, new[]{ "Subtype" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Lorrizo.ExtendStatistics), global::Lorrizo.ExtendStatistics.Parser, new[]{ "Value", "UnitText" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Lorrizo.ExtendSwitch), global::Lorrizo.ExtendSwitch.Parser, new[]{ "CurrentStatus", "SwitchValue1", "SwitchValue2", "Category" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
