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
        Executing = 1
    }
}
