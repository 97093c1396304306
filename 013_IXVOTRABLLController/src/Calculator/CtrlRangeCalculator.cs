/*
 * Declares a public calculator class that has no fields, properties or methods.
 */
namespace IXVOTRA.BLL.Controller.Calculator
{
    public class CtrlRangeCalculator
    {
    }
}
