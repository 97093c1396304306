namespace Obdalio.Core
{
    public enum CommonAbnormalState
    {
        Normal = 0,
        Abnormal = 1,
        Overpressure = 2,
    }
}
