/*
 * Groups the user and manufacturer parameter settings; neither is created here, so both start
 * null.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngParameterSetting
    {
        /// <summary>
        /// 用户设置的外置参数
        /// </summary>
        public NngUserParameterSetting UserParameterSetting { get; set; }

        /// <summary>
        /// 制造商设置的外置参数
        /// </summary>
        public NngMftParametersSetting MftParameterSetting { get; set; }
    }
}
