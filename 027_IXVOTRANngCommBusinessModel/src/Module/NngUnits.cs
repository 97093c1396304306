/*
 * Lists units with a selected unit id. Each unit has an id, display and communication names, and
 * enable, config and customized flags.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module;

public class NngUnits
{
    public int SelectedUnitId { get; set; }
    public List<NngUnit> Units { get; set; } = new List<NngUnit>();
}

public class NngUnit
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public string? CommunicationName { get; set; }
    public bool Enable { get; set; }
    public bool IsConfig { get; set; }
    public bool IsCustomized { get; set; } = false;
}
