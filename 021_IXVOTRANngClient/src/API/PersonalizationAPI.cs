/*
 * Reads and writes device-wide user preferences: warning-window behaviour, volume and tone
 * switches, date, time and its format, brightness and theme. Each method sends a request through
 * ReqClient with binary serialization. Setters mostly return ReqClient.AnalyzeBooleanMsg of the
 * reply, and getters return the model read by GetNngModel, which can be null. GetNngDateTimeNow
 * composes the two getters for time and date. GetTheme converts a string reply back into the
 * ThemeType enum, so the theme travels as its name rather than as a number.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient.API;
public static class PersonalizationAPI
{
    /// <summary>
    /// 警告窗口策略
    /// </summary>
    /// <param name="warningWindowStrategy">警告窗口策略</param>
    /// <param name="delayCloseWarningSecond">延时关闭警告窗口时间(秒)</param>
    public static bool SetWarningWindowSetting(WarningWindowStrategy warningWindowStrategy, int delayCloseWarningSecond)
    {
        NngWarningWindowSetting nngWarningWindowSetting = new NngWarningWindowSetting();
        nngWarningWindowSetting.WarningWindowStrategy = warningWindowStrategy;
        nngWarningWindowSetting.DelayCloseWarningSecond = delayCloseWarningSecond;
        NngCommMsg r = ReqClient.SendAndReceive<NngWarningWindowSetting>(MethodName.SetWarningWindowSetting, nngWarningWindowSetting, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 获取音量范围Step信息
    /// </summary>
    /// <returns></returns>
    public static NngVolumeInfo? GetVolumeInfo()
    {
        // Getters with no argument use the SendAndReceive overload that takes no request model.
        NngCommMsg resp = ReqClient.SendAndReceive(MethodName.GetVolumeInfo, SerializeType.Binary);
        NngVolumeInfo? r = resp.GetNngModel<NngVolumeInfo>();
        return r;
    }

    /// <summary>
    /// 设置音量
    /// </summary>
    public static bool SetVolumeValue(int volumeValue)
    {
        NngIntgerModel re = new NngIntgerModel() { IntgerValue = volumeValue };
        NngCommMsg r = ReqClient.SendAndReceive<NngIntgerModel>(MethodName.SetVolume, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 设置触摸提示音
    /// </summary>
    public static bool SetTouchToneEnable(bool enable)
    {
        // The four tone switches share one boolean model, and only the MethodName picks which tone
        // is toggled.
        NngBooleanModel re = new NngBooleanModel() { BooleanValue = enable };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetTouchToneEnable, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 设置校准提示音
    /// </summary>
    public static bool SetPromptToneEnable(bool enable)
    {
        NngBooleanModel re = new NngBooleanModel() { BooleanValue = enable };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetPromptToneEnable, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 设置过压提示音
    /// </summary>
    public static bool SetOverrangeToneEnable(bool enable)
    {
        NngBooleanModel re = new NngBooleanModel() { BooleanValue = enable };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetOverrangeToneEnable, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 设置压力开关状态提示音
    /// </summary>
    public static bool SetPressureSwitchToneEnable(bool enable)
    {
        NngBooleanModel re = new NngBooleanModel() { BooleanValue = enable };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetPressureSwitchToneEnable, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 获取当前日期时间
    /// </summary>
    public static DateTime GetNngDateTimeNow()
    {
        // DateTime.MinValue is the fallback when either the time or the date reply yields no
        // model, so a MinValue result means one of the two reads gave nothing.
        DateTime dt = DateTime.MinValue;
        // Time and date come from two separate requests, each a round trip, and the result
        // combines fields from both with no sub-second part.
        var time = GetSystemTime();
        var date = GetSystemDate();
        if (time != null && date != null)
        {
            dt = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
        }
        return dt;
    }
    public static NngDateTimeFormat? GetDateTimeFormat()
    {
        NngCommMsg resp = ReqClient.SendAndReceive(MethodName.GetDateTimeFormat, SerializeType.Binary);
        NngDateTimeFormat? r = resp.GetNngModel<NngDateTimeFormat>();
        return r;
    }
    public static bool SetDateTimeFormat(NngDateTimeFormat format)
    {
        // A null format returns false without sending anything; SetSystemDate and SetSystemTime
        // guard the same way.
        if (format != null)
        {
            NngCommMsg re = ReqClient.SendAndReceive(MethodName.SetDateTimeFormat, format, SerializeType.Binary);
            // This setter returns the reply's IsOK flag directly instead of passing the reply to
            // AnalyzeBooleanMsg like the other setters.
            return re.IsOK;
        }
        else
            return false;
    }
    public static bool SetSystemDate(NngSystemDate date)
    {
        if (date != null)
        {
            NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetSystemDate, date, SerializeType.Binary);
            return ReqClient.AnalyzeBooleanMsg(r);
        }
        else
            return false;
    }
    public static NngSystemDate? GetSystemDate()
    {
        NngSystemDate? r = ReqClient.SendAndReceive(MethodName.GetSystemDate, SerializeType.Binary).GetNngModel<NngSystemDate>();
        return r;
    }
    public static bool SetSystemTime(NngSystemTime time)
    {
        if (time != null)
        {
            NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetSystemTime, time, SerializeType.Binary);
            return ReqClient.AnalyzeBooleanMsg(r);
        }
        else
            return false;
    }
    public static NngSystemTime? GetSystemTime()
    {
        NngSystemTime? r = ReqClient.SendAndReceive(MethodName.GetSystemTime, SerializeType.Binary).GetNngModel<NngSystemTime>();
        return r;
    }
    public static NngBrightness? GetBrightness()
    {
        NngCommMsg resp = ReqClient.SendAndReceive(MethodName.GetBright, SerializeType.Binary);
        NngBrightness? r = resp.GetNngModel<NngBrightness>();
        return r;
    }
    public static bool SetBrightness(int brightValue)
    {
        // Brightness uses the same NngBrightness model in both directions, and the setter fills
        // only BrightValue.
        NngBrightness re = new NngBrightness() { BrightValue = brightValue };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetBright, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 设置当前主题
    /// </summary>
    public static bool SetTheme(ThemeType type)
    {
        // The theme is sent as the enum member's name from ToString, which GetTheme parses back,
        // so renaming a ThemeType member changes what goes over the wire.
        NngStringModel re = new NngStringModel(type.ToString());
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetTheme, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 获取当前主题
    /// </summary>
    public static ThemeType GetTheme()
    {
        NngCommMsg resp = ReqClient.SendAndReceive(MethodName.GetTheme, SerializeType.Binary);
        NngStringModel? r = resp.GetNngModel<NngStringModel>();
        // Returns default(ThemeType), the value 0, when the reply is missing, empty, unparsable or
        // not a defined member.
        ThemeType val = default;
        // Enum.TryParse without ignoreCase is case-sensitive and also accepts numeric strings, so
        // a reply of "7" parses to value 7 even if no member has it; IsDefined then rejects it and
        // the default stays.
        if (!string.IsNullOrEmpty(r?.StringValue) && Enum.TryParse(r.StringValue, out ThemeType t) && Enum.IsDefined(typeof(ThemeType), t))
        {
            val = t;
        }
        return val;
    }
}
