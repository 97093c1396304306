/*
 * Read-only snapshot of controller state: running status, the pressure type being controlled,
 * progress, measured, target and supply pressures in kPa, and the external vent valve opening.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.BLL.Controller.Board
{
    public interface ILiveData
    {
        ControllerRunningStatus ControlStatus { get; }

        PressureType ControllingPressureType { get; }

        int ControlExecutinngProgress { get; }

        double Pressure_kPa { get; }

        double Target_kPa { get; }

        double Supply_kPa { get; }

        double VSupply_kPa { get; }

        /// <summary>
        /// 共压压力-单位为kPaA
        /// </summary>
        double BPMPressure_kPa_Abs { get; }

        /// <summary>
        /// 外置放气阀的开度值.
        /// </summary>
        float ExternalVentValveOpendRatio { get; }
    }
}
