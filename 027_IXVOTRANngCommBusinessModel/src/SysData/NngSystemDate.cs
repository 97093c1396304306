/*
 * Holds a year, month and day; an unset instance holds zeros, which DateTime rejects.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngSystemDate
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int Day { get; set; }
}
