/*
 * Holds hour, minute and second as integers, each defaulting to 0.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngSystemTime
{
    public int Hour { get; set; }
    public int Minute { get; set; }
    public int Second { get; set; }
}
