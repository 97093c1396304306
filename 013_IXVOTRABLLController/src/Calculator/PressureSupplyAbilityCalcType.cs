/*
 * How supply-port ability limits are calculated: standard, extended specification, or nominal.
 * Standard and Norminal carry the same description.
 */
using Obdalio.Business.Pressure;
using Obdalio.Core;
using Obdalio.DotNetEx;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.BLL.Controller.Calculator
{
    public enum PressureSupplyAbilityCalcType
    {
        /// <summary>
        /// 依据电源参数计算供源口能力边界
        /// </summary>
        Standard,

        /// <summary>
        /// 依据电源参数计算扩展后规格的供源口能力边界
        /// </summary>
        Extend,

        /// <summary>
        /// 依据电源参数计算供源口能力边界
        /// </summary>
        Norminal
    }
}
