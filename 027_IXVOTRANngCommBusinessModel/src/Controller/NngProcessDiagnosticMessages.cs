/*
 * Reports one diagnostic outcome as a success flag and a message string that starts null.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngProcessDiagnosticMessages
    {
        /// <summary>
        /// 诊断是否成功
        /// </summary>
        public bool DiagnosticResult { get; set; }

        /// <summary>
        /// 诊断失败的提示信息
        /// </summary>
        public string DiagnosticMessage { get; set; }
    }
}
