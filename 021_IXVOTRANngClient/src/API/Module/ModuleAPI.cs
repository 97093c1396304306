/*
 * Wraps the module, range, unit and calibration requests of a remote service in static methods on
 * ReqClient.SendAndReceive. Each method builds a request payload and sends it under a MethodName.
 * The payload is either a shared one-value model (NngIntgerModel, NngStringModel), a dedicated
 * model or nothing. The reply is then either unpacked with GetNngModel<T> or reduced to a bool.
 * Most setters use AnalyzeBooleanMsg, and a few read NngBooleanModel.BooleanValue directly. The
 * class keeps no state of its own. The one local side effect is RegisterPressureCustomUnits, which
 * rebuilds the PressureUnit registry from a list that GetCustomPressurUnitList can supply.
 */
using System.Collections.Generic;
using Obdalio.Core;
using Obdalio.Message.NNG.CommMsg;
using IXVOTRA.NngComm;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngClient.API.Module
{
    /// <summary>
    /// Has no fields and every member is static, so nothing is shared between calls here and no
    /// instance or setup call comes first.
    /// </summary>
    public class ModuleAPI
    {
        /////---Unit
        public static NngUnits GetCurrentRangeUnits()
        {
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetCurrentRangeUnits);

            // GetNngModel<NngUnits> unpacks the reply body into the unit list model; the same
            // send-then-unpack shape recurs through the class with different model types.
            NngUnits units = nngCommMsg.GetNngModel<NngUnits>();
            return units;
        }

        public static bool SetCurrentRangeUnit(int unitId)
        {
            // The unit id is wrapped in NngIntgerModel, the single-integer payload this class also
            // uses for module indexes.
            NngIntgerModel model = new(unitId);
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetCurrentRangeUnit, model);
            // AnalyzeBooleanMsg turns the reply into a success flag, and that flag is what the
            // caller gets back.
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        public static NngUnits GetRangeUnits(string rangeId)
        {
            // Here the range is named explicitly by its string id, while the current-range calls
            // above send no range at all.
            NngStringModel nngStringModel = new(rangeId);
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetRangeUnits, nngStringModel);
            NngUnits unitId = nngCommMsg.GetNngModel<NngUnits>();

            return unitId;
        }

        public static bool SetRangeUnit(string rangeId, int unitId)
        {
            // Range id and unit id go out together in one NngSetUnit, so both reach the responder
            // in a single request.
            NngSetUnit model = new()
            {
                RangeId = rangeId,
                UnitId = unitId
            };

            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetRangeUnit, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        public static int GetCurrentRangeDecimals()
        {
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetCurrentRangeDecimals);

            // Only the integer inside the reply model is returned, not the model itself.
            int decimalsValue = nngCommMsg.GetNngModel<NngIntgerModel>().IntgerValue;
            return decimalsValue;
        }

        //PressureUnitList
        public static NngCustomPressureUnitList GetCustomPressurUnitList()
        {
            // The null-conditional call skips GetNngModel and yields null when no reply message
            // comes back. RegisterPressureCustomUnits takes a nullable list and returns false for
            // null.
            NngCustomPressureUnitList? nngCustomPressureUnitList = ReqClient.SendAndReceive(MethodName.GetCustomPressurUnitList)
                ?.GetNngModel<NngCustomPressureUnitList>();
            return nngCustomPressureUnitList;
        }

        public static NngResultModel SetCustomPressurUnit(int id, int refid, string name, double factor, double reffactor)
        {
            // Factor and RefFactor are sent unchanged. Their ratio is computed only locally, in
            // RegisterPressureCustomUnits.
            NngCustomPressureUnit model = new()
            {
                Factor = factor,
                Id = id,
                Name = name,
                RefId = refid,
                RefFactor = reffactor
            };

            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetCustomPressurUnit, model);
            // Unlike the bool-returning setters, this hands back the whole NngResultModel from the
            // reply, so the caller can inspect it.
            return nngCommMsg.GetNngModel<NngResultModel>();
        }

        //Rate
        public static NngUnits GetRateUnits()
        {
            // Rate units come back in the same NngUnits model as range units.
            NngUnits units = ReqClient.SendAndReceive(MethodName.GetRateUnit)
                .GetNngModel<NngUnits>();
            return units;
        }


        //T
        public static NngUnits GetTUnits()
        {
            NngUnits units = ReqClient.SendAndReceive(MethodName.GetTUnits)
                .GetNngModel<NngUnits>();
            return units;
        }

        //Rate
        public static bool SetRateUnits(string id)
        {
            // Unlike the range setters, the unit id here is a string carried in the generic
            // NngSetupParameters dictionary under the key "Id".
            NngSetupParameters paras = new();
            paras.Parameters["Id"] = id;

            // This wrapper maps to the SetSystemRateUnit method name.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetSystemRateUnit, paras);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        //T
        public static bool SetTUnits(string id)
        {
            NngSetupParameters paras = new();
            paras.Parameters["Id"] = id;

            // SetTUnits maps to SetSystemTemperatureUnit, so the T in the wrapper names
            // corresponds to temperature on the wire; the payload shape matches SetRateUnits.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetSystemTemperatureUnit, paras);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// Replaces the locally registered custom pressure units with the given list. It returns
        /// false only for a null list and true otherwise, including when the list is empty.
        /// </summary>
        public static bool RegisterPressureCustomUnits(NngCustomPressureUnitList? nngCustomPressureUnitList)
        {
            // A null list returns before anything is removed, so the custom units already
            // registered stay in place.
            if (nngCustomPressureUnitList == null)
                return false;

            // Existing custom units are cleared first. A non-null list whose List is null or empty
            // therefore still wipes them and returns true.
            PressureUnit.RemoveCustomUnits();

            if (nngCustomPressureUnitList.List != null && nngCustomPressureUnitList.List.Count > 0)
            {
                List<PressureUnit> pus = new();
                foreach (var item in nngCustomPressureUnitList.List)
                {
                    // The cast throws InvalidCastException if RefId resolves to a unit that is not
                    // a PressureUnit. A null lookup passes through the cast as null, since ! only
                    // silences the compiler.
                    PressureUnit referenceUnit = (PressureUnit)Units.GetUnitById(item.RefId)!;
                    // The scale relative to the reference unit is Factor / RefFactor: Factor 2
                    // with RefFactor 4 gives 0.5. A RefFactor of 0 gives infinity or NaN in double
                    // arithmetic rather than an exception. Id is narrowed to short, so it must fit
                    // that range.
                    pus.Add(new PressureUnit((short)item.Id, item.Name, referenceUnit, item.Factor / item.RefFactor)
                    {
                        IsCustomized = true
                    });
                }

                // All new units are registered in one call after the loop. If an item throws
                // during the loop, none of the new list is registered, and the old custom units
                // are already gone.
                PressureUnit.RegisterCustomUnits(pus.ToArray());
            }
            return true;
        }


        /// <summary>
        /// 获获取 Range 设置信息
        /// </summary>
        public static NngMeasureSetupInfo GetMeasureSetupInfo(string rangeId)
        {
            // The range id travels as the single-string payload, the same as in GetRangeUnits.
            NngStringModel nngStringModel = new(rangeId);

            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetMeasureSetupInfo, nngStringModel);
            NngMeasureSetupInfo measureSetupInfo = nngCommMsg.GetNngModel<NngMeasureSetupInfo>();

            return measureSetupInfo;
        }

        public static bool SetRangeResolution(string rangeId, int resolution)
        {
            // The resolution is forwarded as given; no range check is made on it here.
            NngSetResolution model = new()
            {
                RangeId = rangeId,
                Resolution = resolution
            };

            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetRangeResolution, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }


        /// <summary>
        /// 校正高度修正
        /// </summary>
        public static bool SetRangeHeightCorrection(
            string rangeId,
            bool enabled,
            bool isMetric,
            double height,
            double density,
            double gravity,
            double temperature,
            int temperatureUnitId)
        {
            // Every correction input, including the temperature and its unit id, travels in one
            // NngHeightCorrection. The method name sent is SetModuleAltitudeCorrection.
            NngHeightCorrection model = new()
            {
                Enabled = enabled,
                IsMetric = isMetric,
                Height = height,
                Density = density,
                Gravity = gravity,
                Temperature = temperature,
                TemperatureUnitId = temperatureUnitId
            };

            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetModuleAltitudeCorrection, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }
        /// <summary>
        /// 量程滤波
        /// </summary>
        public static bool SetRangeFilter(string rangeId, bool enabled, NngFilterType filterType, double firstOrderFilterFactor, int filterTime)
        {
            // FirstOrderFilterFactor and FilterTime are both sent whatever FilterType or Enabled
            // hold.
            NngFilter model = new()
            {
                RangeId = rangeId,
                Enabled = enabled,
                FilterType = filterType,
                FirstOrderFilterFactor = firstOrderFilterFactor,
                FilterTime = filterTime
            };

            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetRangeFilter, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 皮重设置
        /// </summary>
        public static bool SetRangeTare(string rangeId, bool enabled, double tareValue, int tareUnitId)
        {
            // The tare value and its unit id travel as a pair, along with the enable flag.
            NngTare model = new()
            {
                Enabled = enabled,
                TareValue = tareValue,
                TareUnitId = tareUnitId
            };

            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetTare, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 量程稳定性
        /// </summary>
        public static bool SetRangeStability(string rangeId, bool enabled, bool isStabilityValueInPercent, double stabilityValueInPercent, double stabilityValue, int stabilityUnitId, int stabilityTime)
        {
            // The percent form and the absolute form with its unit are both sent, with
            // IsStabilityValueInPercent marking which one is meant. The other value is still
            // transmitted.
            NngMeasureStability model = new()
            {
                RangeId = rangeId,
                Enabled = enabled,
                IsStabilityValueInPercent = isStabilityValueInPercent,
                StabilityValueInPercent = stabilityValueInPercent,
                StabilityValue = stabilityValue,
                StabilityUnitId = stabilityUnitId,
                StabilityTime = stabilityTime
            };

            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetRangeStability, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 读取PM的信息
        /// </summary>
        public static NngModuleInfo? GetModuleInfoByIndex(int index)
        {
            // The module index is sent as NngIntgerModel, and the reply is unpacked as the module
            // info model.
            NngIntgerModel model = new(index);
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetModuleInfoByIndex, model);
            return nngCommMsg.GetNngModel<NngModuleInfo>();
        }

        /// <summary>
        /// 修改PM的信息
        /// </summary>
        public static bool SetModuleInfoByIndex(NngModuleInfo moduleInfo)
        {
            // The caller's NngModuleInfo is the whole request payload.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetModuleInfoByIndex, moduleInfo);
            // This reads BooleanValue from the reply model directly instead of going through
            // AnalyzeBooleanMsg as most setters here do.
            return nngCommMsg.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        /// <summary>
        /// 读取当前PM在 Module 中的索引
        /// </summary>
        public static int GetCurrentModuleIndex()
        {
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetCurrentModuleIndex);
            // The index comes back inside NngIntgerModel, and only its integer value is returned.
            return nngCommMsg.GetNngModel<NngIntgerModel>().IntgerValue;
        }

        public static bool SetCurrentModuleIndex(int index)
        {
            NngIntgerModel model = new(index);
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetCurrentModuleIndex, model);
            // Like SetModuleInfoByIndex, this reads BooleanValue straight from the reply model.
            return nngCommMsg.GetNngModel<NngBooleanModel>().BooleanValue;
        }

        /// <summary>
        /// 设置指定PM的UI功能项
        /// </summary>
        public static bool SetModuleFunctionItem(int moduleIndex, bool isAutoRange, int LogicalId)
        {
            // The LogicalId parameter fills SelectRangeLogicalId, sent alongside the auto-range
            // flag for the module at moduleIndex.
            NngModuleRangePara model = new()
            {
                ModuleIndex = moduleIndex,
                IsAutoRange = isAutoRange,
                SelectRangeLogicalId = LogicalId
            };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetModuleFunctionItem, model);
            return nngCommMsg.GetNngModel<NngBooleanModel>().BooleanValue;

        }

        /// <summary>
        /// 读取压力模块
        /// </summary>
        public static NngCalibrationPMs GetCalibrationPMs()
        {
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetCalibrationPMs);
            return nngCommMsg.GetNngModel<NngCalibrationPMs>();
        }

        /// <summary>
        /// 复位气体的零点偏移
        /// </summary>
        public static bool ResetZero(int moduleIndex)
        {
            // The module index is the only payload. ResetZero and SetZeroByModule share this shape
            // and differ only in method name; the latter sends SetZeroByModuleId although the
            // value passed is the index.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.ResetZero, new NngIntgerModel(moduleIndex));
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 执行气体的设置零点命令
        /// </summary>
        public static bool SetZeroByModule(int moduleIndex)
        {
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetZeroByModuleId, new NngIntgerModel(moduleIndex));
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 量程校正接口
        /// </summary>
        public static bool Restore(int moduleIndex, CalibrationRole role)
        {
            // Restore names its target only by module index and calibration role. The multi-range
            // and stability fields of NngCalModule are not set here.
            NngCalModule model = new() { ModuleIndex = moduleIndex, Role = role };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.Restore, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 读取校准状态
        /// </summary>
        public static NngCalibrationState GetCalState(int moduleIndex, CalibrationRole role, bool isMultiRange = false)
        {
            // GetCalState, ReadCalPointList and CalAbort all build the same NngCalModule from
            // index, role and the multi-range flag, which defaults to false.
            NngCalModule model = new() { ModuleIndex = moduleIndex, Role = role, IsMultiRange = isMultiRange };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetCalState, model);
            return nngCommMsg.GetNngModel<NngCalibrationState>();
        }

        public static NngCalPointList ReadCalPointList(int moduleIndex, CalibrationRole role, bool isMultiRange = false)
        {
            NngCalModule model = new() { ModuleIndex = moduleIndex, Role = role, IsMultiRange = isMultiRange };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.ReadCalPointList, model);
            return nngCommMsg.GetNngModel<NngCalPointList>();
        }

        /// <summary>
        /// 读取指定模块的校准点
        /// </summary>
        public static NngModuleCalPointList ReadModuleCalPointList(int moduleIndex, CalibrationRole role)
        {
            // Unlike ReadCalPointList, no multi-range flag is set, and the reply is unpacked as
            // the module-level point list model.
            NngCalModule model = new() { ModuleIndex = moduleIndex, Role = role };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.ReadModuleCalPointList, model);
            return nngCommMsg.GetNngModel<NngModuleCalPointList>();
        }

        /// <summary>
        /// 开始校正
        /// </summary>
        public static bool CalStart(int moduleIndex, CalibrationRole role, bool isSinglePointCal, bool isMultiRange = false, double stability = 0.05, int stabilitySecond = 15)
        {
            // When the caller omits them, stability 0.05 and stabilitySecond 15 are sent; they are
            // passed through unchanged, together with the single-point flag.
            NngCalModule model = new()
            {
                ModuleIndex = moduleIndex,
                Role = role,
                IsMultiRange = isMultiRange,
                Stability = stability,
                StabilitySecond = stabilitySecond,
                IsSinglePointCal = isSinglePointCal
            };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.CalStart, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        public static bool AbsZero_kp(int moduleIndex, float value)
        {
            // The float value goes into AbsZeroValue with the module index and is sent under
            // MethodName.AbsZero.
            NngCalibrationAbsZero model = new();
            model.AbsZeroValue = value;
            model.ModuleIndex = moduleIndex;
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.AbsZero, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 记录校准点
        /// </summary>
        public static bool WriteCalPoint(NngWritePoint paras, bool isMultiRange = false)
        {
            // The caller's NngWritePoint is sent as the request exactly as given.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.WriteCalPoint, paras);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 放弃校准
        /// </summary>
        public static bool CalAbort(int moduleIndex, CalibrationRole role, bool isMultiRange = false)
        {
            NngCalModule model = new() { ModuleIndex = moduleIndex, Role = role, IsMultiRange = isMultiRange };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.CalAbort, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 保存校准记录
        /// </summary>
        public static bool CalSubmitWithDate(int moduleIndex, CalibrationRole role, string date, bool isMultiRange = false)
        {
            // The date is forwarded as the caller's string; it is neither parsed nor formatted
            // here.
            NngCalSubmitWithDate model = new() { ModuleIndex = moduleIndex, Role = role, Date = date, IsMultiRange = isMultiRange };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.CalSubmitWithDate, model);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 写入单条校准记录
        /// </summary>
        public static bool SaveCalibrationRecord(NngCalibrationRecord rec)
        {
            // The caller's record model is the whole payload, and the reply becomes a success
            // flag.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SaveCalibrationRecord, rec);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 读取校准记录
        /// </summary>
        public static NngCalibrationRecords ReadCalibrationRecords(NngCalibrationRecordType type)
        {
            // The NngCalibrationRecordType passed in is itself the request payload.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.ReadCalibrationRecords, type);
            return nngCommMsg.GetNngModel<NngCalibrationRecords>();
        }

        /// <summary>
        /// 删除校准记录
        /// </summary>
        public static NngCalibrationRecords DeleteCalibrationRecords(bool isMfr, CalibrationRecordType recordType)
        {
            // Builds the same NngCalibrationRecordType that ReadCalibrationRecords takes, from the
            // manufacturer flag and record type. The reply is unpacked as a records model, not a
            // bool.
            NngCalibrationRecordType model = new()
            {
                Value = recordType,
                IsMfr = isMfr
            };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.DeleteCalibrationRecords, model);
            return nngCommMsg.GetNngModel<NngCalibrationRecords>();
        }

        /// <summary>
        /// 读取指定 Pm 的 role 校准日期
        /// </summary>
        public static string GetCalDate(int moduleIndex, CalibrationRole role)
        {
            NngCalModule model = new() { ModuleIndex = moduleIndex, Role = role };
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetCalDate, model);
            // The date comes back as a plain string from NngStringModel and is not parsed into a
            // date type.
            return nngCommMsg.GetNngModel<NngStringModel>().StringValue;
        }

        /// <summary>
        /// 读取 计量 role 校准日期
        /// </summary>
        public static string GetCalDateWithoutRole(int moduleIndex)
        {
            NngIntgerModel nngIntgerModel = new(moduleIndex);
            // Only the module index is sent, with no role, so this uses the single-integer payload
            // rather than NngCalModule.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetCalDateWithoutRole, nngIntgerModel);
            return nngCommMsg.GetNngModel<NngStringModel>().StringValue;
        }

        /// <summary>
        /// 读取模块校正相关提醒配置
        /// </summary>
        public static NngModuleCalibrationRemind GetModuleCalibrationRemindConfig()
        {
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetModuleCalibrationRemindConfig);
            return nngCommMsg.GetNngModel<NngModuleCalibrationRemind>();
        }

        /// <summary>
        /// 配置模块校正相关提醒配置
        /// </summary>
        public static bool SetModuleCalibrationRemindConfig(NngModuleCalibrationRemind para)
        {
            // The caller's reminder configuration model is sent unchanged.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.SetModuleCalibrationRemindConfig, para);
            return ReqClient.AnalyzeBooleanMsg(nngCommMsg);
        }

        /// <summary>
        /// 读取当前压力模块(压力校正第二个界面使用)
        /// </summary>
        public static NngCalibrationPM GetCurrentPM()
        {
            // No payload is sent; the reply is unpacked as a single calibration module model.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetCurrentPM);
            return nngCommMsg.GetNngModel<NngCalibrationPM>();
        }

        /// <summary>
        /// 获取气源模块
        /// </summary>
        public static NngGasSourcePMs GetGasSourceModule()
        {
            // No payload is sent; the reply is unpacked as the gas source module list model.
            NngCommMsg nngCommMsg = ReqClient.SendAndReceive(MethodName.GetGasSourceModule);
            return nngCommMsg.GetNngModel<NngGasSourcePMs>();
        }

        /// <summary>
        /// 校正精度检查
        /// </summary>
        public static bool CheckAutoCalAccuracy(int moduleIndex, CalibrationRole role, bool isMultiRange)
        {
            // The request has the same shape as GetCalState; the method name sent is
            // CheckAutoCalibrationAccuracy.
            NngCalModule model = new() { ModuleIndex = moduleIndex, Role = role, IsMultiRange = isMultiRange };
            var nngCommMsg = ReqClient.SendAndReceive(MethodName.CheckAutoCalibrationAccuracy, model);
            // Like the module-index setters, this reads BooleanValue from the reply directly
            // instead of going through AnalyzeBooleanMsg.
            return nngCommMsg.GetNngModel<NngBooleanModel>().BooleanValue;
        }
    }
}
