using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <remarks> 液壓控制板的即時資料 </remarks>
    public class NngLiquidBoardLiveData
    {
        /// <remarks> 即時資料型式 </remarks>
        public LiquidBoardLiveDataType LiveDataType { get; set; }
        /// <remarks> 系統狀態 </remarks>
        public ControllerRunningStatus CtrlStatus { get; set; }
        /// <remarks> 控制進度 </remarks>
        public byte CtrlExecutingProgress { get; set; }
        /// <remarks> 當前控制模組編號 </remarks>
        public byte CtrlModuleIndex { get; set; }
        /// <remarks> 模組狀態 </remarks>
        public byte ModulesStatus { get; set; }
        /// <remarks> 當前控制模組測量壓力的的原始值 [kPa] </remarks>
        public float CtrlModulePressureRaw { get; set; }
        /// <remarks> 顯示用的壓力類別 </remarks>
        public PressureType PressureType { get; set; }
        /// <remarks> 量測 [kPa or kPa ABS] </remarks>
        public float Pressure { get; set; }
        /// <remarks> 目標 [kPa or kPa ABS] </remarks>
        public float Target { get; set; }
        /// <remarks> 壓力源壓力 [kPa] </remarks>
        public float PumpSourcePressure { get; set; }
        /// <remarks> 增壓器低壓段的出口壓力 [kPa] </remarks>
        public float SuperchargeFrontPressure { get; set; }
        /// <remarks> 活塞位置 [mm] </remarks>
        public float PistonPosition { get; set; }
        /// <remarks> IPMH InnerPType [kPa] </remarks>
        public float IPMH_kPa_InnerPType { get; set; }        
        /// <remarks> 控制板A的測壓 [kPa] </remarks>
        public float ExtAPressure { get; set; }
        /// <remarks> 控制板B的測壓 [kPa] </remarks>
        public float ExtBPressure { get; set; }
        /// <remarks> BPM 大氣壓 [kPa] </remarks>
        public float Atmosphere { get; set; }
        /// <remarks> BPM 大氣壓計參考值 </remarks>
        public byte AtmReferenceValue { get; set; }
        /// <remarks> 開關狀態Bits </remarks>
        public byte SwitchByte { get; set; }
        /// <remarks> 外部洩壓閥開度 [%] </remarks>
        public float ExternalVentValveOpendRatio { get; set; }
        /// <remarks> 例外標記 </remarks>
        public byte[] ExceptionBytes { get; set; }
        /// <remarks> 校正用的即時資訊 </remarks>
        public NngLiquidCalibrationLiveData CalibrationData { get; set; }
        /// <remarks> 電子訊號值即時資訊 </remarks>
        public NngLiquidVoltageLiveData VoltageLiveData { get; set; }
        /// <remarks> 溫度值即時資料 </remarks>
        public NngLiquidTemperatureData TemperatureData { get; set; }
        /// <remarks> 電流值即時資料 </remarks>
        public NngLiquidCurrentData CurrentData { get; set; }
        /// <remarks> 控制輸出即時資料 </remarks>
        public NngLiquidCtrlInformationData CtrlInformationData { get; set; }

    }

    /// <remarks> 液壓控制板的校正即時資料 </remarks>
    public class NngLiquidCalibrationLiveData
    {
        /// <remarks> IPMH AD Value [kPa] </remarks>
        public float IPMHRaw_kPa { get; set; }
        /// <remarks> IPML AD Value [kPa] </remarks>
        public float IPMLRaw_kPa { get; set; }
        /// <remarks> 壓力源壓力 AD Value </remarks>
        public float PumpSourcePinRaw { get; set; }
        /// <remarks> 增壓器低壓段的出口壓力 AD Value </remarks>
        public float SuperchargeFrontPctlRaw { get; set; }
    }

    /// <remarks> 液壓控制板的電壓值即時資料 </remarks>
    public class NngLiquidVoltageLiveData
    {
        /// <remarks> Electrical Power Source [V] </remarks>
        public float PowerVoltage { get; set; }
        /// <remarks> 24V [V] </remarks>
        public float P24V { get; set; }
        /// <remarks> 12V [V] </remarks>
        public float P12V { get; set; }
        /// <remarks> 7V [V] </remarks>
        public float P7V { get; set; }
        /// <remarks> 5V for Controlling Amplifier [V] </remarks>
        public float P5VForCtrlingModule { get; set; }
        /// <remarks> 7V for Ctrl_E &amp; Ctrl_F [V] </remarks>
        public float P7VForExtModule { get; set; }
        /// <remarks> 5V (内部5V 通常为4.997V) [V] </remarks>
        public float P5V { get; set; }
        /// <remarks> Grating 5V [V] </remarks>
        public float Grating5V { get; set; }
    }

    /// <remarks> 液壓控制板的溫度即時資料 </remarks>
    public class NngLiquidTemperatureData
    {
        /// <remarks> 控制板的溫度 </remarks>
        public float CtrlBoardTemperature { get; set; }
    }

    /// <remarks> 液壓控制板的電流值即時資料 </remarks>
    public class NngLiquidCurrentData
    {
        /// <remarks> 泵源的电机电流（air） </remarks>
        public float PumpCurrent { get; set; }
        /// <remarks> 隔离阀电流 (Iso) </remarks>
        public float IsolationValveCurrent { get; set; }
        /// <remarks> 低压段供液阀电源 (L-In) </remarks>
        public float LinValveCurrent { get; set; }
        /// <remarks> 低压段排液阀电源 (L-Out) </remarks>
        public float LoutValveCurrent { get; set; }
        /// <remarks> 高压段供液阀电源 (H-In) </remarks>
        public float HinValveCurrent { get; set; }
        /// <remarks> 高压段排液阀电源 (H-Out) </remarks>
        public float HoutValveCurrent { get; set; }
    }

    /// <remarks> 液壓控制板的控制板的控制資訊包含輸入輸出值 </remarks>
    public class NngLiquidCtrlInformationData
    {
        /// <remarks> 控制参考低压段 [kPa] </remarks>
        public float ControlPMLPressure { get; set; }
        /// <remarks> 控制参考高压段 [kPa] </remarks>
        public float ControlPMHPressure { get; set; }
        /// <remarks> 电磁阀开关状态 （开关状态，Bit为1开、0关） </remarks>
        public byte OpenCloseValves { get; set; }
        /// <remarks> 控制参考低压段供液阀电流 </remarks>
        public float ControlValveVinL { get; set; }
        /// <remarks> 控制参考低压段排液阀电流 </remarks>
        public float ControlValveVoutL { get; set; }
        /// <remarks> 控制参考高压段供液阀电源 </remarks>
        public float ControlValveVinH { get; set; }
        /// <remarks> 控制参考高压段排液阀电源 </remarks>
        public float ControlValveVoutH { get; set; }
        /// <remarks> 泵源的泵的ＰＷＭ [%] </remarks>
        public float PumpSourceOutput { get; set; }
        /// <remarks> 活塞被推杆推动前进时的输出信号，负数对应活 塞后退 </remarks>
        public float PistonOutput { get; set; }
        /// <remarks> 泵的转速 </remarks>
        public float PumpSpeed { get; set; }
        /// <remarks> 活塞的速度 </remarks>
        public float PistonSpeed { get; set; }
    }
}
