namespace IXVOTRA.NngClient.Model;

/// <summary>
/// Board live data flattened into labelled rows per group for diagnostic display.
/// </summary>
public class BoardLiveData
{
    public List<KeyValue> BaseData { get; set; }
    public List<KeyValue> CalibrationData { get; set; }
    public List<KeyValue> VoltageData { get; set; }
    public List<KeyValue> TemperatureData { get; set; }
    public List<KeyValue> CurrentData { get; set; }
    public List<KeyValue> CtrlInformationData { get; set; }
}
