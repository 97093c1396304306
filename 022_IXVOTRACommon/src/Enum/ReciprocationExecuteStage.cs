namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// 往复控制执行阶段
    /// </summary>
    public enum ReciprocationExecuteStage
    {
        /// <summary>
        /// 停止
        /// </summary>
        Stop = 0,
        /// <summary>
        /// 执行中
        /// </summary>
        Executing = 1,
        // names the other parts use: aliases of the members above, and further states
        NonRunning = Stop,
        Ready = Stop,
        Running = Executing,
        Reciprocating = Executing,
        System = 2
    }
}
