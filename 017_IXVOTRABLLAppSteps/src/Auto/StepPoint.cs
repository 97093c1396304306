/*
 * One target in an automatic run: value and unit, its index among the raw points and their count,
 * whether it belongs to the up pass, and its dwell and timeout in milliseconds. Only dwell can
 * change after construction, which lets ConvertToProcessPoints add the inter-cycle interval to the
 * last point.
 */
using Obdalio.Core;

namespace IXVOTRA.BLL.App.Steps.Auto
{
    public class StepPoint
    {
        public double Value { get; private set; }
        public Unit Unit { get; private set; }
        public int ProcessPointsCount { get; private set; }
        public int ProcessPointIndex { get; private set; }
        public bool IsUpProcess { get; private set; }
        public int DwellTimeMillseconds { get; private set; }
        public int TimeoutMilliseconds { get; private set; }

        /// <summary>
        /// The shorter constructor stores -1, so a timeout counts as valid only when set to a
        /// positive value.
        /// </summary>
        public bool IsTimeoutMillisecondsValid => TimeoutMilliseconds != -1 && TimeoutMilliseconds > 0;

        public StepPoint(double value, Unit unit, int processPointIndex, int processPointsCount, bool isUpProcess, int dwellTimeMillseconds) : this(value, unit, processPointIndex, processPointsCount, isUpProcess, dwellTimeMillseconds, -1)
        {
        }

        public StepPoint(double value, Unit unit, int processPointIndex, int processPointsCount, bool isUpProcess, int dwellTimeMillseconds, int timeoutMillseconds)
        {
            Value = value;
            Unit = unit;
            ProcessPointIndex = processPointIndex;
            ProcessPointsCount = processPointsCount;
            IsUpProcess = isUpProcess;
            DwellTimeMillseconds = dwellTimeMillseconds;
            TimeoutMilliseconds = timeoutMillseconds;
        }

        public void SetDwellTimeMillseconds(int dwellTimeMillseconds)
        {
            DwellTimeMillseconds = dwellTimeMillseconds;
        }
    }
}
