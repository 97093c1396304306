namespace Obdalio.Business
{
    /// <summary>
    /// A selectable measuring function of a module channel (one range with its processing).
    /// </summary>
    public interface IFunctionalItem
    {
        ProcessFunctionManager FuncMgr { get; }

        TRange Range { get; }
    }
}
