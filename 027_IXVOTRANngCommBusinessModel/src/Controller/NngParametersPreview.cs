using IXVOTRA.Common.Enum;
using System.Collections.Generic;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// Only FilterList is created up front. SlewRate, ControlStability, HeightCorrection, Tare and
    /// VentSlewRate stay null unless set. The rise and vent rates share the NngSlewRate type but
    /// are separate instances.
    /// </summary>
    public class NngParametersPreview
    {
        /// <summary>
        /// 工控模式设置
        /// </summary>
        public ControlWorkingPattern ControllerMode { get; set; }

        /// <summary>
        /// 升泄速率设置
        /// </summary>
        public NngSlewRate SlewRate { get; set; }

        /// <summary>
        /// 所有量程的滤波设置
        /// </summary>
        public List<NngModelFilterInfo> FilterList { get; set; } = new List<NngModelFilterInfo>();

        /// <summary>
        /// 控制稳定性设置
        /// </summary>
        public NngStability ControlStability { get; set; }

        /// <summary>
        /// 高度修正设置
        /// </summary>
        public NngHeightCorrection HeightCorrection { get; set; }

        /// <summary>
        /// 去皮设置
        /// </summary>
        public NngTare Tare { get; set; }

        /// <summary>
        /// 卸压速率设置
        /// </summary>
        public NngSlewRate VentSlewRate { get; set; }

    }
}
