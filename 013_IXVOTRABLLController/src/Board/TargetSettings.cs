/*
 * One control request: the corrected internal target in kPa, a zero-crossing strategy, a slew-rate
 * option and whether control should start. The nominal value and unit are set separately through
 * their properties.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using System;

namespace IXVOTRA.BLL.Controller.Board
{
    public class TargetSettings
    {
        #region Ctor

        public TargetSettings()
        {
            // NaN marks a default instance that has no numeric target yet.
            this.InternalTargetPressure_kPa = Double.NaN;
            this.ZeroPointCtrlStrategy = ZeroPointControlStrategy.None;
            this.IsStartControl = true;
            this.ControlSlewRate = new SlewRateOption();
        }

        /// <summary>
        /// The height-corrected value passed in becomes InternalTargetPressure_kPa.
        /// </summary>
        public TargetSettings(double headHeightCorrectionValue_kPa, ZeroPointControlStrategy zeroPointStrategy, SlewRateOption slewRateOption, bool isStartControl)
        {
            this.InternalTargetPressure_kPa = headHeightCorrectionValue_kPa;
            this.ZeroPointCtrlStrategy = zeroPointStrategy;
            this.ControlSlewRate = slewRateOption;
            this.IsStartControl = isStartControl;
        }

        /// <summary>
        /// Uses no zero-crossing strategy and starts control right away.
        /// </summary>
        public TargetSettings(double headHeightCorrectionValue_kPa, SlewRateOption slewRateOption)
            : this(headHeightCorrectionValue_kPa, ZeroPointControlStrategy.None, slewRateOption, true)
        {
        }

        #endregion

        /// <summary>
        /// 标称的目标压力大小-用于记录接口控制器上显示的数据
        /// </summary>
        public double NominalTargetPressure { get; set; }

        /// <summary>
        /// 标称的目标压力的单位类型
        /// </summary>
        public PressureUnit NominalTargetPressureUnit { get; set; }

        /// <summary>
        /// 高度修正后的控压目标值
        /// </summary>
        public double InternalTargetPressure_kPa { get; set; }

        /// <summary>
        /// 控压目标值的过0策略
        /// </summary>
        public ZeroPointControlStrategy ZeroPointCtrlStrategy { get; set; }

        /// <summary>
        /// 控压值的变化速率.
        /// </summary>
        public SlewRateOption ControlSlewRate { get; set; }

        public bool IsStartControl { get; set; }
    }
}
