/*
 * Describes one unit for conversion: a coefficient, its unit id and name.
 */
namespace IXVOTRA.NngComm.BusinessModel.APP
{
    public class NngConvertPUnitInfo
    {
        /// <summary>
        /// 系数
        /// </summary>
        public double Coefficient { get; set; }

        public int UnitId { get; set; }

        public string UnitName { get; set; }
    }
}
