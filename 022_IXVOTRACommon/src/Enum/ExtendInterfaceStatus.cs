namespace IXVOTRA.Common.Enum
{
    /// <summary>
    /// Bit positions in the live data's extension interface status byte (NngLiveData.ExtendInterfaceStatus):
    /// 0x80 is the CPS (vent) output.
    /// </summary>
    public enum ExtendInterfaceStatus
    {
        CPS_Status = 7
    }
}
