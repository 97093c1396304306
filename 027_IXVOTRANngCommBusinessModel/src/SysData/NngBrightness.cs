namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngBrightness
{
    /// <summary>
    /// Screen brightness in percent.
    /// </summary>
    public int BrightValue { get; set; }
}
