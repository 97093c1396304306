/*
 * Lists UDisks entries as strings, starting with an empty list.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;

public class NngUDisks
{
    public List <string> UDisks { get; set; } = new List <string>();
}
