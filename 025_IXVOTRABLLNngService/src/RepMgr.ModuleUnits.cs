/*
 * Serves service-page requests about module setup: height correction, which module is current,
 * pressure and rate units, custom pressure units, and per-module status. Each handler unpacks its
 * NngCommMsg with GetNngModel, then finds a PressureFunctionalItem. It takes either the
 * controller's SelectedControllingFuncItem or looks one up by id through
 * GetPressureFunctionalItemById. The work is then passed to the shared
 * GetRangeUnits(PressureFunctionalItem) and SetRangeUnit(PressureFunctionalItem, int) helpers, and
 * the result is wrapped in an Nng reply model. Settings are kept in UserConfigManager configs and
 * in the static PressureUnit registry, so editing a custom unit has to update the registry, save
 * the config and then publish the new list, in that order.
 */
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.DataCenter;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.NngComm.BusinessModel.Module;
using Obdalio.Core;
using Obdalio.Business;
using Obdalio.Business.PressureModule;
using Obdalio.Message.NNG;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Diagnosis;
using Obdalio.Platform.Elsaro;
using Obdalio.Business.Pressure;
using NngUnits = IXVOTRA.NngComm.BusinessModel.Module.NngUnits;
using IXVOTRA.Common.Enum;
using Pair = System.Collections.Generic.KeyValuePair<int, float>;
using System.Reflection;
using IXVOTRA.BLL.Electrical;
using Obdalio.Platform.Elsaro.NGIO.IO8;
using Obdalio.Platform.Elsaro.NGIO.PIO1;
using Obdalio.OS;
using Obdalio.Platform;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller;
using Obdalio.Business.Config;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.Controller.Board;
using IXVOTRA.BLL.Controller.Gas;
using IXVOTRA.BLL.AuthoriaztionManager;

