/*
 * Converts a pressure range setting to and from a flat byte frame. The frame holds two float
 * limits in kPa absolute, then a single control byte, and GetBytes appends a CRC16 CCITT-FALSE
 * checksum computed over those leading bytes. Parse reads the same field order back from offset 0.
 * The enums that follow name supply, zero-point, valve, common, ruler and booster states.
 */
using System.Collections.Generic;
using System.Text;
using Obdalio.Check.CRC;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    public class LiquidControlPressureRangeConfig
    {
        /// <summary>
        /// 下限压力
        /// </summary>

        public float PressureAbility_LowLimit_kPa_Abs { get; set; }
        /// <summary>
        /// 上限压力
        /// </summary>

        public float PressureAbility_HighLimit_kPa_Abs { get; set; }

        public byte ControlParameter
        {
            get;set;
        }


        /// <summary>
        /// Writes the low limit, the high limit and ControlParameter in that order, then the
        /// checksum of everything written so far. A null config gives an empty array rather than a
        /// frame.
        /// </summary>
        public static byte[] GetBytes(LiquidControlPressureRangeConfig config)
        {
            List<byte> result = new List<byte>();
            if (config != null)
            {
                result.AddRange(XBitConverter.GetBytes(config.PressureAbility_LowLimit_kPa_Abs));
                result.AddRange(XBitConverter.GetBytes(config.PressureAbility_HighLimit_kPa_Abs));
                result.Add(config.ControlParameter);

                // The checksum covers only the limits and the control byte, so it has to be
                // computed before its own bytes are appended.
                var sum = (ushort)CRC16.CCITT_FALSE.CheckSum(result.ToArray());
                result.AddRange(XBitConverter.GetBytes(sum));
            }

            return result.ToArray();
        }



        public static LiquidControlPressureRangeConfig Parse(byte[] bytes)
        {
            // Nine bytes is the minimum for two 4-byte floats at offsets 0 and 4 plus the control
            // byte at offset 8. Shorter or null input gives null.
            if (bytes == null || bytes.Length < 9)
            {
                return null;
            }
            else
            {
                // Bytes past offset 8, such as a trailing checksum from GetBytes, are not read or
                // verified here.
                float lowLimit = XBitConverter.ToSingle(bytes, 0);
                float highLimit = XBitConverter.ToSingle(bytes, 4);
                byte ctrlType= bytes[8];
                return new LiquidControlPressureRangeConfig { PressureAbility_LowLimit_kPa_Abs = lowLimit, PressureAbility_HighLimit_kPa_Abs = highLimit, ControlParameter = ctrlType };
            }
        }
    }
    public enum SupplyStatus
    {
        Normal,
        TooHigh,
        TooLow,
        Abnormal
    }
    public enum ZeroPointState
    {
        Unstabled,
        Stabled
    }
    public enum ValveAbnormalState
    {
        Normal,
        /// <summary>
        /// 开阀超时
        /// </summary>
        OpenTimeout,
        /// <summary>
        /// 开阀无电流
        /// </summary>
        OpenNoCurrent,
        /// <summary>
        /// 关阀超时
        /// </summary>
        CloseTimeout,
        /// <summary>
        /// 关阀无电流
        /// </summary>
        CloseNoCurrent,
        /// <summary>
        /// 开阀回路异常
        /// </summary>
        OpenCircuit,
        /// <summary>
        /// 关阀回路异常
        /// </summary>
        ShortCircuit,
        Abnormal
    }

    public enum CommonAbnormalState
    {
        Normal,
        /// <summary>
        /// 通信异常
        /// </summary>
        CommunicationAbnormal,
        /// <summary>
        /// 超压
        /// </summary>
        Overpressure,
        /// <summary>
        /// 未连接
        /// </summary>
        NotConnected,
        Abnormal
    }

    public enum RulerAbnormalState
    {
        Normal,
        /// <summary>
        /// 通信异常
        /// </summary>
        CommunicationAbnormal,
        /// <summary>
        /// 到达限位（未位置异常的情况下）
        /// </summary>
        ReachMaxPosition,
        /// <summary>
        /// 位置异常（移动超时或编码器异常）
        /// </summary>
        PositionAbnormal,

        Abnormal
    }
    public enum BoosterAbnormalState
    {

        Normal,
        /// <summary>
        /// 转速异常异常
        /// </summary>
        SpeedAbnormal,
        /// <summary>
        /// 主动泵指定和实际状态不一致
        /// </summary>
        SetGetAbnormal,
        Abnormal
    }
}
