/*
 * Defines protobuf-net messages for one live-data frame from a liquid instrument.
 * OperationLivedata_Liquid holds scalar readings and status bytes plus nested setting,
 * calibration, voltage, temperature, current and control-information messages. Each shown class
 * formats its fields into one comma-separated log line in ToString. Enum-like values travel as
 * bytes and are cast back to RangeSelectionMode, PressureType or ControllerRunningStatus only when
 * formatted. The ProtoMember numbers are the wire field tags, so they must stay unique within a
 * class and never be renumbered, or data written with the old tags would land in the wrong fields.
 */
using IXVOTRA.Common.Enum;
using ProtoBuf;
using System.Text;

namespace IXVOTRA.Common.OperationDataModel.Liquid
{
    /// <summary>
    /// 液体仪器 实时数据
    /// </summary>
    [ProtoContract]
    public class OperationLivedata_Liquid
    {

        #region 成员

        [ProtoMember(1)]
        /// <summary>
        /// 实时数据返回类型
        /// </summary>
        public byte LiveDataType { get; set; }
        /// <summary>
        /// ToString casts this byte to ControllerRunningStatus, and a value with no matching member
        /// prints as its number.
        /// </summary>
        [ProtoMember(2)]
        /// <summary>
        /// 控制器工作状态
        /// 见ControllerRunningStatus
        /// </summary>
        public byte CtrlStatus { get; set; }
        [ProtoMember(3)]
        /// <summary>
        /// CtrlExecutingProgress
        /// </summary>
        public byte CtrlExecutingProgress { get; set; }
        [ProtoMember(4)]
        /// <summary>
        /// 正在使用的控制模块,Byte 对应 ControlModuleType 为 IPC 的枚举
        /// </summary>
        public byte ctrlModule { get; set; }
        /// <summary>
        /// For example, a value of 2 (only bit 1 set) means the low-range module reports an error
        /// and the high-range module does not, while 3 means both report errors.
        /// </summary>
        [ProtoMember(5)]
        /// <summary>
        ///模块状态
        ///最低位为高量程模块状态,依次往高位递增，第二位为低量程模块状态，0 为没有问题，1 为存在错误
        /// </summary>
        public byte ModulesStatus { get; set; }

        /// <summary>
        /// This uncompensated reading is carried next to the compensated Pressure value, and
        /// ToString prints both.
        /// </summary>
        [ProtoMember(6)]
        /// <summary>
        /// 当前压控模块实际测得的压力,原数值
        /// </summary>
        public float CurrentCtrlModulePressureRaw { get; set; }

        /// <summary>
        /// ToString casts this byte to Obdalio.Core.PressureType, the same enum
        /// OperationSetting.PressureType uses.
        /// </summary>
        [ProtoMember(7)]
        /// <summary>
        /// 控压状态得到的压力数去类型
        /// </summary>
        public byte CtrllingPressureType { get; set; }

        [ProtoMember(8)]
        /// <summary>
        /// 实际压力值,经补偿的压力值,具体补偿什么,在数据库的校准方式进行设-计
        /// </summary>
        public float Pressure { get; set; }
        /// <summary>
        /// ToString prints the pressure readings here with a kPa suffix, and PistonPosition with
        /// mm. No unit conversion happens there.
        /// </summary>
        [ProtoMember(9)]
        public float Target { get; set; }
        [ProtoMember(10)]
        public float PumpSourcePressure { get; set; }
        [ProtoMember(11)]
        public float SuperchargeFrontPressure { get; set; }
        [ProtoMember(12)]
        public float PistonPosition { get; set; }
        [ProtoMember(13)]
        public float IPMH_kPa_InnerPType { get; set; }
        [ProtoMember(14)]
        public float ExtAPressure { get; set; }
        [ProtoMember(15)]
        public float ExtBPressure { get; set; }
        [ProtoMember(16)]
        public float Atmosphere { get; set; }
        /// <summary>
        /// 大气压参考值来自,
        /// 00, 即 ATMRef,
        ///01, 项目收集值,
        /// 02, 环境模快收集值
        /// </summary>
        [ProtoMember(17)]
        public byte AtmReferenceValue { get; set; }

        [ProtoMember(18)]
        /// <summary>
        /// 压力开关状态
        /// </summary>
        public byte SwitchByte { get; set; }

