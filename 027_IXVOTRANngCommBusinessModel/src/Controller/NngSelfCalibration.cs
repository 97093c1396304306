/*
 * Carries one self-calibration command: a type byte, a start flag and a role.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngSelfCalibration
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
        /// 是否开始
        /// </summary>
        public bool IsStart { get; set; }

        /// <summary>
        /// 当前尺 当在模式[4]或者[5]时有效
        /// </summary>
        public NngCalibrationRole Role { get; set; }
        /// <summary>
        /// Leaves SelfCalibrationType at 0, IsStart false and Role at its type's default.
        /// </summary>
        public NngSelfCalibration()
        {
        }
        /// <summary>
        /// Copies each argument unchanged into its property.
        /// </summary>
        public NngSelfCalibration(byte selfCalibrationType, bool isStart, NngCalibrationRole role)
        {
            SelfCalibrationType = selfCalibrationType;
            IsStart = isStart;
            Role = role;
        }
    }
}
