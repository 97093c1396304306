/*
 * Turns diagnosis records received over the Nng link into localized text for the device warning
 * page, and error codes into localized error messages. GetSystemWarningInfo copies the code and
 * time, returns early for a removed device, and otherwise picks a title key, a set of parameter
 * labels and a numbered list of handling steps for each exception code. The two private formatters
 * pair those labels with the diagnosis parameters and join the pieces through
 * CombineMultiLanguage, so spacing follows the current culture. All text comes from
 * LanguageHelper.LanguageResource and the culture from UserConfig.Instance, both read at call
 * time, so each result follows the language active when it is built. GetSystemErrorMessage
 * separately looks up an error text by code and fills it with parameters.
 */
using Configuration;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel.SysData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Framework
{
    /// <summary>
    /// Nng通讯辅助类
    /// </summary>
    public class NngMutualInfoHelper
    {
        //获取设备警告页面所需的值
        public static SystemWarningInfo GetSystemWarningInfo(NngDiagnosis nngDiagnosis)
        {
            // Builds the page model in three stages: copy the raw code and time, return early for
            // a removed device, then fill title, status and steps from the code-specific case
            // below. An object is returned for unknown codes as well, so callers always get a
            // result that carries at least the code and the time text.
            SystemWarningInfo info = new SystemWarningInfo();
            // The resource is fetched once and reused by every case. Its indexer maps a key string
            // to text, so every string placed in info is fixed to the language active during this
            // call and stays as it is if the language changes later.
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            // The code is copied before any branch, including the removal path, so it is present
            // on every result; the switch below reads it again from nngDiagnosis, not from info.
            info.ExceptionCode = nngDiagnosis.ExceptionCode;
            // The time is stored as text produced by the value's own ToString, so its format is
            // whatever that call yields, not a format chosen here.
            info.TimeText = nngDiagnosis.ExceptionDateTime.ToString();
            //设备移除状态：避免增加Code情况下，其他货方处于未开发状态，暂时在此处理
            if (nngDiagnosis.ExceptionTriggerType==TriggerType.Disappeared)
            {
                // The trigger type is checked before the code, so a Disappeared diagnosis shows
                // the remove title whatever its code is. Both display flags are switched off and
                // no status text or steps are built.
                info.TitleText = LanguageResource["LAN_Remove"];
                info.IsShowStatus = false;
                info.IsShowDisposal = false;
                return info;
            }
            // Status is shown whenever any parameter arrived, independently of whether the case
            // below sets StatusText. Codes 229, 270, 271, 320, 321 and 335 to 338 assign no
            // StatusText, so with parameters present IsShowStatus is true while StatusText keeps
            // the value the object started with. Only the default case resets the flag to false.
            info.IsShowStatus = nngDiagnosis.ExceptionParams.Count > 0;
            // Every case follows one pattern: the title key is a prefix plus the code, a list of
            // labels is paired with ExceptionParams by position, and a numbered list of steps is
            // built. Codes in the 200s use the "LiquidDiagnosis_" title prefix and codes from 300
            // use "GasDiagnosis_", while both groups share label and step keys from either prefix.
            switch (nngDiagnosis.ExceptionCode)
            {
                case 200:
                    // Worked example of the title key: code 200 gives the key
                    // "LiquidDiagnosis_200".
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 200.ToString()];
                    // These are resource keys that GetWarningParamsText translates. The first
                    // label pairs with ExceptionParams[0] and the second with [1], so the order
                    // here must match the order of the values in the diagnosis.
                    List<string> nameList0 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_OverpressurePressure" };
                    info.StatusText = GetWarningParamsText(nameList0, nngDiagnosis.ExceptionParams);
                    // The step numbers are written into the strings by hand rather than generated,
                    // so inserting or removing a step means renumbering every later entry in that
                    // list.
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_AutoTune"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 201:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 201.ToString()];
                    // SetPoint pairs with ExceptionParams[0] and RealPressure with [1]; codes 204
                    // and 306 to 308 use the same two labels.
                    List<string> nameList1 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure" };
                    info.StatusText = GetWarningParamsText(nameList1, nngDiagnosis.ExceptionParams);
                    // The flag adds an extra leading step and shifts the rest down. With the flag
                    // set the list has four steps numbered 1 to 4; without it, three steps
                    // numbered 1 to 3, and the Leakage step moves from number 2 to number 1.
                    if (nngDiagnosis.ExceptionSpecialFlag)
                    {
                        info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_PressureSmall"], "2." + LanguageResource["LiquidDiagnosis_Disposal_Leakage"], "3." + LanguageResource["LiquidDiagnosis_Disposal_AutoTune"], "4." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    }
                    else
                    {
                        info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_Leakage"], "2." + LanguageResource["LiquidDiagnosis_Disposal_AutoTune"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    }
                    break;
                case 202:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 202.ToString()];
                    // Unlike most cases, the labels are translated here and passed to
                    // GetWarningParamsTextSimple, which uses them unchanged. This lets the literal
                    // label "Pin" stand next to translated ones and read the same in every
                    // language. Passing keys to the Simple formatter would print the raw key
                    // names.
                    List<string> nameList3 = new List<string>() { LanguageResource["LiquidDiagnosis_SetPoint"], LanguageResource["LiquidDiagnosis_RealPressure"], "Pin" };
                    info.StatusText = GetWarningParamsTextSimple(nameList3, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_LeverTooLow"], "2." + LanguageResource["LiquidDiagnosis_Disposal_Leakage"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 203:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 203.ToString()];
                    List<string> nameList4 = new List<string>() { LanguageResource["LiquidDiagnosis_SetPoint"], LanguageResource["LiquidDiagnosis_RealPressure"], "Pin" };
                    // Same labels as code 202, but the steps differ: Leakage comes first and
                    // AutoTune second, in place of the LeverTooLow step.
                    info.StatusText = GetWarningParamsTextSimple(nameList4, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_Leakage"], "2." + LanguageResource["LiquidDiagnosis_Disposal_AutoTune"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 204:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 204.ToString()];
                    List<string> nameList5 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure" };
                    info.StatusText = GetWarningParamsText(nameList5, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_AutoTune"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 209:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 209.ToString()];
                    // There is a single label, so only ExceptionParams[0] is shown; the formatter
                    // ignores any further parameters.
                    List<string> nameList10 = new List<string>() { "LAN_RunningInfo_Ac" };
                    info.StatusText = GetWarningParamsText(nameList10, nngDiagnosis.ExceptionParams);
                    // This reads the controller's live data at the moment the page is built, not a
                    // value carried in the diagnosis. The steps therefore depend on
                    // AccumulatoInflationEnable at call time. When it is off, only the manual step
                    // remains, numbered 1.
                    if (ControllerAPI.GetLiveData().AccumulatoInflationEnable)
                    {
                        info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_AccumulatorInflation"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    }
                    else
                    {
                        info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    }
                    break;
                case 214:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 214.ToString()];
                    // The first parameter is shown as real pressure and the second as the low
                    // pressure module pressure. Codes 214 to 217 share this two-value layout with
                    // different second labels (low, high, external, external) and different steps.
                    List<string> nameList14 = new List<string>() { "LiquidDiagnosis_RealPressure", "GasDiagnosis_LowPressureModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList14, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_RebootDeviceAndRecontrolPressure"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 215:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 215.ToString()];
                    List<string> nameList15 = new List<string>() { "LiquidDiagnosis_RealPressure", "GasDiagnosis_HighPressureModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList15, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_RebootDevice"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 216:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 216.ToString()];
                    List<string> nameList16 = new List<string>() { "LiquidDiagnosis_RealPressure", "GasDiagnosis_ExternalModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList16, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_ExternalModuleConnect"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 217:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 217.ToString()];
                    List<string> nameList17 = new List<string>() { "LiquidDiagnosis_RealPressure", "GasDiagnosis_ExternalModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList17, nngDiagnosis.ExceptionParams);
                    // Code 216 has the same labels, but this code adds the module leakage step
                    // between the connection check and the manual reference.
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_ExternalModuleConnect"], "2." + LanguageResource["LiquidDiagnosis_Disposal_ExternalModuleLeakage"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 229:
                    // Codes 229, 270 and 271 set only a title and two identical steps. No status
                    // text is built, even when parameters are present.
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 229.ToString()];
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_RebootDevice"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 270:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 270.ToString()];
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_RebootDevice"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };

                    break;
                case 271:
                    info.TitleText = LanguageResource["LiquidDiagnosis_" + 271.ToString()];
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_RebootDevice"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 300:
                    // Code 300 reuses the "LiquidDiagnosis_" label keys and the same steps as code
                    // 200; only the title prefix differs.
                    info.TitleText = LanguageResource["GasDiagnosis_" + 300.ToString()];

                    List<string> nameList13 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_OverpressurePressure" };
                    info.StatusText = GetWarningParamsText(nameList13, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_AutoTune"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 301:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 301.ToString()];
                    // The label count grows with the code: three values for 301, and four for 302
                    // and 303, which add S1 and S2. A diagnosis that sends fewer parameters shows
                    // fewer pairs, because the formatter stops at the shorter list.
                    List<string> nameList18 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure", "GasDiagnosis_S1" };
                    info.StatusText = GetWarningParamsText(nameList18, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckDeviceAndCircuit"], "2." + LanguageResource["LiquidDiagnosis_Disposal_AutoTune"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 302:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 302.ToString()];
                    List<string> nameList19 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure", "GasDiagnosis_S1", "GasDiagnosis_S2" };
                    info.StatusText = GetWarningParamsText(nameList19, nngDiagnosis.ExceptionParams);
                    // Code 302 differs from 303 only in its first step, which checks S1 pressure
                    // here and S2 pressure for 303.
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckS1Pressure"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckDeviceAndCircuit"], "3." + LanguageResource["LiquidDiagnosis_Disposal_AutoTune"], "4." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 303:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 303.ToString()];
                    List<string> nameList20 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure", "GasDiagnosis_S1", "GasDiagnosis_S2" };
                    info.StatusText = GetWarningParamsText(nameList20, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckS2Pressure"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckDeviceAndCircuit"], "3." + LanguageResource["LiquidDiagnosis_Disposal_AutoTune"], "4." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 304:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 304.ToString()];
                    List<string> nameList21 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure", "GasDiagnosis_S1" };
                    info.StatusText = GetWarningParamsText(nameList21, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckDeviceAndCircuit"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 305:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 305.ToString()];
                    List<string> nameList22 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure", "GasDiagnosis_S1" };
                    info.StatusText = GetWarningParamsText(nameList22, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckS1Pressure"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckDeviceAndCircuit"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 306:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 306.ToString()];
                    List<string> nameList23 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure" };
                    info.StatusText = GetWarningParamsText(nameList23, nngDiagnosis.ExceptionParams);
                    // Codes 306 and 308 each give a single step with no manual-reference entry;
                    // code 307 between them has two steps.
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_NegativePressureError"] };

                    break;
                case 307:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 307.ToString()];
                    List<string> nameList24 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure" };
                    info.StatusText = GetWarningParamsText(nameList24, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckCPSAndAirCircuit"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 308:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 308.ToString()];
                    List<string> nameList25 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure" };
                    info.StatusText = GetWarningParamsText(nameList25, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_PositivePressureError"] };
                    break;
                case 309:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 309.ToString()];
                    List<string> nameList26 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure", "GasDiagnosis_S2" };
                    info.StatusText = GetWarningParamsText(nameList26, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckS2Pressure"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckDeviceAndCircuit"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 310:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 310.ToString()];
                    List<string> nameList27 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure", "GasDiagnosis_S2" };
                    info.StatusText = GetWarningParamsText(nameList27, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckDeviceAndCircuit"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 311:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 311.ToString()];
                    List<string> nameList28 = new List<string>() { "LiquidDiagnosis_SetPoint", "LiquidDiagnosis_RealPressure", "GasDiagnosis_S1", "GasDiagnosis_S2" };
                    // With exactly four parameters, the last one is both the S2 value in the
                    // status text and the value inside the step below. With five, the fifth
                    // appears only in the step, since the formatter stops after four labels.
                    info.StatusText = GetWarningParamsText(nameList28, nngDiagnosis.ExceptionParams);
                    // The last parameter is wrapped in literal braces and used as argument {0} of
                    // the Code311 text. For example, a last parameter of "5" becomes "{5}" in the
                    // step. An empty ExceptionParams gives "{}". This case is the only one
                    // where the step text depends on a parameter.
                    info.DisposalTextList = new List<string> { "1." + string.Format(LanguageResource["GasDiagnosis_Disposal_Code311"], "{" + nngDiagnosis.ExceptionParams.LastOrDefault() + "}") };
                    break;
                case 315:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 315.ToString()];
                    // One label and one value. Codes 315 and 316 share this layout and differ only
                    // in their first step.
                    List<string> nameList29 = new List<string>() { "LiquidDiagnosis_RealPressure" };
                    info.StatusText = GetWarningParamsText(nameList29, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckCPSAndAirCircuit"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 316:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 316.ToString()];
                    List<string> nameList30 = new List<string>() { "LiquidDiagnosis_RealPressure" };
                    info.StatusText = GetWarningParamsText(nameList30, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckVentValve"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 320:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 320.ToString()];
                    // The order of steps differs between the two codes: 320 puts the high pressure
                    // install check before the reboot, while 321 puts the reboot before the low
                    // pressure install check. Neither code builds status text.
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_HighPressureInstall"], "2." + LanguageResource["LiquidDiagnosis_Disposal_RebootDevice"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 321:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 321.ToString()];
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["LiquidDiagnosis_Disposal_RebootDevice"], "2." + LanguageResource["GasDiagnosis_Disposal_LowPressureInstall"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 322:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 322.ToString()];
                    // Both values here are module ranges rather than pressures, the high pressure
                    // range first and the low pressure range second. The single step has no manual
                    // reference.
                    List<string> nameList32 = new List<string>() { "GasDiagnosis_HighPressureModuleRange", "GasDiagnosis_LowPressureModuleRange" };
                    info.StatusText = GetWarningParamsText(nameList32, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_ReinstallModules"] };
                    break;
                case 323:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 323.ToString()];
                    // Codes 323 to 326 each show one module pressure. 323 and 324 use the low
                    // pressure module and its calibration step, 325 and 326 the high pressure
                    // module. Within each pair, the title is the only difference in output.
                    List<string> nameList33 = new List<string>() { "GasDiagnosis_LowPressureModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList33, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckAirCircuitConnection"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckLowPressureModuleCalibrationData"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 324:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 324.ToString()];
                    List<string> nameList34 = new List<string>() { "GasDiagnosis_LowPressureModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList34, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckAirCircuitConnection"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckLowPressureModuleCalibrationData"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 325:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 325.ToString()];
                    List<string> nameList35 = new List<string>() { "GasDiagnosis_HighPressureModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList35, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckAirCircuitConnection"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckHighPressureModuleCalibrationData"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 326:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 326.ToString()];
                    List<string> nameList36 = new List<string>() { "GasDiagnosis_HighPressureModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList36, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckAirCircuitConnection"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckHighPressureModuleCalibrationData"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 327:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 327.ToString()];
                    // Codes 327 to 329 share the real and external module pressure labels; 329
                    // adds a leakage step before the manual reference.
                    List<string> nameList37 = new List<string>() { "LiquidDiagnosis_RealPressure", "GasDiagnosis_ExternalModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList37, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckExternalModuleCircuitConnection"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 328:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 328.ToString()];
                    List<string> nameList38 = new List<string>() { "LiquidDiagnosis_RealPressure", "GasDiagnosis_ExternalModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList38, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckExternalModuleCircuitConnection"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 329:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 329.ToString()];
                    List<string> nameList39 = new List<string>() { "LiquidDiagnosis_RealPressure", "GasDiagnosis_ExternalModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList39, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckExternalModuleCircuitConnection"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckExternalModuleCircuitLeakage"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 330:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 330.ToString()];
                    // Only the ATM module pressure is shown, taken from ExceptionParams[0].
                    List<string> nameList40 = new List<string>() { "GasDiagnosis_ATMModulePressure" };
                    info.StatusText = GetWarningParamsText(nameList40, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckATMModuleAirCircuitConnection"], "2." + LanguageResource["GasDiagnosis_Disposal_CheckATMModuleCalibrationData"], "3." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 331:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 331.ToString()];
                    // Codes 331 and 332 produce the same status and steps and differ only in
                    // title; code 334 does the same with S2. Code 333 has no case and goes to
                    // default.
                    List<string> nameList41 = new List<string>() { "GasDiagnosis_S1" };
                    info.StatusText = GetWarningParamsText(nameList41, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckS1Pressure"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 332:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 332.ToString()];
                    List<string> nameList42 = new List<string>() { "GasDiagnosis_S1" };
                    info.StatusText = GetWarningParamsText(nameList42, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckS1Pressure"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 334:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 334.ToString()];
                    List<string> nameList44 = new List<string>() { "GasDiagnosis_S2" };
                    info.StatusText = GetWarningParamsText(nameList44, nngDiagnosis.ExceptionParams);
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckS2Pressure"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 335:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 335.ToString()];
                    // Codes 335 to 338 carry no labels; each gets only a title and two steps,
                    // whatever parameters were sent.
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_ExecuteAutoTune"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 336:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 336.ToString()];
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_AutoTuneHighPressureModuleOverRange"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 337:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 337.ToString()];
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckS1Pressure"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                case 338:
                    info.TitleText = LanguageResource["GasDiagnosis_" + 338.ToString()];
                    info.DisposalTextList = new List<string> { "1." + LanguageResource["GasDiagnosis_Disposal_CheckS2Pressure"], "2." + LanguageResource["GasDiagnosis_Disposal_ReferToManual"] };
                    break;
                default:
                    // Any code without a case keeps the copied code and time but has both display
                    // flags turned off. TitleText is not assigned, so this method supplies no
                    // title for such codes.
                    info.IsShowStatus = false;
                    info.IsShowDisposal = false;
                    break;
            }
            // The same kind of object comes back for handled and unhandled codes; the flags tell
            // the page which sections to render.
            return info;
        }



        /// <summary>
        /// Pairs label keys, translated here, with raw parameter values into one status line. The
        /// count is the shorter of the two lists: labels [SetPoint, RealPressure] with parameters
        /// ["10","9.8","7"] give two pairs and drop "7". An empty parameter list gives an empty
        /// string.
        /// </summary>
        private static string GetWarningParamsText(List<string> nameList, List<string> paramList)
        {
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            string paramText = string.Empty;
            int nCount = Math.Min(nameList.Count, paramList.Count);
            if (nCount == 0)
            {
                return paramText;
            }
            // The first pair has no leading comma. The label is joined directly to the colon text,
            // and CombineMultiLanguage puts the culture separator between the colon text and the
            // value. In an English culture the pair reads label, colon text, space, value; in
            // zh-Hans, zh-Hant or ja-JP there is no space.
            paramText = LanguageResource[nameList[0]] + CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Colon"], paramList[0] });
            for (int i = 1; i < nCount; i++)
            {
                // Each later pair is the comma text, separator and label, then the colon text,
                // separator and value. With labels A and B and values 10 and 9.8 in an English
                // culture, the result is A + colon + " 10" + comma + " B" + colon + " 9.8".
                paramText += CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Comma"], LanguageResource[nameList[i]] }) + CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Colon"], paramList[i] });
            }
            return paramText;
        }
        /// <summary>
        /// Same pairing, count rule and layout as GetWarningParamsText, except that the nameList
        /// entries are used as text without any lookup. Callers must pass labels that are already
        /// translated, or literals.
        /// </summary>
        private static string GetWarningParamsTextSimple(List<string> nameList, List<string> paramList)
        {
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            string paramText = string.Empty;
            int nCount = Math.Min(nameList.Count, paramList.Count);
            if (nCount == 0)
            {
                return paramText;
            }
            paramText = nameList[0] + CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Colon"], paramList[0] });
            for (int i = 1; i < nCount; i++)
            {
                paramText += CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Comma"], nameList[i] }) + CombineMultiLanguage(new List<string>() { LanguageResource["LAN_Colon"], paramList[i] });
            }
            return paramText;
        }
        /// <summary>
        /// Joins the given strings in order with one space between neighbours, or with nothing for
        /// zh-Hans, zh-Hant and ja-JP. Null or empty input yields an empty string. Example:
        /// ["a","b","c"] gives "a b c" in most cultures and "abc" in ja-JP.
        /// </summary>
        private static string CombineMultiLanguage(List<string> values)
        {
            if (values != null && values.Count > 0)
            {
                string result = string.Empty;
                string space = " ";
                //中文类无空格
                string culture = UserConfig.Instance.CurrentCulture;
                // The culture is read from the user config on every call, so spacing follows the
                // setting at call time. The comparison is exact and case-sensitive, so any other
                // culture string, such as "zh-CN", gets spaces.
                if (culture == "zh-Hans" || culture == "zh-Hant" || culture == "ja-JP")
                {
                    space = string.Empty;
                }
                for (int i = 0; i < values.Count; i++)
                {
                    // The first value is appended without a separator, so the result never starts
                    // with a space.
                    if (i == 0)
                    {
                        result += values[i];
                        continue;
                    }
                    result += space + values[i];
                }
                return result;
            }
            else return string.Empty;
        }

        /// <summary>
        /// Looks up the error text under "ErrorMessage_" plus the code, so code 5 uses the key
        /// "ErrorMessage_5". Its {0}, {1} and later placeholders are then filled from paramList in
        /// order.
        /// </summary>
        public static string GetSystemErrorMessage(int errorCode, List<string> paramList = null)
        {
            string errorMessage = string.Empty;
            LanguageResource LanguageResource = LanguageHelper.LanguageResource;
            errorMessage = LanguageResource[$"ErrorMessage_{errorCode}"];
            // Formatting is skipped when the text is empty or no parameters are given. In that
            // case the text is returned as looked up, and any braces in it stay literal.
            if(!string.IsNullOrEmpty(errorMessage)&& paramList!=null&& paramList.Count>0)
            {
                // string.Format throws a FormatException if the text refers to a placeholder index
                // at or beyond the number of parameters. A message using {1} therefore needs at
                // least two parameters; extra parameters are ignored.
                errorMessage = string.Format(errorMessage, paramList.ToArray());
            }
            return errorMessage;
        }
    }
}
