/*
 * Wraps the list of auto-step points; the list is created empty, not null.
 */
using System.Collections.Generic;

namespace IXVOTRA.NngComm.BusinessModel.APP
{
    public class NngAutoStepPointCollections
    {
        /// <summary>
        /// 阶梯的点数集合
        /// </summary>
        public List<NngAutoStepPoint> Points { get; set; } = new List<NngAutoStepPoint>();
    }
}
