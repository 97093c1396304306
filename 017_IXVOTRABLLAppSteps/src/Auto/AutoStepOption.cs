/*
 * Describes one automatic stepping run (mode, range, unit, pressure type, dwell, cycles and
 * travel) and turns it into the ordered process points the runner walks. Raw values come from one
 * of three generators chosen by the step mode, or from a subclass override. ConvertToProcessPoints
 * then adds the up pass, the optional down pass and the timing. RangeLower, RangeUpper and PType
 * are settable inside the assembly, and the manager uses this when it switches pressure type.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Obdalio.DotNetEx;

namespace IXVOTRA.BLL.App.Steps.Auto
{
    public class AutoStepOption
    {
        /// <summary>
        /// The initial running option: point mode with a step value of 2 gives the two points 0 and
        /// 1000 kPa.
        /// </summary>
        internal static readonly AutoStepOption Empty = new AutoStepOption(StepMode.Point
           , TravelMode.RoundTrip, 10, 1, 0, 0, 1000, PressureUnit.kPa, PressureType.Gauge, 2);

        public StepMode StepMode { get; private set; }
        public int Cycles { get; private set; }
        public TravelMode TravelMode { get; private set; }
        /// <summary>
        /// 停留时间
        /// </summary>
        public int DwellTimeSeconds { get; private set; }
        /// <summary>
        /// 周期间的间隔时间
        /// </summary>
        public int CyclesIntervalTimeSeconds { get; private set; }
        public double RangeLower { get; internal set; }
        public double RangeUpper { get; internal set; }
        public Unit RangeUnit { get; private set; }
        public PressureType PType { get; internal set; }
        public double StepValue { get; private set; }
        /// <summary>
        /// 是否跳过相同周期之间的相同点
        /// </summary>
        public bool IsSkipSamePointBetweenCycle { get; internal set; }

        public bool IsUpperPointRepeat { get; internal set; } = true;

        /// <summary>
        /// Passes a step value of 1, which in point mode yields only RangeLower.
        /// CustomAutoStepOption uses this form and ignores the step value.
        /// </summary>
        public AutoStepOption(StepMode stepMode, TravelMode travelMode, int dwellTimeSeconds, int cycles, int cyclesIntervalTimeSeconds
            , double rangeLower, double rangeUpper, Unit unit, PressureType ptype)
            : this(stepMode, travelMode, dwellTimeSeconds, cycles, cyclesIntervalTimeSeconds
                  , rangeLower, rangeUpper, unit, ptype, 1)
        {
        }

        public AutoStepOption(StepMode stepMode, TravelMode travelMode, int dwellTimeSeconds, int cycles, int cyclesIntervalTimeSeconds
            , double rangeLower, double rangeUpper, Unit rangeUnit, PressureType ptype, double stepValue)
        {
            StepMode = stepMode;
            TravelMode = travelMode;
            DwellTimeSeconds = dwellTimeSeconds;
            CyclesIntervalTimeSeconds = cyclesIntervalTimeSeconds;
            Cycles = cycles;
            RangeLower = rangeLower;
            RangeUpper = rangeUpper;
            RangeUnit = rangeUnit;
            PType = ptype;
            StepValue = stepValue;
        }

        /// <summary>
        /// Builds the up pass from every raw point, then for round trips appends the points again
        /// in reverse. With points 0, 50, 100 this gives 0, 50, 100, 100, 50, 0, or 0, 50, 100, 50,
        /// 0 when IsUpperPointRepeat is false. An empty raw list yields an empty result because
        /// both loops and the final adjustment are skipped.
        /// </summary>
        public List<StepPoint> ConvertToProcessPoints()
        {
            List<double> stepPoints = GetStepPoints();

            int stepPointCount = stepPoints.Count;
            List<StepPoint> processPoints = new List<StepPoint>(stepPointCount);

            //升程 10%,30%,50%,70%,90%,100%
            for (int i = 0; i < stepPointCount; i++)
            {
                StepPoint processPoint = new StepPoint(stepPoints[i], RangeUnit, i, stepPointCount, true, this.DwellTimeSeconds * 1000);
                processPoints.Add(processPoint);
            }

            //是否是重复型行程
            if (TravelMode == TravelMode.RoundTrip)
            {
                // A single raw point without repetition gives a start index of -1, so no down pass
                // is added.
                int downStartIndex = IsUpperPointRepeat ? stepPointCount - 1 : stepPointCount - 2;//顶点是否重复
                for (int i = downStartIndex; i >= 0; i--)//降程: 90%,70%,50%,30%,10%,0%
                {
                    StepPoint processPoint = new StepPoint(stepPoints[i], RangeUnit, i, stepPointCount, false, this.DwellTimeSeconds * 1000);
                    processPoints.Add(processPoint);
                }
            }

            // The pause between cycles is added as extra dwell on the final point. Example: 5 s
            // dwell plus a 3 s interval gives 8000 ms.
            if (processPoints != null && processPoints.Count > 0)
                processPoints[^1].SetDwellTimeMillseconds(processPoints[^1].DwellTimeMillseconds + this.CyclesIntervalTimeSeconds * 1000);

            return processPoints;
        }

        /// <summary>
        /// Virtual so a subclass can supply its own list; the base calls the static generator with
        /// its own settings.
        /// </summary>
        public virtual List<double> GetStepPoints()
        {
            return GetStepPoints(StepMode, RangeLower, RangeUpper, StepValue);
        }
        /// <summary>
        /// 各种制方式的自动检查点
        /// </summary>
        /// <returns></returns>
        public static List<double> GetStepPoints(StepMode stepMode, double rangeLower, double rangeUpper, double stepValue)
        {
            // Point mode truncates the step value to a whole count, so 2.7 means 2 points. Custom
            // mode has no generator here and yields an empty list.
            switch (stepMode)
            {
                case StepMode.Value:
                    return GetStepPointsByValueMode(rangeLower, rangeUpper, stepValue);
                case StepMode.Point:
                    return GetStepPointsByPointMode(rangeLower, rangeUpper, (int)stepValue);
                case StepMode.Percent:
                    return GetStepPointsByPercentMode(rangeLower, rangeUpper, stepValue);
                default://StepMode.Custom
                    return new List<double>();
            }
        }

        /// <summary>
        /// Walks from lower toward upper in fixed steps and always ends on the upper bound. The
        /// whole-step count gets one extra slot for the start, plus one more when the steps fall
        /// short of the span. Example: 0 to 10 by 3 gives count 3, and 9 &lt; 10 makes 5 slots: 0,
        /// 3, 6, 9, then 12 overshoots and 10 is added instead.
        /// </summary>
        private static List<double> GetStepPointsByValueMode(double rangeLower, double rangeUpper, double stepValue)
        {
            List<double> points = new List<double>();

            if (XMath.IsGreaterEqual(rangeUpper, rangeLower))
            {
                //上升
                int count = (int)((rangeUpper - rangeLower) / stepValue);//不包含最后带小数的那部分
                double temp = count * stepValue;
                double temp2 = rangeUpper - rangeLower;
                if (XMath.IsGreaterEqual(temp, temp2))
                    count += 1;
                else
                    count += 2;

                for (int i = 0; i < count; i++)
                {
                    double point = rangeLower + i * stepValue;
                    if (point > rangeUpper)
                    {
                        points.Add(rangeUpper);
                        break;
                    }
                    points.Add(point);
                }
            }
            else
            {
                //下降
                var stepValue2 = -stepValue;
                // A descending range uses a negated step so the count stays positive; 10 to 0 by 3
                // gives 10, 7, 4, 1, 0.
                int count = (int)((rangeUpper - rangeLower) / stepValue2);//不包含最后带小数的那部分
                double temp = count * stepValue2;
                double temp2 = rangeUpper - rangeLower;
                if (XMath.IsLessEqual(temp, temp2))
                    count += 1;
                else
                    count += 2;

                for (int i = 0; i < count; i++)
                {
                    double point = rangeLower + i * stepValue2;
                    if (point < rangeUpper)
                    {
                        points.Add(rangeUpper);
                        break;
                    }
                    points.Add(point);
                }
            }

            return points;
        }

        /// <summary>
        /// Spreads the count evenly over the range, including both ends. Example: 0 to 100 with 5
        /// points gives 0, 25, 50, 75, 100. A count of one or less yields only RangeLower.
        /// </summary>
        private static List<double> GetStepPointsByPointMode(double rangeLower, double rangeUpper, int stepPointsCount)
        {
            List<double> points = new List<double>(stepPointsCount);
            if (stepPointsCount <= 1)
            {
                points.Add(rangeLower);
            }
            else
            {
                var stepVal = (rangeUpper - rangeLower) / (stepPointsCount - 1);
                for (int i = 0; i < stepPointsCount; i++)
                {
                    var p = rangeLower + i * stepVal;
                    points.Add(p);
                }
            }

            return points;
        }

        /// <summary>
        /// Turns the percentage into a step of that share of the span, then proceeds like value
        /// mode. Example: 0 to 200 at 30% gives a step of 60 and the points 0, 60, 120, 180, 200.
        /// </summary>
        private static List<double> GetStepPointsByPercentMode(double rangeLower, double rangeUpper, double stepPercent)
        {
            List<double> points = new List<double>();

            if (XMath.IsGreaterEqual(rangeUpper, rangeLower))
            {
                double stepValue = (rangeUpper - rangeLower) * stepPercent / 100;
                int count = (int)((rangeUpper - rangeLower) / stepValue);//不包含最后带小数的那部分
                double temp2 = rangeUpper - rangeLower;
                double temp = stepValue * count;
                if (XMath.IsGreaterEqual(temp, temp2))
                    count += 1;
                else
                    count += 2;

                for (int i = 0; i < count; i++)
                {
                    double point = rangeLower + i * stepValue;
                    if (point > rangeUpper)
                    {
                        points.Add(rangeUpper);
                        break;
                    }
                    points.Add(point);
                }
            }
            else
            {
                // Here the span is negative, so the computed step is already negative and the
                // count stays positive.
                double stepValue = (rangeUpper - rangeLower) * stepPercent / 100;
                int count = (int)((rangeUpper - rangeLower) / stepValue);//不包含最后带小数的那部分
                double temp2 = rangeUpper - rangeLower;
                double temp = stepValue * count;
                if (XMath.IsLessEqual(temp, temp2))
                    count += 1;
                else
                    count += 2;

                for (int i = 0; i < count; i++)
                {
                    double point = rangeLower + i * stepValue;
                    if (point < rangeUpper)
                    {
                        points.Add(rangeUpper);
                        break;
                    }
                    points.Add(point);
                }
            }

            return points;
        }
    }
}
