/*
 * Manual stepping through a fixed list of kPa targets arranged in a circle: next after the last
 * point goes to the first, and previous before the first goes to the last. Each move asks the
 * output to start toward the target and advances the index only when that succeeds. Switching to
 * or from absolute pressure shifts every point by 100 kPa in place.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Business;
using Obdalio.Business.Output;
using Obdalio.Core;

namespace IXVOTRA.BLL.App.Steps.Manual
{
    public class CustomStep : IManualStep
    {
        private PressureType _PType { get; set; } = PressureType.Gauge;
        public List<double> Points_kPa { get; private set; } = new List<double>() { 0, 100 };
        /// <summary>
        /// Starts at -1, so the first MoveToTheNext targets index 0 and the first MoveToThePrevious
        /// targets the last point.
        /// </summary>
        public int PointIndex { get; private set; } = -1;

        public CustomStep(IOutputable output, List<double> points_kPa, PressureType pType)
        {
            this.Output = output;
            this.Points_kPa = points_kPa;
            SetPType(pType);
        }

        public int PointCount
        {
            get
            {
                if (Points_kPa == null || Points_kPa.Count < 1) return 0;

                return Points_kPa.Count;
            }
        }

        /// <summary>
        /// Returns NaN for an empty or null list. This property only reads; the index is changed by
        /// the move and SetPointIndex methods.
        /// </summary>
        public double NextPoint
        {
            get
            {
                if (this.PointCount < 1) return double.NaN;

                if (PointIndex >= Points_kPa.Count - 1) return Points_kPa[0];

                return Points_kPa[PointIndex + 1];
            }
        }

        public double PreviousPoint
        {
            get
            {
                if (this.PointCount < 1) return double.NaN;

                if (PointIndex <= 0) return Points_kPa[PointCount - 1];

                return Points_kPa[PointIndex - 1];
            }
        }

        public StepMode Mode => StepMode.Value;

        public IOutputable Output { get; private set; }
        public PressureType PType { get { return _PType; } }

        public bool MoveToTheNext()
        {
            if (this.PointCount < 1) return false;

            double value = this.NextPoint;
            bool ret = false;
            if (Output.StartOuput(PressureUnit.kPa, value))
            {
                ret = true;

                if (PointIndex >= Points_kPa.Count - 1) PointIndex = 0;
                else PointIndex++;
            }

            return ret;
        }

        public bool MoveToThePrevious()
        {
            if (this.PointCount < 1) return false;

            double value = this.PreviousPoint;
            bool ret = false;
            if (Output.StartOuput(PressureUnit.kPa, value))
            {
                ret = true;

                if (PointIndex <= 0) PointIndex = Points_kPa.Count - 1;
                else PointIndex--;
            }

            return ret;
        }

        /// <summary>
        /// Advances or rewinds the index with the same wrapping as the moves, but starts no output.
        /// </summary>
        public void SetPointIndexNext()
        {
            if (PointIndex >= PointCount - 1) PointIndex = 0;
            else PointIndex++;
        }

        public void SetPointIndexPrevious()
        {
            if (PointIndex <= 0) PointIndex = PointCount - 1;
            else PointIndex--;
        }

        /// <summary>
        /// Adds 100 when changing into absolute and subtracts 100 when leaving it; gauge [0, 100]
        /// becomes absolute [100, 200]. The constructor calls this while the stored type is still
        /// Gauge, so passing Absolute there shifts the given list, which is the caller's own list
        /// object.
        /// </summary>
        public CustomStep SetPType(PressureType pressureType)
        {
            if (_PType != pressureType && pressureType == PressureType.Absolute)
            {
                for (int i = 0; i < PointCount; i++)
                {
                    this.Points_kPa[i] = Points_kPa[i] + 100;
                }
            }
            else if (_PType != pressureType && _PType == PressureType.Absolute)
            {
                for (int i = 0; i < PointCount; i++)
                {
                    this.Points_kPa[i] = Points_kPa[i] - 100;
                }
            }
            _PType = pressureType;
            return this;
        }
    }
}
