using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <remarks> 氣壓控制板的的即時資料 </remarks>
    public class NngGasBoardLiveData
    {
        /// <remarks> 即時資料型式 </remarks>
        public GasBoardLiveDataType LiveDataType { get; set; }
        /// <remarks> 系統狀態 </remarks>
        public ControllerRunningStatus CtrlStatus { get; set; }
        /// <remarks> 控制進度 </remarks>
        public byte CtrlExecutingProgress { get; set; }
        /// <remarks> 當前控制模組編號 </remarks>
        public byte CtrlModuleIndex { get; set; }
        /// <remarks> 模組狀態 </remarks>
        public byte ModulesStatus { get; set; }
        /// <remarks> 顯示用的壓力類別 </remarks>
        public PressureType CtrllingPressureType { get; set; }
        /// <remarks> 目標 [kPa or kPa ABS] </remarks>
        public float Target { get; set; }
        /// <remarks> 量測 [kPa or kPa ABS] </remarks>
        public float Pressure { get; set; }
        /// <remarks> IPMH 高壓壓力 [kPa]  </remarks>
        public float HighPMPressure_kPa { get; set; }
        /// <remarks> IPML 低壓壓力 [kPa]  </remarks>
        public float LowPMPressure_kPa { get; set; }
        /// <remarks> P_supply 正壓壓力源 [kPa] </remarks>
        public float PSupply_kPa { get; set; }
        /// <remarks> V_supply 真空壓力源 [kPa]  </remarks>
        public float VSupply_kPa { get; set; }
        /// <remarks> EPM 外部測量壓力 [kPa] </remarks>
        public float ExtPMPressure_kPa { get; set; }
        /// <remarks> BPM 大氣壓計 [kPa ABS] </remarks>
        public float BPMPressure_kPa_Abs { get; set; }
        /// <remarks> 供料閥開度 [%] </remarks>
        public float VIn { get; set; }
        /// <remarks> 出料閥開度 [%] </remarks>
        public float VOut { get; set; }
        /// <remarks> 空壓馬達PWM [%] </remarks>
        public float PumpPWM { get; set; }
        /// <remarks> 數位輸出PIN(8bits) </remarks>
        public byte DO1 { get; set; }
        /// <remarks> 數位輸出PIN(8bits) </remarks>
        public byte DO2 { get; set; }
        /// <remarks> 開關狀態Bits </remarks>
        public byte SwitchStatusByte { get; set; }
        /// <remarks> 開關動作值(Setpoint MR & Reset point out of range) [kPa] </remarks>
        public float SwitchActionValue { get; set; }
        /// <remarks> 外部洩壓閥開度 [%] </remarks>
        public float ExtVentValveOpenedRatio { get; set; }
        /// <remarks> 例外標記 </remarks>
        public byte[] ExceptionBytes { get; set; }
        /// <remarks> 校正用的即時資訊 </remarks>
        public NngGasCalibrationLiveData CalibrationLiveData { get; set; }
        /// <remarks> 電子訊號值即時資訊 </remarks>
        public NngGasVoltageLiveData VoltageLiveData { get; set; }
        /// <remarks> 溫度值即時資訊 </remarks>
        public NngGasTemperatureLiveData TemperatureLiveData { get; set; }

    }

    /// <remarks> 氣壓控制板的校正即時資料 </remarks>
    public class NngGasCalibrationLiveData
    {
        /// <remarks> IPMH AD Value </remarks>
        public float IPMHRaw_kPa { get; set; }
        /// <remarks> IPML AD Value </remarks>
        public float IPMLRaw_kPa { get; set; }
        /// <remarks> BPM AD Value </remarks>
        public float BPMRaw_kPa { get; set; }
        /// <remarks> P_supply AD Value </remarks>
        public float PSupplyRaw_kPa { get; set; }
        /// <remarks> V_supply AD Value </remarks>
        public float VSupplyRaw_kPa { get; set; }
        /// <remarks> EPM AD Value </remarks>
        public float EPMRaw_kPa { get; set; }
    }

    /// <remarks> 氣壓控制板的電壓值即時資料 </remarks>
    public class NngGasVoltageLiveData
    {
        /// <summary>
        /// Supply rail readings of the gas board.
        /// </summary>
        public float VCC_D24V { get; set; }
        public float VCC_D12V { get; set; }
        public float VCC_D12V_ADJ { get; set; }
        public float VCC_D7V { get; set; }

        public float VCC_SOURCE_CDP7V { get; set; }
        public float VCC_SOURCE_CDP7V1 { get; set; }

        public float VCC_CDP7V { get; set; }

        public float VCC_EX_CDP7V { get; set; }

        public float VCC_D5V { get; set; }

        public float A_3V3 { get; set; }

    }

    /// <remarks> 氣壓控制板的溫度即時資料 </remarks>
    public class NngGasTemperatureLiveData
    {
        /// <remarks> 空壓模塊溫度，配件組才有，所以可能沒有 </remarks>
        public float PumpRPM { get; set; }
        /// <remarks> 感測板電磁閥端子溫度 </remarks>
        public float SensorValveTerminalTemperature { get; set; }

    }

    /// <remarks> 氣壓控制板的控制板的控制資訊包含輸入輸出值 </remarks>
    public class NngGasControlInfo
    {
        /// <summary>
        /// Gas board control state. S1 and S2 and the analog outputs are floats, and the valves V1
        /// to V6, VVent and IV are plain on/off flags.
        /// </summary>
        public bool IsPumpAssemblySupport { get; set; }
        public float S1 { get; set; }
        public float S2 { get; set; }
        public float VIn { get; set; }
        public float VOut { get; set; }
        public float Pump { get; set; }
        public bool VVent { get; set; }
        public bool V1 { get; set; }
        public bool V2 { get; set; }
        public bool V3 { get; set; }
        public bool V4 { get; set; }
        public bool V5 { get; set; }
        public bool V6 { get; set; }
        public bool IV { get; set; }
        public float VExtVent { get; set; }
    }

    /// <remarks> 氣壓控制板的輸出值 </remarks>
    public class NngGasControlOutput
    {
        /// <summary>
        /// Values to drive on the gas board, the same output set as NngGasControlInfo without the
        /// readings.
        /// </summary>
        public float VIn { get; set; }
        public float VOut { get; set; }
        public float Pump { get; set; }
        public bool VVent { get; set; }
        public bool V1 { get; set; }
        public bool V2 { get; set; }
        public bool V3 { get; set; }
        public bool V4 { get; set; }
        public bool V5 { get; set; }
        public bool V6 { get; set; }
        public bool IV { get; set; }
    }
}
