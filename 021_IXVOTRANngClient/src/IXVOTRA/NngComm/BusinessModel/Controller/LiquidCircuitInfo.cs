/*
 * Carries liquid circuit readings and has no behaviour of its own. Several readings come as a
 * display string paired with a number, such as PMLText with the double PML_KPa. Viso is a flag,
 * and PumpRpm and PistonRpm are floats.
 */
namespace IXVOTRA.NngComm.BusinessModel.Controller;

public class LiquidCircuitInfo
{
    public string PMLText { get; set; }
    public double PML_KPa { get; set; }

    public string PMHText { get; set; }

    public double PMH_KPa { get; set; }

    public string PinText { get; set; }
    public double Pin_KPa { get; set; }

    public string PctlText { get; set; }

    public double Pctl_KPa { get; set; }
    public string VinLText { get; set; }
    public string VoutLText { get; set; }

    public string VinHText { get; set; }
    public string VoutHText { get; set; }

    public bool Viso { get; set; }

    public string PumpOutText { get; set; }
    public float PumpRpm { get; set; }

    public string PumpCurrentText { get; set; }
    public string PistonOutText { get; set; }
    public string PistonPosText { get; set; }
    public float PistonRpm { get; set; }
}
