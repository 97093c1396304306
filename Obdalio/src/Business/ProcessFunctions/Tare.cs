/*
 * Subtracts a tare offset, held in kPa, from kPa readings; the offset stays off until SetConfig
 * supplies a config that enables it, and Execute passes readings through unchanged while it is
 * off.
 */
using Obdalio.Business.Config;
using Obdalio.Core;

namespace Obdalio.Business.ProcessFunctions
{
    /// <summary>
    /// Takes the tare value off every reading (values in kPa) while enabled.
    /// </summary>
    public class Tare : ProcessFunction
    {
        public Tare(TVar? targetVar)
            : base(targetVar, PressureUnit.kPa)
        {
            Enable = false;
        }

        public double TareValue_kPa { get; private set; }

        public void SetConfig(TareConfig config)
        {
            // A tare value whose unit is not a PressureUnit is taken as already being in kPa.
            TareValue_kPa = config.Unit is PressureUnit unit ? PressureUnit.ConverttoKPa(config.TareValue, unit) : config.TareValue;
            Enable = config.Enable;
        }

        public double Execute(double value_kPa)
        {
            return Enable ? value_kPa - TareValue_kPa : value_kPa;
        }
    }
}
