using IXVOTRA.Common.Enum;
using IXVOTRA.NngClient.API;
using IXVOTRA.NngComm.BusinessModel;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace ControlServer.Nng.EntityModel
{
    /// <summary>
    /// 用户侧定制化单位
    /// </summary>
    public class ApplicationCustomUnit
    {
        /// <summary>
        /// 单位名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 参考单位Id
        /// </summary>
        public int RefUnitId { get; set; }

        /// <summary>
        /// 参考单位名称
        /// </summary>
        public string RefUnitName { get; set; }

        /// <summary>
        /// 转换因子
        /// </summary>
        public double Factor { get; set; }
    }
}
