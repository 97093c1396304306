namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 数据源
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// 主数据源
        /// </summary>
        Main,
        /// <summary>
        /// 压力检漏数据
        /// </summary>
        PressureLeakTestDatas,
        /// <summary>
        /// 运行日志
        /// </summary>
        ProgramLog,
        /// <summary>
        /// 运行数据
        /// </summary>
        OperationDataDB
    }
}
