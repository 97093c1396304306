/*
 * Carries a list of extend-info identifiers; the list has no initializer, so it is null until
 * assigned.
 */
using System.Collections.Generic;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngSetExtendInfo
    {
        /// <summary>
        /// 要设置的扩展信息的显示标识符
        /// <br />完整的列表参见："IXVOTRA.Common.Constant.AP200ExtendInfoIds.AP200_ExtendInfoList"
        /// </summary>
        public List<string> ExtendInfoIds { get; set; }
    }
}
