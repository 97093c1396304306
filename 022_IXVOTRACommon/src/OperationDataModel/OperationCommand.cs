using ProtoBuf;

namespace IXVOTRA.Common.OperationDataModel
{
    /// <summary>
    /// protobuf-net contract. Member numbers are the wire identity, so keep them and never reuse
    /// one for a different field.
    /// </summary>
    [ProtoContract]
    /// <summary>
    /// 操作指令数据
    /// </summary>
    public class OperationCommand
    {
        /// <summary>
        /// 操作码,自动查找 CommandRemoteCode
        /// </summary>
        [ProtoMember(1)]
        public int Code { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        [ProtoMember(2)]
        public string Parameters { get; set; }
        /// <summary>
        /// 指令是否执行成功
        /// </summary>
        [ProtoMember(3)]
        public bool Result { get; set; }
        public override string ToString()
        {
            return $"Code: {Code} 参数: {Parameters} 返回: {Result}";
        }
    }
}
