/*
 * Gathers the measurement setup for one range: its unit, pressure type, resolution, decimals, an
 * optional filter and per-module entries, plus optional electrical settings grouped by category.
 */
using IXVOTRA.Common.Enum;
using Obdalio.Core;

namespace IXVOTRA.NngComm.BusinessModel.Module;
public class NngMeasureSetupInfo
{
    public string? RangeId { get; set; }
    public int UnitId { get; set; }
    public string? UnitText { get; set; }
    public PressureType PType { get; set; }
    public int Resolution { get; set; }
    public string? RangeText { get; set; }
    public int Decimals { get; set; }
    public BoardPMType BoardPMType { get; set; }
    public NngFilter? Filter { get; set; }
    public List<NngMeasureSetupInfoModule> Modules { get; set; } = new List<NngMeasureSetupInfoModule>();

    public NngElectricalMeasureSetupInfo? ElectricalMeasureSetupInfo { get; set; } //电信号测量设置页面

}


//电信号设置信息
public class NngElectricalMeasureSetupInfo
{
    /// <summary>
    /// The list is nullable and has no initializer, so it is null until set; each category entry
    /// carries its own digit choices.
    /// </summary>
    public List<NnsgElectricalMeasureCategorySetupInfo>? CategorySetupInfoList { get; set; }
}


public class NnsgElectricalMeasureCategorySetupInfo
{
    public ElectricalCategory Category { get; set; }//分类    
    /// <summary>
    /// Each instance gets its own list, and the default CurrentDigitals of 6 is one of these three
    /// values.
    /// </summary>
    public List<int> DigtalsList { get; set; } = new List<int> { 5,6,7 };//默认位数
    public int CurrentDigitals { get; set; } = 6;  
}


/// <summary>
/// Each module entry keeps two pairs of bounds, ModuleLRV/ModuleURV and OranLRV/OranURV, plus a
/// Selected flag and a unit.
/// </summary>
public class NngMeasureSetupInfoModule
{
    public BoardPMType PMType { get; set; }
    public bool Selected { get; set; }
    public string? RangeId { get; set; }
    public int PUnitId { get; set; }
    public string? UnitTex { get; set; }
    public double ModuleLRV { get; set; }
    public double ModuleURV { get; set; }
    public double OranLRV { get; set; }
    public double OranURV { get; set; }
}
