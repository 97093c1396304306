using System;
using System.Collections.Generic;
using System.Linq;
using Obdalio.Core;

namespace Obdalio.Business.ProcessFunctions
{
    /// <summary>
    /// Judges whether a stream of readings has settled: the readings of the last
    /// StabilityTimeSeconds must stay within ±StabilityValue (single side) of their mean
    /// (<see cref="IsStabled"/>), or within a band around a target
    /// (<see cref="IsTargetArrived(double, double)"/>). Until readings cover the whole time
    /// neither holds.
    /// </summary>
    public class Stability : ProcessFunction
    {
        readonly Queue<(DateTime Time, double Value)> _Samples = new Queue<(DateTime, double)>();
        DateTime? _FirstTime;
        DateTime _LastTime;
        double _StabilityValue = double.PositiveInfinity;
        int _StabilityTimeSeconds = 10;

        public Stability(Unit unit)
            : base(null, unit)
        {
        }

        /// <summary>single-side band, in <see cref="ProcessFunction.Unit"/></summary>
        public double StabilityValue => _StabilityValue;

        /// <summary>true when the readings of the stability time stay within ±StabilityValue of their mean</summary>
        public bool IsStabled { get; private set; }

        /// <summary>
        /// Sets the band and time; the readings taken so far are kept.
        /// </summary>
        public void SetConfig(StabilityType type, double stabilityValue, int stabilityTimeSeconds)
        {
            lock (_Samples)
            {
                _StabilityValue = stabilityValue;
                if (_StabilityTimeSeconds != stabilityTimeSeconds)
                {
                    _StabilityTimeSeconds = stabilityTimeSeconds;
                    _FirstTime = _Samples.Count > 0 ? _Samples.Peek().Time : (DateTime?)null;
                }
                JudgeStabled();
            }
        }

        private void Reset()
        {
            lock (_Samples)
            {
                _Samples.Clear();
                _FirstTime = null;
                IsStabled = false;
            }
        }

        /// <summary>
        /// Takes a reading; a NaN reading starts the judgement again.
        /// </summary>
        /// <param name="time">time of the reading, now when null</param>
        public void Execute(double value, DateTime? time = null)
        {
            var now = time ?? DateTime.UtcNow;
            lock (_Samples)
            {
                if (double.IsNaN(value))
                {
                    Reset();
                    return;
                }
                _FirstTime ??= now;
                _LastTime = now;
                _Samples.Enqueue((now, value));
                while (_Samples.Count > 1 && (now - _Samples.Peek().Time).TotalSeconds > _StabilityTimeSeconds)
                    _Samples.Dequeue();
                JudgeStabled();
            }
        }

        /// <summary>true when the readings of the stability time stay within ±StabilityValue of target</summary>
        public bool IsTargetArrived(double target)
        {
            return IsTargetArrived(target, _StabilityValue);
        }

        /// <summary>true when the readings of the stability time stay within ±delta of target</summary>
        public bool IsTargetArrived(double target, double delta)
        {
            lock (_Samples)
            {
                return Judge(v => Math.Abs(v - target) <= delta);
            }
        }

        private bool Judge(Func<double, bool> isInBand)
        {
            if (!Enable || _FirstTime == null || _Samples.Count == 0) return false;
            if ((_LastTime - _FirstTime.Value).TotalSeconds < _StabilityTimeSeconds) return false;
            return _Samples.All(s => isInBand(s.Value));
        }

        private void JudgeStabled()
        {
            double mean = _Samples.Count > 0 ? _Samples.Average(s => s.Value) : double.NaN;
            IsStabled = Judge(v => Math.Abs(v - mean) <= _StabilityValue);
        }
    }
}
