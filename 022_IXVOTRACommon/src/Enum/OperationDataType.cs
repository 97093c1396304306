/*
 * Four operation data kinds with explicit values, Liquid 0 through Diagnosis 3.
 */
namespace IXVOTRA.Common.Enum
{
    public enum OperationDataType
    {
        Liquid = 0,
        Gas = 1,
        Commad = 2,
        Diagnosis = 3
    }
}
