using Obdalio.Business.Pressure;
using Obdalio.Core;
using IXVOTRA.Common.Enum;
using IXVOTRA.BLL.Controller.Liquid.Board;


namespace IXVOTRA.BLL.Controller.Gas.Board
{
    /// <summary>
    /// 气体控制器板卡反馈的异常信息解析成类型
    /// Gas Board Exception
    /// </summary>
    public class GasBoardLiveDataException
    {
        /// <summary>
        /// 异常字节数组
        /// Exception Bytes Array
        /// </summary>
        public byte[] _exceptionBytes;

        /// <summary>
        /// Falls back to a zeroed 6-byte array when no bytes were given, so every state getter
        /// reads index 0 and 2 without a null check and reports no fault.
        /// </summary>
        private byte[] ExceptionBytes
        {
            // The lazily created array is stored back into the field, so later reads see the same
            // instance.
            get { return _exceptionBytes ?? (_exceptionBytes = new byte[6]); }
        }

        /// <summary>
        /// PMH是否可见
        /// IsPMH online
        /// </summary>
        private bool IPMHOnline { get; set; }
        /// <summary>
        /// PML是否可见
        /// IsPML Online
        /// </summary>
        private bool IPMLOnline { get; set; }
        /// <summary>
        ///  Ext是否在线
        ///  IsEXPM Online
        /// </summary>
        private bool ExtPMOnline { get; set; }
        /// <summary>
        /// Plus Source是否在线
        /// IsPos Source Online
        /// </summary>
        private bool SupplyOnline { get; set; }
        /// <summary>
        /// Minus Source是否在线
        /// IsMinus Source Online
        /// </summary>
        public bool VacuumOnline { get; set; }
        /// <summary>
        /// BPM外部压力是否在线
        /// IsBPM External Pressure Online
        /// </summary>
        public bool BPMOuterOnline { get; set; }

        /// <summary>
        /// 是否存在异常
        /// Exception Exists
        /// </summary>
        public bool IsExceptionExist
        {
            get
            {
                // OR-folds every byte: any single set bit in any byte counts as an exception, and
                // an empty or all-zero array does not.
                byte rvalue = 0;
                foreach (var x in ExceptionBytes) rvalue |= x;
                return rvalue != 0;
            }
        }

        /// <summary>
        /// 解析异常字节与现有传感器状态成异常类型
        /// Parse  Exception Bytes with Sensor States to Exception Class Type
        /// </summary>
        public GasBoardLiveDataException(byte[] bytes, bool ipmHOnline, bool ipmLOnline, bool extpmOnline, bool supplyOnline, bool vacuumOnline, bool bpmOuterOnline)
        {
            // The array is kept by reference, not copied, so later changes by the caller show up
            // in every state and in equality.
            _exceptionBytes = bytes;
            IPMHOnline = ipmHOnline;
            IPMLOnline = ipmLOnline;
            ExtPMOnline = extpmOnline;
            SupplyOnline = supplyOnline;
            VacuumOnline = vacuumOnline;
            BPMOuterOnline = bpmOuterOnline;
        }

        /// <summary>
        /// 是否进气压力充足
        /// Is Pin Pressure Enough
        /// </summary>
        public bool IsPinPressureEnough { get { return true; } }

        public override string ToString()
        {
            // Formats as dash-separated hex pairs, for example bytes 01 00 04 give "01-00-04".
            return System.BitConverter.ToString(ExceptionBytes);
        }

        public override int GetHashCode()
        {
            // Hashes the array reference, not its contents, so two instances with equal bytes
            // usually hash differently.
            return ExceptionBytes.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Reference equality only, while the == and != operators compare contents; the two can
            // disagree for distinct instances with equal bytes.
            return base.Equals(obj);
        }

