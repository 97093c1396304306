/*
 * Holds the last accumulator pressure reading in kPa and the time it was taken, and DataManager
 * stores it as JSON. A new instance has NaN pressure, which marks that there is no reading yet.
 */
namespace IXVOTRA.DataCenter.Data.SystemStatus
{
    /// <summary>
    /// 蓄能器
    /// </summary>
    public class Accumulator
    {
        /// <summary>
        /// 蓄能器压力值（单位：KPa）
        /// </summary>
        public double Pressure_kPa { get; set; } = double.NaN;

        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDateTime { get; set; }

        public Accumulator()
        {
        }

        public Accumulator(double pressure_kpa, DateTime dt)
        {
            this.Pressure_kPa = pressure_kpa;
            this.UpdateDateTime = dt;
        }
    }
}
