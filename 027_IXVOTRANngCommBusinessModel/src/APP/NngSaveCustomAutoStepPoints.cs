/*
 * Carries custom step point values to save, with the pressure type and unit id they are expressed
 * in; the point list starts empty, not null.
 */
using System.Collections.Generic;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.APP
{
    public class NngSaveCustomAutoStepPoints
    {
        /// <summary>
        /// 压力类型(如G)
        /// </summary>
        public PressureType PType { get; set; }

        /// <summary>
        /// 单位的ID
        /// </summary>
        public int UnitId { get; set; }

        /// <summary>
        /// 自定义阶梯点的值
        /// </summary>
        public List<double> AutoStepPoints { get; set; } = new  List<double>() { };
    }
}
