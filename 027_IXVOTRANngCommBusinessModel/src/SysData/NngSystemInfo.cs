/*
 * Pairs date-time and volume info; neither has an initializer, so both start null.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngSystemInfo
{
    public NngDateTimeInfo DateTimeInfo { get; set; }
    public NngVolumeInfo VolumeInfo { get; set; }
}
