/*
 * Manual stepping that cycles through a fixed list of values in one unit. Stepping starts at
 * position 0, so the first MoveToTheNext targets the second entry. The position wraps at both ends
 * and is changed before output is attempted, so it moves even when StartOuput reports failure.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Business.Output;
using Obdalio.Core;

namespace IXVOTRA.BLL.App.Steps.Manual
{
    public class PointStep : IManualStep
    {
        public Unit Unit { get; private set; }
        public List<double> _Points = new List<double>();
        public int Count { get { return _Points.Count; } }
        public int CurrentPosition { get; private set; }

        public PointStep(IOutputable output, Unit unit, List<double> points)
        {
            Output = output;
            Unit = unit;
            _Points = points;

            CurrentPosition = 0;
        }

        public StepMode Mode => StepMode.Point;

        public IOutputable Output { get; private set; }

        public bool MoveToThePrevious()
        {
            CurrentPosition--;
            if (CurrentPosition < 0)
            {
                CurrentPosition = Count - 1;
            }
            var targetValue = _Points[CurrentPosition];

            var ret = Output.StartOuput(Unit, targetValue);
            return ret;
        }

        public bool MoveToTheNext()
        {
            CurrentPosition++;
            if (CurrentPosition >= Count)
            {
                CurrentPosition = 0;
            }
            var targetValue = _Points[CurrentPosition];

            var ret = Output.StartOuput(Unit, targetValue);
            return ret;
        }
    }
}
