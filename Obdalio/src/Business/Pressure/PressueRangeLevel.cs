namespace Obdalio.Business.Pressure
{
    /// <summary>
    /// Decade of a range's full scale: L1 below 10 kPa, L2 below 100 kPa, ... L6 from 100 MPa.
    /// </summary>
    public enum PressueRangeLevel
    {
        L1 = 1,
        L2,
        L3,
        L4,
        L5,
        L6,
    }
}
