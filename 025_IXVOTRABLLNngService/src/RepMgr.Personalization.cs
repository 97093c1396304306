/*
 * Request handlers in the partial RepMgr class that answer NNG messages. Most unpack a typed model
 * from the NngCommMsg with GetNngModel and return an Nng reply model. The personalization setters
 * share one pattern: load PersonalizationConfig from UserConfigManager, change fields, then save
 * it back; some also push the value to the live system or to SoundManager. The clock, time-zone
 * and brightness handlers act on the device first and persist only afterwards, if at all. The
 * language handlers keep the user config and the manufacturer ProductFeatureConfig in step. The
 * Remote group registers its handlers with RepService, forwards raw commands to boards, and
 * brackets calibration runs by setting the board's LiveDataRunningMode before a start and clearing
 * it after a successful stop.
 */
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.BLL.Controller;
using IXVOTRA.BLL.Controller.Gas;
using Obdalio.Message.NNG.CommMsg;
using IXVOTRA.ConfigCenter;
using System;
using System.Collections.Generic;
using System.Linq;
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel.SysData;
using IXVOTRA.BLL.Controller.Liquid.Board;
using IXVOTRA.BLL.App;
using IXVOTRA.NngComm.BusinessModel.Module;
using Obdalio.Core;
using Obdalio.OS;
using Obdalio.OS.Native;
using Obdalio.Diagnosis;
using Obdalio.Platform.Elsaro;
using Obdalio.Business.PressureModule;
using IXVOTRA.NngComm.BusinessModel.Remote;
using IXVOTRA.NngComm.BusinessModel.Controller;
using IXVOTRA.BLL.Controller.Liquid;
using BLLEntity = IXVOTRA.BLL.AuthoriaztionManager.AuthorizationExpirationManager;
using IXVOTRA.Platform;
using Obdalio.Log;
using Obdalio.DotNetEx;
using IXVOTRA.ConfigCenter.Config;
using Obdalio.Platform.Elsaro.Fan;
using Obdalio.Windows.Devices;
using System.Reflection;
using IXVOTRA.Common;

namespace IXVOTRA.BLL.NngService
{
    partial class RepMgr
    {
        #region 个性化设置

        /// <summary>
        /// Applies the level to the system first. Only if SetSystemVolume succeeds is the value
        /// persisted, and the config is written only when the stored value differs. Example: a
        /// request of 60 with 60 already stored sets the system volume, skips the save and replies
        /// true. The reply reflects the system call, not the save.
        /// </summary>
        private static NngBooleanModel SetVolume(NngCommMsg msg)
        {
            NngIntgerModel intgerModel = msg.GetNngModel<NngIntgerModel>();
            int level = intgerModel.IntgerValue;
            bool isSuccess = ConfigHelper.PersonalizationConfigHelper.SetSystemVolume(level);
            if (isSuccess)
            {
                PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
                if (personalization.VolumeValue != intgerModel.IntgerValue)
                {
                    personalization.VolumeValue = intgerModel.IntgerValue;
                    UserConfigManager.SetPersonalizationConfig(personalization);
                }
            }

            return new NngBooleanModel() { BooleanValue = isSuccess };
        }

