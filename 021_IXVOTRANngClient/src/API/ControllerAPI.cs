/*
 * Wraps controller operations as static calls and turns the controller's raw live data into
 * display-ready models. Nearly every public method fills a request model from its arguments, sends
 * it with ReqClient.SendAndReceive under a MethodName key, and returns either
 * ReqClient.AnalyzeBooleanMsg of the reply or a typed model read with GetNngModel. The live-data
 * path works differently. SetLiveDataReceived starts one background worker on first use and
 * signals an AutoResetEvent on every call. Each time the worker wakes, it converts the shared
 * NngData.NngControllerData.NngLiveData through LiveDataConvert and its helper converters, stores
 * the result as LiveData, and raises LiveDataReceived. Several methods read that shared snapshot:
 * SetTarget's default pressure type, GetVentBeforeZero, the calibration Stop methods and
 * IsLiquidControl. Each diagnostic Entry/Exit pair switches the running mode to 1 and back to 0.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.Model;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.APP;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Obdalio.Core;
using Obdalio.DotNetEx;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient.API
{
    /// <summary>
    /// 控制器控制接口
    /// </summary>
    public static class ControllerAPI
    {
        #region 公共基本设置方法

        /// <summary>
        /// Sends the request with no payload and deserializes the reply as NngControlSetupInfo.
        /// GetVentBeforeZero sends the same request and reads its VentPressure part.
        /// </summary>
        public static NngControlSetupInfo GetControlSetupInfo()
        {
            var res = ReqClient.SendAndReceive(MethodName.GetControlSetupInfo);
            var info = res.GetNngModel<NngControlSetupInfo>();
            return info;
        }

        /// <summary>
        /// Takes no payload. The returned bool is whatever AnalyzeBooleanMsg makes of the reply, so
        /// false can mean either a refusal or an unreadable reply.
        /// </summary>
        public static bool RestoreControlSetupInfo()
        {
            var response = ReqClient.SendAndReceive(MethodName.RestoreControlSetupInfo);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetRangeSelectionMode(RangeSelectionMode mode)
        {
            // The enum travels as its member name produced by ToString, not as its number.
            // Renaming a RangeSelectionMode member therefore changes the string on the wire, and
            // the receiver must still recognize it.
            NngStringModel target = new NngStringModel(mode.ToString());
            var response = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetRangeSelectionMode, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends the working pattern as its member name. SetControllerMode_NotSave builds the
        /// identical payload and differs only in the MethodName it targets, so any difference
        /// between the two lies on the receiving side.
        /// </summary>
        public static bool SetControllerMode(ControlWorkingPattern mode)
        {
            NngStringModel target = new NngStringModel(mode.ToString());
            var response = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetControllerMode, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Same payload as SetControllerMode, sent under a separate MethodName key.
        /// </summary>
        public static bool SetControllerMode_NotSave(ControlWorkingPattern mode)
        {
            NngStringModel target = new NngStringModel(mode.ToString());
            var response = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetControllerMode_NotSave, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Unlike the mode setters, the pressure type is not stringified. It is wrapped in
        /// NngSetPType, so the enum value itself is serialized.
        /// </summary>
        public static bool SetPressureType(PressureType pType)
        {
            NngSetPType setPType = new NngSetPType();
            setPType.PType = pType;
            var response = ReqClient.SendAndReceive<NngSetPType>(MethodName.SetPressureType, setPType);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Copies the four arguments into NngSlewRate unchanged. slewRateType is a raw byte that
        /// this method does not interpret, and both units travel as ids rather than as unit
        /// objects, so the receiver resolves them.
        /// </summary>
        public static bool SetSlewRate(byte slewRateType, double slewRatePerTime, int pUnitId, int rateUnitId)
        {
            NngSlewRate target = new NngSlewRate();
            target.SlewRateType = slewRateType;
            target.SlewRateValuePerTime = slewRatePerTime;
            target.PressureUnitId = pUnitId;
            target.RateUnitId = rateUnitId;

            var response = ReqClient.SendAndReceive<NngSlewRate>(MethodName.SetSlewRate, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Builds exactly the same NngSlewRate shape as SetSlewRate. Only the MethodName key
        /// differs, which selects the vent rate instead of the control rate.
        /// </summary>
        public static bool SetVentSlewRate(byte slewRateType, double slewRatePerTime, int pUnitId, int rateUnitId)
        {
            NngSlewRate target = new NngSlewRate();
            target.SlewRateType = slewRateType;
            target.SlewRateValuePerTime = slewRatePerTime;
            target.PressureUnitId = pUnitId;
            target.RateUnitId = rateUnitId;

            var response = ReqClient.SendAndReceive<NngSlewRate>(MethodName.SetVentSlewRate, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends no rate value at all. The command name alone tells the receiver what to apply.
        /// </summary>
        public static bool SetVentSlewRate_Max_NotSave()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetVentSlewRate_Max_NotSave);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends the vent pressure together with its unit id and pressure type, because the bare
        /// number means nothing without both.
        /// </summary>
        public static bool SetVentPressure(double value, int pUnitId, PressureType pressureType)
        {
            NngVentPressure ventPressure = new NngVentPressure();
            ventPressure.VentPressureValue = value;
            ventPressure.UnitId = pUnitId;
            ventPressure.PType = pressureType;

            var response = ReqClient.SendAndReceive<NngVentPressure>(MethodName.SetVentPressure, ventPressure);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Packs the loose arguments into NngStability and delegates to the model overload, so both
        /// overloads always send the same request shape. The percent value and the absolute value
        /// are both sent whatever isStabilityValueInPercent says; this method does not drop either
        /// one.
        /// </summary>
        public static bool SetStability(bool isStabilityValueInPercent, double stabilityValueInPercent, double stabilityValue, int stabilityUnitId, int stabilityTime)
        {
            NngStability target = new NngStability();
            target.IsStabilityValueInPercent = isStabilityValueInPercent;
            target.StabilityValueInPercent = stabilityValueInPercent;
            target.StabilityValue = stabilityValue;
            target.StabilityUnitId = stabilityUnitId;
            target.StabilityTime = stabilityTime;

            return SetStability(target);
        }

        /// <summary>
        /// Sends the caller's model as given, without validation or defaulting.
        /// </summary>
        public static bool SetStability(NngStability stability)
        {
            var response = ReqClient.SendAndReceive<NngStability>(MethodName.SetStability, stability);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// All seven settings go into one NngHeightCorrection in a single request, so disabling
        /// correction still sends height, density, gravity and temperature along with the flag.
        /// </summary>
        public static bool SetHeightCorrection(bool enable, bool isMetric, double height, double density, double Gravity, double temperature, int temperatureId)
        {
            NngHeightCorrection target = new NngHeightCorrection();
            target.Enabled = enable;
            target.IsMetric = isMetric;
            target.Height = height;
            target.Density = density;
            target.Gravity = Gravity;
            target.Temperature = temperature;
            target.TemperatureUnitId = temperatureId;

            var response = ReqClient.SendAndReceive<NngHeightCorrection>(MethodName.SetHeightCorrection, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// The tare value and its unit id are sent even when enable is false. No check is made
        /// here.
        /// </summary>
        public static bool SetTare(bool enable, double tarevalue, int tareUnitId)
        {
            NngTare target = new NngTare();
            target.Enabled = enable;
            target.TareValue = tarevalue;
            target.TareUnitId = tareUnitId;

            var response = ReqClient.SendAndReceive<NngTare>(MethodName.SetTare, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Like the other strategy setters, it sends the enum member name as a string.
        /// </summary>
        public static bool SetZeroPointControlStrategy(ZeroPointControlStrategy zeroPointControlStrategy)
        {
            NngStringModel target = new NngStringModel(zeroPointControlStrategy.ToString());
            var response = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetZeroPointControlStrategy, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends the fixed/variable flag and an integer volume that is placed in VolumeML, with no
        /// range check here.
        /// </summary>
        public static bool SetVolumeOption(bool isFixed, int volume)
        {
            var setting = new NngVolumeOption();
            setting.VolumeTypeIsFixed = isFixed;
            setting.VolumeML = volume;

            var response = ReqClient.SendAndReceive<NngVolumeOption>(MethodName.SetVolumeOption, setting);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends the chosen extended-info identifiers as a list of strings. An empty list is sent
        /// as it is.
        /// </summary>
        public static bool SetOperationInfo(List<string> extendInfos)
        {
            NngSetExtendInfo setting = new NngSetExtendInfo();
            setting.ExtendInfoIds = extendInfos;

            var response = ReqClient.SendAndReceive<NngSetExtendInfo>(MethodName.SetOperationInfo, setting);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Takes no payload and returns the AnalyzeBooleanMsg result of the reply.
        /// </summary>
        public static bool SetOperationInfoReset()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetOperationInfoReset);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        #endregion

        #region 数据参数查询 生命数据
        /// <summary>
        /// Fetches and deserializes the NngIPMLIPMH model. No null check is applied to the reply
        /// here.
        /// </summary>
        public static NngIPMLIPMH GetNngIPMLIPMH()
        {
            var res = ReqClient.SendAndReceive(MethodName.GetNngIPMLIPMH);
            return res.GetNngModel<NngIPMLIPMH>();
        }

        /// <summary>
        /// Fetches the parameter preview model in one request with no arguments.
        /// </summary>
        public static NngParametersPreview GetParametersPreview()
        {
            var res = ReqClient.SendAndReceive(MethodName.GetParametersPreview);
            return res.GetNngModel<NngParametersPreview>();
        }

        /// <summary>
        /// 获取排气大气值
        /// </summary>
        /// <param name="ventPressure">真空排气压力值</param>
        /// <param name="unitText">真空排气压力单位</param>
        /// <returns>
        /// true：可以排气、false：不可排气
        /// </returns>
        public static bool GetVentBeforeZero(out string ventPressure, out string unitText)
        {
            // Both out parameters start empty and the result starts false. A setup without
            // VentPressure therefore returns false with two empty strings rather than leaving the
            // outputs undefined.
            ventPressure = string.Empty;
            unitText = string.Empty;
            bool CanVentBeforeZero = false;
            // Issues a fresh GetControlSetupInfo request each call instead of using a cached copy,
            // so it always reflects the controller's current vent setting.
            var result = ReqClient.SendAndReceive(MethodName.GetControlSetupInfo);
            NngControlSetupInfo nngControlSetupInfo = result.GetNngModel<NngControlSetupInfo>();
            // When VentPressure is null, nothing else is filled in and the method reports false.
            if (nngControlSetupInfo.VentPressure != null)
            {
                ventPressure = nngControlSetupInfo.VentPressure.VentPressureValueText;
                unitText = nngControlSetupInfo.VentPressure.UnitText;
                // Compares the cached live Value with VentPressureValue as plain numbers, with no
                // unit conversion in this method. The test is strict: a live value of 120 against
                // a vent value of 100 gives true, while 100 against 100 gives false. This line
                // requires NngData.NngControllerData.NngLiveData to have been populated already.
                if (NngData.NngControllerData.NngLiveData.Value > nngControlSetupInfo.VentPressure.VentPressureValue)
                {
                    CanVentBeforeZero = true;
                }
            }
            return CanVentBeforeZero;
        }

        /// <summary>
        /// A query whose boolean answer is read through AnalyzeBooleanMsg, the same helper the
        /// setters use for success.
        /// </summary>
        public static bool GetEnableSetPType()
        {
            var response = ReqClient.SendAndReceive(MethodName.GetEnableSetPType);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends the enable flag and a dwell time in whole seconds together in one model.
        /// </summary>
        public static bool SetVentConvertMeasure(bool enable, int dwellSeconds)
        {
            NngVentConvertMeasure nngVentConvertMeasure = new NngVentConvertMeasure();
            nngVentConvertMeasure.Enable = enable;
            nngVentConvertMeasure.DwellSeconds = dwellSeconds;

            var response = ReqClient.SendAndReceive<NngVentConvertMeasure>(MethodName.SetVentConvertMeasure, nngVentConvertMeasure);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        /// <summary>
        /// Sends a single double wrapped in NngFixedATMPVInfo. No unit id accompanies it.
        /// </summary>
        public static bool SetFixedATMPV(double fixedATMPV)
        {
            NngFixedATMPVInfo nngFixedATMPV = new NngFixedATMPVInfo();
            nngFixedATMPV.FixedATMPV = fixedATMPV;

            var response = ReqClient.SendAndReceive<NngFixedATMPVInfo>(MethodName.SetFixedATMPV, nngFixedATMPV);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Wraps the flag in NngBooleanModel, the generic boolean carrier used by several setters
        /// in this class.
        /// </summary>
        public static bool SetMuteControl(bool enable)
        {
            NngBooleanModel target = new NngBooleanModel(enable);

            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetMuteControl, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Stringifies the strategy enum, like the other mode and strategy setters.
        /// </summary>
        public static bool SetSetPointStrategy(SetPointStrategy strategy)
        {
            NngStringModel target = new NngStringModel(strategy.ToString());

            var response = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetSetPointStrategy, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Called once for each new live snapshot. The first call creates and starts the worker,
        /// and every call, the first included, signals the event. Because an AutoResetEvent
        /// releases one waiter per signal and does not count signals, several calls made while the
        /// worker is busy collapse into one wake-up. The worker then converts whatever snapshot is
        /// current at that moment, so intermediate snapshots can be skipped.
        /// </summary>
        internal static void SetLiveDataReceived()
        {
            // The worker is created lazily, so no thread exists until live data first arrives.
            if (_LiveDataThread == null)
            {
                _LiveDataThread = new Thread(() =>
                {
                    // The loop never exits. The thread ends only with the process, which is
                    // possible because it is marked as a background thread.
                    while (true)
                    {
                        // Blocks until signalled, so the worker uses no CPU between snapshots.
                        _LiveDataAutoResetEvent?.WaitOne();

                        // The shared field is read at wake time, not at the moment Set was called.
                        // A snapshot replaced in between is never converted.
                        if (NngData.NngControllerData.NngLiveData != null)
                        {
                            // The converted LiveData is stored before the event is raised, so a
                            // handler calling GetLiveData sees the same object it was handed.
                            var data = LiveDataConvert(NngData.NngControllerData.NngLiveData);
                            NngData.NngControllerData.LiveData = data;
                            // Any exception from a subscriber is swallowed, so one faulty handler
                            // cannot kill the worker and stop later updates. Handlers run on this
                            // worker thread, not on the caller's thread.
                            try
                            {
                                // With no subscribers, the conversion and the store still happen
                                // and only the notification is skipped.
                                if (LiveDataReceived != null)
                                {
                                    LiveDataReceived(data);
                                }
                            }
                            catch { }
                        }
                    }
                });

                // As a background thread, the worker does not keep the process alive at shutdown.
                _LiveDataThread.IsBackground = true;
                _LiveDataThread.Start();
            }

            // If the worker has not reached WaitOne yet on the first call, the event stays
            // signalled until it gets there, so the first snapshot is not lost.
            _LiveDataAutoResetEvent.Set();
        }

        /// <summary>
        /// Maps one raw NngLiveData into LiveData. Most fields are copied directly, some flags are
        /// derived, and nested parts are handed to the dedicated converters below. A null input
        /// returns null. Past that check, nested objects such as RealTimeInfo, FrontDoorInfo,
        /// StatisticsInfo and AuxiliaryInfo are dereferenced without checks, so they must be
        /// present.
        /// </summary>
        private static LiveData LiveDataConvert(NngLiveData nngLiveData)
        {
            if (nngLiveData == null)
            {
                return null;
            }

            LiveData data = new LiveData();

            data.LRV = nngLiveData.LRV;
            data.URV = nngLiveData.URV;
            data.SystemStatus = nngLiveData.SystemStatus;
            data.BoardType = nngLiveData.BoardType;
            data.ControlBoardCategory = nngLiveData.ControlBoardCategory;
            data.Medium = nngLiveData.Medium;
            data.PType = nngLiveData.PType;
            data.IsPumpAssemblySupport = nngLiveData.IsPumpAssemblySupport;
            data.HasElecPressureRugulator = nngLiveData.HasElecPressureRugulator;
            data.SupplySourceUpperLimit = nngLiveData.SupplySourceUpperLimit;
            data.SupplySourceTestUpperLimit = nngLiveData.SupplySourceTestUpperLimit;
            // Derived rather than copied: accumulator inflation is enabled only when the medium is
            // Oil, and is false for every other medium.
            data.AccumulatoInflationEnable = nngLiveData.Medium == PressureMedium.Oil;  //蓄能器充氮功能

            data.RangeId = nngLiveData.RangeId;
            data.RangeLogicalId = nngLiveData.RangeLogicalId;
            data.RangeText = nngLiveData.RangeText;
            data.TargetValue = nngLiveData.TargetValue;
            data.RangeSelectionMode = nngLiveData.RangeSelectionMode;
            data.ControllerPMType = nngLiveData.ControllerPMType;
            data.ControllerMode = nngLiveData.ControllerMode;
            data.SetPointLimitsEnable = nngLiveData.SetPointLimitsEnable;
            // Zeroing is offered for every pressure type except Absolute. For example, a gauge
            // pressure type yields true and Absolute yields false.
            data.ZeroEnable = nngLiveData.PType != PressureType.Absolute;
            data.MuteControlEnable = nngLiveData.MuteControlEnable;
            data.VolumeTypeIsFixed = nngLiveData.VolumeTypeIsFixed;
            data.AutoZeroEnable = nngLiveData.AutoZeroEnable;
            data.HeightCorrectionEnable = nngLiveData.HeightCorrectionEnable;
            data.TareEnable = nngLiveData.TareEnable;
            data.FilterEnable = nngLiveData.FilterEnable;
            data.SlewRateLimitEnable = nngLiveData.SlewRateLimitEnable;
            data.VentSlewRateLimitEnable = nngLiveData.VentSlewRateLimitEnable;

            data.TargetValueText = nngLiveData.TargetValueText;
            data.UnitID = nngLiveData.UnitID;
            data.UnitText = nngLiveData.UnitText;
            data.UnitName = nngLiveData.UnitName;
            // A negative unit id marks a custom unit. For example, UnitID -3 gives true, while 0
            // or 5 gives false.
            data.IsCustomUnit = nngLiveData.UnitID < 0;
            data.Value = nngLiveData.Value;
            data.ValueText = nngLiveData.ValueText;
            data.Digits = nngLiveData.Digits;
            data.Decimals = nngLiveData.Decimals;

            data.HeightCorrectionValue = nngLiveData.HeightCorrectionValue;
            // The height-correction unit text comes from UnitName, not from UnitText.
            data.HeightCorrectionUnitText = nngLiveData.UnitName;
            data.IsStabled = nngLiveData.IsStabled;

            data.IsOverRange = nngLiveData.IsOverRange;
            data.ControlStatus = nngLiveData.ControlStatus;
            data.ControlExecutinngProgress = nngLiveData.ControlExecutinngProgress;

            // PMStatus is a bitmask. Bit 0x01 is IPMH, 0x02 IPML, 0x04 ATM and 0x08 the external
            // module. For example, PMStatus 0x0D (binary 1101) marks IPMH, ATM and the external
            // module online and IPML offline. RealTimeInfoConvert tests the same 0x04 and 0x08
            // bits to decide whether to list Baro and Ext.
            data.IPMHIsOnline = (nngLiveData.PMStatus & 0x01) == 0x01;
            data.IPMLIsOnline = (nngLiveData.PMStatus & 0x02) == 0x02;
            data.IsExternalModuleOnline = (nngLiveData.PMStatus & 0x08) == 0x08;
            data.ATMIsOnline = (nngLiveData.PMStatus & 0x04) == 0x04;
            data.ATMType = nngLiveData.ATMType;

            data.AutoZeroExecutedCount = nngLiveData.AutoZeroExecutedCount;
            data.ManualStepInfo = nngLiveData.ManualStepInfo;
            data.LiveDiagnosisAlarm = nngLiveData.LiveDiagnosisAlarm;

            // Reads RealTimeInfo with no null check, so the raw snapshot must always carry it.
            data.IPMH_PValue = nngLiveData.RealTimeInfo.IPMH_PValue;
            data.IPMH_PValueText = nngLiveData.RealTimeInfo.IPMH_PValueText;
            data.IPMH_UnitText = nngLiveData.RealTimeInfo.IPMH_UnitText;

            data.IPML_PValue = nngLiveData.RealTimeInfo.IPML_PValue;
            data.IPML_PValueText = nngLiveData.RealTimeInfo.IPML_PValueText;
            data.IPML_UnitText = nngLiveData.RealTimeInfo.IPML_UnitText;

            // The ATMPM fields are filled from the Baro_ fields of RealTimeInfo; the two names
            // refer to the same readings.
            data.ATMPM_PValue = nngLiveData.RealTimeInfo.Baro_PValue;
            data.ATMPM_PValueText = nngLiveData.RealTimeInfo.Baro_PValueText;
            data.ATMPM_UnitText = nngLiveData.RealTimeInfo.Baro_UnitText;

            data.ExtPM_PValue = nngLiveData.RealTimeInfo.ExtPM_PValue;
            data.ExtPM_PValueText = nngLiveData.RealTimeInfo.ExtPM_PValueText;
            data.ExtPM_UnitText = nngLiveData.RealTimeInfo.ExtPM_UnitText;

            // Decodes the interface status byte and the per-output modes. See
            // ExtendInterfaceStatusConvert for the bit layout.
            data.ExtendInterfaceStatus = ExtendInterfaceStatusConvert(nngLiveData.ExtendInterfaceStatus, nngLiveData.ExtendInterfaceDOMode);
            data.LiquidCircuitInfo = ConvertLiquidCircuitInfo(nngLiveData);
            data.GasControlInfo = ConvertNngGasControlInfo(nngLiveData);

            // Only a Liquid board type selects the liquid layout. Every other board type goes
            // through the gas converter, which returns null when GasBoardLiveData is absent.
            data.BoardLiveData = nngLiveData.BoardType == ControllerBoardType.Liquid ? ConvertLiquidBoardLiveData(nngLiveData) : ConvertGasBoardLiveData(nngLiveData);

            // These three converters always return lists, which may be empty, never null, so
            // consumers can iterate them directly.
            data.StatisticsInfo = StatisticsInfoConvert(nngLiveData);
            data.RealTimeInfo = RealTimeInfoConvert(nngLiveData);
            data.ElectricalInfo = ElectricalInfoConvert(nngLiveData);

            // The lifted comparison yields false when ElectricalInfo or Electricals is null, as
            // well as when the count is 0. No separate null check is needed.
            data.ElectricalIsOnline = nngLiveData?.ElectricalInfo?.Electricals?.Count > 0;
            if (data.ElectricalIsOnline)
            {
                // Appends one USB device id per electrical, in list order, with duplicates kept.
                foreach (var electrical in nngLiveData?.ElectricalInfo?.Electricals)
                {
                    data.ElectricalUsbDeviceIDList.Add(electrical.UsbDeviceID);
                }
            }

            // Reads AccumulatorOverWorkRange from RealTimeInfo, so this flag follows the same
            // non-null requirement.
            data.AccumulatorOverRange = nngLiveData.RealTimeInfo.AccumulatorOverWorkRange;
            // Null AutoStepInfo passes through as null via the converter.
            data.AutoStepInfo = AutoStepInfoConvet(nngLiveData.AutoStepInfo);

            // FrontDoorInfo is dereferenced four times without checks, so it must be present in
            // every snapshot.
            data.FrontDoorIsOpened = nngLiveData.FrontDoorInfo.IsOpen;
            data.FrontDoorOpenWaitingSeconds = nngLiveData.FrontDoorInfo.OpenWaitingSeconds;
            data.FrontDoorExecuteStage = nngLiveData.FrontDoorInfo.ExecuteStage;
            data.FrontDoorProgress = nngLiveData.FrontDoorInfo.Progress;

            data.PressureSwitchCategory = nngLiveData.PressureSwitchCategory;
            data.ImportanceUsersDiagnosis = nngLiveData.ImportanceUsersDiagnosis;
            data.CommonUserDiagnosis = nngLiveData.CommonUserDiagnosis;

            data.CalibrationPMValue = nngLiveData.CalibrationPMValue;
            // Formats the calibration reading with Decimals + 1 passed to XConvert.ToString, one
            // more than the main value. For example, Decimals 3 passes 4.
            data.CalibrationPMValueText = XConvert.ToString(nngLiveData.CalibrationPMValue, nngLiveData.Decimals + 1);
            // A null CalibrationIsStabled is reported as not stable.
            data.CalibrationIsStabled = nngLiveData.CalibrationIsStabled ?? false;
            data.LoadVolumeExpanderInfo = nngLiveData.LoadVolumeExpanderInfo;

            data.ExceptionBytes = nngLiveData.ExceptionBytes;

            return data;
        }

        /// <summary>
        /// Returns null when the snapshot has no NngLiquidCircuitInfo. Otherwise it builds text
        /// fields for display, keeping the kPa numbers alongside them.
        /// </summary>
        private static LiquidCircuitInfo ConvertLiquidCircuitInfo(NngLiveData nngLiveData)
        {
            var nginfo = nngLiveData.NngLiquidCircuitInfo;
            if (nginfo == null)
            {
                return null;
            }

            LiquidCircuitInfo info = new LiquidCircuitInfo();
            // Pressure texts use Decimals + 1 digits. For example, Decimals 2 gives 3. Valve and
            // output texts below use fixed counts of 4 or 2 instead, so they do not follow the
            // unit's precision.
            int digits = nngLiveData.Decimals + 1;

            //measuring
            info.PML_KPa = nginfo.PML_KPa;
            info.PMLText = XConvert.ToString(nginfo.PML, digits);
            info.PMH_KPa = nginfo.PMH_KPa;
            info.PMHText = XConvert.ToString(nginfo.PMH, digits);

            //liquid circuit measuring
            info.Pin_KPa = nginfo.Pin_KPa;
            info.PinText = XConvert.ToString(nginfo.Pin, digits);
            info.Pctl_KPa = nginfo.Pctl_KPa;
            info.PctlText = XConvert.ToString(nginfo.Pctl, digits);

            info.VinLText = XConvert.ToString(nginfo.VinL, 4);
            info.VoutLText = XConvert.ToString(nginfo.VoutL, 4);
            info.VinHText = XConvert.ToString(nginfo.VinH, 4);
            info.VoutHText = XConvert.ToString(nginfo.VoutH, 4);

            // Only bit 0 of OpenCloseValves sets Viso. For example, 0x03 gives true and 0x02 gives
            // false; higher bits are ignored here.
            info.Viso = (nginfo.OpenCloseValves & 0x01) == 0x01; //OpenCloseValves

            info.PumpOutText = XConvert.ToString(nginfo.PumpOut, 4);
            info.PumpRpm = nginfo.PumpRpm;
            info.PumpCurrentText = XConvert.ToString(nginfo.PumpCurrent, 2);
            info.PistonOutText = XConvert.ToString(nginfo.PistonOut, 4);
            info.PistonPosText = XConvert.ToString(nginfo.PistonPos, 2);
            info.PistonRpm = nginfo.PistonRpm;

            return info;
        }

        /// <summary>
        /// Builds diagnostic key/value lists for a liquid board. The keys are fixed strings and the
        /// units are appended as literal suffixes, so no unit conversion happens. Insertion order
        /// is the order the lists are displayed in. Returns null if LiquidBoardLiveData is missing.
        /// The nested CalibrationData, VoltageLiveData, TemperatureData, CurrentData and
        /// CtrlInformationData objects are read without checks.
        /// </summary>
        private static BoardLiveData ConvertLiquidBoardLiveData(NngLiveData nngLiveData)
        {
            if (nngLiveData.LiquidBoardLiveData == null)
            {
                return null;
            }

            BoardLiveData data = new BoardLiveData();

            NngLiquidBoardLiveData NngLiquidBoardLiveData = nngLiveData.LiquidBoardLiveData;
            data.BaseData = new List<KeyValue>();
            data.BaseData.Add(new KeyValue("LiveDataType", NngLiquidBoardLiveData.LiveDataType.ToString()));
            data.BaseData.Add(new KeyValue("CtrlStatus", NngLiquidBoardLiveData.CtrlStatus.ToString()));
            data.BaseData.Add(new KeyValue("CtrlExecutingProgress", NngLiquidBoardLiveData.CtrlExecutingProgress.ToString()));
            // "X2" renders at least two uppercase hex digits. For example, 10 becomes "0x0A",
            // while values above 0xFF simply produce more digits.
            data.BaseData.Add(new KeyValue("CtrlModuleIndex", $"0x{NngLiquidBoardLiveData.CtrlModuleIndex.ToString("X2")}"));
            data.BaseData.Add(new KeyValue("ModulesStatus", $"0x{NngLiquidBoardLiveData.ModulesStatus.ToString("X2")}"));
            // Pressures are formatted with 6 digits through XConvert.ToString and tagged " kPa"
            // regardless of the user's selected unit.
            data.BaseData.Add(new KeyValue("CtrlModulePressureRaw", XConvert.ToString(NngLiquidBoardLiveData.CtrlModulePressureRaw, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("PressureType", NngLiquidBoardLiveData.PressureType.ToString()));
            data.BaseData.Add(new KeyValue("Pressure", XConvert.ToString(NngLiquidBoardLiveData.Pressure, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("Target", XConvert.ToString(NngLiquidBoardLiveData.Target, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("PumpSourcePressure", XConvert.ToString(NngLiquidBoardLiveData.PumpSourcePressure, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("SuperchargeFrontPressure", XConvert.ToString(NngLiquidBoardLiveData.SuperchargeFrontPressure, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("PistonPosition", XConvert.ToString(NngLiquidBoardLiveData.PistonPosition, 3) + " mm"));
            data.BaseData.Add(new KeyValue("IPMH_kPa_InnerPType", XConvert.ToString(NngLiquidBoardLiveData.IPMH_kPa_InnerPType, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("ExtAPressure", XConvert.ToString(NngLiquidBoardLiveData.ExtAPressure, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("ExtBPressure", XConvert.ToString(NngLiquidBoardLiveData.ExtBPressure, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("Atmosphere", XConvert.ToString(NngLiquidBoardLiveData.Atmosphere, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("AtmReferenceValue", $"0x{NngLiquidBoardLiveData.AtmReferenceValue.ToString("X2")}"));
            data.BaseData.Add(new KeyValue("SwitchByte", $"0x{NngLiquidBoardLiveData.SwitchByte.ToString("X2")}"));
            data.BaseData.Add(new KeyValue("ExternalVentValveOpendRatio", XConvert.ToString(NngLiquidBoardLiveData.ExternalVentValveOpendRatio, 6)));
            // Null exception bytes show as "0". Otherwise BitConverter.ToString gives
            // hyphen-separated hex pairs, for example two bytes 0x01 and 0xA0 give "01-A0".
            data.BaseData.Add(new KeyValue("ExceptionBytes", NngLiquidBoardLiveData.ExceptionBytes == null ? "0" : BitConverter.ToString(NngLiquidBoardLiveData.ExceptionBytes)));

            // The calibration group holds raw kPa readings at 6 digits, which keeps them distinct
            // from the filtered values in the base group.
            data.CalibrationData = new List<KeyValue>();
            data.CalibrationData.Add(new KeyValue("IPMHRaw_kPa", XConvert.ToString(NngLiquidBoardLiveData.CalibrationData.IPMHRaw_kPa, 6) + " kPa"));
            data.CalibrationData.Add(new KeyValue("IPMLRaw_kPa", XConvert.ToString(NngLiquidBoardLiveData.CalibrationData.IPMLRaw_kPa, 6) + " kPa"));
            data.CalibrationData.Add(new KeyValue("PumpSourcePinRaw", XConvert.ToString(NngLiquidBoardLiveData.CalibrationData.PumpSourcePinRaw, 6) + " kPa"));
            data.CalibrationData.Add(new KeyValue("SuperchargeFrontPctlRaw", XConvert.ToString(NngLiquidBoardLiveData.CalibrationData.SuperchargeFrontPctlRaw, 6) + " kPa"));

            // Voltages use 3 digits and the " V" suffix.
            data.VoltageData = new List<KeyValue>();
            data.VoltageData.Add(new KeyValue("PowerVoltage", XConvert.ToString(NngLiquidBoardLiveData.VoltageLiveData.PowerVoltage, 3) + " V"));
            data.VoltageData.Add(new KeyValue("P24V", XConvert.ToString(NngLiquidBoardLiveData.VoltageLiveData.P24V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("P12V", XConvert.ToString(NngLiquidBoardLiveData.VoltageLiveData.P12V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("P7V", XConvert.ToString(NngLiquidBoardLiveData.VoltageLiveData.P7V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("P5VForCtrlingModule", XConvert.ToString(NngLiquidBoardLiveData.VoltageLiveData.P5VForCtrlingModule, 3) + " V"));
            data.VoltageData.Add(new KeyValue("P7VForExtModule", XConvert.ToString(NngLiquidBoardLiveData.VoltageLiveData.P7VForExtModule, 3) + " V"));
            data.VoltageData.Add(new KeyValue("P5V", XConvert.ToString(NngLiquidBoardLiveData.VoltageLiveData.P5V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("Grating5V", XConvert.ToString(NngLiquidBoardLiveData.VoltageLiveData.Grating5V, 3) + " V"));

            // The liquid temperature group has a single entry, the control board temperature in
            // °C.
            data.TemperatureData = new List<KeyValue>();
            data.TemperatureData.Add(new KeyValue("CtrlBoardTemperature", XConvert.ToString(NngLiquidBoardLiveData.TemperatureData.CtrlBoardTemperature, 3) + " °C"));

            // Currents use 3 digits and the " A" suffix, one entry per valve or pump.
            data.CurrentData = new List<KeyValue>();
            data.CurrentData.Add(new KeyValue("PumpCurrent", XConvert.ToString(NngLiquidBoardLiveData.CurrentData.PumpCurrent, 3) + " A"));
            data.CurrentData.Add(new KeyValue("IsolationValveCurrent", XConvert.ToString(NngLiquidBoardLiveData.CurrentData.IsolationValveCurrent, 3) + " A"));
            data.CurrentData.Add(new KeyValue("LinValveCurrent", XConvert.ToString(NngLiquidBoardLiveData.CurrentData.LinValveCurrent, 3) + " A"));
            data.CurrentData.Add(new KeyValue("LoutValveCurrent", XConvert.ToString(NngLiquidBoardLiveData.CurrentData.LoutValveCurrent, 3) + " A"));
            data.CurrentData.Add(new KeyValue("HinValveCurrent", XConvert.ToString(NngLiquidBoardLiveData.CurrentData.HinValveCurrent, 3) + " A"));
            data.CurrentData.Add(new KeyValue("HoutValveCurrent", XConvert.ToString(NngLiquidBoardLiveData.CurrentData.HoutValveCurrent, 3) + " A"));

            // Valve and output figures carry no unit suffix. Only the two control pressures are
            // tagged kPa, and the valve byte is shown as hex.
            data.CtrlInformationData = new List<KeyValue>();
            data.CtrlInformationData.Add(new KeyValue("ControlPMLPressure", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.ControlPMLPressure, 6) + " kPa"));
            data.CtrlInformationData.Add(new KeyValue("ControlPMHPressure", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.ControlPMHPressure, 6) + " kPa"));
            data.CtrlInformationData.Add(new KeyValue("OpenCloseValves", $"0x{NngLiquidBoardLiveData.CtrlInformationData.OpenCloseValves.ToString("X2")}"));
            data.CtrlInformationData.Add(new KeyValue("ControlValveVinL", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.ControlValveVinL, 6) ?? ""));
            data.CtrlInformationData.Add(new KeyValue("ControlValveVoutL", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.ControlValveVoutL, 6) ?? ""));
            data.CtrlInformationData.Add(new KeyValue("ControlValveVinH", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.ControlValveVinH, 6) ?? ""));
            data.CtrlInformationData.Add(new KeyValue("ControlValveVoutH", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.ControlValveVoutH, 6) ?? ""));
            data.CtrlInformationData.Add(new KeyValue("PumpSourceOutput", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.PumpSourceOutput, 6) ?? ""));
            data.CtrlInformationData.Add(new KeyValue("PistonOutput", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.PistonOutput, 6) ?? ""));
            data.CtrlInformationData.Add(new KeyValue("PumpSpeed", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.PumpSpeed, 6) ?? ""));
            data.CtrlInformationData.Add(new KeyValue("PistonSpeed", XConvert.ToString(NngLiquidBoardLiveData.CtrlInformationData.PistonSpeed, 6) ?? ""));

            return data;
        }

        /// <summary>
        /// Gas counterpart of ConvertLiquidBoardLiveData, with a different key set. It returns null
        /// when GasBoardLiveData is absent. The nested CalibrationLiveData, VoltageLiveData and
        /// TemperatureLiveData objects are read without checks.
        /// </summary>
        private static BoardLiveData ConvertGasBoardLiveData(NngLiveData nngLiveData)
        {
            if (nngLiveData.GasBoardLiveData == null)
            {
                return null;
            }

            BoardLiveData data = new BoardLiveData();

            NngGasBoardLiveData NngGasBoardLiveData = nngLiveData.GasBoardLiveData;
            data.BaseData = new List<KeyValue>();
            data.BaseData.Add(new KeyValue("LiveDataType", NngGasBoardLiveData.LiveDataType.ToString()));
            data.BaseData.Add(new KeyValue("CtrlStatus", NngGasBoardLiveData.CtrlStatus.ToString()));
            data.BaseData.Add(new KeyValue("CtrlExecutingProgress", NngGasBoardLiveData.CtrlExecutingProgress.ToString()));
            data.BaseData.Add(new KeyValue("CtrlModuleIndex", $"0x{NngGasBoardLiveData.CtrlModuleIndex.ToString("X2")}"));
            data.BaseData.Add(new KeyValue("ModulesStatus", $"0x{NngGasBoardLiveData.ModulesStatus.ToString("X2")}"));
            data.BaseData.Add(new KeyValue("CtrllingPressureType", NngGasBoardLiveData.CtrllingPressureType.ToString()));
            data.BaseData.Add(new KeyValue("Target", XConvert.ToString(NngGasBoardLiveData.Target, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("Pressure", XConvert.ToString(NngGasBoardLiveData.Pressure, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("HighPMPressure_kPa", XConvert.ToString(NngGasBoardLiveData.HighPMPressure_kPa, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("LowPMPressure_kPa", XConvert.ToString(NngGasBoardLiveData.LowPMPressure_kPa, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("PSupply_kPa", XConvert.ToString(NngGasBoardLiveData.PSupply_kPa, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("VSupply_kPa", XConvert.ToString(NngGasBoardLiveData.VSupply_kPa, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("ExtPMPressure_kPa", XConvert.ToString(NngGasBoardLiveData.ExtPMPressure_kPa, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("BPMPressure_kPa_Abs", XConvert.ToString(NngGasBoardLiveData.BPMPressure_kPa_Abs, 6) + " kPa"));
            data.BaseData.Add(new KeyValue("VIn", XConvert.ToString(NngGasBoardLiveData.VIn, 6) ?? ""));
            data.BaseData.Add(new KeyValue("VOut", XConvert.ToString(NngGasBoardLiveData.VOut, 6) ?? ""));
            // DO1 and DO2 are rendered with their default string form rather than as hex.
            data.BaseData.Add(new KeyValue("DO1", $"{NngGasBoardLiveData.DO1}"));
            data.BaseData.Add(new KeyValue("DO2", $"{NngGasBoardLiveData.DO2}"));
            data.BaseData.Add(new KeyValue("SwitchStatusByte", $"0x{NngGasBoardLiveData.SwitchStatusByte.ToString("X2")}"));
            data.BaseData.Add(new KeyValue("SwitchActionValue", XConvert.ToString(NngGasBoardLiveData.SwitchActionValue, 6) ?? ""));
            data.BaseData.Add(new KeyValue("ExtVentValveOpenedRatio", XConvert.ToString(NngGasBoardLiveData.ExtVentValveOpenedRatio, 6)));
            data.BaseData.Add(new KeyValue("ExceptionBytes", NngGasBoardLiveData.ExceptionBytes == null ? "0" : BitConverter.ToString(NngGasBoardLiveData.ExceptionBytes)));

            data.CalibrationData = new List<KeyValue>();
            // Raw calibration readings again use 6 digits and the kPa suffix, one per sensor
            // channel.
            data.CalibrationData.Add(new KeyValue("IPMHRaw_kPa", XConvert.ToString(NngGasBoardLiveData.CalibrationLiveData.IPMHRaw_kPa, 6) + " kPa"));
            data.CalibrationData.Add(new KeyValue("IPMLRaw_kPa", XConvert.ToString(NngGasBoardLiveData.CalibrationLiveData.IPMLRaw_kPa, 6) + " kPa"));
            data.CalibrationData.Add(new KeyValue("BPMRaw_kPa", XConvert.ToString(NngGasBoardLiveData.CalibrationLiveData.BPMRaw_kPa, 6) + " kPa"));
            data.CalibrationData.Add(new KeyValue("PSupplyRaw_kPa", XConvert.ToString(NngGasBoardLiveData.CalibrationLiveData.PSupplyRaw_kPa, 6) + " kPa"));
            data.CalibrationData.Add(new KeyValue("VSupplyRaw_kPa", XConvert.ToString(NngGasBoardLiveData.CalibrationLiveData.VSupplyRaw_kPa, 6) + " kPa"));
            data.CalibrationData.Add(new KeyValue("EPMRaw_kPa", XConvert.ToString(NngGasBoardLiveData.CalibrationLiveData.EPMRaw_kPa, 6) + " kPa"));

            data.VoltageData = new List<KeyValue>();
            // The gas board reports a different set of supply rails from the liquid board, each
            // formatted with 3 digits.
            data.VoltageData.Add(new KeyValue("VCC_D24V", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.VCC_D24V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("VCC_D12V", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.VCC_D12V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("VCC_D12V_ADJ", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.VCC_D12V_ADJ, 3) + " V"));
            data.VoltageData.Add(new KeyValue("VCC_D7V", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.VCC_D7V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("VCC_SOURCE_CDP7V", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.VCC_SOURCE_CDP7V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("VCC_SOURCE_CDP7V1", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.VCC_SOURCE_CDP7V1, 3) + " V"));
            data.VoltageData.Add(new KeyValue("VCC_CDP7V", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.VCC_CDP7V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("VCC_EX_CDP7V", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.VCC_EX_CDP7V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("VCC_D5V", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.VCC_D5V, 3) + " V"));
            data.VoltageData.Add(new KeyValue("A_3V3", XConvert.ToString(NngGasBoardLiveData.VoltageLiveData.A_3V3, 3) + " V"));

            data.TemperatureData = new List<KeyValue>();
            // The gas temperature group carries PumpRPM alongside the terminal temperature, both
            // at 3 digits with no unit suffix.
            data.TemperatureData.Add(new KeyValue("PumpRPM", XConvert.ToString(NngGasBoardLiveData.TemperatureLiveData.PumpRPM, 3) ?? ""));
            data.TemperatureData.Add(new KeyValue("SensorValveTerminalTemperature", XConvert.ToString(NngGasBoardLiveData.TemperatureLiveData.SensorValveTerminalTemperature, 3) ?? ""));

            // CurrentData is set to an empty list rather than null, so code that iterates every
            // group does not need a special case for gas boards.
            data.CurrentData = new List<KeyValue>();

            return data;
        }
        /// <summary>
        /// Returns null when NngGasCtrlInfo is absent. PMH and PML texts are taken from
        /// RealTimeInfo's already formatted IPMH/IPML texts instead of being reformatted here, so
        /// they follow that formatting.
        /// </summary>
        private static GasControlInfo ConvertNngGasControlInfo(NngLiveData liveData)
        {
            var nginfo = liveData.NngGasCtrlInfo;
            if (nginfo == null) return null;

            GasControlInfo info = new GasControlInfo();
            // S1 and S2 use Decimals + 1 digits, while valve and pump outputs use a fixed 3.
            int digits = liveData.Decimals + 1;

            info.IsPumpAssemblySupport = nginfo.IsPumpAssemblySupport;
            //measuring
            info.PMHText = liveData.RealTimeInfo.IPMH_PValueText;
            info.PMLText = liveData.RealTimeInfo.IPML_PValueText;

            //gas circuit measuring
            info.S1Text = XConvert.ToString(nginfo.S1, digits);
            info.S2Text = XConvert.ToString(nginfo.S2, digits);

            info.VInText = XConvert.ToString(nginfo.VIn, 3);
            info.VOutText = XConvert.ToString(nginfo.VOut, 3);
            info.VExtVentText = XConvert.ToString(nginfo.VExtVent, 3);

            info.PumpText = XConvert.ToString(nginfo.Pump, 3);

            // The valve states are plain booleans and are copied as they are.
            info.VVent = nginfo.VVent;
            info.V1 = nginfo.V1;
            info.V2 = nginfo.V2;
            info.V3 = nginfo.V3;
            info.V4 = nginfo.V4;
            info.V5 = nginfo.V5;
            info.V6 = nginfo.V6;
            info.IV = nginfo.IV;

            return info;
        }

        /// <summary>
        /// Field-by-field copy of the auto-step progress. A null input returns null, so
        /// LiveData.AutoStepInfo is null whenever no step run is reported.
        /// </summary>
        private static AutoStepInfo AutoStepInfoConvet(NngAutoStepRunningInfo nngAutoStepInfo)
        {
            if (nngAutoStepInfo == null)
            {
                return null;
            }
            AutoStepInfo info = new AutoStepInfo();
            info.RunningState = nngAutoStepInfo.RunningState;
            info.PointIndex = nngAutoStepInfo.PointIndex;
            info.PointCount = nngAutoStepInfo.PointCount;
            info.CyclesIndex = nngAutoStepInfo.CyclesIndex;
            info.CyclesCount = nngAutoStepInfo.CyclesCount;
            info.IsUpProcess = nngAutoStepInfo.IsUpProcess;
            info.NextPoint = nngAutoStepInfo.NextPoint;
            info.PreviousPoint = nngAutoStepInfo.PreviousPoint;
            return info;
        }

        /// <summary>
        /// Always returns exactly five entries in a fixed order: ChangeRate, MinValue, MaxValue,
        /// PeakToPeak, Average. Texts use Decimals digits, without the + 1 used elsewhere. An entry
        /// is IsChecked when AuxiliaryInfo contains the exact name of its ExtendInfoType member, so
        /// renaming an enum member silently unchecks it. StatisticsInfo, AuxiliaryInfo and
        /// RateUnitText must be non-null.
        /// </summary>
        private static List<ExtendInfo> StatisticsInfoConvert(NngLiveData nngLiveData)
        {
            var nginfo = nngLiveData.StatisticsInfo;
            List<ExtendInfo> list = new List<ExtendInfo>();

            int digits = nngLiveData.Decimals;

            // The rate unit is the value unit followed by RateUnitText with every "1" character
            // removed. For example, UnitText "kPa" with RateUnitText "/1min" gives "kPa/min".
            list.Add(
                new ExtendInfo
                {
                    Type = ExtendInfoType.ChangeRate,
                    Value = nginfo.ChangeRate,
                    ValueText = XConvert.ToString(nginfo.ChangeRate, digits),
                    UnitText = $"{nngLiveData.UnitText}{nngLiveData.RateUnitText.Replace("1", "")}",
                    IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.ChangeRate.ToString())
                }
            );

            // Minimum, maximum, peak-to-peak and average all share the plain value unit.
            list.Add(
                new ExtendInfo
                {
                    Type = ExtendInfoType.MinValue,
                    Value = nginfo.MinValue,
                    ValueText = XConvert.ToString(nginfo.MinValue, digits),
                    UnitText = nngLiveData.UnitText,
                    IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.MinValue.ToString())
                }
            );

            list.Add(
                new ExtendInfo
                {
                    Type = ExtendInfoType.MaxValue,
                    Value = nginfo.MaxValue,
                    ValueText = XConvert.ToString(nginfo.MaxValue, digits),
                    UnitText = nngLiveData.UnitText,
                    IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.MaxValue.ToString())
                }
            );

            list.Add(
                new ExtendInfo
                {
                    Type = ExtendInfoType.PeakToPeak,
                    Value = nginfo.PeakToPeak,
                    ValueText = XConvert.ToString(nginfo.PeakToPeak, digits),
                    UnitText = nngLiveData.UnitText,
                    IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.PeakToPeak.ToString())
                }
            );

            list.Add(
                new ExtendInfo
                {
                    Type = ExtendInfoType.Average,
                    Value = nginfo.AverageValue,
                    ValueText = XConvert.ToString(nginfo.AverageValue, digits),
                    UnitText = nngLiveData.UnitText,
                    IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Average.ToString())
                }
            );

            return list;
        }
        /// <summary>
        /// Produces either an empty list or a single ElectricalA entry. Only the first electrical
        /// is considered, and only if it has measure items. The entry describes the measure item
        /// whose Category equals CurrentCategory, while ExectricalItems lists every measure item,
        /// so the UI can offer all ranges and mark the active one.
        /// </summary>
        private static List<ExtendInfo> ElectricalInfoConvert(NngLiveData nngLiveData)
        {
            var nginfo = nngLiveData.ElectricalInfo;
            List<ExtendInfo> list = new List<ExtendInfo>();
            if (nginfo?.Electricals?.Count > 0 && nginfo?.Electricals[0]?.MeasureItems?.Count > 0)
            {
                NngElectrical electrical = nginfo.Electricals[0];
                // If several items share the current category, FirstOrDefault takes the first. If
                // none matches, nothing is added and the list stays empty.
                NngElectricalRange nngElectricalRange = electrical.MeasureItems.FirstOrDefault(o => o.Category == electrical.CurrentCategory);
                if (nngElectricalRange != null)
                {
                    ExtendInfo info = new ExtendInfo();
                    info.Type = ExtendInfoType.ElectricalA;
                    info.Value = electrical.Value;
                    // The value text comes from the matched range's own GetValueText, so the range
                    // decides its precision, not the controller's Decimals.
                    info.ValueText = nngElectricalRange.GetValueText(electrical.Value);
                    info.ExectricalDecimals = nngElectricalRange.Decimals;
                    // ElectricUnitId must resolve to an ElectricUnit. Otherwise the `as` cast
                    // yields null and reading Name throws.
                    info.UnitText = (Units.GetUnitById(nngElectricalRange.ElectricUnitId) as ElectricUnit).Name;
                    info.IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.ElectricalA.ToString());
                    // Marked as checked by default even when AuxiliaryInfo does not list it;
                    // IsChecked still reflects AuxiliaryInfo separately.
                    info.IsDefultChecked = true;
                    foreach (var item in electrical.MeasureItems)
                    {
                        info.ExectricalItems.Add(new ExectricalItem
                        {
                            Category = item.Category,
                            RangeText = item.RangeText,
                            Title = GetExectricalMeasureItemTitle(item.Category)
                        });
                    }
                    info.CurrentCategory = electrical.CurrentCategory;
                    info.CurrentRangeText = nngElectricalRange.RangeText;
                    info.ElectricalUsbDeviceID = electrical.UsbDeviceID;
                    list.Add(info);
                }
            }
            return list;
        }

        /// <summary>
        /// Maps each electrical category to a display title. Any category not listed, including
        /// values added to the enum later, shows as "----".
        /// </summary>
        private static string GetExectricalMeasureItemTitle(ElectricalCategory category)
        {
            string res = string.Empty;
            switch (category)
            {
                case ElectricalCategory._22mA: res = "22mA"; break;
                case ElectricalCategory._22mA_24V: res = "22mA & 24V"; break;
                case ElectricalCategory._10V: res = "10V"; break;
                case ElectricalCategory._1V: res = "1V"; break;
                case ElectricalCategory._100mV: res = "100mV"; break;
                default: res = "----"; break;
            }
            return res;
        }

        /// <summary>
        /// Builds the real-time side panel in one of two layouts. A Liquid board gets Accumulator,
        /// IPMH, Pin, Pctl, PistonPosition and Switch, so 6 to 8 entries. Every other board type
        /// gets S1, S2, IPMH, IPML and Switch, so 5 to 7. Both layouts then add Baro only when
        /// PMStatus bit 0x04 is set and Ext only when bit 0x08 is set. List order is display order.
        /// </summary>
        private static List<ExtendInfo> RealTimeInfoConvert(NngLiveData nngLiveData)
        {
            var nginfo = nngLiveData.RealTimeInfo;
            List<ExtendInfo> list = new List<ExtendInfo>();

            int digits = nngLiveData.Decimals;

            if (nngLiveData.BoardType == ControllerBoardType.Liquid)
            {
                // The accumulator is always shown in MPa with 3 digits, whatever unit the user
                // selected.
                list.Add(
                       new ExtendInfo
                       {
                           Type = ExtendInfoType.Accumulator,
                           Value = nginfo.Accumulator_MPa,
                           ValueText = XConvert.ToString(nginfo.Accumulator_MPa, 3),
                           UnitText = PressureUnit.MPa.Name,
                           IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Accumulator.ToString())
                       }
                   );

                // The value is the raw IPMH reading, while the text is the filtered text, so Value
                // and ValueText can differ slightly.
                list.Add(
                            new ExtendInfo
                            {
                                Type = ExtendInfoType.IPMH,
                                Value = nginfo.IPMH_PValue,
                                ValueText = nginfo.IPMH_FilterPValueText,
                                UnitText = nginfo.IPMH_UnitText,
                                IsAlarm = nginfo.IPMH_IsOverRange,
                                IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.IPMH.ToString())
                            }
                        );

                // Pin and Pctl are formatted with Decimals digits and labelled with the main unit
                // text.
                list.Add(
                   new ExtendInfo
                   {
                       Type = ExtendInfoType.Pin,
                       Value = nginfo.Pin,
                       ValueText = XConvert.ToString(nginfo.Pin, digits),
                       UnitText = nngLiveData.UnitText,
                       IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Pin.ToString())
                   }
               );

                list.Add(
                      new ExtendInfo
                      {
                          Type = ExtendInfoType.Pctl,
                          Value = nginfo.Pctl,
                          ValueText = XConvert.ToString(nginfo.Pctl, digits),
                          UnitText = nngLiveData.UnitText,
                          IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Pctl.ToString())
                      }
                  );

                // Shown as a percentage of 60: position * 100 / 60 with one decimal. For example,
                // 30 gives 50.0 and 60 gives 100.0. Value keeps the unscaled position.
                list.Add(
                        new ExtendInfo
                        {
                            Type = ExtendInfoType.PistonPosition,
                            Value = nginfo.PistonPosition,
                            ValueText = XConvert.ToString(nginfo.PistonPosition * 100f / 60f, 1),
                            UnitText = "%",
                            IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.PistonPosition.ToString())
                        }
                    );

                // IsOn tests bit 0x01 of ExtendInterfaceStatus, the same bit
                // ExtendInterfaceStatusConvert maps to Switch. Value holds the open threshold, and
                // each threshold text uses its own decimal count. The liquid layout also copies
                // SwitchStatus; the gas layout does not.
                list.Add(
                        new ExtendInfo
                        {
                            Type = ExtendInfoType.Switch,
                            Value = nginfo.SwitchOpenValue,
                            SwitchOpenValueText = XConvert.ToString(nginfo.SwitchOpenValue, nginfo.SwitchOpenValueDecimals),
                            SwitchOpenValueDecimals = nginfo.SwitchOpenValueDecimals,
                            SwitchCloseValueText = XConvert.ToString(nginfo.SwitchCloseValue, nginfo.SwitchCloseValueDecimals),
                            SwitchCloseValueDecimals = nginfo.SwitchCloseValueDecimals,
                            SwitchingValueType = nginfo.SwitchingValueType,
                            SwitchActionValue = nginfo.SwitchActionValue,
                            SwitchStatus = nginfo.SwitchStatus,
                            UnitText = nngLiveData.UnitText,
                            VisibleIcon = true,
                            IsOn = (nngLiveData.ExtendInterfaceStatus & 0x01) == 0x01,
                            IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Switch.ToString())
                        }
                    );

                // Baro is listed only when bit 0x04 of PMStatus is set, the bit that also sets
                // ATMIsOnline.
                if ((nngLiveData.PMStatus & 0x04) == 0x04)
                {
                    list.Add(
                         new ExtendInfo
                         {
                             Type = ExtendInfoType.Baro,
                             Value = nginfo.Baro_PValue,
                             ValueText = nginfo.Baro_FilterPValueText,
                             UnitText = nginfo.Baro_UnitText,
                             IsAlarm = nginfo.Baro_IsOverRange,
                             IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Baro.ToString())
                         }
                       );
                }

                // Ext is listed only when bit 0x08 of PMStatus is set, the bit that also sets
                // IsExternalModuleOnline.
                if ((nngLiveData.PMStatus & 0x08) == 0x08)
                {
                    list.Add(
                            new ExtendInfo
                            {
                                Type = ExtendInfoType.Ext,
                                Value = nginfo.ExtPM_PValue,
                                ValueText = nginfo.ExtPM_FilterPValueText,
                                UnitText = nginfo.ExtPM_UnitText,
                                IsAlarm = nginfo.ExtPM_IsOverRange,
                                IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Ext.ToString())
                            });
                }
            }
            else
            {
                // S1 also carries the supply source state. A null SupplySourceState becomes the
                // default value of its type through GetValueOrDefault.
                list.Add(
                          new ExtendInfo
                          {
                              Type = ExtendInfoType.S1,
                              Value = nginfo.S1,
                              ValueText = nginfo.S1ValueText,
                              UnitText = nngLiveData.UnitText,
                              PressureSourceState = nginfo.SupplySourceState.GetValueOrDefault(),
                              IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.S1.ToString())
                          }
                      );

                list.Add(
                          new ExtendInfo
                          {
                              Type = ExtendInfoType.S2,
                              Value = nginfo.S2,
                              ValueText = nginfo.S2ValueText,
                              UnitText = nngLiveData.UnitText,
                              IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.S2.ToString())
                          }
                      );

                // In the gas layout, both IPMH and IPML appear, each using filtered text with raw
                // values and its own over-range flag as IsAlarm.
                list.Add(
                             new ExtendInfo
                             {
                                 Type = ExtendInfoType.IPMH,
                                 Value = nginfo.IPMH_PValue,
                                 ValueText = nginfo.IPMH_FilterPValueText,
                                 UnitText = nginfo.IPMH_UnitText,
                                 IsAlarm = nginfo.IPMH_IsOverRange,
                                 IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.IPMH.ToString())
                             }
                         );

                list.Add(
                             new ExtendInfo
                             {
                                 Type = ExtendInfoType.IPML,
                                 Value = nginfo.IPML_PValue,
                                 ValueText = nginfo.IPML_FilterPValueText,
                                 UnitText = nginfo.IPML_UnitText,
                                 IsAlarm = nginfo.IPML_IsOverRange,
                                 IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.IPML.ToString())
                             }
                         );
                // Same as the liquid Switch entry except that SwitchStatus is not set, so it keeps
                // its default value here.
                list.Add(
                        new ExtendInfo
                        {
                            Type = ExtendInfoType.Switch,
                            Value = nginfo.SwitchOpenValue,
                            SwitchOpenValueText = XConvert.ToString(nginfo.SwitchOpenValue, nginfo.SwitchOpenValueDecimals),
                            SwitchOpenValueDecimals = nginfo.SwitchOpenValueDecimals,
                            SwitchCloseValueText = XConvert.ToString(nginfo.SwitchCloseValue, nginfo.SwitchCloseValueDecimals),
                            SwitchCloseValueDecimals = nginfo.SwitchCloseValueDecimals,
                            SwitchingValueType = nginfo.SwitchingValueType,
                            SwitchActionValue = nginfo.SwitchActionValue,
                            UnitText = nngLiveData.UnitText,
                            VisibleIcon = true,
                            IsOn = (nngLiveData.ExtendInterfaceStatus & 0x01) == 0x01,
                            IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Switch.ToString())
                        }
                    );

                if ((nngLiveData.PMStatus & 0x04) == 0x04)
                {
                    list.Add(
                             new ExtendInfo
                             {
                                 Type = ExtendInfoType.Baro,
                                 Value = nginfo.Baro_PValue,
                                 ValueText = nginfo.Baro_FilterPValueText,
                                 UnitText = nginfo.Baro_UnitText,
                                 IsAlarm = nginfo.Baro_IsOverRange,
                                 IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Baro.ToString())
                             });
                }

                if ((nngLiveData.PMStatus & 0x08) == 0x08)
                {
                    list.Add(
                             new ExtendInfo
                             {
                                 Type = ExtendInfoType.Ext,
                                 Value = nginfo.ExtPM_PValue,
                                 ValueText = nginfo.ExtPM_FilterPValueText,
                                 UnitText = nginfo.ExtPM_UnitText,
                                 IsAlarm = nginfo.ExtPM_IsOverRange,
                                 IsChecked = nngLiveData.AuxiliaryInfo.Exists(o => o == ExtendInfoType.Ext.ToString())
                             });
                }
            }

            return list;
        }

        /// <summary>
        /// Decodes the status byte from the high bit down: 0x80 Vent, 0x40 DRV1, 0x20 DRV2, 0x10
        /// DO1, 0x08 DO2, 0x04 DO3, 0x02 DC24V, 0x01 Switch. For example, 0x91 sets Vent, DO1 and
        /// Switch, and leaves the rest false.
        /// </summary>
        private static Model.ExtendInterfaceStatus ExtendInterfaceStatusConvert(byte status, List<ExtendInterfaceOutputMode> doModes)
        {
            Model.ExtendInterfaceStatus info = new Model.ExtendInterfaceStatus();
            if (((byte)status & 0x80) == 0x80) info.Vent = true;
            if (((byte)status & 0x40) == 0x40) info.DRV1 = true;
            if (((byte)status & 0x20) == 0x20) info.DRV2 = true;

            if (((byte)status & 0x10) == 0x10) info.DO1 = true;
            if (((byte)status & 0x08) == 0x08) info.DO2 = true;
            if (((byte)status & 0x04) == 0x04) info.DO3 = true;
            if (((byte)status & 0x02) == 0x02) info.DC24V = true;
            if (((byte)status & 0x01) == 0x01) info.Switch = true;

            // Output modes are applied only when exactly six are supplied, in the order Vent,
            // DRV1, DRV2, DO1, DO2, DO3. A null list or any other count leaves every mode at its
            // default.
            if (doModes != null && doModes.Count == 6)
            {
                info.VentMode = doModes[0];
                info.DRV1Mode = doModes[1];
                info.DRV2Mode = doModes[2];
                info.DO1Mode = doModes[3];
                info.DO2Mode = doModes[4];
                info.DO3Mode = doModes[5];
            }

            return info;
        }

        #endregion

        #region 命令方法
        /// <summary>
        /// A command with no payload, reporting success through AnalyzeBooleanMsg.
        /// </summary>
        public static bool SetVent()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetVent);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Also used by StopValvesSelfCalibration and StopLiquidSourceModuleCalibration to leave a
        /// calibration that has reached 100%.
        /// </summary>
        public static bool SetMeasure()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetMeasure);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// 开始控制
        /// </summary>
        public static NngResultModel SetControl()
        {
            // Returns the deserialized NngResultModel instead of a bool, so callers get the
            // controller's structured result rather than a yes/no.
            var response = ReqClient.SendAndReceive(MethodName.SetControl);
            return response.GetNngModel<NngResultModel>();
        }

        public static bool SetExhaust()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetExhaust);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Fetches the current target information as an NngTargetInfo model.
        /// </summary>
        public static NngTargetInfo GetTargetInfo()
        {
            var response = ReqClient.SendAndReceive(MethodName.GetTargetInfo);
            NngTargetInfo info = response.GetNngModel<NngTargetInfo>();
            return info;
        }

        /// <summary>
        /// Takes the pressure type from the cached live snapshot, so
        /// NngData.NngControllerData.NngLiveData must be non-null before calling. Use the overload
        /// with an explicit PressureType to avoid that dependency.
        /// </summary>
        public static NngResultModel SetTarget(double value, int unitId, bool setPointStrategyEnable = false)
        {
            return SetTarget(value, unitId, NngData.NngControllerData.NngLiveData.PType, setPointStrategyEnable);
        }

        /// <summary>
        /// Sends value, unit id, pressure type and the set-point-strategy flag together, and
        /// returns the structured result like SetControl.
        /// </summary>
        public static NngResultModel SetTarget(double value, int unitId, PressureType pType, bool setPointStrategyEnable = false)
        {
            NngSetTarget tager = new NngSetTarget();
            tager.TargetValue = value;
            tager.UnitId = unitId;
            tager.PType = pType;
            tager.setPointStrategyEnable = setPointStrategyEnable;

            var response = ReqClient.SendAndReceive<NngSetTarget>(MethodName.SetTarget, tager);

            return response.GetNngModel<NngResultModel>();
        }

        /// <summary>
        /// Unpacks only Enabled, Lrv, Urv, UnitId and PType and rebuilds a fresh model from them.
        /// Nothing else in the passed object is sent.
        /// </summary>
        public static bool SetTargetLimit(NngTargetLimit targetLimit)
        {
            return SetTargetLimit(targetLimit.Enabled, targetLimit.Lrv, targetLimit.Urv, targetLimit.UnitId, targetLimit.PType);
        }

        /// <summary>
        /// No check that lrv is below urv is made here; both values go out as given.
        /// </summary>
        public static bool SetTargetLimit(bool enabled, double lrv, double urv, int unitId, PressureType pType)
        {
            NngTargetLimit targetLimit = new NngTargetLimit();
            targetLimit.Enabled = enabled;
            targetLimit.Lrv = lrv;
            targetLimit.Urv = urv;
            targetLimit.UnitId = unitId;
            targetLimit.PType = pType;
            var response = ReqClient.SendAndReceive<NngTargetLimit>(MethodName.SetTargetLimit, targetLimit);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Takes no payload. GetIsManaualZeroConditionMatched can be queried first to learn whether
        /// zeroing is currently allowed.
        /// </summary>
        public static bool SetZero()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetZero);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// A query whose boolean answer is read with AnalyzeBooleanMsg.
        /// </summary>
        public static bool GetIsManaualZeroConditionMatched()
        {
            var response = ReqClient.SendAndReceive(MethodName.GetIsManaualZeroConditionMatched);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        /// <summary>
        /// Wraps the flag in NngBooleanModel to enable or disable auto zero.
        /// </summary>
        public static bool SetAutoZero(bool enabled)
        {
            NngBooleanModel target = new NngBooleanModel(enabled);

            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetAutoZero, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        /// <summary>
        /// The single flag selects which supply PM is zeroed; the method has no other parameters.
        /// </summary>
        public static bool SetGasSourcePMZero(bool isPositiveSupplyPM)
        {

            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetGasSourcePMZero, new NngBooleanModel(isPositiveSupplyPM));
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetGasPumpExhaustProcess()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetGasPumpExhaustProcess);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        public static bool SetGasExtPMZero()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetGasExtPMZero);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        /// <summary>
        /// Fetches the range list and selection state as NngControlRangeInfo.
        /// </summary>
        public static NngControlRangeInfo GetRangeInfo()
        {
            var response = ReqClient.SendAndReceive(MethodName.GetRangeInfo);
            NngControlRangeInfo info = response.GetNngModel<NngControlRangeInfo>();
            return info;
        }

        /// <summary>
        /// Sends a bare index. It must be valid for the range list returned by GetRangeInfo; no
        /// check is made here.
        /// </summary>
        public static bool SetRangeSelectedIndex(int selectedIndex)
        {
            NngIntgerModel target = new NngIntgerModel(selectedIndex);
            var response = ReqClient.SendAndReceive<NngIntgerModel>(MethodName.SetRangeSelectedIndex, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Shared by every Entry/Exit pair in the diagnostic sections. Each Entry method sends 1
        /// and each Exit method sends 0. At this level, entering one diagnostic mode is therefore
        /// indistinguishable from entering another.
        /// </summary>
        private static bool SetLiveDataRunningMode(int mode)
        {
            NngIntgerModel target = new NngIntgerModel(mode);
            var response = ReqClient.SendAndReceive<NngIntgerModel>(MethodName.SetLiveDataRunningMode, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Start and stop are separate commands with no payload.
        /// </summary>
        public static bool StartBoardLiveData()
        {
            var response = ReqClient.SendAndReceive(MethodName.StartBoardLiveData);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool StopBoardLiveData()
        {
            var response = ReqClient.SendAndReceive(MethodName.StopBoardLiveData);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Fetches the full parameter-setting model in one request.
        /// </summary>
        public static NngParameterSetting GetParameterSetting()
        {
            var response = ReqClient.SendAndReceive(MethodName.GetParameterSetting);
            return response.GetNngModel<NngParameterSetting>();
        }

        /// <summary>
        /// Lower and upper bounds are sent with a unit id and pressure type, and are not validated
        /// here.
        /// </summary>
        public static bool SetSystemControlPressureRange(double lower, double upper, int unitId, PressureType pType)
        {
            var param = new NngSystemControlPressureRange();
            param.ControlPressureLower = lower;
            param.ControlPressureUpper = upper;
            param.ControlPressureUnitId = unitId;
            param.ControlPressurePType = pType;
            var response = ReqClient.SendAndReceive<NngSystemControlPressureRange>(MethodName.SetSystemControlPressureRange, param);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends the filter flag and a window length in whole seconds.
        /// </summary>
        public static bool SetBoardPMFilter(bool enable, int seconds)
        {
            var param = new NngBoarPMFilter();
            param.Enable = enable;
            param.Seconds = seconds;
            var result = ReqClient.SendAndReceive<NngBoarPMFilter>(MethodName.SetBoardPMFilter, param);
            return ReqClient.AnalyzeBooleanMsg(result);
        }

        /// <summary>
        /// Wraps the flag in NngBooleanModel.
        /// </summary>
        public static bool SetElectronicDecompressorShootThrough(bool isShootThrough)
        {
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetElectronicDecompressorShootThrough, new NngBooleanModel(isShootThrough));
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends a bare double with no unit id, so the caller must already supply kPa.
        /// </summary>
        public static bool SetZeroReturnerLimitPressurekPa(double pressureValuekPa)
        {
            var response = ReqClient.SendAndReceive<NngDoubleModel>(MethodName.SetZeroReturnerLimitPressurekPa, new NngDoubleModel(pressureValuekPa));
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Routes to the control-board serial-number command and sends the string unchanged.
        /// </summary>
        public static bool SetControlSerialNumber(string sn)
        {
            var response = ReqClient.SendAndReceive<NngStringModel>(MethodName.SetControlBoardSerialNumber, new NngStringModel(sn));
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Reads StringValue straight from the reply model, with no null check on the model.
        /// </summary>
        public static string GetControlSerialNumber()
        {
            var response = ReqClient.SendAndReceive(MethodName.GetControlBoardSerialNumber);
            string result = response.GetNngModel<NngStringModel>().StringValue;
            return result;
        }

        /// <summary>
        /// Returns null when the response is null or carries no byte-array model. Otherwise it
        /// returns ByteValue, which GetNngModel deserializes a second time to read.
        /// </summary>
        public static byte[] GetControllerFeRamData(byte index, ushort addr, ushort length)
        {
            var response = ReqClient.SendAndReceive<NngControllerFramData>(MethodName.GetControllerFeRAM,
                new NngControllerFramData() { Index = index, Addr = addr, Length = length });
            if (response != null && response.GetNngModel<NngByteArrayModel>() != null)
            {
                return response.GetNngModel<NngByteArrayModel>().ByteValue;
            }
            return null;
        }

        public static bool SetControllerFeRamData(byte index, ushort addr, byte[] datas)
        {
            // The data is copied into a new array before sending, so later changes to the caller's
            // array do not affect the request. A null datas throws at Length, and the Length field
            // is not set for writes.
            var parms = new NngControllerFramData() { Index = index, Addr = addr };
            parms.bytes = new byte[datas.Length];
            datas.CopyTo(parms.bytes, 0);
            var response = ReqClient.SendAndReceive<NngControllerFramData>(MethodName.SetControllerFeRAM, parms);
            // A null response yields false without calling AnalyzeBooleanMsg.
            if (response != null)
            {
                return ReqClient.AnalyzeBooleanMsg(response);
            }
            return false;
        }

        /// <summary>
        /// 直接控制器板连接状态
        /// </summary>
        public static BoardConnectionStatus GetControllerBoardConnectionState()
        {
            // -1 cast to the enum serves as the "unknown" result. Enum.TryParse accepts any
            // numeric string, so a reply such as "42" parses successfully; the IsDefined check
            // makes an undefined value fall back to -1 too.
            BoardConnectionStatus result = (BoardConnectionStatus)(-1);
            var response = ReqClient.SendAndReceive(MethodName.GetControllerBoardConnectionState);
            NngStringModel model = response.GetNngModel<NngStringModel>();
            if (Enum.TryParse<BoardConnectionStatus>(model.StringValue, out var t1) && Enum.IsDefined(typeof(BoardConnectionStatus), t1))
            {
                result = t1;
            }
            return result;
        }

        /// <summary>
        /// Asks the controller to calculate the supply capability for a unit, pressure type, range
        /// selection mode and logical range id, without changing the stored settings from this
        /// side.
        /// </summary>
        public static NngControllerRange GetCalculatePressureSupplyAbility(int pUnitId, PressureType pType, RangeSelectionMode rangeSelectionMode, int selectedRangeLogicalId)
        {
            NngControllerParameters nup = new NngControllerParameters();
            nup.PUnitId = pUnitId;
            nup.PressureType = pType;
            nup.RangeSelectionMode = rangeSelectionMode;
            nup.SelectedRangeLogicalId = selectedRangeLogicalId;
            var response = ReqClient.SendAndReceive(MethodName.GetCalculatePressureSupplyAbility, nup);
            return response.GetNngModel<NngControllerRange>();
        }
        #endregion

        #region 诊断方法

        #region 过程诊断
        /// <summary>
        /// Entry and exit map to running modes 1 and 0 through SetLiveDataRunningMode.
        /// </summary>
        public static bool EntryProcessDiagnostic() => SetLiveDataRunningMode(1);
        public static bool ExitProcessDiagnostic() => SetLiveDataRunningMode(0);
        /// <summary>
        /// The diagnostic type is a raw byte that this method does not interpret.
        /// </summary>
        public static bool SetProcessDiagnosticItem(byte ProcessDiagnosticType)
        {
            NngByteModel target = new NngByteModel(ProcessDiagnosticType);
            var response = ReqClient.SendAndReceive(MethodName.SetProcessDiagnosticItem, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        /// <summary>
        /// Sends the same byte type and deserializes the matching message list.
        /// </summary>
        public static NngProcessDiagnosticMessages GetNngProcessDiagnosticMessages(byte ProcessDiagnosticType)
        {
            NngByteModel target = new NngByteModel(ProcessDiagnosticType);
            var response = ReqClient.SendAndReceive(MethodName.GetProcessDiagnosticMessages, target);
            return response.GetNngModel<NngProcessDiagnosticMessages>();
        }
        #endregion

        #region 开关诊断
        /// <summary>
        /// 开关检测
        /// </summary>
        /// <param name="state">开关检测状态，0关闭，1开启</param>
        /// <param name="mode">工作模式，0：进入退出，1：开始开关量检测，2：结束开关量检测</param>
        /// <param name="pressLower">开关检测压力下限kPa</param>
        /// <param name="pressUpper">开关检测压力上限kPa</param>
        /// <returns></returns>
        public static bool SetSwitchTest(byte state, byte mode, float pressLower, float pressUpper)
        {
            // The two bounds are passed through as floats, with no check that the lower one is
            // below the upper one.
            NngSwitchTestPara target = new NngSwitchTestPara();
            target.State = state;
            target.Mode = mode;
            target.PressureLower = pressLower;
            target.PressureUpper = pressUpper;
            var response = ReqClient.SendAndReceive(MethodName.SwitchTest, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        #endregion

        #region 控制诊断
        /// <summary>
        /// The argument order (vinL, vinH, voutL, voutH, pumpOut, pistonOut) differs from the order
        /// the fields are assigned in. Each argument still lands in the field of the same name, so
        /// callers must go by position in this signature.
        /// </summary>
        public static bool SetControllerLiquidValveStatus(byte switchValve, float vinL, float vinH, float voutL, float voutH, float pumpOut, float pistonOut)
        {
            NngControllerValveStatus nngControllerValveStatus = new NngControllerValveStatus();
            nngControllerValveStatus.SwitchingValve = switchValve;
            nngControllerValveStatus.ControllerValveVinL = vinL;
            nngControllerValveStatus.ControllerValveVinH = vinH;
            nngControllerValveStatus.ControllerValveVoutL = voutL;
            nngControllerValveStatus.ControllerValveVoutH = voutH;
            nngControllerValveStatus.ControllerPistonOutput = pistonOut;
            nngControllerValveStatus.ControllerPumpSourceOutput = pumpOut;
            var response = ReqClient.SendAndReceive<NngControllerValveStatus>(MethodName.SetControllerLiquidValveStatus, nngControllerValveStatus);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Reads back the same NngControllerValveStatus shape that the setter sends.
        /// </summary>
        public static NngControllerValveStatus GetControllerLiquidValveStatus()
        {
            var response = ReqClient.SendAndReceive(MethodName.GetControllerLiquidValveStatus);
            var result = response.GetNngModel<NngControllerValveStatus>();
            return result;
        }

        /// <summary>
        /// Sets every gas output in one request. The single-output setters below change one output
        /// per request instead.
        /// </summary>
        public static bool SetGasControlOutput_All(
      float vIn,
      float vOut,
      float pump,
      bool vent,
      bool v1,
      bool v2,
      bool v3,
      bool v4,
      bool v5,
      bool v6,
      bool iv
      )
        {
            var block = new NngGasControlOutput()
            {
                VIn = vIn,
                VOut = vOut,
                Pump = pump,
                VVent = vent,
                V1 = v1,
                V2 = v2,
                V3 = v3,
                V4 = v4,
                V5 = v5,
                V6 = v6,
                IV = iv
            };

            var response = ReqClient.SendAndReceive<NngGasControlOutput>(MethodName.SetGasControlOutput_All,block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Each single-output setter wraps one float or bool and differs only in its MethodName
        /// key.
        /// </summary>
        public static bool SetGasControlOutput_VIn(float value)
        {
            var block = new NngFloatModel(value);
            var response = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetGasControlOutput_VIn, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetGasControlOutput_VOut(float value)
        {
            var block = new NngFloatModel(value);
            var response = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetGasControlOutput_VOut, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetGasControlOutput_Pump(float value)
        {
            var block = new NngFloatModel(value);
            var response = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetGasControlOutput_Pump, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// The boolean outputs use NngBooleanModel in the same way as the float setters use
        /// NngFloatModel.
        /// </summary>
        public static bool SetGasControlOutput_Vent(bool value)
        {
            var block = new NngBooleanModel(value);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetGasControlOutput_Vent, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetGasControlOutput_V1(bool value)
        {
            var block = new NngBooleanModel(value);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetGasControlOutput_V1, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetGasControlOutput_V2(bool value)
        {
            var block = new NngBooleanModel(value);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetGasControlOutput_V2, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetGasControlOutput_V3(bool value)
        {
            var block = new NngBooleanModel(value);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetGasControlOutput_V3, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetGasControlOutput_V4(bool value)
        {
            var block = new NngBooleanModel(value);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetGasControlOutput_V4, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetGasControlOutput_V5(bool value)
        {
            var block = new NngBooleanModel(value);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetGasControlOutput_V5, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// A separate command from SetGasControlOutput_V5, with the same boolean payload.
        /// </summary>
        public static bool SetSafetyGasControlOutPut_V5(bool value)
        {
            var block = new NngBooleanModel(value);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetSafetyGasControlOutPut_V5, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        public static bool SetGasControlOutput_V6(bool value)
        {
            var block = new NngBooleanModel(value);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetGasControlOutput_V6, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetGasControlOutput_IV(bool value)
        {
            var block = new NngBooleanModel(value);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetGasControlOutput_IV, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends the all-outputs command with every analog output at 0 and every valve closed
        /// except V6, so the state is set completely rather than changing one output.
        /// </summary>
        public static bool SupplySourceStateTest()
        {
            var block = new NngGasControlOutput()
            {
                VIn = 0,
                VOut = 0,
                Pump = 0,
                VVent = false,
                V1 = false,
                V2 = false,
                V3 = false,
                V4 = false,
                V5 = false,
                V6 = true,
                IV = false
            };

            var response = ReqClient.SendAndReceive<NngGasControlOutput>(MethodName.SetGasControlOutput_All, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Same pattern as SupplySourceStateTest, but with only V2 open and everything else at 0 or
        /// false.
        /// </summary>
        public static bool VentSupplySourceTestPressure()
        {
            var block = new NngGasControlOutput()
            {
                VIn = 0,
                VOut = 0,
                Pump = 0,
                VVent = false,
                V1 = false,
                V2 = true,
                V3 = false,
                V4 = false,
                V5 = false,
                V6 = false,
                IV = false
            };

            var response = ReqClient.SendAndReceive<NngGasControlOutput>(MethodName.SetGasControlOutput_All, block);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        #endregion

        #region 液路诊断

        /// <summary>
        /// Same running-mode switch (1 in, 0 out) as the other diagnostic pairs.
        /// </summary>
        public static bool EntryLiquidCircuitInfo() => SetLiveDataRunningMode(1);
        public static bool ExitLiquidCircuitInfo() => SetLiveDataRunningMode(0);

        /// <summary>
        /// Opens or closes the isolation valve, which LiveData reports back as bit 0 of
        /// OpenCloseValves.
        /// </summary>
        public static bool SetLiquidCircuitViso(bool isOpen)
        {
            NngBooleanModel target = new NngBooleanModel(isOpen);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetLiquidCircuitViso, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Each liquid-circuit setter sends a single float under its own MethodName key.
        /// </summary>
        public static bool SetLiquidCircuitVInL(float value)
        {
            NngFloatModel target = new NngFloatModel(value);
            var response = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetLiquidCircuitVInL, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetLiquidCircuitVOutL(float value)
        {
            NngFloatModel target = new NngFloatModel(value);
            var response = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetLiquidCircuitVOutL, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetLiquidCircuitVInH(float value)
        {
            NngFloatModel target = new NngFloatModel(value);
            var response = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetLiquidCircuitVInH, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetLiquidCircuitVOutH(float value)
        {
            NngFloatModel target = new NngFloatModel(value);
            var response = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetLiquidCircuitVOutH, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetLiquidCircuitPumpOut(float value)
        {
            NngFloatModel target = new NngFloatModel(value);
            var response = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetLiquidCircuitPumpOut, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetLiquidCircuitPistonOut(float value)
        {
            NngFloatModel target = new NngFloatModel(value);
            var response = ReqClient.SendAndReceive<NngFloatModel>(MethodName.SetLiquidCircuitPistonOut, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// Sends the two-element list [1, 1] to the combined VinL/VoutL command.
        /// </summary>
        public static bool OpenVinLAndVoutL()
        {
            NngListFloatModel target = new NngListFloatModel(new List<float>() { 1, 1 });
            var response = ReqClient.SendAndReceive<NngListFloatModel>(MethodName.SetLiquidCircuitVinLAndVoutL, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// The flag selects whether the process starts (true) or stops (false).
        /// </summary>
        public static bool SetLoadExpanderProcessStartOrStop(bool isStart)
        {
            NngBooleanModel target = new NngBooleanModel(isStart);
            var response = ReqClient.SendAndReceive<NngBooleanModel>(MethodName.SetLoadExpanderProcessStartOrStop, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        #endregion

        #region 值阶梯诊断
        /// <summary>
        /// Fetches the allowed range for value-step mode.
        /// </summary>
        public static NngRange GetValueStepModeRange()
        {
            var response = ReqClient.SendAndReceive(MethodName.GetValueStepModeRange);
            return response.GetNngModel<NngRange>();
        }

        /// <summary>
        /// Reads BooleanValue directly from the reply's NngBooleanModel instead of using
        /// AnalyzeBooleanMsg, so a reply without that model throws rather than returning false.
        /// </summary>
        public static bool SetValueStepModeStep(double stepValue, int pressureUnitId)
        {
            NngValueModeStepValue nngValueModeStepInfo = new NngValueModeStepValue();
            nngValueModeStepInfo.StepValue = stepValue;
            nngValueModeStepInfo.PressureUnitId = pressureUnitId;

            var response = ReqClient.SendAndReceive<NngValueModeStepValue>(MethodName.SetValueStepModeStep, nngValueModeStepInfo);
            return response.GetNngModel<NngBooleanModel>().BooleanValue;
        }


        /// <summary>
        /// Moving to the next and to the previous point each return the structured NngResultModel.
        /// </summary>
        public static NngResultModel SetMoveToTheNext()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetMoveToTheNext);
            return response.GetNngModel<NngResultModel>();
        }

        public static NngResultModel SetMoveToThePrevious()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetMoveToThePrevious);
            return response.GetNngModel<NngResultModel>();
        }

        /// <summary>
        /// The step mode is sent as its integer value, not as its name, unlike the string-based
        /// mode setters.
        /// </summary>
        public static bool SetManualStepMode(StepMode stepMode)
        {
            NngIntgerModel tager = new NngIntgerModel() { IntgerValue = (int)stepMode };
            var response = ReqClient.SendAndReceive<NngIntgerModel>(MethodName.SetManualStepMode, tager);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// The null-conditional returns null when no response arrives, instead of throwing.
        /// </summary>
        public static NngCustomStepPointsSetting GetCustomStepPointsSetting()
        {
            var response = ReqClient.SendAndReceive(MethodName.GetCustomStepPointsSetting);
            return response?.GetNngModel<NngCustomStepPointsSetting>();
        }

        /// <summary>
        /// Sends the caller's points model unchanged.
        /// </summary>
        public static bool SetCustomStepPoints(NngCustomStepPoints points)
        {
            var response = ReqClient.SendAndReceive<NngCustomStepPoints>(MethodName.SetCustomStepPoints, points);
            return ReqClient.AnalyzeBooleanMsg(response);
        }
        #endregion

        /// <summary>
        /// 活塞行程检测与维护
        /// </summary>
        public static bool EntryPistonMaintenance() => SetLiveDataRunningMode(1);
        /// <summary>
        /// Piston maintenance uses the same running modes as the other diagnostics: Entry sends 1
        /// and Exit sends 0.
        /// </summary>
        public static bool ExitPistonMaintenance() => SetLiveDataRunningMode(0);
        /// <summary>
        /// Each piston command has no payload and only its MethodName key.
        /// </summary>
        public static bool SetBoosterReturn()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetBoosterReturn);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetForwardPush()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetForwardPush);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetReversePush()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetReversePush);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetForwardStart()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetForwardStart);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        public static bool SetForwardStop()
        {
            var response = ReqClient.SendAndReceive(MethodName.SetForwardStop);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        #region 自校准功能

        /// <summary>
        /// Entering and leaving self-calibration switch running mode 1 and 0. Calibration type 0
        /// means valves and 1 means the liquid source module.
        /// </summary>
        public static bool EntrySelfCalibration() => SetLiveDataRunningMode(1);
        public static bool ExitSelfCalibration() => SetLiveDataRunningMode(0);
        /// <summary>
        /// Starting sends type 0 with isStart true and the caller's role.
        /// </summary>
        public static bool StartValvesSelfCalibration(NngCalibrationRole role) => SetSelfCalibration(0, true, role);
        /// <summary>
        /// Checks the cached live snapshot first. If the controller reports CtrlValveCalibration
        /// with progress of at least 100, it sends SetMeasure instead of a stop command; otherwise
        /// it sends type 0 with isStart false. For example, progress 100 leads to SetMeasure and
        /// progress 99 to the stop command. NngData.NngControllerData.NngLiveData must be non-null.
        /// </summary>
        public static bool StopValvesSelfCalibration(NngCalibrationRole role)
        {
            if ((NngData.NngControllerData.NngLiveData.ControlStatus == ControllerRunningStatus.CtrlValveCalibration)
                && NngData.NngControllerData.NngLiveData.ControlExecutinngProgress >= 100)
            {
                return SetMeasure();
            }
            else
            {
                return SetSelfCalibration(0, false, role);
            }
        }
        public static bool StartLiquidSourceModuleCalibration(NngCalibrationRole role) => SetSelfCalibration(1, true, role);
        /// <summary>
        /// Same decision as StopValvesSelfCalibration but for type 1, keyed on the
        /// SupplyPressureModuleCalibration status.
        /// </summary>
        public static bool StopLiquidSourceModuleCalibration(NngCalibrationRole role)
        {
            if ((NngData.NngControllerData.NngLiveData.ControlStatus == ControllerRunningStatus.SupplyPressureModuleCalibration)
                 && NngData.NngControllerData.NngLiveData.ControlExecutinngProgress >= 100)
            {
                return SetMeasure();
            }
            else
            {
                return SetSelfCalibration(1, false, role);
            }
        }

        /// <summary>
        /// Restore, set-date and get-date each pair a valve variant (type 0) with a liquid-source
        /// variant (type 1).
        /// </summary>
        public static bool RestoreValvesSelfCalibration() => RestoreSelfCalibration(0);
        public static bool RestoreLiquidSourceModuleCalibration() => RestoreSelfCalibration(1);
        public static bool SetValvesSelfCalibrationDate(NngCalibrationRole role, DateTime date) => SetSelfCalibrationDate(0, role, date);
        public static bool SetLiquidSourceModuleCalibrationDate(NngCalibrationRole role, DateTime date) => SetSelfCalibrationDate(1, role, date);
        public static DateTime? GetValvesSelfCalibrationDate(NngCalibrationRole role) => GetSelfCalibrationDate(0, role);
        public static DateTime? GetLiquidSourceModuleCalibrationDate(NngCalibrationRole role) => GetSelfCalibrationDate(1, role);
        #endregion

        #region private 功能性方法
        /// <summary>
        /// 下发自校准动作
        /// </summary>
        /// <param name="selfCalibrationType"></param>
        /// <param name="isStart"></param>
        /// <param name="role"></param>
        /// <returns></returns>
        private static bool SetSelfCalibration(byte selfCalibrationType, bool isStart, NngCalibrationRole role)
        {
            // One request carries the type, the start/stop flag and the role.
            NngSelfCalibration target = new NngSelfCalibration(selfCalibrationType, isStart, role);
            var response = ReqClient.SendAndReceive<NngSelfCalibration>(MethodName.SetSelfCalibration, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// 恢复默认值
        /// </summary>
        /// <param name="selfCalibrationType">要恢复的类型 0恢复阀校准，1恢复液源模块校准</param>
        /// <returns>true:指令下发成功;fasle：指令下发失败</returns>
        private static bool RestoreSelfCalibration(byte selfCalibrationType)
        {
            // The byte type is widened to int because the payload model carries an integer.
            NngIntgerModel target = new NngIntgerModel((int)selfCalibrationType);
            var response = ReqClient.SendAndReceive<NngIntgerModel>(MethodName.RestoreSelfCalibration, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// 设置自校准时间
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        private static bool SetSelfCalibrationDate(byte selfCalibrationType, NngCalibrationRole role, DateTime date)
        {
            // The date is sent with the type and role, so each role keeps its own date per
            // calibration type.
            NngSelfCalibrationDate target = new NngSelfCalibrationDate(selfCalibrationType, role, date);
            var response = ReqClient.SendAndReceive<NngSelfCalibrationDate>(MethodName.SetSelfCalibrationDate, target);
            return ReqClient.AnalyzeBooleanMsg(response);
        }

        /// <summary>
        /// 获取校准时间
        /// </summary>
        /// <returns></returns>
        private static DateTime? GetSelfCalibrationDate(byte selfCalibrationType, NngCalibrationRole role)
        {
            // The query model is built without a date. A reply that has no NngSelfCalibrationDate
            // model yields null through the null-conditional.
            NngSelfCalibrationDate target = new NngSelfCalibrationDate(selfCalibrationType, role);
            var response = ReqClient.SendAndReceive<NngSelfCalibrationDate>(MethodName.GetSelfCalibrationDate, target);
            var m = response.GetNngModel<NngSelfCalibrationDate>();
            return m?.Date;
        }
        #endregion

        #endregion

        #region 公共属性
        /// <summary>
        /// 是否液压控制器
        /// </summary>
        public static bool IsLiquidControl => NngData.NngControllerData.NngLiveData.BoardType == ControllerBoardType.Liquid;
        #endregion

        #region 生命数据
        /// <summary>
        /// Stays null until the first SetLiveDataReceived call creates the worker, and is never
        /// reset afterwards.
        /// </summary>
        private static Thread _LiveDataThread = null;
        /// <summary>
        /// Starts unsignalled, and each Set releases at most one wait. The field is readonly, so
        /// the worker and the signalling code always share this instance.
        /// </summary>
        private static readonly AutoResetEvent _LiveDataAutoResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// 实时数据接收事件
        /// 该接口使用环境为 NngClient内部。通过NngClient提供的子方法进行调用
        /// </summary>
        public static event Action<LiveData> LiveDataReceived;

        /// <summary>
        /// Returns the LiveData most recently stored by the worker, the same instance passed to
        /// LiveDataReceived, or whatever the field holds before the first conversion.
        /// </summary>
        public static LiveData GetLiveData()
        {
            return NngData.NngControllerData.LiveData;
        }
        /// <summary>
        /// Returns the raw, unconverted snapshot that the worker converts and that several methods
        /// read for their decisions.
        /// </summary>
        public static NngLiveData GetNngLiveData() => NngData.NngControllerData.NngLiveData;

        #endregion
    }
}
