using System.Collections.Generic;
using Obdalio.Core;

namespace Obdalio.Business.ProcessFunctions
{
    /// <summary>
    /// Several stability judgements, by key, fed with one stream of readings.
    /// </summary>
    public class SharedStability
    {
        readonly Dictionary<string, Stability> _Stabilities = new Dictionary<string, Stability>();

        /// <summary>
        /// Adds the judgement of that key, or sets the one there (keeping its readings).
        /// </summary>
        public void SetStability(string key, StabilityType type, double stabilityValue, int stabilityTimeSeconds)
        {
            lock (_Stabilities)
            {
                if (!_Stabilities.TryGetValue(key, out var stability))
                {
                    stability = new Stability(PressureUnit.kPa);
                    _Stabilities.Add(key, stability);
                }
                stability.SetConfig(type, stabilityValue, stabilityTimeSeconds);
            }
        }

        /// <summary>feeds the reading to every judgement</summary>
        public void SetValue(double value)
        {
            lock (_Stabilities)
            {
                foreach (var stability in _Stabilities.Values)
                    stability.Execute(value);
            }
        }

        /// <summary>the judgement of that key, null when there is none</summary>
        public Stability? this[string key]
        {
            get
            {
                lock (_Stabilities)
                {
                    return _Stabilities.TryGetValue(key, out var stability) ? stability : null;
                }
            }
        }
    }
}
