/*
 * Hands out task IDs from a shared static counter starting at zero, so the first GetNext returns
 * 1.
 */
using System.Threading;

namespace IXVOTRA.BLL.Controller.ControlTask
{
    public static class ControlTaskIDGenerator
    {
        private static long s_TaskId;

        public static ulong CurrentTaskId => (ulong)s_TaskId;

        public static ulong GetNext()
        {
            Interlocked.Increment(ref s_TaskId);
            return (ulong)s_TaskId;
        }
    }
}
