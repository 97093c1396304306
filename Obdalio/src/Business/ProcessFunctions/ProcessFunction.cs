using Obdalio.Core;

namespace Obdalio.Business.ProcessFunctions
{
    /// <summary>
    /// A processing step applied to a stream of readings.
    /// </summary>
    public abstract class ProcessFunction
    {
        protected ProcessFunction(TVar? targetVar, Unit unit)
        {
            TargetVar = targetVar;
            Unit = unit;
        }

        public bool Enable { get; set; } = true;

        /// <summary>the variable that holds this function's output, null when it has none</summary>
        public TVar? TargetVar { get; }

        /// <summary>unit of the values this function works in</summary>
        public Unit Unit { get; }
    }
}