        [ProtoMember(19)]
        /// <summary>
        /// 开关切换值
        /// </summary>
        public float SwitchActionValue { get; set; }
        [ProtoMember(20)]
        /// <summary>
        /// 外部VENT阀打开比率
        /// </summary>
        public float ExternalVentValveOpendRatio { get; set; }
        /// <summary>
        /// For example, 0x09 (bits 0 and 3) means expander A is allowed and inserted, while B and C
        /// are neither.
        /// </summary>
        [ProtoMember(21)]
        /// <summary>
        /// 扩增器信息
        /// BIT0:扩增器A是否允许
        /// BIT1:扩增器B是否允许
        /// BIT2:扩增器C是否允许
        /// BIT3:扩增器A是否插入
        /// BIT4:扩增器B是否插入
        /// BIT5:扩增器C是否插入
        /// </summary>
        public byte ExpanderInfo { get; set; }

        [ProtoMember(22)]
        /// <summary>
        /// 扩增器工作阶段
        /// 00 扩增器什么都没开始工作
        /// 01 压力平衡阶段
        /// 02 变容渐进阶段
        /// 03 增压渐进阶段
        /// </summary>
        public byte ExpanderStep { get; set; }
        /// <summary>
        /// Free text that ToString prints under the fault-code label; a null value prints as
        /// nothing in the interpolated string.
        /// </summary>
        [ProtoMember(23)]
        /// <summary>
        /// 错误信息
        /// </summary>
        public string Exception { get; set; }
        /// <summary>
        /// Setting carries tag 24, but ToString prints it last, after every other nested part.
        /// </summary>
        [ProtoMember(24)]
        /// <summary>
        /// 配置数据
        /// </summary>
        public OperationSetting Setting { get; set; }

