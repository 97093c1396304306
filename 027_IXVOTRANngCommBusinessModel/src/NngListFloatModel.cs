/*
 * Wraps a list of floats; the parameterless constructor leaves the list null.
 */
namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngListFloatModel
    {
        public List<float> ListValue { get; set; }
        public NngListFloatModel() { }
        public NngListFloatModel(List<float> value) { ListValue = value; }
    }
}
