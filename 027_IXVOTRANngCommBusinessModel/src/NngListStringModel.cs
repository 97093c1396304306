/*
 * Wraps a list of strings; the parameterless constructor leaves the list null.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngListStringModel
    {
        public List<string> ListStringValue { get; set; }
        public NngListStringModel() { }
        public NngListStringModel(List<string> value) { ListStringValue = value; }
    }
}