namespace IXVOTRA.BLL.NngService
{
    /// <summary>
    /// 服务请求的处理者，类似于控制器（仿SpringMVC)
    /// </summary>
    partial class RepMgr
    {
        /// <summary>
        /// 设置模块高度校正参数（注：应仅用于服务页）
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetModuleHeightCorrection(NngCommMsg arg)
        {
            NngHeightCorrection model = arg.GetNngModel<NngHeightCorrection>();
            CalibrationHeightCorrection height = UserConfigManager.GetSystemServiceConfig();
            height.Height = model.Height;
            height.isMetric = model.IsMetric;
            height.Gravity = model.Gravity;
            height.Density = model.Density;
            // The incoming temperature is in the unit named by TemperatureUnitId and is converted
            // to Celsius. With the next line, the saved value is therefore always in Celsius,
            // which GetModuleHeightCorrection relies on when it converts back for display.
            height.TemperatureValue = TemperatureUnit.ConvertToCelsius(model.Temperature,
                Units.GetUnitById(model.TemperatureUnitId) as TemperatureUnit);
            height.TemperatureUnit = TemperatureUnit.C;

            // The edited config object is handed back to UserConfigManager to be saved. The reply
            // is true whenever no exception is thrown.
            UserConfigManager.SetSystemServiceConfig(height);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// 获取模块高度校正参数（注：应仅用于服务页）
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngHeightCorrection GetModuleHeightCorrection(NngCommMsg arg)
        {
            CalibrationHeightCorrection height = UserConfigManager.GetSystemServiceConfig();

            NngHeightCorrection model = new NngHeightCorrection();
            // Enabled is always reported as true, whatever the stored config holds.
            model.Enabled = true;
            model.IsMetric = height.isMetric;
            model.Height = height.Height;
            model.Density = height.Density;
            model.Gravity = height.Gravity;

            PersonalizationConfig pConfig = UserConfigManager.GetPersonalizationConfig();
            // Temperature_Celsius returns the stored Celsius value unchanged, while Temperature is
            // converted to the user's personalization unit. For example, a stored 20 with a
            // Fahrenheit unit is reported as 68.
            model.Temperature_Celsius = height.TemperatureValue;
            model.Temperature = TemperatureUnit.ConvertFromCelsius(height.TemperatureValue, pConfig.TUnit);
            // The allowed range is fixed at 0 to 50 °C and converted to the display unit, rounded
            // to two decimals. With Fahrenheit this gives 32 and 122.
            model.TemperatureLowerLimit = Math.Round(TemperatureUnit.ConvertFromCelsius(0, pConfig.TUnit), 2);
            model.TemperatureUpperLimit = Math.Round(TemperatureUnit.ConvertFromCelsius(50, pConfig.TUnit), 2);
            model.TemperatureUnitId = pConfig.TUnit.Id;
            model.TemperatureUnitText = pConfig.TUnit.Name;
            return model;
        }


        /// <summary>
        /// 设置当前模块索引号
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetCurrentModuleIndex(NngCommMsg msg)
        {
            NngIntgerModel model = msg.GetNngModel<NngIntgerModel>();
            var rsult = false;
            var pm = ServiceManager.GetPressureModuleByModuleIndex(model.IntgerValue);
            // The request only succeeds when the module exists, is online, and its selected
            // functional item's LogicalId is among the controller's controllable items. In every
            // other case false is returned and nothing changes.
            if (pm != null && pm.IsOnline
                && ServiceManager.Controller.ControlableFuncItems!.Any(o => o.LogicalId ==
                                        pm.Channel.SelectedFunctionalItem.LogicalId))
            {
                // The index itself is not stored. The selection is made through the logical id of
                // the module's currently selected functional item.
                rsult = SetRangeSelectedIndex(pm.Channel.SelectedFunctionalItem.LogicalId);
            }
            return new NngBooleanModel(rsult);
        }

        /// <summary>
        /// 获取当前模块索引号
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngIntgerModel GetCurrentModuleIndex(NngCommMsg msg)
        {
            // The module of the controller's selected controlling item is used. The `as` cast
            // yields null if that module is not a TelveriaPressureModule, and the null is passed
            // on to GetBoardPMTypeByPM.
            TelveriaPressureModule pm =
                ServiceManager.Controller.SelectedControllingFuncItem!.Channel.Module as TelveriaPressureModule;
            var model = ServiceManager.GetBoardPMTypeByPM(pm);
            // The reply is the board module type cast to int, not a position in a list.
            return new NngIntgerModel((int)model);
        }

        /// <summary>
        /// 获取当前量程页（条目）的系统单位
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngUnits GetCurrentRangeUnits(NngCommMsg msg)
        {
            // Same as GetRangeUnits(msg), except the item comes from the controller selection
            // instead of an id in the request.
            return GetRangeUnits(ServiceManager.Controller.SelectedControllingFuncItem!);
        }
        /// <summary>
        /// 设置当前量程页（条目）使用的系统单位
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetCurrentRangeUnit(NngCommMsg msg)
        {
            NngIntgerModel para = msg.GetNngModel<NngIntgerModel>();
            // Uses the controller's current item, so the unit rules in
            // SetRangeUnit(PressureFunctionalItem, int) decide whether only this module or every
            // controllable module changes.
            var result = SetRangeUnit(ServiceManager.Controller.SelectedControllingFuncItem!, para.IntgerValue);
            return new NngBooleanModel(result);
        }

        /// <summary>
        /// 获取量程页（条目）的系统单位
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngUnits GetRangeUnits(NngCommMsg msg)
        {
            var model = new NngUnits();
            NngStringModel para = msg.GetNngModel<NngStringModel>();
            // The id lookup can return null. The helper then returns an empty NngUnits, so the
            // empty model created above is simply replaced.
            var pf = GetPressureFunctionalItemById(para.StringValue);
            model = GetRangeUnits(pf);
            return model;
        }

        /// <summary>
        /// 设置量程页（条目）使用的系统单位
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetRangeUnit(NngCommMsg msg)
        {
            NngSetUnit para = msg.GetNngModel<NngSetUnit>();
            // If RangeId matches no online item, pf is null and SetRangeUnit returns false through
            // its null-conditional module check.
            var pf = GetPressureFunctionalItemById(para.RangeId);
            var result = SetRangeUnit(pf, para.UnitId);
            return new NngBooleanModel(result);
        }

        /// <summary>
        /// 获取当前量程页（条目）的小数位
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngIntgerModel GetCurrentRangeDecimals(NngCommMsg msg)
        {
            // Decimals come from the controller as a whole, not from the digits of a particular
            // functional item.
            var model = new NngIntgerModel(ServiceManager.Controller.Decimals);
            return model;
        }

        /// <summary>
        /// 获取单位
        /// </summary>
        /// <param name="pfunctionalItem"></param>
        /// <returns></returns>
        private static NngUnits GetRangeUnits(PressureFunctionalItem pfunctionalItem)
        {
            var model = new NngUnits();

            // A null item yields an empty list with SelectedUnitId left at its default.
            if (pfunctionalItem == null) return model;
            model.SelectedUnitId = pfunctionalItem.PUnit.Id;

            // When the module is offline, every listed unit is enabled. When it is online, each
            // unit is enabled only if the item's range accepts it (IsQualifiedPressureUnit).
            var isOnline = pfunctionalItem.Channel.Module.IsOnline;

            PersonalizationConfig p = UserConfigManager.GetPersonalizationConfig();
            // If the user has configured no units, the list is the default units followed by every
            // registered unit with a negative Id. Otherwise it is only the configured units, in
            // the configured order.
            if (p.PUnitCollection.Count < 1)
            {
                PressureUnit[] list = PressureUnit.GetDefaultUnits(false);

                foreach (PressureUnit pu in list)
                {
                    model.Units.Add(new NngUnit()
                    {
                        Id = pu.Id,
                        Name = pu.Name,
                        CommunicationName = pu.CommunicationName,
                        Enable = isOnline ? pfunctionalItem.PRange.IsQualifiedPressureUnit(pu) : true,
                        IsConfig = true,
                        IsCustomized=pu.IsCustomized
                    });
                }

                // Units with a negative Id are appended after the default list, with IsCustomized
                // copied from each unit.
                foreach (PressureUnit pu in Obdalio.Core.PressureUnit.Collection.Where(o => o.Id < 0))
                {
                    model.Units.Add(new NngUnit()
                    {
                        Id = pu.Id,
                        Name = pu.Name,
                        CommunicationName = pu.CommunicationName,
                        Enable = isOnline ? pfunctionalItem.PRange.IsQualifiedPressureUnit(pu) : true,
                        IsConfig = true,
                        IsCustomized=pu.IsCustomized
                    });
                }
            }
            else
            {
                var units = Obdalio.Core.PressureUnit.Collection;
                // PUnitCollection stores ids as strings, matched against each unit's
                // Id.ToString(). Ids with no registered unit are skipped silently, and a repeated
                // id produces a repeated entry.
                foreach (var id in p.PUnitCollection)
                {
                    var unit = units.FirstOrDefault(o => o.Id.ToString() == id);
                    if (unit != null)
                    {
                        model.Units.Add(new NngUnit()
                        {
                            Id = unit.Id,
                            Name = unit.Name,
                            CommunicationName = unit.CommunicationName,
                            Enable = isOnline ? pfunctionalItem.PRange.IsQualifiedPressureUnit(unit) : true,
                            IsConfig = true,
                            IsCustomized=unit.IsCustomized
                        });
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// 设置单位
        /// </summary>
        /// <param name="pfunctionalItem"></param>
        /// <param name="unitId"></param>
        /// <returns></returns>
        private static bool SetRangeUnit(PressureFunctionalItem pfunctionalItem, int unitId)
        {
            // A null item, a null channel, or a module that is not a TelveriaPressureModule ends
            // with false, as does an offline module.
            var module = pfunctionalItem?.Channel?.Module as TelveriaPressureModule;
            if (module == null || !module.IsOnline)
            {
                return false;
            }

            PressureUnit targetUnit = (PressureUnit)Units.GetUnitById(unitId);

            var result = false;
            // Only this module changes when range selection is Manual, when the module is not one
            // of the board's controllable modules, or when the board is liquid control. Otherwise
            // (automatic range selection, non-liquid board, module controllable) the unit is
            // applied to every controllable module.
            if (!(ServiceManager.Controller.ControlOption.RangeSelectionMode != RangeSelectionMode.Manual
                && ServiceManager.Controller.Board.ControllableModules.FirstOrDefault(o => o == module) != null)
                || ServiceManager.Controller.Board.IsLiquidControl)
            {
                TelveriaPressureModule pm = pfunctionalItem.Channel.Module as TelveriaPressureModule;

                // The change is all-or-nothing: if any range on this module cannot use the target
                // unit, nothing is changed and false is returned.
                if (pm.Channel.PressureFunctionalItems.FirstOrDefault(o => !o.PRange.IsQualifiedPressureUnit(targetUnit))
                    != null)
                {
                    return false;
                }

                // Each item keeps its pressure type and digits and only the unit changes. Module
                // config is saved only for items whose SetParameters call succeeded.
                foreach (var pf in pm.Channel.PressureFunctionalItems)
                {
                    result = pf.SetParameters(pf.PType, targetUnit, pf.Digits);
                    if (result)
                    {
                        //保存模块参数(系统单位，小数位)
                        ModuleConfigHelper.SaveModuleConfig(pf);
                    }
                }
            }
            else
            {
                // Every controllable module is checked before any of them is changed, so a single
                // unqualified range aborts the whole change.
                foreach (var cm in ServiceManager.Controller.Board.ControllableModules)
                {
                    if (cm.Channel.PressureFunctionalItems.FirstOrDefault(o => !o.PRange.IsQualifiedPressureUnit(targetUnit))
                        != null)
                    {
                        return false;
                    }
                }

                foreach (var cm in ServiceManager.Controller.Board.ControllableModules)
                {
                    foreach (var pf in cm.Channel.PressureFunctionalItems)
                    {
                        result = pf.SetParameters(pf.PType, targetUnit, pf.Digits);
                        if (result)
                        {
                            //保存模块参数(系统单位，小数位)
                            ModuleConfigHelper.SaveModuleConfig(pf);
                        }
                    }
                }
            }

            // The result is that of the last SetParameters call. If there were no items it stays
            // false, and a failing last item makes it false even if earlier items succeeded.
            return result;
        }

        /// <summary>
        /// 获取自定义单位列表
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngCustomPressureUnitList GetCustomPressureUnitList(NngCommMsg msg)
        {
            var model = new NngCustomPressureUnitList();

            try
            {
                // The unit list of the current item is used only to mark which custom unit is
                // selected (IsUsed).
                var unitList = GetRangeUnits(ServiceManager.Controller.SelectedControllingFuncItem!);

                CustomPressureUnitConfig p = UserConfigManager.GetCustomPressureUnitConfig();

                foreach (CustomPressureUnit cp in p.CustomUnits)
                {
                    model.List.Add(new NngCustomPressureUnit()
                    {
                        Id = cp.Id,
                        Name = cp.Name,
                        RefId = cp.RefUnit.Id,
                        RefName = cp.RefUnit.Name,
                        Factor = cp.Factor,
                        IsUsed = unitList.SelectedUnitId == cp.Id,
                        RefFactor = cp.RefFactor
                    });
                }
            }
            catch (Exception)
            {
                // Any exception returns null rather than a partly filled list.
                return null;
            }

            return model;
        }

        /// <summary>
        /// 设置自定义单位
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngResultModel SetCustomPressureUnit(NngCommMsg msg)
        {
            try
            {
                NngCustomPressureUnit para = msg.GetNngModel<NngCustomPressureUnit>();

                CustomPressureUnitConfig config = UserConfigManager.GetCustomPressureUnitConfig();

                // Only an existing custom unit can be edited. An unknown Id returns
                // CustomPUnit_NotFound before anything changes.
                var pos = config.CustomUnits.FindIndex(o => o.Id == para.Id);

                if (pos < 0)
                {
                    return new NngResultModel(false, APIResultCode.CustomPUnit_NotFound);
                }

                // The name must be unique across all pressure units, not counting the unit itself.
                // A clash returns CustomPUnit_SameNameExist.
                var unit = ServiceManager.GetAllPUnitCollection().FirstOrDefault(o => o.Id != para.Id && o.Name == para.Name);
                if (unit != null)
                {
                    return new NngResultModel(false, APIResultCode.CustomPUnit_SameNameExist);
                }

                // The entry is replaced in place at the same position. The Id is narrowed to short
                // and the reference unit is resolved from RefId.
                config.CustomUnits[pos] = new CustomPressureUnit((short)para.Id, para.Name,
                                            (PressureUnit)Units.GetUnitById(para.RefId), para.Factor, para.RefFactor);

                // 删除用户原自定义单位
                PressureUnit.RemoveCustomUnits();

                // The registry is rebuilt from the whole config list, so the edited unit replaces
                // its old version. Each unit's factor is Factor / RefFactor, e.g. Factor 1000 with
                // RefFactor 1 registers 1000, and Factor 1 with RefFactor 4 registers 0.25.
                List<PressureUnit> list = new List<PressureUnit>();
                foreach (CustomPressureUnit cp in config.CustomUnits)
                {
                    list.Add(new PressureUnit(cp.Id, cp.Name, cp.RefUnit,cp.Factor / cp.RefFactor) { IsCustomized=true});
                }

                PressureUnit.RegisterCustomUnits(list.ToArray());

                // The config is saved only after the registry has been rebuilt.
                UserConfigManager.SetCustomPressureUnitConfig(config);

                // GetCustomPressureUnitList ignores its argument, so null is passed. The refreshed
                // list, with IsUsed flags, is then published to subscribers.
                var model = GetCustomPressureUnitList(null);

                SystemPubService.PressureCustomUnitChanged(model);
            }
            catch (Exception)
            {
                // Any exception returns false without a result code.
                return new NngResultModel(false);
            }

            return new NngResultModel(true);
        }

        /// <summary>
        /// 获取当前量程页（条目）的系统速率单位
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngUnits GetRateUnits(NngCommMsg msg)
        {
            var model = new NngUnits();

            try
            {
                // Every registered rate unit is listed and enabled. The selected one is the unit
                // in the personalization config.
                var units = RateUnit.Collection;
                PersonalizationConfig p = UserConfigManager.GetPersonalizationConfig();
                foreach (RateUnit ru in units)
                {
                    model.Units.Add(new NngUnit() { Id = ru.Id, Name = ru.Name, Enable = true, IsConfig = true });
                }

                model.SelectedUnitId = p.RUnit.Id;
            }
            catch
            {
                // Any exception returns null instead of a partial list.
                return null;
            }

            return model;
        }

        /// <summary>
        /// 设置当前量程页（条目）的系统速率单位
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetRateUnit(NngCommMsg msg)
        {
            bool rt = false;
            try
            {
                NngSetupParameters para = msg.GetNngModel<NngSetupParameters>();

                PersonalizationConfig p = UserConfigManager.GetPersonalizationConfig();
                // The "Id" value is parsed as an int. A missing key, a non-numeric value or a unit
                // that is not a RateUnit throws, and the reply is false.
                p.RUnit = (RateUnit)Units.GetUnitById(int.Parse(para.Parameters["Id"]));
                UserConfigManager.SetPersonalizationConfig(p);
                // rt becomes true only after the config has been saved without an exception.
                rt = true;
            }
            catch (Exception)
            {
                return new NngBooleanModel(false);
            }

            return new NngBooleanModel(rt);
        }

        /// <summary>
        /// 获取压力功能条目
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private static PressureFunctionalItem GetPressureFunctionalItemById(string id)
        {
            PressureFunctionalItem pfunctionalItem = null;

            // On a liquid board the search order is IPMH, then the first external module, then the
            // ATM reference module. On a gas board it is IPMH, IPML, the first external module,
            // then the ATM reference module. Only online modules are searched, ids are compared as
            // strings, and the first match wins.
            var board = ServiceManager.Controller.Board as LiquidControlBoard;

            if (board != null)
            {
                if (board.IPMH.IsOnline)
                {
                    pfunctionalItem =
                    board.IPMH.Channel.PressureFunctionalItems.FirstOrDefault(o => o.Id.ToString() == id);
                    if (pfunctionalItem != null) return pfunctionalItem;
                }

                if (board.IsExternalModuleOnline)
                {
                    pfunctionalItem =
                    board.ExternalModules[0].Channel.PressureFunctionalItems.FirstOrDefault(o => o.Id.ToString() == id);
                    if (pfunctionalItem != null) return pfunctionalItem;
                }

                if (board.ATMRefModule.IsOnline)
                {
                    pfunctionalItem =
                    board.ATMRefModule.Channel.PressureFunctionalItems.FirstOrDefault(o => o.Id.ToString() == id);
                    if (pfunctionalItem != null) return pfunctionalItem;
                }
            }
            else
            {
                // Any board that is neither liquid nor gas gives null.
                var board2 = ServiceManager.Controller.Board as GasControlBoard;
                if (board2 != null)
                {
                    if (board2.IPMH.IsOnline)
                    {
                        pfunctionalItem =
                        board2.IPMH.Channel.PressureFunctionalItems.FirstOrDefault(o => o.Id.ToString() == id);
                        if (pfunctionalItem != null) return pfunctionalItem;
                    }

                    if (board2.IPML.IsOnline)
                    {
                        pfunctionalItem =
                        board2.IPML.Channel.PressureFunctionalItems.FirstOrDefault(o => o.Id.ToString() == id);
                        if (pfunctionalItem != null) return pfunctionalItem;
                    }

                    if (board2.IsExternalModuleOnline)
                    {
                        pfunctionalItem =
                        board2.ExternalModules[0].Channel.PressureFunctionalItems.FirstOrDefault(o => o.Id.ToString() == id);
                        if (pfunctionalItem != null) return pfunctionalItem;
                    }

                    if (board2.ATMRefModule.IsOnline)
                    {
                        pfunctionalItem =
                        board2.ATMRefModule.Channel.PressureFunctionalItems.FirstOrDefault(o => o.Id.ToString() == id);
                        if (pfunctionalItem != null) return pfunctionalItem;
                    }
                }
            }

            // Execution only reaches here without a match, so the value returned is null.
            return pfunctionalItem;
        }

        /// <summary>
        /// 获取压力功能条目的状态
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngMeasureSetupInfo GetMeasureSetupInfo(NngCommMsg msg)
        {
            NngStringModel para = msg.GetNngModel<NngStringModel>();

            // An unknown id passes null on to GetNngMeasureSetupInfo.
            var pfunctionalItem = GetPressureFunctionalItemById(para.StringValue);
            return GetNngMeasureSetupInfo(pfunctionalItem);
        }


        // 获取模块信息
        private static NngModuleInfo GetModuleInfoByIndex(NngCommMsg msg)
        {
            NngIntgerModel para = msg.GetNngModel<NngIntgerModel>();
            var model = new NngModuleInfo();
            // An index with no module returns an NngModuleInfo left at its defaults.
            var pm = ServiceManager.GetPressureModuleByModuleIndex(para.IntgerValue);
            if (pm != null)
            {
                // Type, stability and pressure value come from the selected functional item, while
                // range text, URV, LRV and unit come from the channel's UnionRange.
                var pf = pm.Channel.SelectedPressureFunctionalItem;
                model.PressureType = pf.PType;
                model.IsOnline = pm.IsOnline;
                model.SN = pm.SN;
                model.Version = pm.SWVersion.Text;
                model.IsMultirange = pm.Channel.IsMultirange;
                model.IsStabled = pf.IsStabled;
                model.PressurValue = pf.VarMgr.Ref.PV.Value;
                model.PressurValueText = pf.VarMgr.Ref.PV.ValueText;
                model.MeasureSetupInfo = GetNngMeasureSetupInfo(pf);
                model.RangeText = pm.Channel.UnionRange.RangeText;
                model.URV = pm.Channel.UnionRange.URV;
                model.LRV = pm.Channel.UnionRange.LRV;
                model.PUnitId = pm.Channel.UnionRange.Unit.Id;

                // Auto-range items are left out, so only fixed ranges are listed, each with its
                // accuracy as text.
                foreach (var item in
                    pm.Channel.PressureFunctionalItems.Where(o => !(o is PressureFunctionalItem_AutoRange)))
                {
                    model.Ranges.Add(new NngModuleRange() { RangeText = item.RangeText, Accuracy = item.InnerRange.Accuracy.ToString() });
                }
            }

            return model;
        }

    }
}
