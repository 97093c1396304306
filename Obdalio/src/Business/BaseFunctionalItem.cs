using System;

namespace Obdalio.Business
{
    /// <summary>
    /// Common part of the functional items: identity, the process variables and the process
    /// functions fed by the readings.
    /// </summary>
    public abstract class BaseFunctionalItem : IFunctionalItem
    {
        protected BaseFunctionalItem(Guid id)
        {
            Id = id;
        }

        public Guid Id { get; }

        /// <summary>number the controller gives the item in its list of controllable items</summary>
        public int LogicalId { get; set; }

        public ProcessVariableManager VarMgr { get; protected set; } = null!;

        public ProcessFunctionManager FuncMgr { get; protected set; } = null!;

        public abstract TRange Range { get; }
    }
}
