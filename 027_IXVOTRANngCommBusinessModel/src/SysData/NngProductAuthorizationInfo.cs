/*
 * Holds whether authorization is required, a DueDay integer and an identification code.
 */
namespace IXVOTRA.NngComm.BusinessModel.SysData;
public class NngProductAuthorizationInfo
{
    public bool IsRequired { get; set; }
    public int DueDay { get; set; }
    public string? IdentificationCode { get; set; }
}
