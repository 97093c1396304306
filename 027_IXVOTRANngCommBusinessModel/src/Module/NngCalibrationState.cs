/*
 * Reports manufacturer and user flags and a point count; IsOK is a field that defaults to true.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module;

public class NngCalibrationState
{
    public bool Manufacturer { get; set; }
    public bool User { get; set; }
    public int CalPointCount { get; set; }
    public bool IsOK=true;
}
