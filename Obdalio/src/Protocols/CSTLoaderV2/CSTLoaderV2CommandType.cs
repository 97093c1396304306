namespace Obdalio.Protocols.CSTLoaderV2
{
    /// <summary>The CODE byte of a CST loader V2 command.</summary>
    public enum CSTLoaderV2CommandType : byte
    {
        HandShake = 0x01,
        GetDownloadParams = 0x02,
        GetVersion = 0x03,
        GetFirmwareVersion = 0x04,
        GetFirmwareCheckSum = 0x05,
        SetBaudRate = 0x06,
        FlashErase = 0x07,
        FlashWrite = 0x08,
        Complete = 0x09,
        LoaderExit = 0x0A,
    }

    /// <summary>The command codes as constants.</summary>
    public static class GlobalConstCommandCodeV2
    {
        public const byte HandShake = (byte)CSTLoaderV2CommandType.HandShake;
        public const byte SetBaudRate = (byte)CSTLoaderV2CommandType.SetBaudRate;
    }
}
