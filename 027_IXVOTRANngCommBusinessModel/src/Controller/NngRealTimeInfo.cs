/*
 * Holds one real-time reading snapshot: accumulator and circuit values, four pressure channels
 * (ExtPM, IPMH, IPML, Baro), the signals S1 and S2, and pressure-switch values. Each channel
 * carries a numeric value, an over-range flag, a value text and a filtered text, a unit id, two
 * unit texts and a pressure type. Nothing here converts or formats between these members. Every
 * string starts null, and both source states start at Enough.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngRealTimeInfo
    {
        /// <summary>
        /// 蓄能器压力
        /// </summary>
        public double Accumulator_MPa { get; set; }

        /// <summary>
        /// Set beside Accumulator_MPa; nothing here compares the two, so a sender must keep them
        /// consistent.
        /// </summary>
        public bool AccumulatorOverWorkRange { get; set; }

        /// <summary>
        /// 低压气路板气路压力
        /// </summary>
        public float Pin { get; set; }

        /// <summary>
        /// Float like Pin, with no unit member beside it, unlike the four channels below.
        /// </summary>
        public float Pctl { get; set; }

        public float PistonPosition { get; set; }

        /// <summary>
        /// Numeric reading of the ExtPM channel; its texts, unit and type are set separately, not
        /// derived from this value.
        /// </summary>
        public double ExtPM_PValue { get; set; }

        public bool ExtPM_IsOverRange { get; set; }

        /// <summary>
        /// 远传的可读字符串。
        /// <br />发送 NngDataApp.CurrentParameterSetting.PML.Value
        /// <br />接收 NngDataApp.CurrentParameterSetting.PML.ValueText
        /// </summary>
        public string ExtPM_PValueText { get; set; }

        /// <summary>
        /// A separate text from ExtPM_PValueText; the two are assigned independently.
        /// </summary>
        public string ExtPM_FilterPValueText { get; set; }

        public string ExtPM_UnitText { get; set; }

        public string ExtPM_UnitCommunicationText { get; set; }

        /// <summary>
        /// Unit id paired with ExtPM_UnitText; changing one does not update the other.
        /// </summary>
        public int ExtPM_UnitId { get; set; }

        public PressureType ExtPM_Ptype { get; set; }

        /// <summary>
        /// The IPMH_ group repeats the ExtPM_ layout member for member.
        /// </summary>
        public double IPMH_PValue { get; set; }

        public bool IPMH_IsOverRange { get; set; }

        /// <summary>
        /// 内部量程计高量程的可读字符串
        /// </summary>
        public string IPMH_PValueText { get; set; }

        public string IPMH_FilterPValueText { get; set; }

        public string IPMH_UnitText { get; set; }

        public string IPMH_UnitCommunicationText { get; set; }

        public int IPMH_UnitId { get; set; }

        public PressureType IPMH_PType { get; set; }

        /// <summary>
        /// The IPML_ group follows the same layout as ExtPM_ and IPMH_.
        /// </summary>
        public double IPML_PValue { get; set; }

        public bool IPML_IsOverRange { get; set; }

        /// <summary>
        /// 内部量程计低量程的可读字符串
        /// </summary>
        public string IPML_PValueText { get; set; }

        public string IPML_FilterPValueText { get; set; }

        public string IPML_UnitText { get; set; }

        public string IPML_UnitCommunicationText { get; set; }

        public int IPML_UnitId { get; set; }

        public PressureType IPML_PType { get; set; }

        /// <summary>
        /// The Baro_ group follows the same eight-member channel layout.
        /// </summary>
        public double Baro_PValue { get; set; }

        public bool Baro_IsOverRange { get; set; }

        /// <summary>
        /// 内部大气压的可读字符串
        /// </summary>
        public string Baro_PValueText { get; set; }

        public string Baro_FilterPValueText { get; set; }

        public string Baro_UnitText { get; set; }

        public string Baro_UnitCommunicationText { get; set; }

        public int Baro_UnitId { get; set; }

        public PressureType Baro_PType { get; set; }

        /// <summary>
        /// 供压模块出气口容积压力
        /// 在气路板中内部高量程压力称之 PML
        /// </summary>
        public float S1 { get; set; }

        /// <summary>
        /// Text form of S1, assigned on its own; nothing here formats S1 into it.
        /// </summary>
        public string S1ValueText { get; set; }

        /// <summary>
        /// 本地量程计
        /// 液路井侧：供气压力模块的阀芯电压 
        /// 气路井侧：大气压传感器信号
        /// </summary>
        public float S2 { get; set; }

        public string S2ValueText { get; set; }

        /// <summary>
        /// 如果是[ReferenceValue] 则是开启压力绝对值
        /// 如果是[PercentValue] 则是压力开关额定压力乘以百分比
        /// </summary>
        public double SwitchOpenValue { get; set; }

        /// <summary>
        /// Decimal count kept beside SwitchOpenValue so a reader can format the double.
        /// </summary>
        public int SwitchOpenValueDecimals { get; set; }

        /// <summary>
        /// 如果是[ReferenceValue] 则是关闭压力绝对值
        /// 如果是[PercentValue] 则是压力开关额定压力乘以百分比
        /// </summary>
        public double SwitchCloseValue { get; set; }

        public int SwitchCloseValueDecimals { get; set; }

        /// <summary>
        /// Selects which reading applies to SwitchOpenValue and SwitchCloseValue.
        /// </summary>
        public SwitchingValueType SwitchingValueType { get; set; }

        /// <summary>
        /// Paired with SwitchActionValueDecimals, as the open and close values are paired with
        /// theirs.
        /// </summary>
        public double SwitchActionValue { get; set; }

        public int SwitchActionValueDecimals { get; set; }

        public SwitchStatus SwitchStatus { get; set; }

        /// <summary>
        /// Nullable but initialised to Enough, so null appears only when a sender assigns it;
        /// readers must still handle null.
        /// </summary>
        public PressureSourceState? SupplySourceState { get; set; } = PressureSourceState.Enough;

        /// <summary>
        /// Same pattern as SupplySourceState: it starts at Enough and is null only if set so.
        /// </summary>
        public PressureSourceState? VacuumSourceState { get; set; } = PressureSourceState.Enough;

    }
}
