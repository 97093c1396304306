/*
 * Keeps the unit and resolution used for pressure module readings, with Unit.Empty and 5 as
 * defaults.
 */
namespace IXVOTRA.ConfigCenter.Config
{
    using Obdalio.Core;

    /// <summary>
    /// 压力模块用的配置结构
    /// </summary>
    public class PressureModuleConfig
    {
        /// <summary>
        /// 压力模块读数的数据
        /// </summary>
        public Unit Unit { get; set; } = Obdalio.Core.Unit.Empty;

        /// <summary>
        /// 压力模块读数的精细度，
        /// </summary>
        public int Resolution { get; set; } = 5;

        public PressureModuleConfig()
        {
        }

        public PressureModuleConfig(Unit unit, int resolution)
        {
            Unit = unit;
            Resolution = resolution;
        }
        /// <summary>
        /// Copies through the two-argument constructor; passing null throws when config.Unit is
        /// read.
        /// </summary>
        public PressureModuleConfig(PressureModuleConfig config) : this(config.Unit, config.Resolution)
        {
        }
    }

}
