/*
 * Carries a self-calibration type and role with an optional date. Its constructors fill different
 * subsets of these members, and any member a constructor skips keeps its default.
 */
using IXVOTRA.Common.Enum;
using System;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngSelfCalibrationDate
    {
        /// <summary>
        /// 自校准类型
        /// [0] 出气口压力传感器
        /// [1] 供气口压力传感器
        /// [2] 大气压压力传感器
        /// [3] 真空口压力传感器
        /// [4] 标定模式校准所有模块
        /// [5] 标定模式校准单个模块
        /// [6] 标定模式校准所有模块去掉大气压压力传感器
        /// </summary>
        public byte SelfCalibrationType { get; set; }

        /// <summary>
        /// 当前尺 当在模式[4]或者[5]时有效
        /// </summary>
        public NngCalibrationRole Role { get; set; }

        /// <summary>
        /// 出厂校准日期(如果硬校准有效则优于硬校准日期)
        /// </summary>
        public DateTime? Date { get; set; }

        public NngSelfCalibrationDate() { }

        /// <summary>
        /// Sets all three members; the date argument is not nullable, so this overload never leaves
        /// Date null.
        /// </summary>
        public NngSelfCalibrationDate(byte selfCalibrationType, NngCalibrationRole role, DateTime date)
        {
            SelfCalibrationType = selfCalibrationType;
            Role = role;
            Date = date;
        }

        /// <summary>
        /// Sets type and role only, so Date stays null.
        /// </summary>
        public NngSelfCalibrationDate(byte selfCalibrationType, NngCalibrationRole role)
        {
            SelfCalibrationType = selfCalibrationType;
            Role = role;
        }

        /// <summary>
        /// Sets only Date, which may be null; SelfCalibrationType stays 0, the first listed type,
        /// and Role stays at its default.
        /// </summary>
        public NngSelfCalibrationDate(DateTime? date)
        {
            this.Date = date;
        }
    }
}
