/*
 * Wraps electrical-module operations as static request calls: each method packs its arguments into
 * a model, sends it through ReqClient.SendAndReceive under a MethodName with binary serialization,
 * and either reduces the reply to a bool with ReqClient.AnalyzeBooleanMsg or reads a typed model
 * from it with GetNngModel. No state is kept between calls, so the methods can be called in any
 * order. In most calls the USB device ID string selects the target device, while
 * SetElectricalDigitals is keyed by category alone.
 */
using IXVOTRA.Common.Enum;
using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.Electrical;
using Obdalio.Message.NNG.CommMsg;
using Obdalio.Message.NNG.Serialization;

namespace IXVOTRA.NngClient.API;

public class ElectricalAPI
{
    /// <summary>
    /// Measurement item, zero and cancel-zero all send the same device-ID-plus-category model, and
    /// only the MethodName tells the receiver which action to take, so changing this model's shape
    /// affects all three.
    /// </summary>
    public static bool SetElectricalMeasurementItem(string usbDeviceID, ElectricalCategory category)
    {
        NngElectricalMeasureItem re = new NngElectricalMeasureItem();
        re.ElectricalUsbDeviceID = usbDeviceID;
        re.Category = category;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetElectricalMeasurementItem, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
    public static bool SetElectricalZero(string usbDeviceID, ElectricalCategory category)
    {
        NngElectricalMeasureItem re = new NngElectricalMeasureItem();
        re.ElectricalUsbDeviceID = usbDeviceID;
        re.Category = category;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetElectricalZero, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
    public static bool SetElectricalCancelZero(string usbDeviceID, ElectricalCategory category)
    {
        NngElectricalMeasureItem re = new NngElectricalMeasureItem();
        re.ElectricalUsbDeviceID = usbDeviceID;
        re.Category = category;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetElectricalCancelZero, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
    /// <summary>
    /// Only the device ID is needed here, wrapped in a string model; the result of GetNngModel is
    /// returned as it comes back from the reply.
    /// </summary>
    public static NngElectricalCalibrationChannelInfos GetElectricalCalibrationChannelInfos(string usbDeviceID)
    {
        NngStringModel re = new NngStringModel(usbDeviceID);
        NngCommMsg resp = ReqClient.SendAndReceive(MethodName.GetElectricalCalibrationChannelInfos, re, SerializeType.Binary);
        return resp.GetNngModel<NngElectricalCalibrationChannelInfos>();
    }
    /// <summary>
    /// Clear, historical-data and calibration-point requests all address one calibration set by the
    /// triple of device ID, role and channel type, so the same triple must be passed to each to act
    /// on the same set.
    /// </summary>
    public static bool ClearElectricalCalibrationData(string usbDeviceID, NngCalibrationRole role, ElectricalCalibrationChannelType channelType)
    {
        NngElectricalCalibrationParameter re = new NngElectricalCalibrationParameter();
        re.ElectricalUsbDeviceID = usbDeviceID;
        re.ChannelType = channelType;
        re.Role = role;
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.ClearElectricalCalibrationData, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
    public static NngElectricalHistoricalCalibrationData GetElectricalHistoricalCalibrationData(string usbDeviceID, NngCalibrationRole role, ElectricalCalibrationChannelType channelType)
    {
        NngElectricalCalibrationParameter re = new NngElectricalCalibrationParameter();
        re.ElectricalUsbDeviceID = usbDeviceID;
        re.ChannelType = channelType;
        re.Role = role;
        NngCommMsg resp = ReqClient.SendAndReceive(MethodName.GetElectricalHistoricalCalibrationData, re, SerializeType.Binary);
        return resp.GetNngModel<NngElectricalHistoricalCalibrationData>();
    }
    public static NngElectricalCalibrationPoints GetElectricalCalibrationPoints(string usbDeviceID, NngCalibrationRole role, ElectricalCalibrationChannelType channelType)
    {
        NngElectricalCalibrationParameter re = new NngElectricalCalibrationParameter();
        re.ElectricalUsbDeviceID = usbDeviceID;
        re.ChannelType = channelType;
        re.Role = role;
        NngCommMsg resp = ReqClient.SendAndReceive(MethodName.GetElectricalCalibrationPoints, re, SerializeType.Binary);
        return resp.GetNngModel<NngElectricalCalibrationPoints>();
    }
    /// <summary>
    /// The caller-built model is sent unchanged, so every field the receiver needs must already be
    /// filled in before this call.
    /// </summary>
    public static bool WriteElectricalCalibrationData(NngElectricalWriteCalibrationData data)
    {
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.WriteElectricalCalibrationData, data, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
    /// <summary>
    /// Digit count is set per electrical category rather than per device, so no USB device ID is
    /// involved and the setting is not tied to one device.
    /// </summary>
    public static bool SetElectricalDigitals(ElectricalCategory category, int digitals)
    {
        NngElectricalDigitals re = new NngElectricalDigitals()
        {
            ElectricalCategory = category,
            Digitals = digitals,
        };
        NngCommMsg r = ReqClient.SendAndReceive(MethodName.SetElectricalDigitals, re, SerializeType.Binary);
        return ReqClient.AnalyzeBooleanMsg(r);
    }
}
