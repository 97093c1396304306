using Obdalio.Core;

namespace Obdalio.Business.Config
{
    /// <summary>
    /// Settings of a range's tare: TareValue (in Unit, kPa unless set) is taken off every reading.
    /// </summary>
    public class TareConfig
    {
        public TareConfig()
        {
        }

        public TareConfig(TareConfig other)
        {
            Enable = other.Enable;
            TareValue = other.TareValue;
            Unit = other.Unit;
        }

        public bool Enable { get; set; }

        public double TareValue { get; set; }

        public Unit Unit { get; set; } = PressureUnit.kPa;
    }
}
