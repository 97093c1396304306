/*
 * Pairs a control task ID with its XResult; Empty holds ID 0 with XResult.Success, and ToString
 * prints the ID and result separated by a comma.
 */
using IXVOTRA.Common;

namespace IXVOTRA.BLL.Controller.ControlTask
{
    public struct ControlTaskResult
    {
        public ulong TaskId { get; private set; }
        public XResult Result { get; private set; }

        public ControlTaskResult(ulong taskId, XResult result)
        {
            TaskId = taskId;
            Result = result;
        }

        public override string ToString() => $"{TaskId}, {Result}";

        public static readonly ControlTaskResult Empty = new ControlTaskResult(0, XResult.Success);
    }
}
