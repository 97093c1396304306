/*
 * Holds a single bool flag, WifiPowerStae.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngWlan
{
    public bool WifiPowerStae { get; set; }

}
