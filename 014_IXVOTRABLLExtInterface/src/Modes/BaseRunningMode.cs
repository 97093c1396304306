/*
 * Base for the rules that decide when an output is active. Each mode holds the level to use while
 * active and its mode kind, and derived classes answer IsActive from the controller each time the
 * output executes. The shared helper reads the chosen live or target pressure, converted to gauge
 * when the controller's pressure type is Gauge.
 */
using IXVOTRA.BLL.Controller;
using IXVOTRA.Common.Enum;
using Obdalio.Core;
using Obdalio.Core.Switch;

namespace IXVOTRA.BLL.ExtInterface.Modes
{
    public abstract class BaseRunningMode
    {
        public SwitchStatus ActiveOutputState { get; protected set; }

        /// <summary>
        /// True only when the active state is Closed; any other SwitchStatus counts as off.
        /// </summary>
        public bool IsOn
        {
            get
            {
                return ActiveOutputState == SwitchStatus.Closed;
            }
        }

        public ExtendInterfaceRunningMode Mode { get; protected set; }


        public BaseRunningMode(SwitchStatus activeState, ExtendInterfaceRunningMode mode)
        {
            ActiveOutputState = activeState;
            Mode = mode;
        }

        public abstract bool IsActive(BaseController controller);

        /// <summary>
        /// When PressureType is Gauge, BPMPressure_kPa_Abs is subtracted from every choice. For
        /// example, a Pressure_kPa of 250 with 101.3 there returns 148.7; otherwise the board value
        /// is returned as read.
        /// </summary>
        protected static double GetRefProcessValue_kPa(BaseController controller, ExtendInterfaceRefProcessVariable refVar)
        {
            ControlOption option = controller.ControlOption.Clone();
            double value = double.NaN;

            switch (refVar)
            {
                case ExtendInterfaceRefProcessVariable.VSupply:
                    value = controller.Board.BoardLiveData.VSupply_kPa;
                    if (option.PressureType == PressureType.Gauge)
                    {
                        value -= controller.Board.BoardLiveData.BPMPressure_kPa_Abs;
                    }
                    break;

                case ExtendInterfaceRefProcessVariable.Supply:
                    value = controller.Board.BoardLiveData.Supply_kPa;
                    if (option.PressureType == PressureType.Gauge)
                    {
                        value -= controller.Board.BoardLiveData.BPMPressure_kPa_Abs;
                    }
                    break;

                case ExtendInterfaceRefProcessVariable.Target:
                    value = controller.Board.TargetParams.InternalTargetPressure_KPa;
                    if (option.PressureType == PressureType.Gauge)
                    {
                        value -= controller.Board.BoardLiveData.BPMPressure_kPa_Abs;
                    }
                    break;
                case ExtendInterfaceRefProcessVariable.Pressure:
                // Any value not listed falls through to the measured pressure.
                default:
                    value = controller.Board.BoardLiveData.Pressure_kPa;
                    if (option.PressureType == PressureType.Gauge)
                    {
                        value -= controller.Board.BoardLiveData.BPMPressure_kPa_Abs;
                    }
                    break;
            }

            return value;
        }
    }
}
