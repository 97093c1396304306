/*
 * Lists custom pressure units. Each unit has an id and a name, a referenced unit id and name,
 * Factor and RefFactor doubles, and an IsUsed flag.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module;


public class NngCustomPressureUnitList
{
    public List<NngCustomPressureUnit> List { get; set; } = new List<NngCustomPressureUnit>();
}
public class NngCustomPressureUnit
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public int RefId { get; set; }
    public string? RefName { get; set; }
    public double Factor { get; set; }
    public double RefFactor { get; set; }

    public bool IsUsed { get; set; }
}
