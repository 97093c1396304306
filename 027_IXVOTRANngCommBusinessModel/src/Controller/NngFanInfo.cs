/*
 * Fan state: a running mode and a float ratio, both settable.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <remarks> 風扇資訊 </remarks>
    public class NngFanInfo
    {
        public NngFanRunningMode FanRunningMode { get; set; }
        public float FanRatio { set; get; }
    }
}
