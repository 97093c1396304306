/*
 * Wraps a list of bools; the parameterless constructor leaves the list null.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngListBooleanModel
    {
        public List<bool> ListValue { get; set; }
        public NngListBooleanModel() { }
        public NngListBooleanModel(List<bool> value) { ListValue = value; }
    }
}
