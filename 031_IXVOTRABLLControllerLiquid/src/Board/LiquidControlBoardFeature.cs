/*
 * Extends the base control board features with accumulator settings for the liquid controller.
 * These are a pressure-check interval in hours and working and inflating pressure limits in kPa,
 * each settable, with defaults such as 1500 to 4300 kPa for working pressure.
 */
using IXVOTRA.BLL.Controller.Board;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    public class LiquidControlBoardFeature : ControlBoardFeature
    {
        /// <summary>
        /// Chains to the versioned constructor with default firmware and hardware versions, so both
        /// constructors give the same accumulator defaults.
        /// </summary>
        public LiquidControlBoardFeature() : this(XVersion.Default, XHardwareVersion.Default)
        {
        }

        /// <summary>
        /// 检测蓄能器压力的时间间隔，单位小时
        /// </summary>
        public int Accumulator_Checking_TimeIntervalHours { get; set; } = 72;

        /// <summary>
        /// 蓄能器正常工作低压压力限值
        /// </summary>
        public double Accumulator_Working_LowLimitkPa { get; set; } = 1500;

        /// <summary>
        /// 蓄能器正常工作高压压力限值
        /// </summary>
        public double Accumulator_Working_HighLimitkPa { get; set; } = 4300;

        /// <summary>
        /// 蓄能器充气低压压力限值
        /// </summary>
        public double Accumulator_Inflating_LowLimitkPa { get; set; } = 3400;

        /// <summary>
        /// 蓄能器充气高压压力限值
        /// </summary>
        public double Accumulator_Inflating_HighLimitkPa { get; set; } = 4000;

        /// <summary>
        /// Passes both versions to the base class; the accumulator values keep their initializer
        /// defaults until set.
        /// </summary>
        public LiquidControlBoardFeature(XVersion firmwareVersion, XHardwareVersion hardwareVersion) : base(firmwareVersion, hardwareVersion)
        {
        }
    }
}
