/*
 * Wraps a list of adapters, named Enthernets, that starts empty.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngEthernets
{
    public List<NngEthernet> Enthernets { get; set; } = new List<NngEthernet>();
}
