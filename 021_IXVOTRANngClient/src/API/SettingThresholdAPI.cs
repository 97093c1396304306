/*
 * Reads and writes pressure-stability and slew-rate thresholds on the controller. Fast and
 * standard stability share NngStabilitySetting and differ only by MethodName. The custom stability
 * and slew-rate setters also stamp the request with the unit ID read from
 * ControllerAPI.GetNngLiveData at call time. Each of those sets therefore costs two round trips,
 * and its values are labelled with whatever unit is live at that moment.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient.API;
public class SettingThresholdAPI
{
    /// <summary>
    /// Getters return GetNngModel's result directly, which can be null when the reply holds no
    /// matching model.
    /// </summary>
    public static NngStabilitySetting? GetFastStabilitySetting()
    {
        NngCommMsg re = ReqClient.SendAndReceive(MethodName.GetFastStabilitySetting, SerializeType.Binary);
        return re.GetNngModel<NngStabilitySetting>();
    }
    public static NngStabilitySetting? GetStandardStabilitySetting()
    {
        NngCommMsg re = ReqClient.SendAndReceive(MethodName.GetStandardStabilitySetting, SerializeType.Binary);
        return re.GetNngModel<NngStabilitySetting>();
    }
    /// <summary>
    /// 设置快速稳定性
    /// <param name="stabilityValueInPercent">范围[0,10] 实际值单位%</param>
    /// <param name="stabilitySecond">范围[3,30]</param>
    /// </summary>
    public static bool SetFastStabilitySetting(double stabilityValueInPercent, int stabilitySecond)
    {
        // Values are sent as given, so keeping them inside the documented percent and seconds
        // ranges is up to the caller.
        NngStabilitySetting re = new NngStabilitySetting();
        re.StabilityValueInPercent = stabilityValueInPercent;
        re.StabilitySecond = stabilitySecond;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetFastStabilitySetting, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
    /// <summary>
    /// 设置标准稳定性
    /// <param name="stabilityValueInPercent">范围[0,10] 实际值单位%</param>
    /// <param name="stabilitySecond">范围[3,30]</param>
    /// </summary>
    public static bool SetStandardStabilitySetting(double stabilityValueInPercent, int stabilitySecond)
    {
        NngStabilitySetting re = new NngStabilitySetting();
        re.StabilityValueInPercent = stabilityValueInPercent;
        re.StabilitySecond = stabilitySecond;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetStandardStabilitySetting, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
    /// <summary>
    /// 获取用户自定义稳定性阀值信息
    /// </summary>
    public static NngCustomStabilityThreshold? GetCustomStabilityThreshold()
    {
        NngCommMsg resp = ReqClient.SendAndReceive(MethodName.GetCustomStabilityThreshold, SerializeType.Binary);
        NngCustomStabilityThreshold? r = resp.GetNngModel<NngCustomStabilityThreshold>();
        return r;
    }
    /// <summary>
    /// 设置用户自定义稳定性阀值信息
    /// <param name="stabilityValueInPercentLower">范围[0.0,0.5] 实际值单位%</param>
    /// <param name="stabilityValueInPercentUpper">范围[0.5,10.0] 实际值单位%</param>
    /// <param name="secondLower">范围[3,30] </param>
    /// <param name="secondUpper">范围[3,30] </param>
    /// </summary>
    public static bool SetCustomStabilityThreshold(double stabilityValueInPercentLower, double stabilityValueInPercentUpper, double stabilityValueLower, double stabilityValueUpper, int secondLower, int secondUpper)
    {
        // Two pairs of bounds travel together: percent bounds and absolute value bounds, and the
        // absolute pair is labelled with the live unit ID below.
        NngCustomStabilityThreshold re = new NngCustomStabilityThreshold();
        re.StabilityValueInPercentLower = stabilityValueInPercentLower;
        re.StabilityValueInPercentUpper = stabilityValueInPercentUpper;
        re.StabilityValueLower = stabilityValueLower;
        re.StabilityValueUpper = stabilityValueUpper;
        // GetNngLiveData is called here and its UnitID read directly, so the live-data request
        // runs before the set request, and the bounds are tied to the unit in use at that moment.
        re.StabilityValueUnitId = ControllerAPI.GetNngLiveData().UnitID;
        re.StabilitySecondLower = secondLower;
        // The model property is spelled StabilitySeccondUpper, and secondUpper is stored there.
        re.StabilitySeccondUpper = secondUpper;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetCustomStabilityThreshold, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
    /// <summary>
    /// 获取压力速率阀值
    /// </summary>
    /// <returns></returns>
    public static NngSlewRateThreshold? GetSlewRateLimitThreshold()
    {
        NngCommMsg re = ReqClient.SendAndReceive(MethodName.GetSlewRateLimitThreshold, SerializeType.Binary);
        return re.GetNngModel<NngSlewRateThreshold>();
    }
    /// <summary>
    /// 设置压力速率阀值
    /// </summary>
    /// <param name="lower">范围[0，automodelClone.AutomodelInfo.R2] 设置生效时，以R2为基准,R2使用时以HiRange为基准</param>
    /// <param name="upper">约束 upper-lower=0.1,压力值的单位以当前压力单位，速率单位为排定的单位，selectedModel.AutomodelInfor.R5</param>
    /// <returns></returns>
    public static bool SetSlewRateLimitThreshold(double lower, double upper)
    {
        // Nothing here rescales the limits: with lower 1.0 and upper 1.1, the request carries
        // SlewRateLower 1.0 and SlewRateUpper 1.1 plus the live unit ID.
        NngSlewRateThreshold re = new NngSlewRateThreshold();
        re.SlewRateLower = lower;
        re.SlewRateUpper = upper;
        // This uses the same live-unit lookup as the custom stability setter, so the pressure part
        // of the rate limits is labelled with the current unit.
        re.PressureUnitId = ControllerAPI.GetNngLiveData().UnitID;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetSlewRateLimitThreshold, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
}
