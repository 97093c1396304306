/*
 * Describes pressure modules. NngModuleInfoList wraps them, and each NngModuleInfo gives its type,
 * serial number, version, online and stable flags, current range and unit, and the live pressure
 * as a number and as text. It also holds an optional measure setup and its list of ranges.
 */
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Module
{

    public class NngModuleInfoList
    {
        public List<NngModuleInfo> PMs = new List<NngModuleInfo>();
    }
    public class NngModuleInfo
    {
        /// <summary>
        /// Both pressure types start as Unknown.
        /// </summary>
        public PressureType PressureType { get; set; } = PressureType.Unknown;
        public PressureType InnerPressureType { get; set; } = PressureType.Unknown;
        public bool IsMultirange { get; set; }
        public string? SN { get; set; }
        public string? Version { get; set; }

        public bool IsOnline { get; set; }
        //以下范围信息

        public string? RangeText { get; set; }
        public double URV { get; set; }
        public double LRV { get; set; }
        public int PUnitId { get; set; }

        public bool IsStabled { get; set; }

        public int ModuleIndex {get; set; }

        //在线压力
        public double PressurValue { get; set; }

        //在线压力，控制器传过来的显示字符串
        public string? PressurValueText { get; set; }

        //当前模块的测量设置，用于传递UI界面
        public NngMeasureSetupInfo? MeasureSetupInfo { get; set; }

        public List<NngModuleRange> Ranges { get; set; } = new();
    }

    public class NngModuleRange
    {
        public string? RangeText { get; set; }
        public string? Accuracy { get; set; }
        /// <summary>
        /// Returns RangeText; the ! only silences the nullable warning, so a null RangeText makes
        /// this return null.
        /// </summary>
        public override string ToString()
        {
            return RangeText!;
        }
    }
}
