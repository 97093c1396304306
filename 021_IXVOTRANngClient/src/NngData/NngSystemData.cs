using IXVOTRA.NngComm.BusinessModel;
using IXVOTRA.NngComm.BusinessModel.SysData;

namespace IXVOTRA.NngClient.NngData;

/// <summary>
/// Process-wide holder for the latest system payloads published by the service. NngDateTimeInfo
/// and NngWifi start non-null because their subscribers compare with the previous value.
/// </summary>
internal static class NngSystemData
{
    internal static NngBluetooth Bluetooth { get; set; }
    internal static NngGPIBInfo GPIBInfo { get; set; }
    internal static NngDiagnosisCollections LiveDiagnosisCollections { get; set; }
    internal static NngDateTimeInfo NngDateTimeInfo { get; set; } = new NngDateTimeInfo();
    internal static NngEthernets NngEthernets { get; set; }
    internal static NngVolumeInfo NngVolumeInfo { get; set; }
    internal static NngWifi NngWifi { get; set; } = new NngWifi();
    internal static NngRS232 RS232 { get; set; }
}
