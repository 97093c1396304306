namespace IXVOTRA.NngComm.BusinessModel.Controller
{
    /// <summary>
    /// Valve and actuator outputs of the liquid controller; the pressures and speeds are only
    /// reported, not set.
    /// </summary>
    public class NngControllerValveStatus
    {
        public byte SwitchingValve { get; set; }
        public float ControllerValveVinL { get; set; }
        public float ControllerValveVoutL { get; set; }
        public float ControllerValveVinH { get; set; }
        public float ControllerValveVoutH { get; set; }
        public float ControllerPumpSourceOutput { get; set; }
        public float ControllerPistonOutput { get; set; }
        public float ControllerPressurePMH { get; set; }
        public float ControllerPressurePML { get; set; }
        public float ControllerPumpSpeed { get; set; }
        public float ControllerPistonSpeed { get; set; }
    }
}
