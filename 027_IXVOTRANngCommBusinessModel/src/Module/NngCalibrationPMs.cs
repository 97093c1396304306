/*
 * Describes the modules offered for calibration. NngCalibrationPMs wraps a list of
 * NngCalibrationPM entries. Each entry gives a module index, type and Id, a flat set of range and
 * unit fields, and a Ranges list whose items carry their own LRV, URV, digits, pressure type, unit
 * id, accuracy and LogicalId.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Module;


public class NngCalibrationPMs
{
    /// <summary>
    /// Modules is a public field, not a property, and starts as an empty list.
    /// </summary>
    public List<NngCalibrationPM> Modules = new List<NngCalibrationPM>();
}


public class NngCalibrationPM
{
    public int ModuleIndex { get; set; }
    public BoardPMType PMType { get; set; }
    public string? Id { get; set; }

    #region 用于外部处理

    public string? InnerRangText { get; set; }
    public string? UnitText { get; set; }
    public int UnitID { get; set; }
    public double Lrv { get; set; }
    public double Urv { get; set; }
    public bool IsMultiRange { get; set; }
    public PressureType InnerPType { get; set; }
    public bool IsInnerModule { get; set; }
    public string? Accuracy { get; set; }
    #endregion

    public List<NngCalibrationPMRange> Ranges = new List<NngCalibrationPMRange>();
}


public class NngCalibrationPMRange
{
    public double LRV { get; set; }
    public double URV { get; set; }
    public int Digits { get; set; }
    public PressureType PType { get; set; }
    public string? RangeText { get; set; }
    public int PUnitId { get; set; }
    public string? Accuracy { get; set; }
    public int LogicalId { get; set; }
}
