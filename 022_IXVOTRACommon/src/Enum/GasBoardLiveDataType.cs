/*
 * Six live data kinds with explicit values 0 to 5, the same names and numbers as
 * LiquidBoardLiveDataType.
 */
namespace IXVOTRA.Common.Enum
{
    public enum GasBoardLiveDataType
    {
        Normal = 0,
        Calibration = 1,
        Voltage = 2,
        Temperature = 3,
        Current = 4,
        ControlInformation = 5
    }
}
