/*
 * Links one range id to its sensor type and filter settings; NngParametersPreview keeps a list of
 * these in FilterList. RangeId and Filter start null.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.Module;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngModelFilterInfo
    {
        /// <summary>
        /// 量程档位ID，ID的列表通过 IXVOTRA.NngComm.BusinessModel.SysData.NngRangesConfig.Instance().Ranges;
        /// </summary>
        public string RangeId { get; set; }

        /// <summary>
        /// 当前档位所使用的传感器类型
        /// </summary>
        public BoardPMType BoardPMType { get; set; }

        /// <summary>
        /// 滤波器设置
        /// </summary>
        public NngFilter Filter { get; set; }
    }
}
