namespace Obdalio.Protocols.CppiV3
{
    /// <summary>The VER byte of a CppiV3 frame.</summary>
    public enum CppiV3TelegramVersion : byte
    {
        V1 = 0x01,
        GS = 0x02,
    }
}
