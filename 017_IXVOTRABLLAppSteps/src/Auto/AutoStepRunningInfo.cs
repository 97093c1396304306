/*
 * Tracks the position within an automatic run: the process points built from one option, the
 * current point index and the cycle index. Moving past either end of the list wraps around and
 * changes the cycle count. Each index change raises its own event, which the manager forwards.
 * MoveToNext and MoveToPrevious run under a lock, while the Calculate methods predict the same
 * target index without changing state or raising events.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.BLL.App.Steps.Auto
{
    public class AutoStepRunningInfo
    {
        public event Action<AutoStepRunningInfo, int> OnStepPointsIndexChanged = null;
        public event Action<AutoStepRunningInfo, int> OnCycleIndexChanged = null;

        object _LockObj = new object();
        public AutoStepOption Option { get; private set; }
        public List<StepPoint> StepPoints { get; internal set; } = new List<StepPoint>();
        public int StepPointsCount => StepPoints.Count;
        int _StepPointsIndex = -1;
        public int StepPointsIndex
        {
            get => _StepPointsIndex; internal set
            {
                if (_StepPointsIndex != value)
                {
                    _StepPointsIndex = value;
                    OnStepPointsIndexChanged?.Invoke(this, _StepPointsIndex);
                }
            }
        }
        public int Cycles => Option.Cycles;

        int _CycleIndex = 0;
        public int CycleIndex
        {
            get => _CycleIndex; internal set
            {
                if (_CycleIndex != value)
                {
                    _CycleIndex = value;
                    OnCycleIndexChanged?.Invoke(this, _CycleIndex);
                }
            }
        }
        /// <summary>
        /// Pulls an out-of-range index back inside the list before reading, and raises the index
        /// event when it clamps.
        /// </summary>
        public StepPoint Current
        {
            get
            {
                if (StepPointsIndex < 0) StepPointsIndex = 0;
                else if (StepPointsIndex >= StepPointsCount) StepPointsIndex = StepPointsCount - 1;

                return this.StepPoints[StepPointsIndex];
            }
        }

        /// <summary>
        /// The index field starts at -1, so setting it to 0 counts as a change; the cycle field is
        /// already 0, so no cycle event fires.
        /// </summary>
        public AutoStepRunningInfo(AutoStepOption option)
        {
            Option = option;

            StepPoints = option.ConvertToProcessPoints();

            StepPointsIndex = 0;
            CycleIndex = 0;
        }

        /// <summary>
        /// Writes -1 into the backing fields first so the following property sets always register a
        /// change and notify listeners, even if the run already stood at the start.
        /// </summary>
        public StepPoint MoveToFirst()
        {
            this._StepPointsIndex = -1;
            this._CycleIndex = -1;

            StepPointsIndex = 0;
            CycleIndex = 0;
            return StepPoints[StepPointsIndex];
        }

        /// <summary>
        /// Uses the same forced notification as MoveToFirst and lands on the last point of the last
        /// cycle.
        /// </summary>
        public StepPoint MoveToLast()
        {
            this._StepPointsIndex = -1;
            this._CycleIndex = -1;

            StepPointsIndex = StepPointsCount - 1;
            CycleIndex = Cycles - 1;
            return StepPoints[StepPointsIndex];
        }

        /// <summary>
        /// Advancing past the last point wraps to index 0 and counts one more cycle. With
        /// IsSkipSamePointBetweenCycle set, the first point is skipped when its value equals the
        /// one being left, so the round trip 0, 50, 100, 100, 50, 0 continues at 50. The point
        /// index is updated before the cycle index, so point listeners still see the old cycle.
        /// </summary>
        public StepPoint MoveToNext()
        {
            lock (_LockObj)
            {
                int tempIndex = StepPointsIndex;
                StepPoint? currentPoint = tempIndex >= 0 && tempIndex < StepPointsCount ? StepPoints[tempIndex] : null;

                tempIndex++;
                bool isCross = false;
                if (tempIndex < 0 || tempIndex >= StepPointsCount)
                {
                    tempIndex = 0;
                    isCross = true;

                    //重复检测: 开始检测点是否与结束点是同一个点，如果是，就跳过开始检测点
                    if (Option.IsSkipSamePointBetweenCycle && currentPoint != null && StepPointsCount > 1
                        && object.Equals(currentPoint.Value, StepPoints[tempIndex].Value))
                    {
                        tempIndex++;
                    }
                }

                StepPointsIndex = tempIndex;

                if (isCross) CycleIndex += 1;

                return StepPoints[StepPointsIndex];
            }
        }

        /// <summary>
        /// Applies the same rule as MoveToNext, but on a local copy, with no lock, no state change
        /// and no events.
        /// </summary>
        public int CalculateMoveToNextIndex()
        {
            int tempIndex = StepPointsIndex;
            StepPoint? currentPoint = tempIndex >= 0 && tempIndex < StepPointsCount ? StepPoints[tempIndex] : null;

            tempIndex++;
            if (tempIndex < 0 || tempIndex >= StepPointsCount)
            {
                tempIndex = 0;

                //重复检测: 开始检测点是否与结束点是同一个点，如果是，就跳过开始检测点
                if (Option.IsSkipSamePointBetweenCycle && currentPoint != null && StepPointsCount > 1
                    && object.Equals(currentPoint.Value, StepPoints[tempIndex].Value))
                {
                    tempIndex++;
                }
            }

            return tempIndex;
        }

        /// <summary>
        /// Mirrors MoveToNext. Stepping before the first point wraps to the last and lowers the
        /// cycle index by one; with skipping on, it goes one further back when the last value
        /// equals the one being left.
        /// </summary>
        public StepPoint MoveToPrevious()
        {
            lock (_LockObj)
            {
                int tempIndex = StepPointsIndex;
                StepPoint? currentPoint = tempIndex >= 0 && tempIndex < StepPointsCount ? StepPoints[tempIndex] : null;

                tempIndex--;
                bool isCross = false;
                if (tempIndex < 0 || tempIndex >= StepPointsCount)
                {
                    tempIndex = StepPointsCount - 1;
                    isCross = true;

                    //重复检测: 开始检测点是否与结束点是同一个点，如果是，就跳过开始检测点
                    if (Option.IsSkipSamePointBetweenCycle && currentPoint != null && StepPointsCount > 1
                        && object.Equals(currentPoint.Value, StepPoints[tempIndex].Value))
                    {
                        tempIndex--;
                    }
                }
                StepPointsIndex = tempIndex;
                if (isCross) CycleIndex -= 1;

                return StepPoints[StepPointsIndex];
            }
        }

        public int CalculateMoveToPrevious()
        {
            int tempIndex = StepPointsIndex;
            StepPoint? currentPoint = tempIndex >= 0 && tempIndex < StepPointsCount ? StepPoints[tempIndex] : null;

            tempIndex--;
            if (tempIndex < 0 || tempIndex >= StepPointsCount)
            {
                tempIndex = StepPointsCount - 1;

                //重复检测: 开始检测点是否与结束点是同一个点，如果是，就跳过开始检测点
                if (Option.IsSkipSamePointBetweenCycle && currentPoint != null && StepPointsCount > 1
                    && object.Equals(currentPoint.Value, StepPoints[tempIndex].Value))
                {
                    tempIndex--;
                }
            }

            return tempIndex;
        }
    }
}
