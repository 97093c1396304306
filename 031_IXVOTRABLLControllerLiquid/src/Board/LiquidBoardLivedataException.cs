/*
 * Decodes a six-byte board exception status into named states. These cover pressure sensors,
 * expansion modules, valves, the booster, the ruler, supply voltages and single-bit housekeeping
 * flags. Each property masks one byte and maps the bit pattern to an enum or a bool on every read,
 * and nothing is cached. The four module-online flags passed to the constructor force the PML, PMH
 * and expansion-module states to read Normal whatever their bits say. The == and != operators
 * compare only the bytes, while Equals and GetHashCode follow the array reference.
 */
using IXVOTRA.BLL.Controller.Calculator;
using IXVOTRA.Common.Enum;
using System;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.Controller.Liquid.Board
{
    /// <summary>
    /// 气控板异常状态
    /// </summary>
    public struct LiquidBoardLivedataException
    {
        #region Member Property

        /// <summary>
        /// 异常状态字节组
        /// </summary>
        public byte[] _exceptionBytes;
        /// <summary>
        /// A default instance has no array, so the first read allocates six zero bytes, which every
        /// property decodes as normal. Because this is a struct, that allocation lands in whichever
        /// copy the getter runs on. An array shorter than six bytes makes the higher-index
        /// properties throw IndexOutOfRangeException.
        /// </summary>
        private byte[] ExceptionBytes => _exceptionBytes ??= new byte[6];

        /// <summary>
        /// 低压模块在线状态
        /// </summary>
        private bool IPMHOnline { get; set; }
        /// <summary>
        /// 低压模块在线状态
        /// </summary>
        private bool IPMLOnline { get; set; }

        /// <summary>
        /// 扩展模块A在线状态
        /// </summary>
        private bool EPMAOnline { get; set; }
        /// <summary>
        /// 扩展模块B在线状态
        /// </summary>
        private bool EPMBOnline { get; set; }

        /// <summary>
        /// 是否存在异常
        /// </summary>
        public bool IsExceptionExist
        {
            get
            {
                // ORs all the bytes together, so any set bit counts. That includes bits of offline
                // modules that the state properties report as Normal, the front-door bit, and the
                // PIN-pressure bit.
                byte ebit = 0;
                foreach (byte cbit in ExceptionBytes)
                {
                    ebit |= cbit;
                }
                return ebit != 0;
            }
        }

        /// <summary>
        /// PIN压力状态
        /// </summary>
        public CommonAbnormalState PinState
        {
            get
            {
                // Bits 0-1 of byte 0: 00 is normal, 01 a communication fault, 10 over-pressure,
                // and 11 falls through to Abnormal.
                if ((ExceptionBytes[0] & 0x03) == 0x00)//b00000011
                    //正常
                    return CommonAbnormalState.Normal;
                else if ((ExceptionBytes[0] & 0x03) == 0x01)//b00000011
                    //通讯异常
                    return CommonAbnormalState.CommunicationAbnormal;
                else if ((ExceptionBytes[0] & 0x03) == 0x02)//b00000011
                    //超压
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// PCTL压力状态
        /// </summary>
        public CommonAbnormalState PctlState
        {
            get
            {
                // Bits 2-3 of byte 0 use the PIN coding shifted by two: 0x04 is a communication
                // fault, 0x08 over-pressure and 0x0C Abnormal.
                int stateValue = ExceptionBytes[0] & 0x0C;
                if (stateValue == 0x00)//0x01 0000 1100
                    //正常
                    return CommonAbnormalState.Normal;
                else if (stateValue == 0x04)//0x01 0000 1100
                    //通讯异常
                    return CommonAbnormalState.CommunicationAbnormal;
                else if (stateValue == 0x08)//0x01 0000 1100
                    //超压
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 控制低压压力传感器状态
        /// </summary>
        public CommonAbnormalState PMLState
        {
            get
            {
                // Bits 4-5 have no communication case, so 0x10 and 0x30 both give Abnormal. When
                // the low-range module is offline the result is Normal regardless of the bits.
                int stateValue = ExceptionBytes[0] & 0x30;
                //如果低压模块没有在线，则直接返回正常状态
                if (stateValue == 0x00 || !IPMLOnline)//0x01 0011 0000
                    //正常
                    return CommonAbnormalState.Normal;
                else if (stateValue == 0x20)//0x01 0011 0000
                    //超压
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 控制高压压力传感器状态
        /// </summary>
        public CommonAbnormalState PMHState
        {
            get
            {
                // Bits 6-7 decode like PML, with 0x80 meaning over-pressure and the high-range
                // module's online flag as the override.
                int stateValue = ExceptionBytes[0] & 0xC0;
                //如果高压模块没有在线，则直接返回正常状态
                if (stateValue == 0x00 || !IPMHOnline)//0x01 1100 0000
                    //正常
                    return CommonAbnormalState.Normal;
                else if (stateValue == 0x80)//0x01 1100 0000
                    //超压
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 扩展模块A状态
        /// </summary>
        public CommonAbnormalState EXPAState
        {
            get
            {
                // Byte 1, bits 0-1: 0x02 is over-pressure, 0x03 not connected and 0x01 Abnormal.
                // An offline module A reads Normal.
                int stateValue = ExceptionBytes[1] & 0x03;

                //如果模块没有在线，则返回正常状态
                if (stateValue == 0x00 || !EPMAOnline)
                    //正常
                    return CommonAbnormalState.Normal;
                else if (stateValue == 0x02)
                    //超压
                    return CommonAbnormalState.Overpressure;
                else if (stateValue == 0x03)
                    //未连接
                    return CommonAbnormalState.NotConnected;

                return CommonAbnormalState.Abnormal;
            }
        }
        /// <summary>
        /// 是外模块B状态
        /// </summary>
        public CommonAbnormalState EXPBState
        {
            get
            {
                // Byte 1, bits 2-3 follow module A's coding shifted by two and are gated by module
                // B's online flag.
                int stateValue = ExceptionBytes[1] & 0x0C;

                //如果模块没有在线，则返回正常状态
                if (stateValue == 0x00 || !EPMBOnline)
                    //正常
                    return CommonAbnormalState.Normal;
                else if (stateValue == 0x08)
                    //超压
                    return CommonAbnormalState.Overpressure;
                else if (stateValue == 0x0C)
                    //未连接
                    return CommonAbnormalState.NotConnected;

                return CommonAbnormalState.Abnormal;
            }
        }


        /// <summary>
        /// 泵速异常
        /// </summary>
        public bool PumpSpeedAbnormal => (ExceptionBytes[1] & 0x10) == 0x10;

        /// <summary>
        /// 隔离阀状态
        /// </summary>
        public ValveAbnormalState IsolationValveState
        {
            get
            {
                // The mask takes bits 5-7 and leaves bit 4 to PumpSpeedAbnormal. Only 0x00, 0x20,
                // 0x60, 0xA0 and 0xE0 are named, so 0x40, 0x80 and 0xC0 give Abnormal.
                int stateValue = ExceptionBytes[1] & 0xE0;

                if (stateValue == 0x00)//0b11100000
                    //正常
                    return ValveAbnormalState.Normal;
                else if (stateValue == 0x20)//0b11100000
                    //打开超时
                    return ValveAbnormalState.OpenTimeout;
                else if (stateValue == 0x60)//0b11100000
                    //打开无电流
                    return ValveAbnormalState.OpenNoCurrent;
                else if (stateValue == 0xA0)//0b11100000
                    //关闭超时
                    return ValveAbnormalState.CloseTimeout;
                else if (stateValue == 0xE0)//0b11100000
                    //关闭无电流
                    return ValveAbnormalState.CloseNoCurrent;

                return ValveAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 增压器异常状态
        /// </summary>
        public BoosterAbnormalState BoosterState
        {
            get
            {
                // Byte 2, bits 0-1: 0x02 and 0x03 both give Abnormal.
                int stateValue = ExceptionBytes[2] & 0x03;

                if (stateValue == 0x00)
                    //正常
                    return BoosterAbnormalState.Normal;
                else if (stateValue == 0x01)
                    //速度异常
                    return BoosterAbnormalState.SpeedAbnormal;

                return BoosterAbnormalState.Abnormal;
            }
        }
        /// <summary>
        /// 光栅尺异常状态
        /// </summary>
        public RulerAbnormalState RulerState
        {
            get
            {
                // Byte 2, bits 2-3 have a named state for each of their four values. Bit 4 of this
                // byte feeds IsPinPressureEnough, where a clear bit means enough pressure. Byte 3
                // holds one voltage fault per bit, from the system input at bit 0 to the ruler
                // supply at bit 7.
                int stateValue = ExceptionBytes[2] & 0x0C;

                if (stateValue == 0x00)
                    //正常
                    return RulerAbnormalState.Normal;
                else if (stateValue == 0x04)
                    //通讯异常
                    return RulerAbnormalState.CommunicationAbnormal;
                else if (stateValue == 0x08)
                    //达到最大值
                    return RulerAbnormalState.ReachMaxPosition;
                else if (stateValue == 0x0C)
                    //位置异常
                    return RulerAbnormalState.PositionAbnormal;

                return RulerAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// PIN压力是否足够
        /// </summary>
        public bool IsPinPressureEnough => !((ExceptionBytes[2] & 0x10) == 0x10);

        /// <summary>
        /// 测试系统输入电压异常
        /// </summary>
        public bool Voltage_SystemInputAbnormal => ((ExceptionBytes[3] & 0x01) == 0x01);

        /// <summary>
        /// +24电压异常
        /// </summary>
        public bool Voltage_24Abnormal => ((ExceptionBytes[3] & 0x02) == 0x02);

        /// <summary>
        /// +12V电压异常
        /// </summary>
        public bool Voltage_12Abnormal => ((ExceptionBytes[3] & 0x04) == 0x04);

        /// <summary>
        /// +7V电压异常
        /// </summary>
        public bool Voltage_7Abnormal => ((ExceptionBytes[3] & 0x08) == 0x08);

        /// <summary>
        /// +5V电压异常
        /// </summary>
        public bool Voltage_5Abnormal => ((ExceptionBytes[3] & 0x10) == 0x10);

        /// <summary>
        /// +5V内部模块电压异常
        /// </summary>
        public bool InternalModuleVoltage_5Abnormal => ((ExceptionBytes[3] & 0x20) == 0x20);

        /// <summary>
        /// +7V外部模块电压异常
        /// </summary>
        public bool ExternalModuleVoltage_7Abnormal => ((ExceptionBytes[3] & 0x40) == 0x40);

        /// <summary>
        /// +5V标尺电压异常
        /// </summary>
        public bool VoltageRuler_5Abnormal => ((ExceptionBytes[3] & 0x80) == 0x80);

        /// <summary>
        /// 控制阀进气状态
        /// </summary>
        public ValveAbnormalState VinLState
        {
            get
            {
                // Byte 4 packs four two-bit valve states; bits 0-1 hold the low-range inlet, where
                // 01 is an open circuit, 10 a short circuit and 11 Abnormal.
                int stateValue = (ExceptionBytes[4] & 0x03);

                if (stateValue == 0x00)//00000011
                    //正常
                    return ValveAbnormalState.Normal;
                else if (stateValue == 0x01)//00000011
                    //开路
                    return ValveAbnormalState.OpenCircuit;
                else if (stateValue == 0x02)//00000011
                    //短路
                    return ValveAbnormalState.ShortCircuit;

                return ValveAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 控制阀排气状态
        /// </summary>
        public ValveAbnormalState VoutLState
        {
            get
            {
                // Bits 2-3, the low-range outlet: 0x04 is an open circuit and 0x08 a short
                // circuit.
                int stateValue = (ExceptionBytes[4] & 0x0C);

                if (stateValue == 0x00)//00001100
                    //正常
                    return ValveAbnormalState.Normal;
                else if (stateValue == 0x04)//00001100
                    //开路
                    return ValveAbnormalState.OpenCircuit;
                else if (stateValue == 0x08)//00001100
                    //短路
                    return ValveAbnormalState.ShortCircuit;

                return ValveAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 控制阀进气状态
        /// </summary>
        public ValveAbnormalState VinHState
        {
            get
            {
                // Bits 4-5, the high-range inlet: 0x10 is an open circuit and 0x20 a short
                // circuit.
                int stateValue = (ExceptionBytes[4] & 0x30);

                if (stateValue == 0x00)//00110000
                    //正常
                    return ValveAbnormalState.Normal;
                else if (stateValue == 0x10)//00110000
                    //开路
                    return ValveAbnormalState.OpenCircuit;
                else if (stateValue == 0x20)//00110000
                    //短路
                    return ValveAbnormalState.ShortCircuit;

                return ValveAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 控制阀排气状态
        /// </summary>
        public ValveAbnormalState VoutHState
        {
            get
            {
                // Bits 6-7, the high-range outlet: 0x40 is an open circuit, 0x80 a short circuit
                // and 0xC0 Abnormal.
                int stateValue = (ExceptionBytes[4] & 0xC0);

                if (stateValue == 0x00)//11000000
                    //正常
                    return ValveAbnormalState.Normal;
                else if (stateValue == 0x40)//11000000
                    //开路
                    return ValveAbnormalState.OpenCircuit;
                else if (stateValue == 0x80)//11000000
                    //短路
                    return ValveAbnormalState.ShortCircuit;

                return ValveAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 隔离阀状态
        /// </summary>
        public bool GlobeValveState
        {
            // Byte 5 is a set of single-bit flags, starting here with bit 0, and each property
            // below is true when its bit is set.
            get
            {
                //00000001
                return ((ExceptionBytes[5] & 0x01) == 0x01);
            }
        }

        /// <summary>
        /// PIN电流异常
        /// </summary>
        public bool PinCurrentState
        {
            get
            {
                return ((ExceptionBytes[5] & 0x02) == 0x02);
            }
        }

        /// <summary>
        /// Flash读取异常
        /// </summary>
        public bool ReadStorageState
        {
            get
            {
                // Bits 2 and 3 report read and write failures separately.
                return ((ExceptionBytes[5] & 0x04) == 0x04);
            }
        }

        /// <summary>
        /// Flash写入异常
        /// </summary>
        public bool WriteStorageState
        {
            get
            {
                return ((ExceptionBytes[5] & 0x08) == 0x08);
            }
        }

        /// <summary>
        /// 风扇通讯异常
        /// </summary>
        public bool FanCommunicationState
        {
            get
            {
                return ((ExceptionBytes[5] & 0x10) == 0x10);
            }
        }

        /// <summary>
        /// 风扇转速异常
        /// </summary>
        public bool FanSpeedState
        {
            get
            {
                return ((ExceptionBytes[5] & 0x20) == 0x20);
            }
        }

        /// <summary>
        /// 温度采集异常
        /// </summary>
        public bool TemperatureAcquisitionState
        {
            get
            {
                return ((ExceptionBytes[5] & 0x40) == 0x40);
            }
        }

        /// <summary>
        /// 前门打开状态
        /// </summary>
        public bool IsFrontDoorOpened
        {
            get
            {
                // Bit 7, the last flag of byte 5, is true while the front door is open.
                return ((ExceptionBytes[5] & 0x80) == 0x80);
            }
        }
        #endregion Member Property

        #region Public Method

        /// <summary>
        /// 初始化新实例
        /// </summary>
        /// <param name="bytes"></param>
        public LiquidBoardLivedataException(byte[] bytes, bool ipmHOnline, bool ipmLOnline, bool epmAOnline, bool epmBOnline)
        {
            // The array is stored, not copied, so later writes by the caller change what this
            // value reports. The online flags are fixed for the life of the value, since their
            // setters are private and only the constructor assigns them.
            _exceptionBytes = bytes;
            this.IPMHOnline = ipmHOnline;
            this.IPMLOnline = ipmLOnline;
            this.EPMAOnline = epmAOnline;
            this.EPMBOnline = epmBOnline;
            return;
        }

        /// <summary>
        /// 将数组信息转换为字符串输出
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Formats the six bytes as hyphen-separated hex pairs, for example 01-00-00-00-00-00
            // when only bit 0 of byte 0 is set.
            return BitConverter.ToString(ExceptionBytes);
        }
        /// <summary>
        /// 取得 HashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Arrays do not override GetHashCode, so the hash follows the array instance rather
            // than its contents. Two values with equal bytes in different arrays usually hash
            // differently, even though == reports them equal.
            return ExceptionBytes.GetHashCode();
        }

        /// <summary>
        /// 两个状态是否相等
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // ValueType.Equals compares the fields, the array by reference and the four online
            // flags by value, unlike the byte-by-byte comparison of ==.
            return base.Equals(obj);
        }

        /// <summary>
        /// 等于
        /// </summary>
        /// <param name="ex1"></param>
        /// <param name="ex2"></param>
        /// <returns></returns>
        public static bool operator ==(LiquidBoardLivedataException ex1, LiquidBoardLivedataException ex2)
        {
            if (object.Equals(ex1, null) || object.Equals(ex2, null))
            {
                return object.Equals(ex1, ex2);
            }
            else
            {
                // Equal only when both arrays have the same length and every byte matches. The
                // online flags are ignored, and a default value compares as six zero bytes because
                // the getter allocates them.
                if (ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length)
                {
                    for (int index = 0; index < ex1.ExceptionBytes.Length; index++)
                    {
                        if (ex1.ExceptionBytes[index] != ex2.ExceptionBytes[index])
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
        }

        /// <summary>
        /// 不等于
        /// </summary>
        /// <param name="ex1"></param>
        /// <param name="ex2"></param>
        /// <returns></returns>
        public static bool operator !=(LiquidBoardLivedataException ex1, LiquidBoardLivedataException ex2)
        {
            // The mirror of ==: returns true at the first differing byte or on a length mismatch.
            if (object.Equals(ex1, null) || object.Equals(ex2, null))
            {
                return !object.Equals(ex1, ex2);
            }
            else
            {
                if (ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length)
                {
                    for (int index = 0; index < ex1.ExceptionBytes.Length; index++)
                    {
                        if (ex1.ExceptionBytes[index] != ex2.ExceptionBytes[index])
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
        }
        #endregion Public Method
    }
}
