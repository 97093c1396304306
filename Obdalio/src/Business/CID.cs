using Obdalio.Core;

namespace Obdalio.Business
{
    /// <summary>
    /// Command codes of the liquid control board. 0x259 (component power) is the code the
    /// updater sends too; 0x205 is the live-data code a raw live-data frame is parsed with;
    /// 5, 6, 0x15 (module proxy), 0x22A–0x22D and 0x4B3 (forwarding) are taken by the base
    /// commands and the updater.
    /// </summary>
    public static class CID
    {
        public const ushort GetLoaderFirmwareVersion = 0x0010;

        public const ushort CHECMDC_OPER_MODE_SET = 0x0200;
        public const ushort CHECMDC_OPER_MODE_GET = 0x0201;
        public const ushort CHECMDC_TARGET_PRESSURE_SET = 0x0202;
        public const ushort CHECMDC_TARGET_PRESSURE_GET = 0x0203;
        public const ushort CHECMDC_CONTROL_PARAMETER_SET = 0x0204;
        public const ushort CHECMDC_LIVE_DATA_GET = 0x0205;
        public const ushort CHECMDC_CONTROL_MODULE_RANGE_GET = 0x0206;
        public const ushort CHECMDC_CONTROL_MODULE_SET_ID = 0x0207;
        public const ushort CHECMDC_CTRL_MODULE_RNG_SET = 0x0208;
        public const ushort CHECMDC_CTRL_MODULE_RNG_GET = 0x0209;
        public const ushort CHECMDC_CALIBRATION_RANGE_GET = 0x020A;
        public const ushort CHECMDC_AUTO_TUNE = 0x020B;
        public const ushort CHECMDC_RESTORE_MAIN_TUNING = 0x020C;
        public const ushort CHECMDC_TUNING_DATE_SET = 0x020D;
        public const ushort CHECMDC_SELF_TUNING_DATE_GET = 0x020E;
        public const ushort CHECMDC_CLEAR_EXCEPTION = 0x020F;
        public const ushort CHECMDC_ARCHIVES_MEASURE_DATA_SET = 0x0210;
        public const ushort CHECMDC_ARCHIVES_MEASURE_DATA_GET = 0x0211;
        public const ushort CHECMDC_ARCHIVES_MEASURE_DATA_RESTORE = 0x0212;
        public const ushort CHECMDC_TEST_ARCHIVES_OFFSET_SET = 0x0213;
        public const ushort CHECMDC_TEST_ARCHIVES_OFFSET_GET = 0x0214;
        public const ushort CHECMDC_TEST_ARCHIVES_OFFSET_RESTORE = 0x0215;
        public const ushort CHECMDC_CLEAR_PRESSURE_DIAGNOSIS = 0x0216;
        public const ushort CHECMDC_SWITCH_VALVE_SET = 0x0217;
        public const ushort CHECMDC_ZEROING_ENABLE_FOR_ABS = 0x0218;

        public const ushort FCMDSW_ZEROING_REMOVE_STATE_SET = 0x0250;
        public const ushort FCMDSW_SWITCH_TEST_PARAMETERS_SET = 0x0251;
        public const ushort FCMDSW_SWITCH_PREF_CHANNEL_SET = 0x0252;
        public const ushort FCMDSW_COMPONENT_POWER_SET = 0x0259;

        public const ushort SetExternalVent = 0x0260;
        public const ushort Set_Fan_Speed = 0x0261;
        public const ushort Get_Fan_Speed = 0x0262;
        public const ushort Process_Diagnostic_Item_Set = 0x0263;
        public const ushort Process_Diagnostic_Step_State_Set = 0x0264;
        public const ushort Process_Diagnostic_Error_Messages_Get = 0x0265;
        public const ushort Pressure_Diagnostic_Atmospheric_Pressure_Fixed_For_Verify = 0x0266;
        public const ushort FRAM_Data_Get = 0x0267;
        public const ushort FRAM_Data_Set = 0x0268;
    }

    /// <summary>
    /// Maps the unit code of a liquid board reply (its index in the board's unit table) to the
    /// system's pressure-unit id.
    /// </summary>
    public static class PressureUnitMap
    {
        static readonly PressureUnit[] BoardUnits =
        {
            PressureUnit.kPa, PressureUnit.MPa, PressureUnit.bar, PressureUnit.mbar, PressureUnit.psi, PressureUnit.Pa,
            PressureUnit.hPa, PressureUnit.kg_cm2, PressureUnit.mmHg_0C, PressureUnit.inHg_0C, PressureUnit.mmH2O_4C,
            PressureUnit.inH2O_4C, PressureUnit.atm, PressureUnit.torr,
        };

        /// <summary>system unit id of a board unit code; kPa for an unknown code</summary>
        public static short GetSystemUnitId(byte boardUnitCode)
        {
            var unit = boardUnitCode < BoardUnits.Length ? BoardUnits[boardUnitCode] : PressureUnit.kPa;
            return (short)unit.Id;
        }
    }
}
