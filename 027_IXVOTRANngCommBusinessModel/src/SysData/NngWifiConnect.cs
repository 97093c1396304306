/*
 * Holds a network name and a password as plain nullable strings.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngWifiConnect
{
    public string? Name { get; set; }
    public string? Password { get; set; }
}
