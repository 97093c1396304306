/*
 * Holds the date format, date separator and time format as nullable strings.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngDateTimeFormat
{
    public string? DateFormat { get; set; }

    public string? DateSeparator { get; set; }

    public string? TimeFormat { get; set; }
}
