using IXVOTRA.Common.Enum;
using System.Collections.Generic;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.NngComm.BusinessModel.Electrical
{
    /// <summary>
    /// Calibration channels of one electrical measuring device, keyed by its USB device ID.
    /// Channels has no initializer, so it is null until it is assigned.
    /// </summary>
    public class NngElectricalCalibrationChannelInfos
    {
        /// <remarks> 裝置Usb路徑 </remarks>
        public string ElectricalUsbDeviceID { get; set; }
        /// <remarks> 通道 </remarks>
        public List<NngElectricalCalibrationChannel> Channels { get; set; }
    }
    /// <summary>
    /// One electrical calibration channel, with its range, unit and display digits.
    /// </summary>
    public class NngElectricalCalibrationChannel
    {
        /// <remarks> 類型 </remarks>
        public ElectricalCalibrationChannelType ChannelType { get; set; }
        /// <remarks> 類別 </remarks>
        public ElectricalCategory Category { get; set; }
        /// <remarks> 名稱 </remarks>
        public string ChannelName { get; set; }
        /// <remarks> 量程上限。 </remarks>
        public double URV { get; set; }
        /// <remarks> 量程下限。 </remarks>
        public double LRV { get; set; }
        /// <remarks> 電流或電壓類電測使用的單位。 </remarks>
        public int UnitId { get; set; }
        /// <remarks> 量程單位 E.g.mA。 </remarks>
        public string UnitName { get; set; }
        /// <remarks> 數值小數部份的總位數(不包含整數部份)。 </remarks>
        public int Digitals { get; set; }
        /// <remarks> 數值的整數部位數。 </remarks>
        public int Integerbits { get; set; }
        /// <remarks> 數值的小數部位數。 </remarks>
        public int Decimals { get; set; }
        /// <remarks> 量程文字 E.g.843.5633 cm。 </remarks>
        public string ChannelRangeText { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization. It leaves every derived field at its
        /// default.
        /// </summary>
        public NngElectricalCalibrationChannel()
        {

        }

        /// <summary>
        /// unit must not be null, because unit.Id is read before the null-conditional unit?.Name.
        /// </summary>
        public NngElectricalCalibrationChannel(
            ElectricalCalibrationChannelType channelType,
            ElectricalCategory category,
            string channelName,
            double lrv,
            double urv,
            ElectricUnit unit,
            int digitals = 6)
        {
            ChannelType = channelType;
            Category = category;
            ChannelName = channelName;
            LRV = lrv;
            URV = urv;
            UnitId = unit.Id;
            UnitName = unit.Name;
            Digitals = digitals;
            // Integer digits come from the larger absolute range end, truncated to long. For
            // example, lrv -25.7 and urv 19.9 pass 25 to XMath.Integerbits.
            Integerbits = XMath.Integerbits((long)System.Math.Max(System.Math.Abs(urv), System.Math.Abs(lrv)));
            // Decimals are whatever display digits remain after the integer part. For example, 6
            // digits with 2 integer digits leaves 4 decimals.
            Decimals = Digitals - Integerbits;
            // Both ends are rounded to Decimals before formatting. The unit name is appended after
            // a space.
            ChannelRangeText = XConvert.ToRangeString(System.Math.Round(lrv, Decimals), System.Math.Round(urv, Decimals), digitals) + " " + unit?.Name;
        }
    }

    public class NngElectricalCalibrationParameter
    {
        /// <remarks> 裝置Usb路徑 </remarks>
        public string ElectricalUsbDeviceID { get; set; }
        /// <remarks> 類型 </remarks>
        public ElectricalCalibrationChannelType ChannelType { get; set; }
        /// <remarks> 角色 </remarks>
        public NngCalibrationRole Role { get; set; }
    }
    /// <summary>
    /// Calibration points to run on one channel, together with the check standard and check real
    /// factors.
    /// </summary>
    public class NngElectricalCalibrationPoints
    {
        /// <remarks> 裝置Usb路徑 </remarks>
        public string ElectricalUsbDeviceID { get; set; }
        /// <remarks> 通道 </remarks>
        public NngElectricalCalibrationChannel Channel { get; set; }
        /// <remarks> 檢定標準值係數 </remarks>
        public double CheckStandardFactor { get; set; }
        /// <remarks> 檢定實際值係數 </remarks>
        public double CheckRealFactor { get; set; }
        /// <remarks> 校正點數 </remarks>
        public List<double> Points { get; set; }
    }
    public class NngElectricalDigitals
    {
        /// <remarks> 類別 </remarks>
        public ElectricalCategory ElectricalCategory { get; set; }
        /// <remarks> 數值小數部份的總位數(不包含整數部份)。 </remarks>
        public int Digitals { get; set; }
    }
    /// <summary>
    /// Stored calibration of one channel. Until data is found, HasCalibrationData is false and the
    /// time reads "----".
    /// </summary>
    public class NngElectricalHistoricalCalibrationData
    {
        /// <remarks> 裝置Usb路徑 </remarks>
        public string ElectricalUsbDeviceID { get; set; }
        /// <remarks> 通道 </remarks>
        public NngElectricalCalibrationChannel Channel { get; set; }
        /// <remarks> 是否有校正資料 </remarks>
        public bool HasCalibrationData { get; set; } = false;
        /// <remarks> 校正時間 </remarks>
        public string CalibrationDateTime { get; set; } = "----";
        /// <remarks> 校正資料點 </remarks>
        public List<NngElectricalHistoricalCalibrationPoint> Points { get; set; }
    }
    public class NngElectricalHistoricalCalibrationPoint
    {
        /// <remarks> 檢定標準值 </remarks>
        public double StandardValue { get; set; }
        /// <remarks> 檢定實際值 </remarks>
        public double RealValue { get; set; }
    }
    public class NngElectricalMeasureItem
    {
        /// <remarks> 裝置Usb路徑 </remarks>
        public string ElectricalUsbDeviceID { get; set; }
        /// <remarks> 類別 </remarks>
        public ElectricalCategory Category { get; set; }
    }
    /// <summary>
    /// Calibration points to write for one channel and role, on the device given by its USB ID.
    /// </summary>
    public class NngElectricalWriteCalibrationData
    {
        /// <remarks> 裝置Usb路徑 </remarks>
        public string ElectricalUsbDeviceID { get; set; }
        /// <remarks> 類型 </remarks>
        public ElectricalCalibrationChannelType ChannelType { get; set; }
        /// <remarks> 角色 </remarks>
        public NngCalibrationRole Role { get; set; }
        /// <remarks> 校正資料點。 </remarks>
        public List<NngElectricalWriteCalibrationPoint> Points { get; set; }
    }
    public class NngElectricalWriteCalibrationPoint
    {
        /// <remarks> 檢定標準值。 </remarks>
        public double StandardValue { get; set; }
        /// <remarks> 檢定實際值。 </remarks>
        public double RealValue { get; set; }

        /// <summary>
        /// Pairs the standard value with the real value read at the same point.
        /// </summary>
        public NngElectricalWriteCalibrationPoint(double standard, double real)
        {
            StandardValue = standard;
            RealValue = real;
        }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public NngElectricalWriteCalibrationPoint()
        {

        }
    }
}
