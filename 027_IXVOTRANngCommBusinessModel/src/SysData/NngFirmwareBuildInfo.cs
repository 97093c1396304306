/*
 * Holds the firmware build time and CRC check code as strings, both starting empty.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngFirmwareBuildInfo
{
    public string FirmwareBuildTime { get; set; } = string.Empty;
    public string FirmwareCrcCheckCode { get; set; } = string.Empty;
}
