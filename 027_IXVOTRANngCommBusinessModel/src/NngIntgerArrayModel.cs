namespace IXVOTRA.NngComm.BusinessModel
{
    public class NngIntgerArrayModel
    {
        public int[] IntgerArrayValue { get; set; }
        public int Count => IntgerArrayValue?.Length ?? 0;
        public NngIntgerArrayModel() { }
        /// <summary>
        /// Allocates an array of the given length, all zero, for the caller to fill.
        /// </summary>
        public NngIntgerArrayModel(int length) { IntgerArrayValue = new int[length]; }
    }
}
