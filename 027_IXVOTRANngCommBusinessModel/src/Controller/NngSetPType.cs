/*
 * Wraps a single PressureType value, the only member here.
 */
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngSetPType
    {
        /// <summary>
        /// 当前压力类型
        /// </summary>
        public PressureType PType { get; set; }
    }
}
