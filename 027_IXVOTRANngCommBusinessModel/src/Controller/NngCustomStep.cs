/*
 * Holds a custom step position and the texts of its neighbouring points.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngCustomStep
    {
        /// <summary>
        /// Index 3 and Count 10 give "3/10"; Index 0 and Count 5 give "---/5".
        /// </summary>
        public string StepText => (this.Index <= 0 ? "---" : this.Index.ToString()) + "/" + (this.Count == 0 ? "---" : this.Count.ToString());

        public string NextPointText { get; set; }

        public string PreviousPointText { get; set; }

        public int Index { get; set; }

        public int Count { get; set; }


    }
}
