/*
 * Maps numeric controller diagnosis codes to display text: a public table for liquid controllers
 * in the 200s, and for gas controllers named constants in the 300s plus a private table that is
 * reached only through GetMessage and GetPair. Every message begins with its own code and a colon,
 * so a caller can show the text without adding the number again. On the gas side, a caller passes
 * a constant to GetMessage for the text, or to GetPair when it wants the code and text together.
 * The liquid table has no helper, so callers look it up directly.
 */
using System.Collections.Generic;

namespace IXVOTRA.Common.Dictionary
{
    /// <summary>
    /// Holds only the liquid table; the gas constants and lookups are in the static class below.
    /// </summary>
    public class DiagnosisDic
    {
        /// <summary>
        /// Keys run from 200 to 271 with gaps, and they are not listed in numeric order (213–219
        /// and 270–271 come first, 229 last), which does not affect lookups by key. There is no
        /// fallback helper here, so the indexer throws KeyNotFoundException for an unlisted code
        /// such as 205; use TryGetValue when the code may not be listed. A repeated key in this
        /// initializer would throw while the class initializes, and the whole type would then be
        /// unusable.
        /// </summary>
        public static IReadOnlyDictionary<int, string> LiquidDiagnosisDic = new Dictionary<int, string>()
        {
            { 213, "213: Pctrl over pressure."},
            { 214, "214: PML over pressure. "},
            { 215, "215: PMH over pressure."},
            { 216, "216: PEXA over pressure."},
            { 217, "217: PEXA not connected."},
            { 218, "218: PEXB over pressure."},
            { 219, "219: PEXB not connected."},
            { 270, "270: IPML offline."},
            { 271, "271: IPMH offline."},
            { 200, "200: Control pressure over Target." },
            { 201, "201: Control unstable." },
            { 202, "202: Pin is not enough." },
            { 203, "203: Pressure rise but target unreachable, and Pin is enough." },
            { 204, "204: Pressure Drop but target unreachable, and Pin is enough." },
            { 209, "209: Accumulator pressure is low." },
            { 210, "210: Pin communication abnormal." },
            { 211, "211: Pin over pressure." },
            { 212, "212: Pctrl communication abnormal." },
            { 220, "220: Pump speed abnormal."},
            { 221, "221: Isolation valve open timeout."},
            { 222, "222: Isolation valve open no current."},
            { 223, "223: Isolation valve close timeout."},
            { 224, "224: Isolation valve close no current."},
            { 225, "225: Booster speed abnormal."},
            { 226, "226: Ruler communication abnormal."},
            { 227, "227: Ruler max position."},
            { 228, "228: Ruler position abnormal."},
            { 240, "240: System input voltage abnormal."},
            { 241, "241: +24V abnormal."},
            { 242, "242: +12V abnormal."},
            { 243, "243: +7V abnormal."},
            { 244, "244: +5V abnormal."},
            { 245, "245: Internal CDP module +5V abnormal."},
            { 246, "246: External CDP module +7V abnormal."},
            { 247, "247: Ruler 5V abnormal."},
            { 248, "248: VinL open circuit."},
            { 249, "249: VinL short circuit."},
            { 250, "250: VoutL open circuit."},
            { 251, "251: VoutL short circuit."},
            { 252, "252: VinH open circuit."},
            { 253, "253: VinH short circuit."},
            { 254, "254: VoutH oepn circuit."},
            { 255, "255: VoutH short circuit."},
            { 256, "256: Globe valve current abnormal."},
            { 257, "257: Pump current abnormal."},
            { 258, "258: FRAM read failed."},
            { 259, "259: FRAM write failed."},
            { 260, "260: Fan communication abnormal."},
            { 261, "261: Fan speed abnormal."},
            { 262, "262: Temperature acquisition abnormal."},
            { 229, "229: The position sensor is offline."}
        };
    }

