using Obdalio.Business.ProcessFunctions;

namespace Obdalio.Core
{
    /// <summary>
    /// Running statistics of a value in kPa since the last Reset: maximum, minimum, average and
    /// the change rate per second between the last two samples. Values pass the tare first.
    /// </summary>
    public class Statistics
    {
        private readonly object _Lock = new object();
        private Tare _Tare;
        private int _Count;
        private double _Sum;
        private double _LastValue = double.NaN;
        private DateTime _LastTime;

        public Statistics(PressureUnit unit)
        {
            Unit = unit;
        }

        public PressureUnit Unit { get; }

        public double MaxValue { get; private set; } = double.NaN;

        public double MinValue { get; private set; } = double.NaN;

        public double Average => _Count == 0 ? double.NaN : _Sum / _Count;

        public double ChangeRate { get; private set; } = double.NaN;

        public void SetTare(Tare tare)
        {
            _Tare = tare;
        }

        /// <summary>Adds one sample, taken now unless a time is given.</summary>
        public void Execute(double value_kPa, DateTime? time = null)
        {
            if (double.IsNaN(value_kPa)) return;
            var now = time ?? DateTime.Now;
            lock (_Lock)
            {
                double value = _Tare is null ? value_kPa : _Tare.Execute(value_kPa);
                if (_Count == 0 || value > MaxValue) MaxValue = value;
                if (_Count == 0 || value < MinValue) MinValue = value;
                _Sum += value;
                _Count++;
                double seconds = (now - _LastTime).TotalSeconds;
                if (!double.IsNaN(_LastValue) && seconds > 0)
                    ChangeRate = (value - _LastValue) / seconds;
                _LastValue = value;
                _LastTime = now;
            }
        }

        public void Reset()
        {
            lock (_Lock)
            {
                _Count = 0;
                _Sum = 0;
                _LastValue = double.NaN;
                MaxValue = MinValue = ChangeRate = double.NaN;
            }
        }
    }
}
