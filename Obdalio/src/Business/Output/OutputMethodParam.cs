using System;
using Obdalio.Core;

namespace Obdalio.Business.Output
{
    /// <summary>
    /// One output point: target, how long to dwell once settled, how long to wait at most, and the
    /// callbacks raised (once each) when the point is reached or has timed out.
    /// </summary>
    public class OutputMethodParam
    {
        public Unit TargetUnit { get; set; } = Unit.Empty;

        public double TargetValue { get; set; }

        /// <summary>time the output must stay settled before OnTargetArrived; 0 = at once</summary>
        public int DwellTimeMillseconds { get; set; }

        /// <summary>time allowed to settle; 0 or less = no timeout</summary>
        public int TimeoutMilliseconds { get; set; }

        public Action<OutputMethod, OutputMethodParam>? OnTargetArrived { get; set; }

        public Action<OutputMethod, OutputMethodParam>? OnTargetArriveTimeout { get; set; }
    }
}