    /// <summary>
    /// Gives each gas diagnosis code a compile-time constant, so callers can compare codes without
    /// literal numbers. The numbering leaves holes at 312–314, 317–319 and 333, which have neither
    /// a constant nor a message.
    /// </summary>
    public static class GasDiagnosicException
    {
        /// <summary>
        /// Codes 300–311 cover control faults: overshoot, instability, and unreachable targets,
        /// split by rising or falling pressure and by whether S1 or S2 is reported as enough.
        /// </summary>
        public const int ERR_CODE_Target_OverPressure = 300;
        public const int ERR_CODE_Control_Unstable = 301;
        public const int ERR_CODE_Control_Unstable_S1NotEnuough = 302;
        public const int ERR_CODE_Control_Unstable_S2NotEnuough = 303;
        public const int ERR_CODE_Target_Unreachable_Rise_S1Enough = 304;
        public const int ERR_CODE_Target_Unreachable_Rise_S1NotEnough = 305;
        public const int ERR_CODE_Target_Unreachable_Rise_Negative = 306;
        public const int ERR_CODE_Target_Unreachable_Drop_CPS_Uninstall = 307;
        public const int ERR_CODE_Target_Unreachable_Drop_Positive = 308;
        public const int ERR_CODE_Target_Unreachable_Drop_S2NotEnough = 309;
        public const int ERR_CODE_Target_Unreachable_Drop_S2Enough = 310;
        public const int ERR_CODE_Target_Unreachable_Protection = 311;

        /// <summary>
        /// Codes 315–316 are vent failures.
        /// </summary>
        public const int ERR_CODE_Vent_CPS_Uninstall = 315;
        public const int ERR_CODE_Vent_Valve_Abnormal = 316;

        /// <summary>
        /// Codes 320–322 report module connection problems and a mismatch between the high and low
        /// modules.
        /// </summary>
        public const int ERR_CODE_IPMH_Unconnection = 320;
        public const int ERR_CODE_IPML_Unconnection = 321;
        public const int ERR_CODE_HPM_LPM_Mismatch = 322;

        /// <summary>
        /// Each over-pressure pair gives the alarm code first and the protection code one higher,
        /// for example IPML 323 then 324. BPM and the vacuum module have only a protection code.
        /// </summary>
        public const int ERR_CODE_IPML_OverPressure_Alarm = 323;
        public const int ERR_CODE_IPML_OverPressure_Protection = 324;

        public const int ERR_CODE_IPMH_OverPressure_Alarm = 325;
        public const int ERR_CODE_IPMH_OverPressure_Protection = 326;

        public const int ERR_CODE_EPM_OverPressure_Alarm = 327;
        public const int ERR_CODE_EPM_OverPressure_Protection = 328;
        public const int ERR_CODE_EPM_GasCircuitWithouConnection = 329;

        public const int ERR_CODE_BPM_OverPressure_Protection = 330;

        public const int Erro_CODE_SupplyPM_OverPressure_Alarm = 331;
        public const int Erro_CODE_SupplyPM_OverPressure_Protection = 332;

        public const int Erro_CODE_VacuumPM_OverPressure_Protection = 334;

        /// <summary>
        /// Codes 335–336 relate to auto tuning, and 337–338 to insufficient positive and vacuum
        /// supply.
        /// </summary>
        public const int Erro_CODE_NeedAutoTune = 335;
        public const int Erro_CODE_OverAutoTunningURV = 336;

        public const int Erro_CODE_PSupplyInsufficient = 337;
        public const int Erro_CODE_VSupplyInsufficient = 338;


        /// <summary>
        /// Looks the code up in the private table. When the code is absent or its message is null
        /// or empty, it returns the code's decimal text instead, so the result is never null or
        /// empty. For example, 301 gives "301: Control is unstable.", the unlisted 333 gives "333",
        /// and a liquid code such as 213 also gives "213" because this table holds only gas codes.
        /// </summary>
        public static string GetMessage(int errCode)
        {
            string message;
            if (GasDiagnosisDic.TryGetValue(errCode, out message) && !string.IsNullOrEmpty(message)) return message;
            else return errCode.ToString();
        }

        /// <summary>
        /// Returns the input code unchanged with GetMessage's text, so an unknown code like 999
        /// becomes (999, "999") instead of failing.
        /// </summary>
        public static (int errCode, string message) GetPair(int errCode)
        {
            string message = GetMessage(errCode);
            return (errCode, message);
        }

