/*
 * Handles measurement-setup messages for pressure modules and some personalization settings.
 * Setters take an NngCommMsg, find the target functional item or module, write unit, resolution or
 * filter settings to it, and answer with an NngBooleanModel. GetNngMeasureSetupInfo builds the
 * reply for one functional item: the board's online modules, then the item's unit, resolution and
 * filter, with electrical digit options merged in. CreateMeasureSetupInfoModule works out each
 * module's widest configured range and its live device range. InitHandler_Personalization
 * registers the volume, time, display, language and pressure-unit handlers with RepService.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Gas;
using IXVOTRA.BLL.Controller.Gas.Board;
using IXVOTRA.BLL.Controller.Liquid;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.NngService.ConfigHelper;
using IXVOTRA.Common;
using IXVOTRA.Common.Enum;
using IXVOTRA.ConfigCenter;
using IXVOTRA.ConfigCenter.Config;
using IXVOTRA.ConfigCenter.Config.Electrical;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Module;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Obdalio.Business;
using Obdalio.Business.Config;
using Obdalio.Business.PressureModule;
using Obdalio.Business.Pressure;
using Obdalio.Business.ProcessFunctions;
using Obdalio.Core;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.DotNetEx;
using SysPressureType = Obdalio.Core.PressureType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVOTRA.BLL.NngService
{

    internal partial class RepMgr
    {
        private static NngBooleanModel SetModuleInfoByIndex(NngCommMsg msg)
        {
            // The module is found by its board index from the message; an unknown index gives a
            // false reply and changes nothing.
            var moduleInfo = msg.GetNngModel<NngModuleInfo>();
            var module = ServiceManager.GetPressureModuleByModuleIndex(moduleInfo.ModuleIndex);
            if (module != null)
            {
                var pfi = module.Channel.SelectedPressureFunctionalItem;

                /*将计量设置切参参数更改到模块上*/
                SetRangeUnit(pfi, moduleInfo.MeasureSetupInfo.UnitId);
                // Converts between the two pressure-type enums by name, so a message value whose
                // name does not exist in the system enum makes Enum.Parse throw.
                var ptype = (SysPressureType)SysPressureType.Parse(typeof(SysPressureType), moduleInfo.PressureType.ToString());
                // pfi.PUnit is read after SetRangeUnit has run, so SetParameters receives whatever
                // unit that call left on the item, together with the requested pressure type and
                // resolution.
                pfi.SetParameters(ptype, pfi.PUnit, moduleInfo.MeasureSetupInfo.Resolution);  //moduleInfo.MeasureSetupInfo.Resolution单位由int变成了float
                // Unlike SetRangeFilter, this changes only the selected functional item and does
                // not call ModuleConfigHelper to save it.
                var filterConfig = pfi.FuncMgr.configHelper.GetFilterConfig();
                filterConfig.Enable = moduleInfo.MeasureSetupInfo.Filter.Enabled;
                // Average maps to SelfAdaption and every other message filter type maps to Manual.
                filterConfig.FilterType = (moduleInfo.MeasureSetupInfo.Filter.FilterType == NngFilterType.Average) ? FilterType.SelfAdaption : FilterType.Manual;
                filterConfig.FirstOrderFilterFactor = (float)moduleInfo.MeasureSetupInfo.Filter.FirstOrderFilterFactor;
                filterConfig.FilterTimeSeconds = (float)moduleInfo.MeasureSetupInfo.Filter.FilterTime;
                pfi.FuncMgr.configHelper.SetFilterConfig(filterConfig);
                return new NngBooleanModel(true);
            }
            return new NngBooleanModel(false);
        }


        private static bool SetNngMeasureSetupInfo(PressureFunctionalItem pfunctionalItem, NngMeasureSetupInfo setupInfo)
        {
            return false;
        }

        /// <summary>
        /// 获取计量设置信息(计量单位，计量范围，显示精度，滤波)
        /// </summary>
        /// <returns></returns>
        private static NngMeasureSetupInfo GetNngMeasureSetupInfo(PressureFunctionalItem pfunctionalItem)
        {
            // Stays null unless the pressure part or the electrical part below fills it, so the
            // caller can get null back.
            NngMeasureSetupInfo nngMeasureSetupInfo = null;
            // Gives null when the item is null, and an empty list when the controller is neither
            // liquid nor gas; both skip the pressure block.
            var modules = GetBoardMeasureSetupInfoModules(pfunctionalItem);
            if (pfunctionalItem != null && modules != null && modules.Count > 0)
            {
                nngMeasureSetupInfo = new NngMeasureSetupInfo();
                nngMeasureSetupInfo.Modules = modules;
                var unit = pfunctionalItem.PUnit;

                var ptype = pfunctionalItem.PType;
                var punit = pfunctionalItem.PUnit;
                //AAE000-270 将单位修改为4.0显示的是MPa，点击单位的时候显示MPa.a，显示高亮显示MPa.a(压力类型设置为绝对) 25.02.13
                string unitText = (ptype == PressureType.Absolute && punit.PUnitType == PressureUnitType.Gauge) ? $"{unit.Name}.a" : unit.Name;

                nngMeasureSetupInfo.PType = pfunctionalItem.PType;
                nngMeasureSetupInfo.UnitId = unit.Id;
                nngMeasureSetupInfo.UnitText = unitText;
                nngMeasureSetupInfo.Resolution = pfunctionalItem.Digits;
                nngMeasureSetupInfo.RangeText = pfunctionalItem.RangeText;

                nngMeasureSetupInfo.Decimals = pfunctionalItem.Decimals;/*添加显示小数点*/

                var filter = new NngFilter();
                FilterConfig fc = pfunctionalItem.FuncMgr.configHelper.GetFilterConfig();
                filter.RangeId = pfunctionalItem.Id.ToString();
                filter.Enabled = fc.Enable;
                // Read-back mapping: SelfAdaption is reported as Average and any other stored type
                // as FirstOrder.
                filter.FilterType = (fc.FilterType == FilterType.SelfAdaption ? NngFilterType.Average : NngFilterType.FirstOrder);
                filter.FirstOrderFilterFactor = fc.FirstOrderFilterFactor;
                // The cast to int drops the fractional part, so a stored 2.7 s is reported as 2.
                filter.FilterTime = (int)fc.FilterTimeSeconds;
                nngMeasureSetupInfo.Filter = filter;

                // When the channel's module is not a TelveriaPressureModule, the 'as' cast passes
                // null to GetBoardPMTypeByPM.
                nngMeasureSetupInfo.BoardPMType = ServiceManager
                          .GetBoardPMTypeByPM(pfunctionalItem.Channel.Module as TelveriaPressureModule);
            }

            /*2024-06-04 合并电气设置项的消息(20240602项目任务察看)*/
            var electricals = Electrical.ElectricalManager.Instance.GetElectricals();
            // Electrical settings are added even when the pressure part was skipped, in which case
            // a bare NngMeasureSetupInfo is created to carry them.
            if (electricals != null && electricals.Count > 0)
            {
                if (nngMeasureSetupInfo == null)
                    nngMeasureSetupInfo = new NngMeasureSetupInfo();

                var elecricalConfig = UserConfigManager.GetElectricalConfig();
                NngElectricalMeasureSetupInfo nngElectricalMeasureSetupInfo = new NngElectricalMeasureSetupInfo();
                nngElectricalMeasureSetupInfo.CategorySetupInfoList = new List<NnsgElectricalMeasureCategorySetupInfo>();

                // Each of the three electrical categories offers the same digit choices, 5, 6 and
                // 7, with the current choice read from the user's electrical config.
                nngElectricalMeasureSetupInfo.CategorySetupInfoList.Add(new NnsgElectricalMeasureCategorySetupInfo()
                {
                    Category = ElectricalCategory._22mA,
                    DigtalsList = new List<int>(){5, 6, 7},
                    CurrentDigitals = elecricalConfig.Digitals_22mA
                });
                nngElectricalMeasureSetupInfo.CategorySetupInfoList.Add(new NnsgElectricalMeasureCategorySetupInfo()
                {
                    Category = ElectricalCategory._10V,
                    DigtalsList = new List<int>() { 5,6,7 },
                    CurrentDigitals = elecricalConfig.Digitals_10V
                });
                nngElectricalMeasureSetupInfo.CategorySetupInfoList.Add(new NnsgElectricalMeasureCategorySetupInfo()
                {
                    Category = ElectricalCategory._1V,
                    DigtalsList = new List<int>() { 5,6,7 },
                    CurrentDigitals = elecricalConfig.Digitals_1V
                });
                // Attached only when at least one electrical exists; otherwise
                // ElectricalMeasureSetupInfo is left unset.
                nngMeasureSetupInfo.ElectricalMeasureSetupInfo = nngElectricalMeasureSetupInfo;
            }
            return nngMeasureSetupInfo;
        }


        private static List<NngMeasureSetupInfoModule> GetBoardMeasureSetupInfoModules(
            PressureFunctionalItem pfunctionalItem)
        {
            // A null item gives null, not an empty list, and the caller treats both as "no
            // modules".
            if (pfunctionalItem == null) return null;
            var list = new List<NngMeasureSetupInfoModule>();
            // Which modules can appear depends on the controller type: the liquid board reports
            // PMH, the first external module and the atmospheric reference; the gas board adds
            // PML.
            if (ServiceManager.Controller is LiquidController)
            {
                // Only online modules are listed. A module is flagged Selected when its channel
                // holds a functional item with the same Id as the requested one.
                if (LiquidControlBoard.Instance.IPMH.IsOnline)
                    list.Add(CreateMeasureSetupInfoModule(
                        LiquidControlBoard.Instance.IPMH,
                        BoardPMType.PMH,
                        LiquidControlBoard.Instance.IPMH.Channel.PressureFunctionalItems.FirstOrDefault(
                            o => o.Id == pfunctionalItem.Id) != null));
                // Only ExternalModules[0] is reported, even though the board exposes a collection.
                if (LiquidControlBoard.Instance.IsExternalModuleOnline)
                    list.Add(CreateMeasureSetupInfoModule(
                        LiquidControlBoard.Instance.ExternalModules[0],
                        BoardPMType.ExtA,
                        LiquidControlBoard.Instance.ExternalModules[0].Channel.PressureFunctionalItems
                            .FirstOrDefault(o => o.Id == pfunctionalItem.Id) != null));
                // The atmospheric reference module is reported as ATM when it is inner and as
                // BPM otherwise.
                if (LiquidControlBoard.Instance.ATMRefModule.IsOnline)
                    list.Add(CreateMeasureSetupInfoModule(
                        LiquidControlBoard.Instance.ATMRefModule,
                        LiquidControlBoard.Instance.ATMRefModule.IsInnerModule ? BoardPMType.ATM : BoardPMType.BPM,
                        LiquidControlBoard.Instance.ATMRefModule.Channel.PressureFunctionalItems.FirstOrDefault(
                            o => o.Id == pfunctionalItem.Id) != null));

            }
            else if (ServiceManager.Controller is GasController)
            {
                // Same pattern as the liquid branch, with IPML as an extra internal module.
                if (GasControlBoard.Instance.IPMH.IsOnline)
                    list.Add(CreateMeasureSetupInfoModule(
                        GasControlBoard.Instance.IPMH,
                        BoardPMType.PMH,
                        GasControlBoard.Instance.IPMH.Channel.PressureFunctionalItems.FirstOrDefault(
                            o => o.Id == pfunctionalItem.Id) != null));
                if (GasControlBoard.Instance.IPML.IsOnline)
                    list.Add(CreateMeasureSetupInfoModule(
                        GasControlBoard.Instance.IPML,
                        BoardPMType.PML,
                        GasControlBoard.Instance.IPML.Channel.PressureFunctionalItems.FirstOrDefault(
                            o => o.Id == pfunctionalItem.Id) != null));
                if (GasControlBoard.Instance.IsExternalModuleOnline)
                    list.Add(CreateMeasureSetupInfoModule(
                        GasControlBoard.Instance.ExternalModules[0],
                        BoardPMType.ExtA,
                        GasControlBoard.Instance.ExternalModules[0].Channel.PressureFunctionalItems
                            .FirstOrDefault(o => o.Id == pfunctionalItem.Id) != null));
                if (GasControlBoard.Instance.ATMRefModule.IsOnline)
                    list.Add(CreateMeasureSetupInfoModule(
                        GasControlBoard.Instance.ATMRefModule,
                        GasControlBoard.Instance.ATMRefModule.IsInnerModule ? BoardPMType.ATM : BoardPMType.BPM,
                        GasControlBoard.Instance.ATMRefModule.Channel.PressureFunctionalItems.FirstOrDefault(
                            o => o.Id == pfunctionalItem.Id) != null));
            }

            return list;
        }

        /// <summary>
        /// Builds one module entry: the widest range over all of the channel's functional items, in
        /// the channel unit, plus the range the device currently reports.
        /// </summary>
        public static NngMeasureSetupInfoModule CreateMeasureSetupInfoModule(TelveriaPressureModule pm,
            BoardPMType pmType,
            bool lsSelected)
        {
            /*当前选中模块的低高量程*/
            var lrv = pm.Channel.SelectedFunctionalItem.LRV;
            // The starting bounds come from the selected item and are widened by the loop below.
            var urv = pm.Channel.SelectedFunctionalItem.URV;
            var dec = pm.Channel.SelectedFunctionalItem.Decimals;
            /*当前选中模块的当前单位*/
            var punit = pm.Channel.PUnit;
            // The unit Id and text come from the channel, so every bound below is expressed in the
            // channel's unit.
            var unitId = punit.Id;
            //AAE000-270 将单位修改为4.0显示的是MPa，点击单位的时候显示MPa.a，显示高亮显示MPa.a(压力类型设置为绝对) 25.02.13
            string unitText = (pm.Channel.PType == PressureType.Absolute && pm.Channel.PUnit.PUnitType == PressureUnitType.Gauge) ? $"{pm.Channel.PUnit.Name}.a" : pm.Channel.PUnit.Name;

            /*在当前选中模块的所有量程中找到单位量程的范围最大的量程下高低量程*/
            foreach (var v in pm.Channel.PressureFunctionalItems)
            {
                /*注意单位转换问题*/
                var mlrv = Unit.Convert(v.LRV, v.PUnit, pm.Channel.PUnit);
                // Example: with items of 0 to 10 bar and -1 to 20 bar on a bar channel, the loop
                // ends with lrv -1 and urv 20.
                if (mlrv < lrv)
                {
                    lrv = mlrv;
                }
                var murv = Unit.Convert(v.URV, v.PUnit, pm.Channel.PUnit);
                if (murv > urv)
                {
                    urv = murv;
                }
            }

            // Stay 0 when a multirange device does not answer GetRange.
            double oranLrv = 0;
            double oranUrv = 0;
            /*刷新该模块的实时的量程上下限，以及当前量程条的下下限*/
            if (pm.Channel.IsMultirange)
            {
                // For multirange channels the live range is asked from the device, which reports
                // it in its own unit and pressure type.
                if (pm.PMCommands
                    .GetRange(out float o_range_lrv, out float o_range_urv, out int o_punit_id, out var ptype,
                        out double real_resolution))
                {
                    /*OTE257-24 单位转换的顺序不能变，不然从bar换成psi会出错*/
                    oranLrv = Unit.Convert((double)o_range_lrv, Units.GetUnitById(o_punit_id), pm.Channel.PUnit);
                    oranUrv = Unit.Convert((double)o_range_urv, Units.GetUnitById(o_punit_id), pm.Channel.PUnit);
                    // A 100 kPa offset, converted to the channel unit, reconciles absolute and
                    // gauge readings. Example: a device reporting absolute 100 to 300 kPa on a
                    // gauge kPa channel becomes 0 to 200.
                    if (pm.Channel.PType != ptype &&
                        ptype == SysPressureType.Absolute)
                    {
                        oranLrv -= PressureUnit.ConvertFromKPa(100f, pm.Channel.PUnit);
                        oranUrv -= PressureUnit.ConvertFromKPa(100f, pm.Channel.PUnit);
                    }
                    else if (pm.Channel.PType != ptype &&
                             pm.Channel.PType == SysPressureType.Absolute)
                    {
                        // The reverse case: a gauge device range shown on an absolute channel is
                        // raised by the same 100 kPa.
                        oranLrv += PressureUnit.ConvertFromKPa(100f, pm.Channel.PUnit);
                        oranUrv += PressureUnit.ConvertFromKPa(100f, pm.Channel.PUnit);
                    }

                }

            }
            else
            {
                // Single-range channels use the channel's fixed Range directly, with no device
                // query or type offset.
                oranUrv = pm.Channel.Range.URV;
                oranLrv = pm.Channel.Range.LRV;
            }

            // Both pairs of bounds are rounded to the selected item's number of decimals, the
            // module bounds with Math.Round and the device bounds with XMath.RoundRangeValue.
            return new NngMeasureSetupInfoModule
            {
                PMType = pmType,
                RangeId = pm.Channel.SelectedPressureFunctionalItem.Id.ToString(),
                Selected = lsSelected,
                UnitTex = unitText,
                PUnitId = unitId,
                ModuleLRV = Math.Round(lrv, dec),
                ModuleURV = Math.Round(urv, dec),
                OranLRV = XMath.RoundRangeValue(oranLrv, dec),
                OranURV = XMath.RoundRangeValue(oranUrv, dec),
            };
        }

        /// <summary>
        /// Applies the requested resolution to every functional item of the module that owns the
        /// given range, not just that range.
        /// </summary>
        private static NngBooleanModel SetRangeResolution(NngCommMsg msg)
        {
            var r = msg.GetNngModel<NngSetResolution>();
            var pfunctionalItem = GetPressureFunctionalItemById(r.RangeId);
            bool ret = false;
            if (pfunctionalItem != null)
            {
                var module = pfunctionalItem.Channel.Module as TelveriaPressureModule;
                foreach (var item in module.Channel.PressureFunctionalItems)
                {
                    // ret is overwritten on each pass, so the reply reflects only the last item.
                    // Each item that accepts the new resolution is saved on its own.
                    ret = item.SetParameters(item.PType, item.PUnit, r.Resolution);
                    if (ret) { ModuleConfigHelper.SaveModuleConfig(item); }
                }
            }

            // False when the range Id is unknown or the module has no functional items.
            return new NngBooleanModel(ret);
        }

        /// <summary>
        /// Writes the filter settings to every functional item of the module that owns the given
        /// range and saves each one.
        /// </summary>
        private static NngBooleanModel SetRangeFilter(NngCommMsg msg)
        {

            var f = msg.GetNngModel<NngFilter>();
            var pfunctionalItem = GetPressureFunctionalItemById(f.RangeId);
            bool ret = false;
            if (pfunctionalItem != null)
            {
                var module = pfunctionalItem.Channel.Module as TelveriaPressureModule;
                foreach (var item in module.Channel.PressureFunctionalItems)
                {
                    var filterConfig = item.FuncMgr.configHelper.GetFilterConfig();
                    filterConfig.Enable = f.Enabled;
                    // When the filter is disabled, only Enable changes and the other stored filter
                    // fields keep their previous values.
                    if(f.Enabled)
                    {
                        filterConfig.FilterType = (f.FilterType == NngFilterType.Average) ? FilterType.SelfAdaption : FilterType.Manual;
                        // The maximum delta comes from the board's controlling-stability value and
                        // is always stored in kPa.
                        filterConfig.MaxDelta = ServiceManager.Controller.Board.ControllingStability.StabilityValue;
                        filterConfig.MaxDeltaUnit = PressureUnit.kPa;
                        filterConfig.FirstOrderFilterFactor = (float)f.FirstOrderFilterFactor;
                        filterConfig.FilterTimeSeconds = (float)f.FilterTime;
                    }
                    
                    item.FuncMgr.configHelper.SetFilterConfig(filterConfig);
                    var filter = item.FuncMgr.GetProcessFunction<Obdalio.Business.ProcessFunctions.Filter>();
                    // The extremum-removal mode and its 0.3 parameter are applied to every item,
                    // whether or not the filter is enabled.
                    filter.SetRemoveExtremumMode(FilterRemoveExtremumMode.MaintainTime_Percent, 0.3);
                    ModuleConfigHelper.SaveFilterConfig(item);
                }
                // True whenever the range was found; the per-item steps return no success flag to
                // check.
                ret = true;
            }

            return new NngBooleanModel(ret);
        }

        /// <summary>
        /// Sets the system temperature unit from the "Id" parameter of the message and stores it in
        /// the personalization config.
        /// </summary>
        private static NngBooleanModel SetSystemTemperatureUnit(NngCommMsg msg)
        {
            try
            {
                var r = msg.GetNngModel<NngSetupParameters>();
                var pc = UserConfigManager.GetPersonalizationConfig();
                pc.TUnit = (TemperatureUnit)Units.GetUnitById(int.Parse(r.Parameters["Id"]));
                UserConfigManager.SetPersonalizationConfig(pc);
            }
            catch (Exception)
            {
                // Any exception, such as a missing "Id" key, a non-numeric value, a failed cast or
                // a failed save, becomes a false reply.
                return new NngBooleanModel(false);
            }


            return new NngBooleanModel(true);
        }
        /// <summary>
        /// Lists the selectable temperature units and marks the one in the personalization config
        /// as selected.
        /// </summary>
        private static NngUnits GetTUnits(NngCommMsg arg)
        {
            var ret = new NngUnits();
            try
            {
                var units = TemperatureUnit.Collection;
                var pc = UserConfigManager.GetPersonalizationConfig();
                foreach (var item in units)
                {
                    // These two unit Ids are left out of the list sent back.
                    if (item.Id == 999 || item.Id == 1003)
                        continue;
                    ret.Units.Add(new NngUnit
                    {
                        Id = item.Id,
                        Name = item.Name,
                        Enable = true,
                        IsConfig = true
                    });
                }

                ret.SelectedUnitId = pc.TUnit.Id;
            }
            catch
            {
                // Any failure returns null rather than a partly filled list.
                return null;
            }


            return ret;
        }

        /// <summary>
        /// Each MethodName is tied to its handler here, so this must run before those messages
        /// arrive or they will find no handler.
        /// </summary>
        private static void InitHandler_Personalization()
        {
            RepService.RegisterMessageHandler(MethodName.GetVolumeInfo, GetVolumeInfo);
            RepService.RegisterMessageHandler(MethodName.SetVolume, SetVolume);
            RepService.RegisterMessageHandler(MethodName.SetTouchToneEnable, SetTouchToneEnable);
            RepService.RegisterMessageHandler(MethodName.SetPromptToneEnable, SetPromptToneEnable);
            RepService.RegisterMessageHandler(MethodName.SetOverrangeToneEnable, SetOverrangeToneEnable);
            RepService.RegisterMessageHandler(MethodName.SetPressureSwitchToneEnable, SetPressureSwitchToneEnable);
            RepService.RegisterMessageHandler(MethodName.GetDateTimeFormat, GetDateTimeFormat);
            RepService.RegisterMessageHandler(MethodName.SetDateTimeFormat, SetDateTimeFormat);
            RepService.RegisterMessageHandler(MethodName.SetSystemDate, SetSystemDate);
            RepService.RegisterMessageHandler(MethodName.GetSystemDate, GetSystemDate);
            RepService.RegisterMessageHandler(MethodName.SetSystemTime, SetSystemTime);
            RepService.RegisterMessageHandler(MethodName.GetSystemTime, GetSystemTime);
            RepService.RegisterMessageHandler(MethodName.SetTimeZone, SetTimeZone);
            RepService.RegisterMessageHandler(MethodName.SetBright, SetSystemBright);
            RepService.RegisterMessageHandler(MethodName.GetBright, GetSystemBright);
            RepService.RegisterMessageHandler(MethodName.GetTheme, GetTheme);
            RepService.RegisterMessageHandler(MethodName.SetTheme, SetTheme);
            RepService.RegisterMessageHandler(MethodName.GetLanguage, GetLanguage);
            RepService.RegisterMessageHandler(MethodName.SetLanguage, SetLanguage);
            RepService.RegisterMessageHandler(MethodName.GetLanguages, GetLanguages);
            RepService.RegisterMessageHandler(MethodName.GetAllPressureUnits, GetAllPressureUnits);
            RepService.RegisterMessageHandler(MethodName.GetPressureUnitsConfig, GetPressureUnitsConfig);
            RepService.RegisterMessageHandler(MethodName.SetPressureUnitsConfig, SetPressureUnitsConfig);
            RepService.RegisterMessageHandler(MethodName.ResetPressureUnitsConfig, RestPressureUnitsConfig);//压力单位单位恢复出厂配置
            RepService.RegisterMessageHandler(MethodName.SetWarningWindowSetting, SetWarningWindowSetting);
        }
        /// <summary>
        /// Copies the sound settings from the personalization config; OverrangeToneEnable is taken
        /// from the EnableAlarmTone setting.
        /// </summary>
        private static NngVolumeInfo GetVolumeInfo(NngCommMsg msg)
        {
            var volumeInfo = new NngVolumeInfo();
            var pc = UserConfigManager.GetPersonalizationConfig();

            volumeInfo.Volume = pc.VolumeValue;
            volumeInfo.TouchToneEnable = pc.EnableTouchTone;
            volumeInfo.PromptToneEnable = pc.EnablePromptTone;
            volumeInfo.OverrangeToneEnable = pc.EnableAlarmTone;
            volumeInfo.PressureSwitchToneEnable = pc.EnablePressureSwitchTone;
            return volumeInfo;
        }

    }
}
