using System;
using System.Collections.Generic;
using System.Linq;
using Obdalio.Core;

namespace Obdalio.Business.ProcessFunctions
{
    /// <summary>
    /// Smooths a stream of readings. A step larger than the max delta (compared with the last
    /// output) restarts the filter, so real pressure changes pass at once while noise within the
    /// band is smoothed over the filter time.
    /// </summary>
    public class Filter : ProcessFunction
    {
        FilterType _FilterType = FilterType.Delta;
        double _MaxDelta = double.NaN;
        double _Factor = 1;
        double _Seconds = 2;
        FilterRemoveExtremumMode _RemoveExtremumMode = FilterRemoveExtremumMode.None;
        double _RemoveExtremumRatio;
        double _DeltaReference = double.NaN;

        readonly Queue<(DateTime Time, double Value)> _Samples = new Queue<(DateTime, double)>();
        double _Output = double.NaN;
        DateTime _LastTime;

        public Filter(TVar? targetVar, Unit unit)
            : base(targetVar, unit)
        {
        }

        /// <summary>
        /// Sets the filter and restarts it.
        /// </summary>
        /// <param name="maxDelta">step that restarts the filter; NaN = none</param>
        /// <param name="factor">gain of the first-order filters (1 = plain low pass)</param>
        /// <param name="seconds">averaging time / time constant</param>
        public void SetConfig(FilterType type, double maxDelta, double factor, double seconds)
        {
            lock (_Samples)
            {
                _FilterType = type;
                _MaxDelta = maxDelta;
                _Factor = factor;
                _Seconds = seconds;
                Reset();
            }
        }

        public double GetMaxDelta() => _MaxDelta;

        /// <summary>
        /// Makes the averaging filters drop the ratio of most extreme readings (half at each end).
        /// </summary>
        public void SetRemoveExtremumMode(FilterRemoveExtremumMode mode, double ratio)
        {
            lock (_Samples)
            {
                _RemoveExtremumMode = mode;
                _RemoveExtremumRatio = ratio;
            }
        }

        /// <summary>
        /// Deviation at which the self-adapting filter starts to follow faster.
        /// </summary>
        public void SetVariableFactorFirstOrderDeltaReference(double deltaReference)
        {
            _DeltaReference = deltaReference;
        }

        private void Reset()
        {
            lock (_Samples)
            {
                _Samples.Clear();
                _Output = double.NaN;
            }
        }

        /// <summary>
        /// Takes a reading and returns the filtered value.
        /// </summary>
        /// <param name="time">time of the reading, now when null</param>
        public double Execute(double value, DateTime? time = null)
        {
            if (double.IsNaN(value)) return value;
            var now = time ?? DateTime.UtcNow;
            lock (_Samples)
            {
                if (!Enable || _FilterType == FilterType.None || _Seconds <= 0)
                {
                    _Samples.Clear();
                    _Output = value;
                    _LastTime = now;
                    return value;
                }
                if (!double.IsNaN(_MaxDelta) && !double.IsNaN(_Output) && Math.Abs(value - _Output) > _MaxDelta)
                {
                    _Samples.Clear();
                    _Output = double.NaN;
                }
                switch (_FilterType)
                {
                    case FilterType.First_Order:
                    case FilterType.SelfAdaption:
                        if (double.IsNaN(_Output))
                        {
                            _Output = value;
                        }
                        else
                        {
                            double dt = Math.Max(0, (now - _LastTime).TotalSeconds);
                            double k = _Factor * dt / (_Seconds + dt);
                            if (_FilterType == FilterType.SelfAdaption && _DeltaReference > 0)
                                k += (1 - k) * Math.Min(1, Math.Abs(value - _Output) / (100 * _DeltaReference));
                            _Output += Math.Max(0, Math.Min(1, k)) * (value - _Output);
                        }
                        break;
                    default:
                        _Samples.Enqueue((now, value));
                        while (_Samples.Count > 1 && (now - _Samples.Peek().Time).TotalSeconds > _Seconds)
                            _Samples.Dequeue();
                        _Output = Average(_Samples.Select(s => s.Value).ToList());
                        break;
                }
                _LastTime = now;
                return _Output;
            }
        }

        private double Average(List<double> values)
        {
            if (_RemoveExtremumMode != FilterRemoveExtremumMode.None && _RemoveExtremumRatio > 0)
            {
                int drop = (int)(values.Count * _RemoveExtremumRatio / 2);
                if (drop > 0 && values.Count - 2 * drop > 0)
                {
                    values.Sort();
                    values = values.GetRange(drop, values.Count - 2 * drop);
                }
            }
            return values.Average();
        }
    }
}
