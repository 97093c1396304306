namespace IXVOTRA.ConfigCenter.Config
{
    using IXVOTRA.Common.Enum;

    /// <summary>
    /// 专门用来存储容积选择的配置项目
    /// </summary>
    public class VolumeOptionConfig
    {
        /// <summary>
        /// 容积的类型
        /// </summary>
        public VesselVolumeType VolumeType { get; set; } = VesselVolumeType.Adaption;

        /// <summary>
        /// 容积的体积,单位是毫升 ml
        /// </summary>
        public int VolumeML_Fixed { get; set; } = 20;
    }
}