        [ProtoMember(25)]
        /// <summary>
        /// 校准数据
        /// </summary>
        public OperationCalibrationLiveData Calibration { get; set; }
        /// <summary>
        /// 电压信息
        /// </summary>
        [ProtoMember(26)]
        public OperationVoltageLiveData Voltage { get; set; }
        /// <summary>
        /// 温度信息
        /// </summary>
        [ProtoMember(27)]
        public OperationTemperatureLiveData Temperature { get; set; }
        /// <summary>
        /// 电流信息
        /// </summary>
        [ProtoMember(28)]
        public OperationCurrentLiveData Current { get; set; }
        /// <summary>
        /// 投票后的反射信息
        /// </summary>
        [ProtoMember(29)]
        public OperationCtrlInformationLiveData CtrlInformation { get; set; }
        #endregion
        /// <summary>
        /// Appends the scalar fields in a fixed order, each followed by a comma. Each nested part
        /// is added with a leading space and label, and only when it is non-null, so a frame with
        /// no nested data ends with the fault-code entry.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append($"模式:{LiveDataType},");
            sb.Append($"控制状态:{(ControllerRunningStatus)CtrlStatus},");
            sb.Append($"进度:{CtrlExecutingProgress},");
            sb.Append($"控制模块:{ctrlModule},");
            sb.Append($"模块状态:{ModulesStatus},");
            sb.Append($"当前模块压力值原始值:{CurrentCtrlModulePressureRaw}kPa,");
            sb.Append($"压力类型:{(Obdalio.Core.PressureType)CtrllingPressureType},");
            sb.Append($"实际压力:{Pressure}kPa,");
            sb.Append($"目标值:{Target}kPa,");
            sb.Append($"Pin:{PumpSourcePressure}kPa,");
            sb.Append($"pctl:{SuperchargeFrontPressure}kPa,");
            sb.Append($"活塞位置:{PistonPosition}mm,");
            sb.Append($"PMH:{IPMH_kPa_InnerPType}kPa,");
            sb.Append($"ExtA:{ExtAPressure}kPa,");
            sb.Append($"ExtB:{ExtBPressure}kPa,");
            sb.Append($"Atm:{Atmosphere}kPa,");
            sb.Append($"大气压数据源:{AtmReferenceValue},");
            sb.Append($"压力开关状态:{SwitchByte},");
            sb.Append($"开关切换值:{SwitchActionValue},");
            sb.Append($"外部 Vent 阀:{ExternalVentValveOpendRatio},");
            sb.Append($"扩增器信息:{ExpanderInfo},");
            sb.Append($"扩增器步骤:{ExpanderStep},");
            sb.Append($"故障码:{Exception},");
            // The nested messages are reference types that stay null when never assigned, and
            // calling ToString on a null one would throw.
            if (Calibration != null)
            {
                sb.Append($" 校准数据 {Calibration.ToString()}");
            }
            if (Voltage != null)
            {
                sb.Append($" 电压数据 {Voltage.ToString()}");
            }
            if (Temperature != null)
            {
                sb.Append($" 温度数据 {Temperature.ToString()}");
            }
            if (Current != null)
            {
                sb.Append($" 电流信息 {Current.ToString()}");
            }
            if (CtrlInformation != null)
            {
                sb.Append($" 控制信息 {CtrlInformation.ToString()}");
            }
            if (Setting != null)
            {
                sb.Append($" 配置数据 {Setting.ToString()}");
            }
            return sb.ToString();
        }
    }

    [ProtoContract]
    public class OperationSetting
    {
        /// <summary>
        /// Stored as a byte for the wire; ToString casts it back to
        /// IXVOTRA.Common.Enum.RangeSelectionMode.
        /// </summary>
        [ProtoMember(1)]
        /// <summary>
        /// 量程选择模式
        /// <see cref="IXVOTRA.Common.Enum.RangeSelectionMode"/>
        /// </summary>
        public byte RangeSelectionMode { get; set; }
        [ProtoMember(2)]
        /// <summary>
        /// 绝压、表压、负压模式
        /// <see cref="Obdalio.Core.PressureType"/>
        /// </summary>
        public byte PressureType { get; set; }
        /// <summary>
        /// ToString prints this type byte as a raw number, not as a name.
        /// </summary>
        [ProtoMember(3)]
        /// <summary>
        /// 控压速率类型（0 为自动，1 为手动）
        /// </summary>
        public byte SlewRateType { get; set; }
        /// <summary>
        /// Held as a double, unlike the float readings in the live-data class, so protobuf encodes
        /// it as a 64-bit fixed-width value.
        /// </summary>
        [ProtoMember(4)]
        /// <summary>
        /// 控压速率（手动类型有效）
        /// </summary>
        public double SlewRatekPaPerSeconds { get; set; }
        [ProtoMember(5)]
        /// <summary>
        /// VENT速率类型（0 为自动，1 为手动）
        /// </summary>
        public byte VentSlewRateType { get; set; }
        [ProtoMember(6)]
        /// <summary>
        /// VENT速率（手动类型有效）
        /// </summary>
        public double VentSlewRatekPaPerSeconds { get; set; }
        /// <summary>
        /// The text ends with a trailing comma, and the live-data ToString appends it after its own
        /// label.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append($"量程模式:{(IXVOTRA.Common.Enum.RangeSelectionMode)RangeSelectionMode},");
            sb.Append($"压力类型:{(Obdalio.Core.PressureType)PressureType},");
            sb.Append($"控压速率类型:{SlewRateType},");
            sb.Append($"控压速率:{SlewRatekPaPerSeconds},");
            sb.Append($"排空速率类型:{VentSlewRateType},");
            sb.Append($"排空速率:{VentSlewRatekPaPerSeconds},");
            return sb.ToString();
        }
    }

    /// <summary>
    /// 其他数据:外部模块的数据
    /// </summary>
    [ProtoContract]
    public class OperationCalibrationLiveData
    {
        /// <summary>
        /// 高量程模块
        /// </summary>
        [ProtoMember(1)]
        public float IPMHRaw_kPa { get; set; }
        /// <summary>
        /// 低量程模块
        /// </summary>
        [ProtoMember(2)]
        public float IPMLRaw_kPa { get; set; }
        [ProtoMember(3)]
        public float PumpSourcePinRaw { get; set; }
        [ProtoMember(4)]
        public float SuperchargeFrontPctlRaw { get; set; }
        [ProtoMember(5)]
        public float ATM_Raw_kPa { get; set; }
        /// <summary>
        /// Prints high range, low range, atmosphere, then Pin and Pctl, so the text order differs
        /// from the tag order 1, 2, 5, 3, 4.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append($"高量程模块:{IPMHRaw_kPa},");
            sb.Append($"低量程模块:{IPMLRaw_kPa},");
            sb.Append($"大气压模块:{ATM_Raw_kPa},");
            sb.Append($"Pin:{PumpSourcePinRaw},");
            sb.Append($"Pctl:{SuperchargeFrontPctlRaw},");
            return sb.ToString();
        }
    }
}
