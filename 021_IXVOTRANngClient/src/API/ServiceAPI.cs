/*
 * Exposes service-level controller operations as static calls: auto-tune start, stop and
 * scheduling per calibration role, pressure-switch category and reset, altitude correction, and a
 * height-correction value computed by the receiver. Each method sends a binary-serialized request
 * through ReqClient. Setters reduce the reply with AnalyzeBooleanMsg, and getters read a typed
 * model with GetNngModel. No client-side state is kept, so every result comes from the reply.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Controller;
using Obdalio.Core;
using Obdalio.Core.Switch;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient.API;
public static class ServiceAPI
{
    /// <summary>
    /// 开始自动调谐
    /// </summary>
    /// <param name="role">PPD ? VAC</param>
    public static bool StartAutoTune(NngCalibrationRole role)
    {
        // Start, stop, get-time and set-time all reuse NngAutoTune; only SetAutoTuningTime fills
        // Date, and the others send Role with Date left unset.
        NngAutoTune re = new NngAutoTune()
        {
            Role = role,
        };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.StartAutoTune, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 停止自动调谐
    /// </summary>
    /// <param name="role">PPD ? VAC</param>
    public static bool StopAutoTune(NngCalibrationRole role)
    {
        NngAutoTune re = new NngAutoTune()
        {
            Role = role,
        };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.StopAutoTune, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 是指自动调谐时间
    /// </summary>
    public static bool SetAutoTuningTime(NngCalibrationRole role, DateTime dt)
    {
        // Role and Date travel together in one model, so a single request chooses which role's
        // schedule changes and sets its new time.
        NngAutoTune re = new NngAutoTune()
        {
            Role = role,
            Date = dt,
        };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetAutoTuningTime, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }

    /// <summary>
    /// 获取自动调谐时间
    /// </summary>
    public static DateTime? GetAutoTuningTime(NngCalibrationRole role)
    {
        NngAutoTune re = new NngAutoTune()
        {
            Role = role,
        };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.GetAutoTuningTime, re, SerializeType.Binary);

        // Returns null if the service returns no model.
        return r.GetNngModel<NngAutoTune>()?.Date;
    }
    /// <summary>
    /// 自动调谐时间归零,不过限时间还是会产生一笔调谐，不允许归零
    /// </summary>
    public static bool RestoreAutoTune()
    {
        // This request carries no model and no role, so no role selection goes with it.
        NngCommMsg re = ReqClient.SendAndReceive(MethodName.RestoreAutoTune, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(re);
    }
    /// <summary>
    /// 获取自动调谐 供给压力范围
    /// </summary>
    public static string GetAutoTuneSupplyRange()
    {
        NngCommMsg re = ReqClient.SendAndReceive(MethodName.GetAutoTuneSupplyRange, SerializeType.Binary);
        // The range is returned as the raw string from the reply, and splitting it into bounds is
        // left to the caller; the vacuum range below works the same way.
        return re.GetNngModel<NngStringModel>().StringValue;
    }
    /// <summary>
    /// 获取自动调谐 负压范围
    /// </summary>
    public static string GetAutoTuneVaccumRange()
    {
        NngCommMsg re = ReqClient.SendAndReceive(MethodName.GetAutoTuneVaccumRange, SerializeType.Binary);
        return re.GetNngModel<NngStringModel>().StringValue;
    }

    /// <summary>
    /// 设置自定义压力开关类型 
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    public static bool SetPressureSwitchCategory(SwitchCategory category)
    {
        // The SwitchCategory is sent as its integer value, so the receiver depends on the enum's
        // numeric values, not its names.
        NngCommMsg re = ReqClient.SendAndReceive(MethodName.SetPressureSwitchCategory, new NngIntgerModel((int)category), SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(re);
    }
    /// <summary>
    /// 压力开关的所有值归零，注意：此函数需要在先设置压力开关类型的前提下执行
    /// </summary>
    /// <returns></returns>
    public static bool SetSwitchValueRest()
    {
        NngCommMsg re = ReqClient.SendAndReceive(MethodName.SetSwitchValueRest, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(re);
    }
    /// <summary>
    /// 设置压力高度校正
    /// </summary>
    public static bool SetPressureAltitude(NngHeightCorrection altitude)
    {
        // Altitude correction is passed in and read back as the same NngHeightCorrection model,
        // built by the caller.
        NngCommMsg re = ReqClient.SendAndReceive(MethodName.SetModuleAltitudeCorrection, altitude, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(re);
    }
    /// <summary>
    /// 获取压力高度校正
    /// </summary>
    public static NngHeightCorrection GetPressureAltitude()
    {
        NngHeightCorrection re = ReqClient.SendAndReceive(MethodName.GetModuleAltitudeCorrection, SerializeType.Binary).GetNngModel<NngHeightCorrection>();
        return re;
    }
    /// <summary>
    /// 根据相关参数 获取对应的相关值
    /// </summary>
    /// <param name="isLiquid">是否是液体 true 液体 false 气体</param>
    /// <param name="PType">压力类型 SG/DG/AB</param>
    /// <param name="height">高度cm</param>
    /// <param name="density">密度</param>
    /// <param name="Gravity">考虑重力系数</param>
    /// <param name="temperature">温度</param>
    /// <param name="atm_Kpa">当地大气压时</param> 
    /// <param name="isATMRefEnable">是否 使用UI 输入值，还是 使用 AC板的大气压值</param> 
    public static double GetHeightCorrectionValue(bool isLiquid, PressureType PType, double height, double density, double Gravity, double temperature, double pressure_Kpa, double atm_Kpa, bool isATMRefEnable)
    {
        // The computation happens on the receiving side: the inputs are copied field by field into
        // NngACHeightCorrection, and the reply's NngDoubleModel.DoubleValue is returned as the
        // result.
        NngACHeightCorrection nnguInput = new NngACHeightCorrection();
        nnguInput.IsLiquid = isLiquid;
        nnguInput.PressureType = PType;
        nnguInput.Height = height;
        nnguInput.Density = density;
        nnguInput.Gravity = Gravity;
        nnguInput.Temperature_Celsius = temperature;
        nnguInput.ATM_Kpa = atm_Kpa;
        nnguInput.IsATMRefEnable = isATMRefEnable;
        NngCommMsg reqeust = ReqClient.SendAndReceive(MethodName.GetHeightCorrectionValue, nnguInput, SerializeType.Binary);
        NngDoubleModel resp = reqeust.GetNngModel<NngDoubleModel>();
        return resp.DoubleValue;
    }
}
