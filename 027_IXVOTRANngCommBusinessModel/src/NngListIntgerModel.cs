/*
 * Wraps a list of ints; the parameterless constructor leaves the list null.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngListIntgerModel
    {
        public List<int> ListIntgerValue { get; set; }
        public NngListIntgerModel() { }
        public NngListIntgerModel(List<int> value) { ListIntgerValue = value; }
    }
}
