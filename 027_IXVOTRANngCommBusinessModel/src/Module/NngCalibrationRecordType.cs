/*
 * Wraps a CalibrationRecordType value together with an IsMfr flag.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngComm.BusinessModel.Module;
public class NngCalibrationRecordType
{
    public CalibrationRecordType Value { get; set; }
    public bool IsMfr { get; set; }
}
