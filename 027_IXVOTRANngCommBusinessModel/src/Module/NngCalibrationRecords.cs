/*
 * Holds a list of calibration records that starts empty rather than null.
 */
namespace IXVOTRA.NngComm.BusinessModel.Module;

public class NngCalibrationRecords
{
    public List <NngCalibrationRecord> CalRecords { get; set; } = new List <NngCalibrationRecord>();

}
