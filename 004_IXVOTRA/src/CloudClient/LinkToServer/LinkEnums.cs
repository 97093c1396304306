namespace IXVOTRA.CloudClient.LinkToServer
{
    // The enums of ALinkLiveData. They go on the wire as numbers, the cloud's proto numbering (Lorrizo);
    // the values come over from the 022 enums that ALinkHelper reads, and are spelled out where the code names them.

    public enum ControlState
    {
        VirtualProcessTest = 10
    }

    public enum ControlMode { }

    /// <summary>The system status as 022's SystemStatus numbers it.</summary>
    public enum UploadSystemStatus { }

    public enum MesaureState
    {
        MEASURE_STATE_NORMAL = 0,
        MEASURE_STATE_OVERFLOW = 1,
        MEASURE_STATE_ALARM = 2
    }

    public enum PressureType { }

    public enum ExtendType { }

    public enum SwitchState
    {
        Open = 1,
        Closed = 2
    }

    public enum SwitchCategory
    {
        Normal = 0,
        NPN = 1,
        PNP = 2
    }
}
