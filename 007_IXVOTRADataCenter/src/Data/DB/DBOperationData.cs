namespace IXVOTRA.DataCenter.Data.DB
{
    /// <summary>
    /// 运行数据：OperationDataDB_yyyyMMdd 数据库中 OperationData 表的一行（见 OperationDataHelper）
    /// </summary>
    public class DBOperationData
    {
        public long Id { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// yyyyMMdd HH:mm:ss.fff
        /// </summary>
        public string DateTime { get; set; }

        public byte[] Data { get; set; }
    }
}
