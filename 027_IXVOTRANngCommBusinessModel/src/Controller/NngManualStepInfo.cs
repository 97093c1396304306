/*
 * Describes manual stepping as a StepMode plus a value-mode and a custom-mode step object; both
 * objects are created with the instance, so neither starts null.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    public class NngManualStepInfo
    {
        /// <summary>
        /// 步进模式
        /// </summary>
        public StepMode ManualStepMode { get; set; }

        /// <summary>
        /// 数值模式下的步进值
        /// </summary>
        public NngValueStep ValueStep { get; set; } = new NngValueStep();

        /// <summary>
        /// 点位模式下的步进值
        /// </summary>
        public NngCustomStep CustomStep { get; set; } = new NngCustomStep();
    }
}
