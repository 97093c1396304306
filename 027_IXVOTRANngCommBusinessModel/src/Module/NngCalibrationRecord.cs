/*
 * Records one calibration: an ID, a name and a date, all as strings, its record type, and a list
 * of standard and indicating value pairs.
 */
using System.Collections.Generic;

namespace IXVOTRA.NngComm.BusinessModel.Module;


public class NngCalibrationRecord
{
    public string? ID { get; set; }

    public string? Name { get; set; }    

    public string? CalibrationDate { get; set; }

    /// <summary>
    /// RecordType and CalibrationValues both start non-null, so a new record has them until they
    /// are reassigned.
    /// </summary>
    public NngCalibrationRecordType RecordType { get; set; } = new NngCalibrationRecordType();

    public List<NngCalibrationValues> CalibrationValues { get; set; } = new List<NngCalibrationValues>();
}

public class NngCalibrationValues
{
    public string? StandardValues { get; set; }
    public string? IndicatingValues { get; set; }
}
