/*
 * Plain data holder for the gas circuit view, carrying readings already formatted as display texts
 * and a boolean state for each valve.
 */
namespace IXVOTRA.NngClient.Model;

/// <summary>
/// Gas circuit readings as display texts, and the valve states.
/// </summary>
public class GasControlInfo
{
    public bool IsPumpAssemblySupport { get; set; }
    public string PMHText { get; set; }
    public string PMLText { get; set; }
    public string S1Text { get; set; }
    public string S2Text { get; set; }
    public string VInText { get; set; }
    public string VOutText { get; set; }
    public string VExtVentText { get; set; }
    public string PumpText { get; set; }

    /// <summary>
    /// These are raw booleans, and which value means open is decided by whatever fills them.
    /// </summary>
    public bool VVent { get; set; }
    public bool V1 { get; set; }
    public bool V2 { get; set; }
    public bool V3 { get; set; }
    public bool V4 { get; set; }
    public bool V5 { get; set; }
    public bool V6 { get; set; }
    public bool IV { get; set; }
}
