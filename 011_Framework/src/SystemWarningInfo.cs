using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// 设备警告页面所需的信息(由 NngMutualInfoHelper.GetSystemWarningInfo 从诊断信息生成)
    /// </summary>
    public class SystemWarningInfo
    {
        /// <summary>
        /// 异常代码
        /// </summary>
        public int ExceptionCode { get; set; }

        /// <summary>
        /// 发生时间
        /// </summary>
        public string TimeText { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string TitleText { get; set; }

        /// <summary>
        /// 状态(参数名与参数值)
        /// </summary>
        public string StatusText { get; set; }

        /// <summary>
        /// 处理步骤
        /// </summary>
        public List<string> DisposalTextList { get; set; }

        /// <summary>
        /// 是否显示状态
        /// </summary>
        public bool IsShowStatus { get; set; } = true;

        /// <summary>
        /// 是否显示处理步骤
        /// </summary>
        public bool IsShowDisposal { get; set; } = true;
    }
}
