/*
 * Which source gives the atmospheric reference: none, internal, or external A/B.
 */
namespace IXVOTRA.BLL.Controller.Liquid
{
    public enum ATMReferenceType
    {
        None,
        InternalBMP,
        InternalHighPrecision,
        ExtA,
        ExtB,
    }
}