        /// <summary>
        /// Overwrites EnableTouchTone with the received flag and saves. The reply is true without
        /// checking the result of SetPersonalizationConfig.
        /// </summary>
        private static NngBooleanModel SetTouchToneEnable(NngCommMsg msg)
        {
            NngBooleanModel boolModel = msg.GetNngModel<NngBooleanModel>();

            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            personalization.EnableTouchTone = boolModel.BooleanValue;
            UserConfigManager.SetPersonalizationConfig(personalization);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Besides persisting the flag, this mirrors it into SoundManager.SwitchActionPromptEnable
        /// so the running sound logic changes at once, not only after the config is reloaded.
        /// </summary>
        private static NngBooleanModel SetPressureSwitchToneEnable(NngCommMsg msg)
        {
            NngBooleanModel boolModel = msg.GetNngModel<NngBooleanModel>();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            personalization.EnablePressureSwitchTone = boolModel.BooleanValue;
            SoundManager.SwitchActionPromptEnable = boolModel.BooleanValue;
            UserConfigManager.SetPersonalizationConfig(personalization);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Same read-modify-write as the touch-tone setter; nothing at runtime is updated here,
        /// only the stored flag.
        /// </summary>
        private static NngBooleanModel SetPromptToneEnable(NngCommMsg msg)
        {
            NngBooleanModel boolModel = msg.GetNngModel<NngBooleanModel>();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            personalization.EnablePromptTone = boolModel.BooleanValue;
            UserConfigManager.SetPersonalizationConfig(personalization);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// The incoming flag is stored as EnableAlarmTone and mirrored into
        /// SoundManager.OverRangeAlarmEnable, so the config name and the runtime name differ for
        /// the same setting.
        /// </summary>
        private static NngBooleanModel SetOverrangeToneEnable(NngCommMsg msg)
        {
            NngBooleanModel boolModel = msg.GetNngModel<NngBooleanModel>();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            personalization.EnableAlarmTone = boolModel.BooleanValue;
            SoundManager.OverRangeAlarmEnable = boolModel.BooleanValue;
            UserConfigManager.SetPersonalizationConfig(personalization);
            return new NngBooleanModel(true);
        }

        #endregion
        /// <summary>
        /// Ignores the message and copies the three format fields straight from the saved
        /// personalization config.
        /// </summary>
        private static NngDateTimeFormat GetDateTimeFormat(NngCommMsg msg)
        {
            NngDateTimeFormat nngModel = new NngDateTimeFormat();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            nngModel.DateFormat = personalization.DateFormat;
            nngModel.TimeFormat = personalization.TimeFormat;
            nngModel.DateSeparator = personalization.DateSeparator;
            return nngModel;
        }

        /// <summary>
        /// A null model gives false. Otherwise the three fields are copied without any validation
        /// and the reply is true.
        /// </summary>
        private static NngBooleanModel SetDateTimeFormat(NngCommMsg msg)
        {
            NngDateTimeFormat nngModel = msg.GetNngModel<NngDateTimeFormat>();
            if (nngModel != null)
            {
                PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
                personalization.DateFormat = nngModel.DateFormat;
                personalization.TimeFormat = nngModel.TimeFormat;
                personalization.DateSeparator = nngModel.DateSeparator;
                UserConfigManager.SetPersonalizationConfig(personalization);
                return new NngBooleanModel(true);
            }
            else
            {
                return new NngBooleanModel(false);
            }
        }
        /// <summary>
        /// Only hour, minute and second of TimeUtil.GetLocalTime are sent; the date is served
        /// separately by GetSystemDate.
        /// </summary>
        private static NngSystemTime GetSystemTime(NngCommMsg arg)
        {
            System.DateTime now = TimeUtil.GetLocalTime();
            NngSystemTime sysTime = new NngSystemTime()
            {
                Hour = now.Hour,
                Minute = now.Minute,
                Second = now.Second
            };
            return sysTime;
        }

        private static NngSystemDate GetSystemDate(NngCommMsg arg)
        {
            System.DateTime now = TimeUtil.GetLocalTime();
            NngSystemDate sysDate = new NngSystemDate()
            {
                Day = now.Day,
                Month = now.Month,
                Year = now.Year
            };
            return sysDate;
        }

        /// <summary>
        /// Validates hour 0–23, minute 0–59 and second 0–59 before touching the clock. For example,
        /// Hour = 24 or Second = 60 gives false and leaves the clock unchanged.
        /// </summary>
        private static NngBooleanModel SetSystemTime(NngCommMsg msg)
        {
            NngSystemTime sysTime = msg.GetNngModel<NngSystemTime>();
            if (sysTime != null)
            {
                var valid = sysTime.Hour >= 0 && sysTime.Hour < 24 &&
                     sysTime.Minute >= 0 && sysTime.Minute < 60 &&
                     sysTime.Second >= 0 && sysTime.Second < 60;
                if (valid)
                {
                    // Starting from the current moment keeps the date fields of the SystemTime as
                    // they are, so only the time of day is replaced before SetLocalTime.
                    SystemTime now = TimeUtil.DateTime2SystemTime(DateTime.Now);
                    now.hour = (ushort)sysTime.Hour;
                    now.minute = (ushort)sysTime.Minute;
                    now.second = (ushort)sysTime.Second;

                    var endTime = TimeUtil.SystemTime2DateTime(now);
                    bool result = TimeUtil.SetLocalTime(now);

                    return new NngBooleanModel(true);
                }
                return new NngBooleanModel(false);
            }
            else
            {
                return new NngBooleanModel(false);
            }
        }

        /// <summary>
        /// Checks only month 1–12 and day 1–31; the year is not checked. A day such as 31 in a
        /// 30-day month passes this check and goes on to SystemTime2DateTime and SetLocalTime as
        /// given.
        /// </summary>
        private static NngBooleanModel SetSystemDate(NngCommMsg msg)
        {
            NngSystemDate sysDate = msg.GetNngModel<NngSystemDate>();
            // The old and new date objects are created up front and are filled only on the valid
            // path, which is the only path that passes them on.
            var sysDateChange = new NngSystemDateChange();
            sysDateChange.OldSystemDate = new NngSystemDate();
            sysDateChange.NewSystemDate = new NngSystemDate();
            if (sysDate != null)
            {
                if (sysDate.Month <= 0 || sysDate.Month > 12 ||
                sysDate.Day <= 0 || sysDate.Day > 31)
                    return new NngBooleanModel(false);
                // The old date is captured from the clock before the fields are overwritten.
                // Reordering these steps would make OldSystemDate equal the new date.
                SystemTime now = TimeUtil.DateTime2SystemTime(DateTime.Now);
                sysDateChange.OldSystemDate.Year = now.year;
                sysDateChange.OldSystemDate.Month = now.month;
                sysDateChange.OldSystemDate.Day = now.day;

                now.year = (ushort)sysDate.Year;
                now.month = (ushort)sysDate.Month;
                now.day = (ushort)sysDate.Day;
                sysDateChange.NewSystemDate.Year = now.year;
                sysDateChange.NewSystemDate.Month = now.month;
                sysDateChange.NewSystemDate.Day = now.day;
                DateTime beginTime = TimeUtil.SystemTime2DateTime(now);
                TimeUtil.SetLocalTime(now);
                // BLLEntity is the alias for AuthorizationExpirationManager. It is notified after
                // the clock has been changed, with both the old and the new date.
                BLLEntity.Entity.OnDateTimeSettingChanged_Handler(sysDateChange);
                return new NngBooleanModel(true);
            }
            else
            {
                return new NngBooleanModel(false);
            }
        }

        /// <summary>
        /// Hands the string to DateTimeUtil.SetSystemTimeZone. On success it clears TimeZoneInfo's
        /// cached data, so later TimeZoneInfo.Local and local DateTime conversions in this process
        /// see the new zone instead of the zone cached at first use.
        /// </summary>
        private static NngBooleanModel SetTimeZone(NngCommMsg msg)
        {
            NngStringModel nngModel = msg.GetNngModel<NngStringModel>();

            var ret = DateTimeUtil.SetSystemTimeZone(nngModel.StringValue);
            if (ret)
            {
                TimeZoneInfo.ClearCachedData();
            }

            return new NngBooleanModel(ret);
        }

        /// <summary>
        /// Accepts 0–100; anything outside that range returns false. Values below 10 are raised to
        /// 10 for the backlight only, while the config stores the requested value. Example: 5
        /// drives the backlight at 10 but saves 5. The config is saved only after the backlight
        /// call succeeds and only when the value changed.
        /// </summary>
        private static NngBooleanModel SetSystemBright(NngCommMsg msg)
        {
            NngBrightness model = msg.GetNngModel<NngBrightness>();
            if (model != null)
            {
                var iVaule = model.BrightValue;
                if (iVaule <= 100 && iVaule >= 0)
                {
                    if (iVaule < 10) iVaule = 10;
                    if (Backlight.SetBrightness(iVaule))
                    {
                        PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
                        if (personalization.BrightValue != model.BrightValue)
                        {
                            personalization.BrightValue = model.BrightValue;
                            UserConfigManager.SetPersonalizationConfig(personalization);
                        }
                        return new NngBooleanModel(true);
                    }
                }
            }
            return new NngBooleanModel(false);
        }

        /// <summary>
        /// Returns the stored value, which can be below 10 because SetSystemBright saves the
        /// requested value rather than the clamped one.
        /// </summary>
        private static NngBrightness GetSystemBright(NngCommMsg msg)
        {
            NngBrightness nngModel = new NngBrightness();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            nngModel.BrightValue = personalization.BrightValue;
            return nngModel;
        }
        /// <summary>
        /// 设置默认主题
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngBooleanModel SetTheme(NngCommMsg msg)
        {
            // Enum.TryParse also accepts numeric strings, so "7" parses even when 7 is not a
            // ThemeType member; Enum.IsDefined rejects such values. TryParse is case-sensitive
            // here. The reply carries the result of the save.
            bool ret = false;
            var model = msg.GetNngModel<NngStringModel>();
            if (!String.IsNullOrEmpty(model?.StringValue) && Enum.TryParse<ThemeType>(model.StringValue, out var themeType) && Enum.IsDefined(typeof(ThemeType), themeType))
            {
                PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
                personalization.Theme = themeType;
                ret = UserConfigManager.SetPersonalizationConfig(personalization);
            }

            return new NngBooleanModel(ret);
        }

        /// <summary>
        /// 获取默认主题
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private static NngStringModel GetTheme(NngCommMsg msg)
        {
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            // Sends the enum member name, the same form that SetTheme parses back.
            NngStringModel nngModel = new NngStringModel(personalization.Theme.ToString());

            return nngModel;
        }

        private static NngBooleanModel SetLanguage(NngCommMsg arg)
        {
            NngLanguage language = arg.GetNngModel<NngLanguage>();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();

            ProductFeatureConfig config = MfrConfigManager.GetProductFeatureConfig();

            // When the manufacturer config, the user config and the request already agree on both
            // the language and the custom flag, nothing is saved and the reply is true.
            bool isSuccess = false;
            if (config.Language == personalization.Language && config.Language.Equals(language.CurrentLanguage)
                && config.IsCustomLanguage == personalization.IsCustomLanguage && config.IsCustomLanguage == language.IsCustom)
            {
                isSuccess = true;
            }
            else
            {
                personalization.Language = language.CurrentLanguage;
                personalization.IsCustomLanguage = language.IsCustom;
                config.Language = language.CurrentLanguage;
                config.IsCustomLanguage = language.IsCustom;
                // Both configs are overwritten. Success needs both saves, and && short-circuits,
                // so if the user-config save fails the manufacturer save is not attempted.
                isSuccess = UserConfigManager.SetPersonalizationConfig(personalization) && MfrConfigManager.SetProductFeatureConfig(config);
            }
            // The UI notification depends only on IsUpdateUI, not on whether anything was saved or
            // the save succeeded.
            if (language.IsUpdateUI)
                SystemPubService.SetLanguage(language);
            return new NngBooleanModel(isSuccess);
        }

        private static NngLanguage GetLanguage(NngCommMsg arg)
        {
            NngLanguage nngModel = new NngLanguage();
            ProductFeatureConfig mfrconfig = MfrConfigManager.GetProductFeatureConfig();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            // The manufacturer language wins when it is non-empty; otherwise the user's language
            // is used. IsCustom is taken from the same source so the pair stays consistent.
            nngModel.CurrentLanguage = String.IsNullOrEmpty(mfrconfig.Language) ? personalization.Language.Trim() : mfrconfig.Language.Trim();
            nngModel.IsCustom = String.IsNullOrEmpty(mfrconfig.Language) ? personalization.IsCustomLanguage : mfrconfig.IsCustomLanguage;

            // 兼容处理
            switch (nngModel.CurrentLanguage.Trim())
            {
                case "en":
                    nngModel.CurrentLanguage = "en-US";
                    break;

                case "zh-Hans":
                    nngModel.CurrentLanguage = "zh-CN";
                    break;

                case "zh-Hant":
                    nngModel.CurrentLanguage = "zh-TW";
                    break;
            }

            // 如果为空设置默认语言
            if (String.IsNullOrEmpty(nngModel.CurrentLanguage))
            {
                nngModel.CurrentLanguage = "en-US";
                nngModel.IsCustom = false;
            }

            return nngModel;
        }

        private static List<NngLanguage> GetLanguages(NngCommMsg arg)
        {
            List<NngLanguage> nngModel = new List<NngLanguage>();
            ProductFeatureConfig config = MfrConfigManager.GetProductFeatureConfig();
            // A null or empty manufacturer list is replaced by a single en-US entry, so the reply
            // always has at least one language.
            List<string> langs = config.Languages != null && config.Languages.Count > 0 ? config.Languages : new List<string>() { "en-US" };
            foreach (var lang in langs)
            {
                var model = new NngLanguage();
                // Each entry is trimmed and mapped with the same table as GetLanguage, so list
                // entries match what GetLanguage reports. Only CurrentLanguage is set; IsCustom
                // keeps its default.
                string t_lang = lang.Trim();
                // 兼容处理
                switch (t_lang)
                {
                    case "en":
                        t_lang = "en-US";
                        break;

                    case "zh-Hans":
                        t_lang = "zh-CN";
                        break;

                    case "zh-Hant":
                        t_lang = "zh-TW";
                        break;
                }
                model.CurrentLanguage = t_lang;
                nngModel.Add(model);
            }
            return nngModel;
        }

        /// <summary>
        /// Lists every known unit as enabled and marks with IsConfig the ones in the user's
        /// selection. SelectedUnitId is the unit the controller is using now.
        /// </summary>
        private static NngUnits GetAllPressureUnits(NngCommMsg msg)
        {
            NngUnits nngModel = new NngUnits();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            PressureUnit[] units = ServiceManager.GetAllPUnitCollection();
            nngModel.SelectedUnitId = ServiceManager.Controller.PressureUnit.Id;
            foreach (PressureUnit unit in units)
            {
                nngModel.Units.Add(new NngUnit()
                {
                    Id = unit.Id,
                    Name = unit.Name,
                    Enable = true,
                    IsConfig = false,
                    IsCustomized = unit.IsCustomized
                });
            }

            if (personalization.PUnitCollection.Count > 0)
            {
                foreach (var item in personalization.PUnitCollection)
                {
                    // PUnitCollection stores ids as strings, so the comparison goes through
                    // Id.ToString(). Saved ids that match no known unit are skipped.
                    var mode = nngModel.Units.FirstOrDefault(o => o.Id.ToString() == item);
                    if (mode != null)
                        mode.IsConfig = true;
                }
            }
            else
            {
                // An empty selection means the default units count as configured, the same
                // fallback that GetPressureUnitsConfig uses.
                PressureUnit[] defaultUnits = PressureUnit.GetDefaultUnits(false);
                foreach (var item in defaultUnits)
                {
                    var mode = nngModel.Units.FirstOrDefault(o => o.Id == item.Id);
                    if (mode != null)
                        mode.IsConfig = true;
                }
            }
            return nngModel;
        }

        /// <summary>
        /// Replaces the selection with the default unit ids followed by the custom unit ids, all
        /// stored as strings, and discards whatever was saved before. The reply is always true.
        /// </summary>
        private static NngBooleanModel RestPressureUnitsConfig(NngCommMsg msg)
        {
            PressureUnit[] defaultUnits = PressureUnit.GetDefaultUnits(false);
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            List<string> units = new List<string>();
            foreach (var unit in defaultUnits)
            {
                units.Add(unit.Id.ToString());
            }
            // The custom ids come from a freshly constructed CustomPressureUnitConfig, not from
            // the user's personalization config.
            var customPressureConfig = new CustomPressureUnitConfig();
            foreach (var item in customPressureConfig.CustomUnits)
            {
                units.Add(item.Id.ToString());
            }
            personalization.PUnitCollection = units;
            UserConfigManager.SetPersonalizationConfig(personalization);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Unlike GetAllPressureUnits, this returns only the configured units, in the order they
        /// were saved, each with IsConfig true.
        /// </summary>
        private static NngUnits GetPressureUnitsConfig(NngCommMsg msg)
        {
            NngUnits nngModel = new NngUnits();

            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            nngModel.SelectedUnitId = ServiceManager.Controller.PressureUnit.Id;
            if (personalization.PUnitCollection.Count > 0)
            {
                PressureUnit[] lstUnits = ServiceManager.GetAllPUnitCollection();

                foreach (var id in personalization.PUnitCollection)
                {
                    var punit = lstUnits.FirstOrDefault(o => o.Id.ToString() == id);
                    // A saved id with no matching unit is dropped from the reply but stays in the
                    // stored selection.
                    if (punit == null) continue;
                    nngModel.Units.Add(new NngUnit()
                    {
                        Id = punit.Id,
                        Name = punit.Name,
                        Enable = true,
                        IsConfig = true,
                        IsCustomized = punit.IsCustomized
                    });
                }
            }
            else
            {
                // With nothing saved, the default units are reported as the configuration without
                // being written back.
                PressureUnit[] defaultUnits = PressureUnit.GetDefaultUnits(false);
                foreach (PressureUnit unit in defaultUnits)
                {
                    nngModel.Units.Add(new NngUnit()
                    {
                        Id = unit.Id,
                        Name = unit.Name,
                        Enable = true,
                        IsConfig = true,
                        IsCustomized = unit.IsCustomized
                    });
                }
            }
            return nngModel;
        }

        private static NngBooleanModel SetPressureUnitsConfig(NngCommMsg msg)
        {
            NngListStringModel mode = msg.GetNngModel<NngListStringModel>();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            // A null list is stored as an empty list. The getters treat an empty list as meaning
            // the default units.
            personalization.PUnitCollection = mode.ListStringValue ?? new List<string>();
            UserConfigManager.SetPersonalizationConfig(personalization);
            return new NngBooleanModel(true);
        }

        /// <summary>
        /// Copies the strategy and the close-delay seconds as received, with no range check, and
        /// always replies true.
        /// </summary>
        private static NngBooleanModel SetWarningWindowSetting(NngCommMsg msg)
        {
            NngWarningWindowSetting mode = msg.GetNngModel<NngWarningWindowSetting>();
            PersonalizationConfig personalization = UserConfigManager.GetPersonalizationConfig();
            personalization.WarningWindowStrategy = mode.WarningWindowStrategy;
            personalization.DelayCloseWarningSecond = mode.DelayCloseWarningSecond;
            UserConfigManager.SetPersonalizationConfig(personalization);
            return new NngBooleanModel(true);
        }



        #region Remote

        /// <summary>
        /// Binds eight MethodName keys to their handlers in RepService, so messages with those
        /// names are dispatched here.
        /// </summary>
        private static void InitHandler_Remote()
        {

            RepService.RegisterMessageHandler(MethodName.RemoteForward, RemoteForward);
            RepService.RegisterMessageHandler(MethodName.RemoteForwardController, RemoteForwardController);
            RepService.RegisterMessageHandler(MethodName.SCPICALibrationAutoStart, SCPICALibrationAutoStart);
            RepService.RegisterMessageHandler(MethodName.SCPICALibrationAutoStop, SCPICALibrationAutoStop);
            RepService.RegisterMessageHandler(MethodName.SCPICalibrationSensorStart, SCPICalibrationSensorStart);
            RepService.RegisterMessageHandler(MethodName.SCPICalibrationSensorStop, SCPICalibrationSensorStop);
            RepService.RegisterMessageHandler(MethodName.SCPIExhaustStart, SCPIExhaustStart);
            RepService.RegisterMessageHandler(MethodName.SCPIExhaustStop, SCPIExhaustStop);
        }

        /// <summary>
        /// Sends d.Cmd to the board as-is through TransparentBoard and returns the raw reply bytes
        /// Base64-encoded in ResponseData. A null reply leaves the default response. An exception
        /// is caught and reported as IsSuccess false.
        /// </summary>
        private static NngRemoteForwardResponse RemoteForwardController(NngCommMsg msg)
        {
            // 返回前端结果
            NngRemoteForwardRequest d = msg.GetNngModel<NngRemoteForwardRequest>();
            NngRemoteForwardResponse response = new NngRemoteForwardResponse();

            try
            {
                var rsp = ServiceManager.Controller.Board.TransparentBoard(d.Cmd);
                if (rsp != null)
                {
                    string buffer = System.Convert.ToBase64String(rsp);
                    response = new NngRemoteForwardResponse
                    {
                        IsSuccess = true,
                        Data = string.Empty,
                        ResponseData = buffer,
                    };
                }
            }
            catch (Exception)
            {
                response.IsSuccess = false;
            }

            return response;
        }
        /// <summary>
        /// Looks up the pressure module for the request's address. If none is found, the default
        /// response goes back with no data. Otherwise both out strings from ForwardCommand are
        /// passed through and the reply is marked successful.
        /// </summary>
        private static NngRemoteForwardResponse RemoteForward(NngCommMsg msg)
        {
            NngRemoteForwardResponse response = new NngRemoteForwardResponse();
            // 返回前端
            NngRemoteForwardRequest d = msg.GetNngModel<NngRemoteForwardRequest>();
            // 解析参数
            try
            {
                // 发送给底层

                byte address = d.Address;
                string cmd = d.Cmd;
                string data = string.Empty;
                string responseData = string.Empty;

                TelveriaPressureModule module = ServiceManager.Controller.Board.GetForwardModule(address);
                if (module != null)
                {
                    module.PMCommands.ForwardCommand(cmd, out data, out responseData);
                    response.Data = data;
                    response.ResponseData = responseData;
                    response.IsSuccess = true;
                }
            }
            catch (Exception)
            {
                // Any exception during lookup or forwarding is swallowed and turned into a failed
                // reply. Parsing the request happens before the try, so failures there are not
                // caught here.
                response.IsSuccess = false;
            }

            return response;
        }

        /// <summary>
        /// LiveDataRunningMode is set to 1 before the auto-tune attempt and stays 1 even if
        /// StartAutoTune fails. The integer is cast to NngCalibrationRole and mapped through
        /// GetCalibrationRole. On success the UI is told that the Exhaust step started for that
        /// role.
        /// </summary>
        private static NngBooleanModel SCPICALibrationAutoStart(NngCommMsg msg)
        {
            bool ret = false;
            NngIntgerModel intgerModel = msg.GetNngModel<NngIntgerModel>();
            ServiceManager.Controller.Board.LiveDataRunningMode = 1;
            ret = StartAutoTune(GetCalibrationRole((NngCalibrationRole)intgerModel.IntgerValue));
            if (ret)
            {
                var scpiprocess = new NngSCPIProcessItem()
                {
                    Role = (NngCalibrationRole)intgerModel.IntgerValue,
                    Item = ProcessItem.Exhaust,
                };
                SystemPubService.SCPIProcessUIStart(scpiprocess);
            }
            return new NngBooleanModel(ret);
        }
        /// <summary>
        /// The running mode goes back to 0, and the UI is told to stop, only when StopAutoTune
        /// succeeds. After a failed stop the board keeps mode 1.
        /// </summary>
        private static NngBooleanModel SCPICALibrationAutoStop(NngCommMsg msg)
        {
            bool ret = false;
            NngIntgerModel intgerModel = msg.GetNngModel<NngIntgerModel>();
            BaseController instance = ServiceManager.Controller;
            ret = StopAutoTune(GetCalibrationRole((NngCalibrationRole)intgerModel.IntgerValue));
            if (ret)
            {
                ServiceManager.Controller.Board.LiveDataRunningMode = 0;
                var scpiprocess = new NngSCPIProcessItem()
                {
                    Role = (NngCalibrationRole)intgerModel.IntgerValue,
                    Item = ProcessItem.Exhaust,
                };

                SystemPubService.SCPIProcessUIStop(scpiprocess);
            }
            return new NngBooleanModel(ret);
        }
        /// <summary>
        /// As in the automatic start, mode 1 is set first and is left in place if SelfCalibration
        /// returns false. The reply is true only after the UI has been notified.
        /// </summary>
        private static NngBooleanModel SCPICalibrationSensorStart(NngCommMsg msg)
        {
            bool ret = false;
            NngIntgerModel intgerModel = msg.GetNngModel<NngIntgerModel>();
            ServiceManager.Controller.Board.LiveDataRunningMode = 1;
            // The sensor calibration start is tagged as the source module calibration UI step,
            // while the automatic runs use Exhaust.
            if (LiquidControlBoard.Commands.SelfCalibration(1, true, GetCalibrationRole((NngCalibrationRole)intgerModel.IntgerValue)))
            {
                var scpiprocess = new NngSCPIProcessItem()
                {
                    Role = (NngCalibrationRole)intgerModel.IntgerValue,
                    Item = ProcessItem.CalibrationSourceModule,
                };
                SystemPubService.SCPIProcessUIStart(scpiprocess);
                ret = true;
            }
            return new NngBooleanModel(ret);
        }

        #endregion
    }
}
