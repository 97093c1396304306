/*
 * Carries the volume choice: a fixed-or-variable flag and an integer millilitre value for the load
 * volume expander.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngVolumeOption
    {
        /// <summary>
        /// 容积设置true固定容积，false可变容积
        /// </summary>
        public bool VolumeTypeIsFixed { get; set; }

        /// <summary>
        /// 负载体积扩张器误差
        /// </summary>
        public int VolumeML { get; set; }
    }
}