        public static bool operator ==(GasBoardLiveDataException ex1, GasBoardLiveDataException ex2)
        {
            // If either side is null, equal only when both are null.
            if (object.Equals(ex1, null) || object.Equals(ex2, null))
            {
                return object.Equals(ex1, ex2);
            }
            // Equal only when lengths match and every byte matches; the null-backed default array
            // takes part as six zero bytes.
            if (ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length)
            {
                for (int i = 0; i < ex1.ExceptionBytes.Length; i++)
                {
                    if (ex1.ExceptionBytes[i] != ex2.ExceptionBytes[i])
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        public static bool operator !=(GasBoardLiveDataException ex1, GasBoardLiveDataException ex2)
        {
            // Mirror of ==; any length or byte difference makes the pair unequal.
            if (object.Equals(ex1, null) || object.Equals(ex2, null))
            {
                return !object.Equals(ex1, ex2);
            }
            if (ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length)
            {
                for (int i = 0; i < ex1.ExceptionBytes.Length; i++)
                {
                    if (ex1.ExceptionBytes[i] != ex2.ExceptionBytes[i])
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// PMH状态
        /// PMH State
        /// </summary>
        public CommonAbnormalState PMHState
        {
            get
            {
                // Bit 0 of byte 0; a set bit is ignored while the sensor is reported offline, so
                // an offline sensor always reads Normal.
                var b = ExceptionBytes[0] & 0x01;
                // The masked value can only be 0 or 0x01, so the Abnormal branch below is never
                // reached; the same holds for the other sensor states.
                if (b == 0 || !IPMHOnline) return CommonAbnormalState.Normal;
                else if (b == 0x01) return CommonAbnormalState.Overpressure;
                else return CommonAbnormalState.Abnormal;
            }
        }
        /// <summary>
        /// PML状态
        /// PML State
        /// </summary>
        public CommonAbnormalState PMLState
        {
            get
            {
                // Bit 1 of byte 0, gated by the PML online flag.
                var b = ExceptionBytes[0] & 0x02;
                if (b == 0 || !IPMLOnline) return CommonAbnormalState.Normal;
                else if (b == 0x02) return CommonAbnormalState.Overpressure;
                else return CommonAbnormalState.Abnormal;
            }
        }
        /// <summary>
        /// Pos 正压源状态
        /// Pos Source State
        /// </summary>
        public CommonAbnormalState SupplyPMState
        {
            get
            {
                // Bit 2 of byte 0, gated by the supply online flag.
                var b = ExceptionBytes[0] & 0x04;
                if (b == 0 || !SupplyOnline) return CommonAbnormalState.Normal;
                else if (b == 0x04) return CommonAbnormalState.Overpressure;
                else return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// Minus 负压源状态
        /// Minus Source State
        /// </summary>
        public CommonAbnormalState VacuumPMState
        {
            get
            {
                // Bit 3 of byte 0, gated by the vacuum online flag.
                var b = ExceptionBytes[0] & 0x08;
                if (b == 0 || !VacuumOnline) return CommonAbnormalState.Normal;
                else if (b == 0x08) return CommonAbnormalState.Overpressure;
                else return CommonAbnormalState.Abnormal;
            }
        }


        /// <summary>
        /// EXTPM状态
        /// EXTPM State
        /// </summary>
        public CommonAbnormalState EXPAState
        {
            get
            {
                // Bit 4 of byte 0, gated by the external sensor online flag.
                var b = ExceptionBytes[0] & 0x10;
                if (b == 0 || !ExtPMOnline) return CommonAbnormalState.Normal;
                else if (b == 0x10) return CommonAbnormalState.Overpressure;
                else return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 外部BPM气压状态
        /// Outter BPM Pressure State
        /// </summary>
        public CommonAbnormalState BPMOuterState
        {
            get
            {
                // Bit 5 of byte 0, gated by the external BPM online flag.
                var b = ExceptionBytes[0] & 0x20;
                if (b == 0 || !BPMOuterOnline) return CommonAbnormalState.Normal;
                else if (b == 0x20) return CommonAbnormalState.Overpressure;
                else return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// Pos & Minus正负源是否切换错误
        /// Is Pos & Minus Source Changing Error
        /// </summary>
        public bool CPSWrong
        {
            // Bit 6 of byte 0; not gated by any online flag.
            get { return (ExceptionBytes[0] & 0x40) == 0x40; }
        }

        /// <summary>
        /// 是否需要重新进行继电器调谐
        /// Has Relay Tuning Error
        /// </summary>
        public bool NeedAutoTune
        {
            // Bit 7 of byte 0; not gated by any online flag.
            get { return (ExceptionBytes[0] & 0x80) == 0x80; }
        }

        /// <summary>
        /// 电源域远供源状态 
        /// 00：供气源气压充足
        /// 01：供气源气压不足
        /// 10：供气源气压超高
        /// Supply Source State
        /// 00:Source Air Pressure is Enough 
        /// 01:Source Air Pressure is Not Enough
        /// 10:Source Air Pressure is Over Standard
        /// </summary>
        public PressureSourceState SupplySourceState
        {
            get
            {
                // Byte 2, bits 0 and 1; if both are set, NotEnough wins because it is tested
                // first.
                if ((ExceptionBytes[2] & 0x01) == 0x01)
                {
                    return PressureSourceState.Insufficient;
                }
                else if ((ExceptionBytes[2] & 0x02) == 0x02)
                {
                    return PressureSourceState.Overpressure;
                }
                return PressureSourceState.Enough;
            }
        }

        /// <summary>
        /// 电源域负源状态 
        /// 00：供气源气压充足
        /// 01：供气源气压不足
        /// 10：供气源气压超高
        /// Vacuum Source State
        /// 00:Source Air Pressure is Enough 
        /// 01:Source Air Pressure is Not Enough
        /// 10:Source Air Pressure is Over Standard
        /// </summary>
        public PressureSourceState VacuumSourceState
        {
            get
            {
                // Byte 2, bits 2 and 3; NotEnough is tested first and wins over OverPressure when
                // both are set.
                if ((ExceptionBytes[2] & 0x04) == 0x04)
                {
                    return PressureSourceState.Insufficient;
                }
                else if ((ExceptionBytes[2] & 0x08) == 0x08)
                {
                    return PressureSourceState.Overpressure;
                }
                return PressureSourceState.Enough;
            }
        }
    }
}
