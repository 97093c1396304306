/*
 * Protobuf message carrying one diagnosis text under tag 1; ToString returns that text as is,
 * which may be null.
 */
using ProtoBuf;

namespace IXVOTRA.Common.OperationDataModel
{
    [ProtoContract]
    /// <summary>
    /// 诊断信息
    /// </summary>
    public class OperationDiagnosis
    {
        [ProtoMember(1)]
        public string Diagnosis { get; set; }
        public override string ToString()
        {
            return Diagnosis;
        }
    }

}
