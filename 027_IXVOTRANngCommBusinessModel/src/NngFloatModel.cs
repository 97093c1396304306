namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngFloatModel
    {
        /// <summary>
        /// The value itself; the callers on both sides read it under this name.
        /// </summary>
        public float FloatModel { get; set; }
        public NngFloatModel() { }
        public NngFloatModel(float value) { FloatModel = value; }
    }
}