        /// <summary>
        /// Keys are written as literals, while each message prefix comes from the matching
        /// constant. If a constant's value changes, its key must change too; otherwise lookups by
        /// the new value fall back to the bare number. The interpolated strings are built once when
        /// the class initializes, and a duplicate key here would throw at that point, so every
        /// later call into the class would fail.
        /// </summary>
        private static IReadOnlyDictionary<int, string> GasDiagnosisDic = new Dictionary<int, string>()
        {
            {300, $"{ERR_CODE_Target_OverPressure}: Control pressure is over Target."},
            {301, $"{ERR_CODE_Control_Unstable}: Control is unstable."},
            {302, $"{ERR_CODE_Control_Unstable_S1NotEnuough}: Control is unstable, S1 is not enough."},
            {303, $"{ERR_CODE_Control_Unstable_S2NotEnuough}: Control is unstable, S2 is not enough."},
            {304, $"{ERR_CODE_Target_Unreachable_Rise_S1Enough}: Target is unreachable, pressure rise slow, S1 is enough."},
            {305, $"{ERR_CODE_Target_Unreachable_Rise_S1NotEnough}: Target is unreachable，pressure rise slow, S1 is not enough."},
            {306, $"{ERR_CODE_Target_Unreachable_Rise_Negative}: Target is unreachable，pressure rise slow, current pressure is negative."},
            {307, $"{ERR_CODE_Target_Unreachable_Drop_CPS_Uninstall}: Target is unreachable, pressure drop slow, CPS enabled but maybe CPS is not installed."},
            {308, $"{ERR_CODE_Target_Unreachable_Drop_Positive}: Target is unreachable, pressure drop slow, current pressure is positive."},
            {309, $"{ERR_CODE_Target_Unreachable_Drop_S2NotEnough}: Target is unreachable, pressure drop slow, S2 is not enough."},
            {310, $"{ERR_CODE_Target_Unreachable_Drop_S2Enough}: Target is unreachable, pressure drop slow, S2 is enough."},
            {311, $"{ERR_CODE_Target_Unreachable_Protection}: Target is unreachable, system protection start, control status is from control to meassurement"},
            
            {315, $"{ERR_CODE_Vent_CPS_Uninstall}: Vent failed, CPS enabled but maybe CPS is not installed."},
            {316, $"{ERR_CODE_Vent_Valve_Abnormal}: Vent failed, Vent valve opened abnormal."},
            
            {320, $"{ERR_CODE_IPMH_Unconnection}: High pressure module is unconnection."},
            {321, $"{ERR_CODE_IPML_Unconnection}: Low pressure module is unconnection."},
            {322, $"{ERR_CODE_HPM_LPM_Mismatch}: High pressure module and Low pressure module are mismatch."},

            { 323, $"{ERR_CODE_IPML_OverPressure_Alarm}: Low pressure module is overpressure alarm."},
            { 324, $"{ERR_CODE_IPML_OverPressure_Protection}: Low pressure module is overpressure protection."},

            { 325, $"{ERR_CODE_IPMH_OverPressure_Alarm}: High pressure module is overpressure alarm."},
            { 326, $"{ERR_CODE_IPMH_OverPressure_Protection}: High pressure module is overpressure protection."},

            { 327, $"{ERR_CODE_EPM_OverPressure_Alarm}: External pressure module is overpressure alarm."},
            { 328, $"{ERR_CODE_EPM_OverPressure_Protection}: External pressure module is overpressure protection."},
            { 329, $"{ERR_CODE_EPM_GasCircuitWithouConnection}: External pressure module unconnect gas circuit."},

            { 330, $"{ERR_CODE_BPM_OverPressure_Protection}: Barometer pressure module is overpressure alarm."},

            { 331, $"{Erro_CODE_SupplyPM_OverPressure_Alarm}: Supply pressure module is overpressure alarm."},
            { 332, $"{Erro_CODE_SupplyPM_OverPressure_Protection}: Supply pressure module is overpressure protection."},

            { 334, $"{Erro_CODE_VacuumPM_OverPressure_Protection}: Vacuum pressure module is overpressure protection."},

            { 335, $"{Erro_CODE_NeedAutoTune}: Need auto tune."},
            { 336, $"{Erro_CODE_OverAutoTunningURV}: HPM range over auto tunning range"},
            
            { 337, $"{Erro_CODE_PSupplyInsufficient}: Supply pressure is insufficient"},
            { 338, $"{Erro_CODE_VSupplyInsufficient}: Vacuum pressure is insufficient"}
        };
    }
}
