/*
 * Six live data kinds numbered 0 to 5, matching GasBoardLiveDataType member for member.
 */
namespace IXVOTRA.Common.Enum
{
    public enum LiquidBoardLiveDataType
    {
        Normal = 0,
        Calibration = 1,
        Voltage = 2,
        Temperature = 3,
        Current = 4,
        ControlInformation = 5,
    }
}
