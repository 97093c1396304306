/*
 * Snapshot of a running auto-step sequence: the current point and cycle against their totals, the
 * direction, and the neighbouring point texts.
 */
using IXVOTRA.Common.Enum;

namespace IXVOTRA.NngClient.Model;

public class AutoStepInfo
{
    public AutoStepRunningState RunningState { get; set; }
    public int PointIndex { get; set; }
    public int PointCount { get; set; }
    public int CyclesIndex { get; set; }
    public int CyclesCount { get; set; }
    public bool IsUpProcess { get; set; }
    public string NextPoint { get; set; }
    public string PreviousPoint { get; set; }
}
