/*
 * Plain holders: OperationData pairs an OperationDataType with a date string and raw bytes, and
 * OperationDataDBInfo holds a name, length and full path.
 */
namespace IXVOTRA.Common.OperationDataModel
{
    /// <summary>
    /// 操作记录
    /// </summary>
    public class OperationData
    {
        public IXVOTRA.Common.Enum.OperationDataType Type { get; set; }
        public string DateTime { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// 数据存储到数据库
    /// </summary>
    public class OperationDataDBInfo
    {

        public string Name { get; set; }
        public long Length { get; set; }
        public string FullPath { get; set; }
    }

}
