/*
 * Captures the local time and the local time zone's standard name at construction; the date and
 * time formats start null.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngDateTimeInfo
{
    public DateTime DateTimeNow { get; set; } = DateTime.Now;
    public string? DateFormat { get; set; }
    public string? TimeFormat { get; set; }
    public string? TimeZoneName { get; set; } = TimeZoneInfo.Local.StandardName;

}
