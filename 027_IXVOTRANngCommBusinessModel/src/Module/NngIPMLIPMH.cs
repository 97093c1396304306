/*
 * Holds two parallel groups, IPML and IPMH, each with an online flag, a maximum absolute value and
 * a copy suffixed KPa.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module;

public class NngIPMLIPMH
{
    public bool IPML_IsOnline { get; set; }
    public double IPML_MaxAbsValue { get; set; }
    public double IPML_MaxAbsValue_KPa { get; set; }
    public bool IPMH_IsOnline { get; set; }
    public double IPMH_MaxAbsValue { get; set; }
    public double IPMH_MaxAbsValue_KPa { get; set; }
}
