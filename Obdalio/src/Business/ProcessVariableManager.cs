using System.Collections.Generic;

namespace Obdalio.Business
{
    /// <summary>
    /// The process variables of a functional item, by name ("Raw", "Atm", "Filtered", ...);
    /// <see cref="Ref"/> names the ones the item presents.
    /// </summary>
    public class ProcessVariableManager
    {
        readonly Dictionary<string, TVar> _Vars = new Dictionary<string, TVar>();

        public ProcessVariableManager(TVar pv)
        {
            Ref = new ProcessVariableReference(pv);
            Add(pv);
        }

        /// <summary>the variable of that name, null when there is none</summary>
        public TVar? this[string name] => _Vars.TryGetValue(name, out var v) ? v : null;

        public ProcessVariableReference Ref { get; }

        public IEnumerable<TVar> Vars => _Vars.Values;

        public void Add(TVar var)
        {
            _Vars[var.Name] = var;
        }
    }

    /// <summary>
    /// The variables a functional item presents: PV is its final (displayed) value.
    /// </summary>
    public class ProcessVariableReference
    {
        public ProcessVariableReference(TVar pv)
        {
            PV = pv;
        }

        public TVar PV { get; }
    }
}
