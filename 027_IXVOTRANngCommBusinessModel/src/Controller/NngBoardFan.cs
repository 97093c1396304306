namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngBoardFan
    {
        /// <summary>
        /// True when the host sets the fan, false when the board runs it itself.
        /// </summary>
        public bool IsControlerByHost { get; set; }
        public float Ratio { get; set; }
    }
}
